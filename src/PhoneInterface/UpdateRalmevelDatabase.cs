/*
 * Builds downloadable SQLite snapshots of a SQL Server account database for phone clients, zips
 * each into a fixed-name file in a configured temp folder, and returns that name or a status
 * string. Each builder creates a dated SQLite file through DbTable and fills it from SQL Server.
 * It then deletes the previous fixed-name copy and archive, renames the dated file to the fixed
 * name, and compresses it with ZipFile. The full and dealer builders share one static lock, skip
 * the rebuild within a minute of the newest PhoneBasicInfo update time, and record each build in
 * DownDbNameTable. The remaining methods hand a ranged download to UpdateRalmevelCYDatabase and
 * read item pictures directly from SQL Server.
 */
using System;

using System.Data;
using System.Configuration;
using DBUtility.DBManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Web;



namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 整个数据库更新
    /// </summary>
    public class UpdateRalmevelDatabase
    {

        public UpdateRalmevelDatabase()
        { }

         //锁住防止多线程
        private static object LockObj = new object();

        /// <summary>
        /// 生产文件名
        /// </summary>
        /// <returns></returns>
        public string FnameRandom()
        {
          // Produces the stamp placed in temporary file names.
          DateTime d = DateTime.Now;

          // The format gives the year, then the month number twice, between hyphens. Two calls in
          // the same month therefore return the same text, and the dated file name repeats within
          // that month.
          return String.Format("-{0:yyyy-M-M}-", d);
        }


        /// <summary>
        /// 下载指定版本数据库(不带适用范围)
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="EditionName"></param>
        /// <returns>返回信息_db文件名字</returns>
        public string UpdateRalmevelPicDatabases(string DbName, string EditionName)
        {
            // This text is returned when the SQL Server to SQLite copy fails. The other builders
            // also compare PpriceType_max against the same text.
            string wltpicmax = ("10000000000000000000");

            string RootPath = ConfigurationManager.AppSettings["LocalPgsqlDb"];
            // Drops the first 12 characters of the configured value. DbTable receives paths built
            // from the full value, while every file-system call uses this trimmed form. A setting
            // shorter than 12 characters makes Substring throw ArgumentOutOfRangeException.
            string Temp_RootPath = RootPath.Substring(12, RootPath.Length - 12);
            // The build goes into a dated file first, and that file takes the fixed name only
            // after the old copy has been deleted.
            string newDbaName = DbName + FnameRandom() + "RalmevelPic.db";//新产生一个sql数据库文件名

            string DbPath = RootPath + newDbaName;//新产生一个sql数据库地址

            //创建&连接新产生一个sql数据库
            bool xcse22 = DbTable.CreateSqliteDbPic(Temp_RootPath + newDbaName);

            // Copies the BelratorPriceType_RalmevelPic table of DbName into the new SQLite file.
            // Only this copy's result decides whether the method goes on.
            bool wazhegeshibushiyonglei = DbTable.SQLServerReadToSQLitePic_Public(
                                                                                   DbName,
                                                                                 "BelratorPriceType_RalmevelPic",
                                                                                 DbPath);

            if (!wazhegeshibushiyonglei)
            {
                return wltpicmax;
            }

            string wlttemp = string.Empty;
            try
            {
                //删除这两个文件--开始
                if (System.IO.File.Exists(Temp_RootPath + DbName + "RalmevelPic.db"))
                {
                    // The attribute is reset to Normal first because File.Delete throws
                    // UnauthorizedAccessException on a read-only file.
                    System.IO.File.SetAttributes((Temp_RootPath + DbName + "RalmevelPic.db"), System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(Temp_RootPath + DbName + "RalmevelPic.db");
                }
                if (System.IO.File.Exists(Temp_RootPath + DbName + "RalmevelPic.zip"))
                {
                    System.IO.File.SetAttributes((Temp_RootPath + DbName + "RalmevelPic.zip"), System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(Temp_RootPath + DbName + "RalmevelPic.zip");
                }
                //删除这两个文件--结束

                //修改文件名
                FileInfo fi = new FileInfo(Temp_RootPath + newDbaName);

                // FileInfo.MoveTo throws if the target already exists, which is why both old files
                // are removed first. Path.Combine with a single element returns it unchanged.
                fi.MoveTo(Path.Combine(new string[] { (Temp_RootPath + DbName + "RalmevelPic.db") }));
                //获得文件流--压缩
                bool zipbo = ZipFile(Temp_RootPath + DbName + "RalmevelPic.db",
                      Temp_RootPath + DbName + "RalmevelPic.zip", out wlttemp);

                // The client receives only the archive name, which is relative to the temp folder.
                return DbName + "RalmevelPic.zip";
                
            }
            catch (Exception)
            {

                // Cuts the last two characters of the dated name and appends NoData. For example,
                // DbName-stamp-RalmevelPic.db becomes DbName-stamp-RalmevelPic.NoData.
                return newDbaName.Substring(0, newDbaName.Length - 2) + "NoData";
            }
        }


        /// <summary>
        /// 下载指定版本数据库(不带适用范围)
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="EditionName"></param>
        /// <returns>返回信息_db文件名字</returns>
        public string UpdateRalmevelDatabases(string DbName, string EditionName)
        {
            //不允许客户端频繁调用
            lock (LockObj)
            {
                // PwltBasicinfo_updatetime stays empty unless the query below returns a non-null
                // cell.
                string PwltBasicinfo_updatetime = "";
                // dd holds the minutes since the last PhoneBasicInfo update. Starting it at 100
                // lets the build go ahead when the table gives no timestamp.
                double dd = 100d;
                //先判断上次更新时间 取array数组
                string sql = @"select Convert(nvarchar(50),max(PwltBasicinfo_updatetime),120)+'|||'
                                   from PhoneBasicInfo ";
                // max() over an empty table yields NULL. Under SQL Server's default setting,
                // concatenating NULL with '|||' stays NULL, so the cell reads back as DBNull and
                // ToString gives an empty string.
                DataTable dtime = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                if (dtime.Rows.Count > 0)
                {
                    //判断是否为空
                    try
                    {
                        PwltBasicinfo_updatetime = dtime.Rows[0][0].ToString();

                    }
                    catch
                    {

                    }
                }
                //GETNOW
                string abdc;
                DateTime dtime2 = DateTime.Now;
                // The current time passes through a formatted string, which cuts it to whole
                // seconds before the subtraction.
                abdc = dtime2.ToString("yyyy-MM-dd HH:mm:ss");

                if (PwltBasicinfo_updatetime.Length > 0)
                {
                    dd = (Convert.ToDateTime(abdc) - Convert.ToDateTime(PwltBasicinfo_updatetime)).TotalMinutes;

                }

                // Within one minute of the last update, the existing archive name is returned
                // without rebuilding. For example, an update 40 seconds ago gives dd of about 0.67
                // and takes this path.
                if (dd < 1)
                {
                    return DbName + "Tempallerr_1001";
                }




                string wltpicmax = ("10000000000000000000");

                // Reads the max value of the price-type row with keyid 2 and edition 0.
                sql =@"select PpriceType_max from PhonePriceType where PpriceType_keyid='2'  and PpriceType_editions='0'";
                   

                DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // When that value equals the wltpicmax text, every PhoneBasicInfo row is deleted.
                // The status Tempallsame_1000 is then returned without the DbName prefix that the
                // other results carry.
                if (dt2.Rows.Count > 0)
                {
                    //判断是否为空
                    if (dt2.Rows[0][0].ToString().Equals(wltpicmax) == true)
                    {
                        //清空数据
                        string sql2 = @"DELETE FROM  [PhoneBasicInfo] ";
                        int i2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2);
                        return "Tempallsame_1000";
                    }

                }

                //---------------------------------
                string RootPath = ConfigurationManager.AppSettings["LocalPgsqlDb"];
                // Same 12-character trim as in the picture builder. DbTable gets the full form and
                // file calls get the trimmed one.
                string Temp_RootPath = RootPath.Substring(12, RootPath.Length - 12);
                string newDbaName = DbName + FnameRandom() +".dbq";//新产生一个sql数据库文件名

                string DbPath = RootPath + newDbaName;//新产生一个sql数据库地址

                //创建&连接新产生一个sql数据库
                bool xcse2 = DbTable.CreateSqliteDb(Temp_RootPath + newDbaName);
                BasePhoneInterface pmhhtpi = PhoneInterfaceManger.getPhoneInterfaceVersion(EditionName);
                // The phone-interface implementation chosen for EditionName first fills the
                // basic-info part of the SQLite file. The picture-table copy below then adds to
                // the same file.
                bool zzz = pmhhtpi.Belrator_PriceType_BasicInfoData_FillSqlite(DbName, DbPath, "", EditionName);

                // Passes the folder name from readataVirual along with the table name. A failed
                // copy returns the wltpicmax text and leaves the dated file in the temp folder.
                bool wazhegeshibushiyonglei = DbTable.SQLServerReadToSQLite_Public(EditionName,
                                                                                   DbName, 
                                                                                 "BelratorPriceType_RalmevelPic", 
                                                                                 DbPath,
                                                                                 readataVirual());

                if (!wazhegeshibushiyonglei)
                {
                    return wltpicmax;
                }

                //1、读服务器bas-DbTable-DbMin-PhoneInterface-(DownData)-SQLserver算法与创建基础类
                //2、建索引
                string sqlIndex = @"CREATE INDEX
                                              PhoneBasicInfo_ralmevelBarCode  ON 
                                                                        PhoneBasicInfo
                                                                        ( PwltBasicinfo_barcode asc ) ";

                // This index is created through the SQL Server helper for DbName, not on the
                // SQLite file.
                int iiindex = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlIndex);

                string wlttemp = string.Empty;
                try
                {
                    //删除这两个文件--开始
                    if (System.IO.File.Exists(Temp_RootPath + DbName + ".dbq"))
                    {
                        // Clears the read-only attribute so the delete cannot fail on it. The old
                        // archive below gets the same treatment.
                        System.IO.File.SetAttributes((Temp_RootPath + DbName + ".dbq"), System.IO.FileAttributes.Normal);
                        System.IO.File.Delete(Temp_RootPath + DbName + ".dbq");
                    }
                    if (System.IO.File.Exists(Temp_RootPath + DbName + "Tempallerr_1001"))
                    {
                        System.IO.File.SetAttributes((Temp_RootPath + DbName + "Tempallerr_1001"), System.IO.FileAttributes.Normal);
                        System.IO.File.Delete(Temp_RootPath + DbName + "Tempallerr_1001");
                    }
                    //删除这两个文件--结束

                    //修改文件名
                    FileInfo fi = new FileInfo(Temp_RootPath + newDbaName);

                    // The fixed name must be free before MoveTo, so the deletes above have to come
                    // first.
                    fi.MoveTo(Path.Combine(new string[] { (Temp_RootPath + DbName + ".dbq") }));
                    //获得文件流--压缩
                    bool zipbo = ZipFile(Temp_RootPath + DbName + ".dbq",
                          Temp_RootPath + DbName + "Tempallerr_1001", out wlttemp);

                    //增加时间
                    string sql4 = @"INSERT INTO DownDbNameTable (Id, [downdbname_name], [downdbname_time])  values 
                                         (1,'  ',CONVERT(DATETIME, '" + (System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss") + 
                                         @"',120) )";

                    // Logs the build with a fixed Id of 1 and a blank name. The time is formatted
                    // as text and turned back into a DATETIME with style 120, which reads
                    // yyyy-mm-dd hh:mi:ss.
                    int i4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql4);


                    // The archive is written to DbName + Tempallerr_1001 with no extension. This
                    // is the same name the one-minute early exit returns, so a client calling
                    // again soon receives the previous archive.
                    return DbName + "Tempallerr_1001";
                }
                catch (Exception)
                {
                    //删除所有一天前的临时文件
                    System.IO.DirectoryInfo di = new DirectoryInfo(Temp_RootPath);
                    // A failure in the delete, rename, zip or log step clears files in the temp
                    // folder that were created more than one day ago.
                    System.IO.FileInfo[] FileNames = di.GetFiles();
                    for (int i = 0; i < FileNames.Length; i++)
                    {
                        DateTime ddd = DateTime.Now;


                        // Example: a file created 30 hours ago gives TotalDays of 1.25 and is
                        // deleted. A file created exactly 24 hours ago gives 1.0 and stays.
                        TimeSpan abc = new TimeSpan(ddd.Ticks) - new TimeSpan(FileNames[i].CreationTime.Ticks);
                        if (abc.TotalDays > 1)
                        {
                            try
                            {
                                // A file that cannot be deleted, such as one still open, is
                                // skipped so the loop runs over every file.
                                FileNames[i].Delete();
                            }
                            catch
                            {

                                //抓不到啊
                            }

                        }

                    }


                    // Drops the bq of .dbq and appends NoData, giving DbName-stamp-.dNoData.
                    return newDbaName.Substring(0, newDbaName.Length - 2) + "NoData";
                }
            }

        }


        /// <summary>
        /// 下载指定经销商数据库
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="EditionName"></param>
        /// <returns>返回信息_db文件名字</returns>
        public string UpdateRalmevelDatabaseDealers(string DbName, string EditionName)
        {
            //不允许客户端频繁调用
            lock (LockObj)
            {
                // Follows the same steps as UpdateRalmevelDatabases under the same static lock, so
                // the two never run at the same time. Only the dated and fixed .dbq names differ,
                // carrying Dealers.
                string PwltBasicinfo_updatetime = "";
                double dd = 100d;
                //先判断上次更新时间 取array数组
                string sql = @"select Convert(nvarchar(50),max(PwltBasicinfo_updatetime),120)+'|||'
                                   from PhoneBasicInfo ";
                DataTable dtime = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                if (dtime.Rows.Count > 0)
                {
                    //判断是否为空
                    try
                    {
                        PwltBasicinfo_updatetime = dtime.Rows[0][0].ToString();

                    }
                    catch
                    {

                    }
                }
                //GETNOW
                string abdc;
                DateTime dtime2 = DateTime.Now;
                abdc = dtime2.ToString("yyyy-MM-dd HH:mm:ss");

                if (PwltBasicinfo_updatetime.Length > 0)
                {
                    dd = (Convert.ToDateTime(abdc) - Convert.ToDateTime(PwltBasicinfo_updatetime)).TotalMinutes;

                }

                // Same one-minute guard as the full build. It returns the shared archive name,
                // which the full build may have written.
                if (dd < 1)
                {
                    return DbName + "Tempallerr_1001";
                }




                string wltpicmax = ("10000000000000000000");

               sql = @"select PpriceType_max from PhonePriceType where PpriceType_keyid='2' and PpriceType_editions='0'";
                DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                if (dt2.Rows.Count > 0)
                {
                    //判断是否为空
                    if (dt2.Rows[0][0].ToString().Equals(wltpicmax) == true)
                    {
                        //清空数据
                        string sql2 = @"DELETE FROM  [PhoneBasicInfo] ";
                        int i2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2);
                        // Same edition-0 check as the full build: the matching value empties
                        // PhoneBasicInfo before returning.
                        return "Tempallsame_1000";
                    }

                }

                //---------------------------------
                string RootPath = ConfigurationManager.AppSettings["LocalPgsqlDb"];
                string Temp_RootPath = RootPath.Substring(12, RootPath.Length - 12);
                // Only this name and the fixed name below differ from the full build's file names.
                string newDbaName = DbName + FnameRandom() + "Dealers.dbq";//新产生一个sql数据库文件名

                string DbPath = RootPath + newDbaName;//新产生一个sql数据库地址

                //创建&连接新产生一个sql数据库
                bool xcse2 = DbTable.CreateSqliteDb(Temp_RootPath + newDbaName);
                BasePhoneInterface pmhhtpi = PhoneInterfaceManger.getPhoneInterfaceVersion(EditionName);
                bool zzz = pmhhtpi.Belrator_PriceType_BasicInfoData_FillSqlite(DbName, DbPath, "", EditionName);

                bool wazhegeshibushiyonglei = DbTable.SQLServerReadToSQLite_Public(EditionName,
                                                                                   DbName, 
                                                                                 "BelratorPriceType_RalmevelPic", 
                                                                                 DbPath,
                                                                                 readataVirual());

                if (!wazhegeshibushiyonglei)
                {
                    // A failed table copy returns the wltpicmax text and leaves the dated Dealers
                    // file behind.
                    return wltpicmax;
                }

                //1、读服务器bas-DbTable-DbMin-PhoneInterface-(DownData)-SQLserver算法与创建基础类
                //2、建索引
                string sqlIndex = @"CREATE INDEX
                                              PhoneBasicInfo_ralmevelBarCode  ON 
                                                                        PhoneBasicInfo
                                                                        ( PwltBasicinfo_barcode asc ) ";

                int iiindex = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlIndex);

                string wlttemp = string.Empty;
                try
                {
                    //删除这两个文件--开始
                    if (System.IO.File.Exists(Temp_RootPath + DbName + "Dealers.dbq"))
                    {
                        System.IO.File.SetAttributes((Temp_RootPath + DbName + "Dealers.dbq"), System.IO.FileAttributes.Normal);
                        System.IO.File.Delete(Temp_RootPath + DbName + "Dealers.dbq");
                    }
                    if (System.IO.File.Exists(Temp_RootPath + DbName + "Tempallerr_1001"))
                    {
                        System.IO.File.SetAttributes((Temp_RootPath + DbName + "Tempallerr_1001"), System.IO.FileAttributes.Normal);
                        System.IO.File.Delete(Temp_RootPath + DbName + "Tempallerr_1001");
                    }
                    //删除这两个文件--结束

                    //修改文件名
                    FileInfo fi = new FileInfo(Temp_RootPath + newDbaName);

                    // After the rename, DbName + Dealers.dbq always holds the newest dealer build.
                    fi.MoveTo(Path.Combine(new string[] { (Temp_RootPath + DbName + "Dealers.dbq") }));
                    //获得文件流--压缩
                    bool zipbo = ZipFile(Temp_RootPath + DbName + "Dealers.dbq",
                          Temp_RootPath + DbName + "Tempallerr_1001", out wlttemp);

                    //增加时间
                    string sql4 = @"INSERT INTO DownDbNameTable (Id, [downdbname_name], [downdbname_time])  values 
                                         (1,'  ',CONVERT(DATETIME, '" + (System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss") + 
                                         @"',120) )";

                    // Logs the dealer build in DownDbNameTable the same way as the full build,
                    // with Id 1 and a blank name.
                    int i4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql4);


                    // The archive name matches UpdateRalmevelDatabases, so whichever of the two
                    // ran last leaves its archive under DbName + Tempallerr_1001.
                    return DbName + "Tempallerr_1001";
                }
                catch (Exception)
                {
                    // Unlike the full build, a failure here leaves older temp files in place.
                    return newDbaName.Substring(0, newDbaName.Length - 2) + "NoData";
                }
            }

        }


        /// <summary>
        /// 下载指定版本数据库(带适用范围)
        /// </summary>
        /// <param name="EditionName">版本名字</param>
        /// <param name="xiwamaxtime">保留最大时间戳</param>
        /// <param name="xiwamaxnumber">保留最大条数,条数要小于1000</param>
        /// <param name="Table">表名,多个逗号分隔，如果表名为空则本地数据库无此表</param>
        /// <param name="DbName">用户名</param>
        /// <returns></returns>
        public object GetRalmevelCYDatabase(string EditionName, string xiwamaxtime, string xiwamaxnumber, string Table, string DbName)
        {

            string RootPath = ConfigurationManager.AppSettings["LocalPgsqlDb"];
             string Temp_RootPath = RootPath.Substring(12, RootPath.Length - 12);
             string newDbaName = DbName + FnameRandom() + ".dbq";//新产生一个sql数据库文件名

             string DbPath = RootPath + newDbaName;//新产生一个sql数据库地址


            //---20150829-----得到下载的同时，也得下载基础资料(同下载全部同)
            BasePhoneInterface pmhhtpi = PhoneInterfaceManger.getPhoneInterfaceVersion(EditionName);
            // Fills basic info through the edition's interface with empty path arguments, then
            // hands the ranged download to UpdateRalmevelCYDatabase. No lock is taken on this
            // path.
            bool zzz = pmhhtpi.Belrator_PriceType_BasicInfoData_FillSqlite(DbName, "", "", EditionName);


            UpdateRalmevelCYDatabase oneob = new UpdateRalmevelCYDatabase();
            return oneob.GetRalmevelCYDatabase(EditionName, DbName, xiwamaxtime, xiwamaxnumber, Table);
        }




        /// <summary>
        /// 获得货品图片
        /// </summary>
        /// <returns></returns>
        public DataTable GetPTypeImage(string dbname, string EditionName,string ptypeid, string nubcount)
        {
            // wherestr becomes the TOP count. A nubcount of 5 gives top (5); an empty or
            // non-numeric nubcount leaves it empty.
            string wherestr = "";
            if (string.IsNullOrEmpty(nubcount))
            {

            }
            else
            {
                //兼容老代吗
                int nub;
                if (int.TryParse(nubcount, out nub))
                {
                    wherestr = string.Format(@"({0})", nub);
                }
            }

            // Quotes inside ptypeid are doubled before being placed in the literal, so a'b is sent
            // as 'a''b', and null becomes an empty string. Rows come back newest first by
            // wltpic_times.
            string sql = string.Format(@"select top {0}  
                                                 wltpic_pic 
                                                ,wltpic_times
                                                from  
                                              BelratorPriceType_RalmevelPic
                                             where wltpic_barcode ='{1}' 
                                             order by wltpic_times desc ", wherestr, (ptypeid ?? "").Replace("'", "''"));
            return SQLDBManger.getDbHelper(dbname).Query(sql).Tables[0];
        }



        //---------------------------------------------------
        /// <summary>
        /// 如果逻辑有调用新的函数，记录这里
        /// </summary>
        /// <returns></returns>
        private  string readataVirual()
        {
            //你的物理路径
            string initilPath = HttpContext.Current.Server.MapPath(@"/AuthenticationCode/Image/");//获取当前物理路径

            //你需要获得路径
            string targetPath = HttpContext.Current.Server.MapPath(@"/bin/UserApp/DataTemp/");//

            //把最后的斜杠去掉
            string TrimPath = initilPath.TrimEnd(@"\".ToCharArray());

            // Needs a live request, since HttpContext.Current is null outside one. Trailing
            // backslashes are trimmed so that LastIndexOf finds the separator before the last
            // folder name.
            string TrimPath2 = targetPath.TrimEnd(@"\".ToCharArray());

            //取出项目文件名
            int indexSub = TrimPath.LastIndexOf(@"\");

            int indexSub2 = TrimPath2.LastIndexOf(@"\");
            string strFileName = TrimPath.Substring(indexSub + 1);

            string strFileName2 = TrimPath2.Substring(indexSub2 + 1);

            // The last folder names of the two mapped paths are compared without regard to case or
            // surrounding spaces. The first name is returned when they differ; otherwise an empty
            // string is returned.
            if (!strFileName.ToUpper().Trim().Equals(strFileName2.ToUpper().Trim()))
            {
                return strFileName;
            }
            return "";

        }
        /// <summary>
        /// Compresses one file into a new single-entry archive and overwrites any file already at
        /// zipFilePath. On error it returns false with the message in err instead of throwing; only
        /// an exactly empty FilePath is rejected up front.
        /// </summary>
        public bool ZipFile(string FilePath, string zipFilePath, out string err)
        {
            err = "";
            if (FilePath == string.Empty)
            {
                err= "要压缩的文件不存在";
                return false;
            }
            try
            {
                using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
                {

                    // Level 9 is the highest compression setting. The entry carries only the file
                    // name, so unpacking creates no folders.
                    s.SetLevel(9);
                    byte[] buffer = new byte[4096];
                    ZipEntry entry = new ZipEntry(Path.GetFileName(FilePath));
                    entry.DateTime = DateTime.Now;
                    s.PutNextEntry(entry);

                    using (FileStream fs = File.OpenRead(FilePath))
                    {
                        int sourceBytes;
                        do
                        {
                            // Copies in 4096-byte blocks. The final Read returns 0, so an empty
                            // write happens before the loop ends.
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }
                    // Finish writes the archive's central directory, without which the zip cannot
                    // be read.
                    s.Finish();
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
            // Reaching here means the whole file was written to the archive without an exception.
            return true;
        }


        //---------------------------------------------------
    }
}
