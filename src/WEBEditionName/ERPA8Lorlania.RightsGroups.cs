/*
 * Builds SQL text by string concatenation and runs it through the helper that
 * DBManager.SQLDBManger.getDbHelper returns for the named database. That helper is fetched again
 * for each statement, and the class keeps no state between calls. The methods cover deleting item
 * images, reading single settings, importing staff links onto items, and managing permission
 * groups, which live as rows in userinfo with their rights in limitpower. Paged lists use a
 * zero-based row offset with ROW_NUMBER. AddFastSetRightsGroup only returns SQL, which the caller
 * then passes to UpdateFastSetRightsGroup to run.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// A8Lorlania
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 删除商品图片
        /// </summary>
        /// <param name="ptypeid">商品Id</param>
        /// <param name="count">图片类型</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>影响行数</returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            // Both values are quote-doubled before they go inside single-quoted literals, and
            // every later statement reuses the escaped text; "1" and "2" contain no quote, so the
            // comparisons below still match.
            ptypeid = EscapeSqlLiteral(ptypeid);
            count = EscapeSqlLiteral(count);
            StringBuilder strArr = new StringBuilder();
            strArr.Append("delete from item_img where tableid='");
            strArr.Append(ptypeid);
            strArr.Append("' and type='");
            strArr.Append(count);
            strArr.Append("' ");
            // Deletes the item's images of the requested type; this row count is what the method
            // returns when no follow-up delete is chosen.
            int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strArr.ToString());

            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select * from Item_Img where TableId='" + ptypeid + "'");
            // Counts the Item_Img rows the item has left after the first delete; that count picks
            // the follow-up step.
            int rst = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;

            StringBuilder sb = new StringBuilder();
            // Two rows left: type "1" deletes the item_img rows whose id is referenced by the
            // item's Item_ImgSec type-7 rows, type "2" deletes those Item_ImgSec rows, and any
            // other type returns the first count. One row left: deletes the item's type-7 Item_Img
            // rows. Zero, or three and more: returns the first count.
            if (rst == 2)
            {
                if (count == "1")
                {
                    sb.Append("delete item_img from item_img,Item_ImgSec where  item_img.id=Item_ImgSec.IsUseded  and Item_Img.TableId='" + ptypeid + "'  and Item_ImgSec.TableId='" + ptypeid + "' and Item_ImgSec.type=7");
                }
                else if (count == "2")
                {
                    sb.Append("delete Item_ImgSec where TableId='" + ptypeid + "' and type=7");
                }
                else
                {
                    return result;
                }
            }
            else if (rst == 1)
            {
                sb.Append("delete Item_Img where TableId='" + ptypeid + "' and type=7");
            }
            else
            {
                return result;
            }

            // On this path only the follow-up delete's row count is returned. For example, with
            // count "2" and two rows left, the result is the number of Item_ImgSec rows removed.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 获取库存标准
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsStockStandards(string DBName)
        {
            // Reads one setting row chosen by a fixed sort code.
            string strSql = "SELECT ValueInfo FROM FunctionSort WHERE SortCode= '0205-1'";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // Only the first row is used if several match; with no row the result is an empty
            // string.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ValueInfo"].ToString();
                
            }
            else
                return "";
        }

        /// <summary>
        /// Sets Producer on btype rows with WayType 0 to the FullName of the btype whose BTypeId is
        /// btypeid; if no such btype exists, the scalar subquery yields NULL and Producer becomes
        /// NULL.
        /// </summary>
        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            btypeid = EscapeSqlLiteral(btypeid);
            fullname = EscapeSqlLiteral(fullname);
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"update b set b.Producer= (select FullName from btype where BTypeId='" + btypeid + "') ");
            strSql.Append(@"from item a,btype b,usergroup c where ");
            // Items qualify when their producerid is a btype whose producerid equals fullname with
            // WayType 0, or whose fullname equals fullname. They also need a usergroup link to
            // btypeid. Alias b is limited only by WayType=0, so once any item/usergroup pair
            // qualifies, every WayType-0 btype row is updated.
            strSql.Append(@"(a.producerid in(select btypeid from btype where (producerid='" + fullname + "' and WayType=0) or fullname='" + fullname + "')) and ");
            strSql.Append(@"(b.WayType=0) and ");
            strSql.Append(@"(a.ptypeid=c.ptypeid and c.btypeid in('" + btypeid + "'))");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 根据对应的商品员工信息获取主管全名和数量
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <param name="fullName">主管全名</param>
        /// <param name="etypeid">员工Id与商品Id集合（如1,2;3,4）</param>
        /// <returns>影响行数</returns>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            // etypeid holds pairs such as "1,2;3,4"; only the first field of each pair is used.
            etypeid = EscapeSqlLiteral(etypeid);
            string strEtypeidOrPtypeId = string.Empty;
            //处理EtypeId与PtypeId转SQL
            if (!string.IsNullOrEmpty(etypeid))
            {
                // RemoveEmptyEntries drops empty segments, so "1,2;" yields one entry. An entry
                // without a comma is used whole.
                string[] sArray = etypeid.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < sArray.Length; j++)
                {
                    string etype = sArray[j].Split(',')[0];

                    // The literal entry "Select selectvalue" becomes a row for '0' followed by "
                    // union all ".
                    if (etype.Equals("Select selectvalue"))
                    {
                        strEtypeidOrPtypeId += string.Format(@"Select '{0}' Ptypeid union all ", 0);
                    }
                    else
                    {
                        // The first entry starts the derived table and later ones are prefixed
                        // with "union all". For "1,2;3,4" this gives "Select '1' Ptypeid  union
                        // all Select '3' Ptypeid".
                        if (j == 0)
                        {
                            strEtypeidOrPtypeId += string.Format(@"Select '{0}' Ptypeid ", etype);
                        }
                        else
                        {
                            strEtypeidOrPtypeId += string.Format(" union all Select '{0}' Ptypeid", etype);
                        }
                    }
                }
            }

            #region 查询是获取到Item表Ptypeid数据
            // Matches Item rows whose EtypeID equals one of the listed values; each match supplies
            // a Ptypeid and a WriterName.
            string strSql = string.Format(@"Select Ptypeid,WriterName from Item a,({0}) b where a.EtypeID=b.Ptypeid ", strEtypeidOrPtypeId);
            DataTable iTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            #endregion

            int num = 0;
            if (iTable.Rows.Count > 0)
            {
                DataTable dt = new DataTable();
                string strSql2 = string.Empty;
                string ptypeids = string.Empty;

                for (int i = 0; i < iTable.Rows.Count; i++)
                {
                    // The ptypeid goes into the SQL without quotes and is compared with ParentId3
                    // of items whose PType is '2'.
                    string str2 = "SELECT WriterName FROM item WHERE PType='2' AND ParentId3=" + iTable.Rows[i]["ptypeid"].ToString();
                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str2).Tables[0];

                    // When such child items exist, the WriterName is appended to fullName with a
                    // trailing ';' and ptypeids gets a trailing ';'; otherwise ptypeids is the
                    // bare id. ptypeids is reassigned for each row, so it only holds the current
                    // row's value. Example: ptypeid 15 with children gives "15;".
                    if (dt.Rows.Count > 0)
                    {
                        fullName += iTable.Rows[i]["WriterName"].ToString() + ";";
                        ptypeids = iTable.Rows[i]["ptypeid"].ToString() + ";";
                    }
                    else
                    {
                        ptypeids = iTable.Rows[i]["ptypeid"].ToString();
                    }
                    // Two updates per row are appended to one batch. The first copies BarCodeDif
                    // into BarCode, writes ptypeids to PrintDate, WriterName to Int13 and the
                    // ptypeid to WriterName. The second writes ptypeids to Comment and the current
                    // time to Int13, so the earlier Int13 value is overwritten.
                    strSql2 += "update item set BarCode=BarCodeDif,PrintDate='";
                    strSql2 += ptypeids;
                    strSql2 += "',Int13='";
                    strSql2 += iTable.Rows[i]["WriterName"].ToString();
                    strSql2 += "',WriterName='";
                    strSql2 += iTable.Rows[i]["ptypeid"].ToString();
                    strSql2 += "' WHERE PTypeId='";
                    strSql2 += iTable.Rows[i]["ptypeid"].ToString();
                    strSql2 += "';";
                    strSql2 += "update item set Comment='";
                    strSql2 += ptypeids;
                    strSql2 += "',Int13='";
                    strSql2 += System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    strSql2 += "' WHERE PTypeId='" + iTable.Rows[i]["ptypeid"].ToString() + "';";
                }
                // fullName is a ref parameter, so the caller's existing text is kept and appended
                // to. Removing the last character drops the final ';'; if nothing was appended,
                // the last character of the caller's own text is removed instead.
                if (!string.IsNullOrEmpty(fullName))//移除fullName数据最后一个;符号
                    fullName = fullName.Remove(fullName.Length - 1, 1);

                // The whole batch runs once and its row count is not used; the method returns the
                // number of matched Item rows, or 0 when none matched.
                int nn = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2);
                num = iTable.Rows.Count;
            }
            return num;
        }

        /// <summary>
        /// 是否需要用户权限判定
        /// </summary>
        /// <returns>subvalue 【0否  1是】 </returns>
        public override string IsUserPower(string DBName)
        {
            string strSql = @"SELECT subvalue from UserPit";

            // The first column of the UserPit query is read through the helper's sqltoname with
            // index 0 and returned unchanged.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0);
        }

        /// <summary>
        /// 查询用户权限是否可用
        /// </summary>
        /// <param name="loginid">用户</param>
        /// <returns></returns>
        public override System.Data.DataTable IsUserLimit(string loginid, string DBName)
        {
            loginid = EscapeSqlLiteral(loginid);
            // Returns the ValueSource column for the login; the table is empty when no UserInfo
            // row matches.
            string strSql = "SELECT ValueSource FROM UserInfo WHERE LoginID='" + loginid + "'";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取手机通-用户权限列表获取--LimitId
        /// </summary>
        /// <param name="page">分页起始</param>
        /// <param name="pagesize">分页大小</param>
        /// <param name="count">返回总行数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>列表</returns>
        public override System.Data.DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            // count covers every UserInfo row, while the page query keeps only rows whose
            // MIddleCInfo starts with 'EndUser', so count can exceed the rows reachable by paging.
            string strSqlC = @"SELECT Count(*) FROM UserInfo";
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC);

            // page is a zero-based row offset, not a page number: rows page+1 to page+pagesize are
            // returned, so page=20 and pagesize=10 gives rows 21–30. IsUse is always 0 in this
            // result.
            string strSql = string.Format(@"select * from (select top 100 PERCENT a.*,ROW_NUMBER() 
                over(order by LoginId) as temprownumber from(
                SELECT userid as LoginId,UserName as LoginName,LimitId,0 as IsUse FROM UserInfo where MIddleCInfo like 'EndUser%' 
                )a order by LoginId)aa where temprownumber>=({0}) and temprownumber<=({1})", page + 1, page + pagesize);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取手机通-用户权限顺带信息--GuidGetUserLimit
        /// </summary>
        /// <param name="typeid">typeid</param>
        /// <param name="VirualName">虚仓</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>列表</returns>
        public override System.Data.DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            typeid = EscapeSqlLiteral(typeid);
            VirualName = EscapeSqlLiteral(VirualName);
            string name = "";
            // A non-empty VirualName adds one extra row with typeId 500 and that name.
            if (!string.IsNullOrEmpty(VirualName))
            {
                name = @"union all(select 500 as typeId,null PTypeid, '" + VirualName + @"' FullName_CN,null FatherId)";
            }
            else
            {
                name = "";
            }

            // The result combines a virtual-warehouse row whose typeId is Etype.IsUse for EType
            // 500, and typeid-510 UserBdk rows with no LoginID. It adds FlagType-0 limit_restore
            // rows whose PTypeId is granted to the user's typeid, either through UserGroupInfo
            // membership or through UserInfo.LimitId values passed to split with ','. It also adds
            // EtypeId-1 Limit_Restore rows and the optional row above. The first UNION removes
            // duplicate rows.
            string strSql = @"SELECT 
                            (Select IsUse From Etype WHERE Etype.EType=500 ) as typeId,null PTypeid,'虚拟仓库' FullName_CN,null FatherId union 
                            select typeid,null PTypeid, '报溢柜' FullName_CN,null FatherId from UserBdk WHERE coalesce(LoginID,'')='' and typeid=510  union all  
                            select a.EtypeId typeId,a.PTypeId,b.FullName_CN,a.FatherId   from limit_restore a  inner join etype b on a.EtypeId = b.EType
                            
                            where  FlagType=0 
                            and a.PTypeId in (    --已经被授权的部门列表  
                                            SELECT PTypeId FROM UserLimitPower UP 
                                            WHERE RightsId in 
                                             (
                                               SELECT RightsId FROM UserLimitRights URS 
                                               INNER JOIN  UserGroupInfo UGS ON URS.LimitId=UGS.LimitId
                                               INNER JOIN UserInfo US ON UGS.LoginID=US.LoginId WHERE US.typeID='" + typeid + @"'
                                            )
                                            union 
                                            SELECT PTypeId FROM UserLimitPower UP WHERE RightsId in(
                                               SELECT RightsId FROM UserLimitRights URS WHERE URS.LimitId in (
                                                     SELECT value from (SELECT UI.LimitId FROM UserLimitRights UR 
                                                       INNER JOIN UserInfo UI ON UR.LimitId=UI.LimitId WHERE Typeid='" + typeid + @"') as QQ
                                                     CROSS apply
                                                     split(QQ.LimitId,',')) 
                                               )
                                            )
                                            union 
                                            select typeid,ptypeid,FullName_CN,FatherId from Limit_Restore WHERE EtypeId=1
                                            and FlagType=0 " + name + @"
                                            order by typeId,FatherId,PTypeId";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 更新用户权限绑定信息
        /// </summary>
        /// <param name="loginid">绑定用户</param>
        /// <param name="guid">绑定手机guid</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            loginid = EscapeSqlLiteral(loginid);
            guid = EscapeSqlLiteral(guid);
            // Returns true when at least one userinfo row with this UserID was updated.
            string strSql = @"update userinfo set productGUID='" + guid + "' where UserID='" + loginid + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }

        /// <summary>
        /// 解绑用户权限绑定信息
        /// </summary>
        /// <param name="loginid">绑定用户</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
            loginid = EscapeSqlLiteral(loginid);
            // Unbinding writes an empty string rather than NULL into productGUID.
            string strSql = "update userinfo set productGUID='' where UserID='" + loginid + "'";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }

        /// <summary>
        /// 获取权限组列表
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <param name="pagesize">分页数据</param>
        /// <param name="page">分页起始点</param>
        /// <param name="count">返回总行数</param>
        /// <returns>权限组列表</returns>
        public override System.Data.DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            // Uses the same zero-based offset window as the user list, ordered by LimitId.
            string strSql = string.Format(@"SELECT * from(SELECT LimitId,UserCode as LimitCode,UserName as LimitName,Conment as Remark,ROW_NUMBER() over(order by LimitId) AS RowIndex FROM UserInfo)aa WHERE RowIndex >=({0}) and RowIndex <=({1})", page + 1, page + pagesize);
            // The count skips rows with LimitId -9999, while the page query above includes them.
            string strSqlC = string.Format(@"SELECT Count(*) FROM UserInfo WHERE LimitId!=-9999");

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取权限设置列表
        /// <param name="page">分页起始点</param>
        /// <param name="pagesize">分页数据</param>
        /// <param name="count">返回总行数</param>
        /// <param name="strWhere">查询条件</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>权限组列表</returns>
        /// </summary>
        public override System.Data.DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is placed after the table alias a exactly as given, in both the count and
            // the page query. It must therefore be empty or a complete WHERE clause that uses
            // alias a, and the same clause keeps count in step with the page.
            string strSqlC = string.Format(@"SELECT count(*) FROM limitpower a  {0}", strWhere);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC);

            StringBuilder strSql = new StringBuilder();
            // Rid comes from a.limitid and StatusUse is the constant '0'; rows page+1 to
            // page+pagesize are returned in UserID order.
            strSql.Append(string.Format(@"SELECT * FROM (
                                            SELECT top 100 PERCENT UserID as LoginId,richvalue as NodeType,[name] as NodeName,a.limitid as Rid,'0' as StatusUse,ROW_NUMBER() over(order by UserID) as temprownumber FROM [dbo].[limitpower] a " + strWhere + @" 
                                            )a WHERE  temprownumber >=({0}) and temprownumber <=({1})", page + 1, page + pagesize));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 检查权限组是否存在
        /// </summary>
        /// <param name="limitCode">权限组编码</param>
        /// <param name="limitName">权限组名称</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>是否重复</returns>
        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            limitCode = EscapeSqlLiteral(limitCode);
            limitName = EscapeSqlLiteral(limitName);
            // A group counts as existing if any userinfo row has the same code or the same name.
            string strSqlC = string.Format(@"SELECT count(*) FROM userinfo WHERE UserCode='{0}' or UserName='{1}'", limitCode, limitName);

            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC) > 0;
        }

        /// <summary>
        /// 更新权限组
        /// </summary>
        /// <param name="LimitId">权限组ID</param>
        /// <param name="limitCode">权限组编码</param>
        /// <param name="limitName">权限组名称</param>
        /// <param name="comment">权限组备注</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            LimitId = EscapeSqlLiteral(LimitId);
            limitCode = EscapeSqlLiteral(limitCode);
            limitName = EscapeSqlLiteral(limitName);
            comment = EscapeSqlLiteral(comment);
            // The row is found by userid; AddLimitGroup stores the group code as UserID, so
            // LimitId is that code here.
            string strSql = string.Format(@"update userinfo set UserCode='{0}',UserName='{1}',Conment='{2}' WHERE userid='{3}'",
                                            limitCode, limitName, comment, LimitId);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 删除权限组
        /// </summary>
        /// <param name="id">权限组id</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override bool DelLimitGroup(string id, string DBName)
        {
            id = EscapeSqlLiteral(id);
            string strSql = string.Format(@"delete from userinfo where userid = '{0}'", id);

            // limitpower rows are removed only after a userinfo row was deleted. The result is
            // true no matter how many limitpower rows went, and false when no group matched.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                strSql = string.Format(@"delete from limitpower where userid = '{0}'", id);
                int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取手机通配置树菜单
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override System.Data.DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // limitdefault is joined three times. B keeps only items whose parent has ItemType 2,
            // C supplies ItemName by ItemRid, and D supplies the parent value through the same
            // join as B.
            strSql.Append(@"SELECT D.ParentValue,A.tbValue,A.NodeName,A.ItemValue,C.ItemName,A.ItemRid,A.NodeType,A.Express FROM limititem A 
                            INNER JOIN limitdefault B ON A.ParentValue=B.ItemValue 
                            INNER JOIN limitdefault C ON A.ItemRid=C.ItemRid 
                            INNER JOIN limitdefault D ON A.ParentValue=D.ItemValue
                            WHERE B.ItemType=2
                            ORDER BY B.ItemRid,C.ItemRid,C.SortCode");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 添加权限组
        /// </summary>
        /// <param name="limitCode">权限组编码</param>
        /// <param name="limitName">权限组名称</param>
        /// <param name="comment">权限组备注</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>是否成功</returns>
        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            limitCode = EscapeSqlLiteral(limitCode);
            limitName = EscapeSqlLiteral(limitName);
            comment = EscapeSqlLiteral(comment);
            // The insert runs only when no row already has this UserCode, so a duplicate code
            // inserts nothing and the method returns false. UserID is set to the code, and
            // CreateDate uses DateTime.Now in the current culture's default format.
            string strSql = string.Format(@"insert into userinfo(UserCode,UserName,UserID,Conment,CreateDate) 
                                            SELECT '{0}'as UserCode,'{1}'as UserName,'{0}'as UserID,'{2}'as Conment,'{3}'as CreateDate 
                                            WHERE NOT EXISTS (SELECT UserCode FROM userinfo WHERE UserCode='{0}') ", limitCode, limitName, comment, System.DateTime.Now.ToString());
            bool flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;

            if (flag)
            {
                // Copies the new row's UserID into LimitId, so code "G01" ends with UserID and
                // LimitId both "G01".
                strSql = string.Format(@"update userinfo SET LimitId=(select top 1 UserID from userinfo where  UserCode='{0}') WHERE UserCode='{0}'", limitCode);
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            else return flag;
        }

        /// <summary>
        /// 检查权限组编辑是否已存在
        /// </summary>
        /// <param name="LimitId">权限组ID</param>
        /// <param name="limitCode">权限组编码</param>
        /// <param name="limitName">权限组名称</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>是否存在</returns>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            LimitId = EscapeSqlLiteral(LimitId);
            limitCode = EscapeSqlLiteral(limitCode);
            limitName = EscapeSqlLiteral(limitName);
            // Same duplicate test as ExistLimitGroup, but it ignores the group being edited,
            // identified by its UserID.
            string strSqlC = string.Format(@"SELECT count(*) FROM userinfo WHERE (UserCode='{0}' or  UserName='{1}') and UserID != '{2}'", limitCode, limitName, LimitId);

            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC) > 0;
        }

        /// <summary>
        /// 获取手机通配置服务列表
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>列表</returns>
        public override System.Data.DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Each row becomes "tbValue__len__len", using the byte lengths of sqlValue and
            // StrValue; tbValue 'X' with 12 and 40 bytes gives "X__12__40". Under SQL Server's
            // default NULL concatenation, a NULL column makes the whole value NULL.
            strSql.Append(@"SELECT tbValue+'__'+CAST(datalength(sqlValue) as varchar(15))+"  + @"'__'+CAST(datalength(StrValue) as varchar(15))"  + @" AS tbValue FROM limitserv");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取权限组列表-用于快速设置权限的下拉菜单
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>权限组列表</returns>
        public override System.Data.DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Lists only userType 1 rows and leaves out the LimitId '-9999' row, exposing UserId
            // under the name LimitId.
            strSql.Append(@"SELECT UserId as LimitId,UserName as LimitName FROM userinfo WHERE userType=1 and LimitId!='-9999'  ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据权限组Id获取权限列表
        /// </summary>
        /// <param name="id">权限组Id</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>权限列表</returns>
        public override System.Data.DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            id = EscapeSqlLiteral(id);
            StringBuilder strSql = new StringBuilder();
            // Returns every LimitPower row stored under this group id.
            strSql.Append(@"SELECT * FROM LimitPower WHERE UserID ='" + id + @"'");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 快速设置权限
        /// </summary>
        /// <param name="userid">权限组id</param>
        /// <returns>返回修改语句</returns>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            // Returns SQL without running it; the caller passes the text, alone or several joined
            // together, to UpdateFastSetRightsGroup, and the trailing "; " lets results be joined
            // into one batch.
            userid = EscapeSqlLiteral(userid);
            limitValue = EscapeSqlLiteral(limitValue);
            StringBuilder strSql = new StringBuilder();

            // limitType "3" sets subvalue on all of the group's rights. Any other type only
            // touches rights whose name is a LimitItem tbvalue with that NodeType.
            if (limitType == "3")
            {
                strSql.Append(@" update limitpower set subvalue='" + limitValue + @"' where userid ='" + userid + "'; ");
            }
            else
            {
                strSql.Append(@" update limitpower set subvalue='" + limitValue + @"' where userid ='" + userid + @"'
                                and name in (SELECT tbvalue FROM LimitItem WHERE NodeType='" + EscapeSqlLiteral(limitType) + "'); ");
            }

            return strSql.ToString();
        }

        /// <summary>
        /// 执行更新权限组操作
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>影响行数</returns>
        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs whatever SQL text it is given against the named database and returns the
            // affected-row count.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 取指定用户的权限
        /// </summary>
        /// <param name="userid">用户</param>
        /// <returns>获取指定用户的权限table</returns>
        public override System.Data.DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            userid = EscapeSqlLiteral(userid);
            StringBuilder strSql = new StringBuilder();

            // Returns two fixed rows, each with the group's SubValue for that right name. With no
            // matching LimitPower row, ContentValue is NULL; SQL Server raises an error if more
            // than one row matches.
            strSql.Append(@"SELECT '销售商品' as Name,(Select SubValue FROM LimitPower WHERE UserId ='" + userid + @"' and Name='销售商品') as ContentValue ,'COL_Item' as tb UNION ALL 
                            SELECT '销售单据' as Name,(Select SubValue FROM LimitPower WHERE UserId ='" + userid + @"' and Name='销售单据') as ContentValue ,'SubValue' as tb ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example
        /// O'Brien becomes O''Brien; null is passed through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
