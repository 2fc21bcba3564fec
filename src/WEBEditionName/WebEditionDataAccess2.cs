using System;
using System.Data;
using System.Text;
using System.Resources;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        #region WebEditionDataAccess2 Heder
        public WebEditionDataAccess2()
        {
        }
        #endregion

        #region SQL text helper
        /// <summary>
        /// Escapes a value for use inside a quoted SQL literal
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        #region WebEditionDataAccess2 package implementation permissions module authentication function - public override int Permissions(string limit, string loginid, string DBname)
        /// <summary>
        /// WebEditionDataAccess2 package implementation permissions module authentication function
        /// </summary>
        public override int Permissions(string limit, string loginid, string DBname)
        {
            int rights = 0;
            StringBuilder strsql = new StringBuilder();
            strsql.Append(string.Format(@"select QXFMC from [Sjk_Role] A inner join [Sys_User] B on A.roleid=B.roleid inner join [Sys_Menu] c on A.QXFMC=c.PV_MenuID where B.PV_Num='{0}' and A.XZBZ='1' and B.PV_UserID='{1}'", SqlEscape(limit), SqlEscape(loginid)));
            DataTable dt = SQLDBManger.getDbHelper(DBname).Query(strsql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "1")
                {
                    rights = 1;//超级管理员
                }
                else
                {
                    rights = 0;//非超级管理员
                }
            }
            else
            {
                rights = 0;//非系统管理员
            }
            return rights;
        }
        #endregion

        #region WebEditionDataAccess2 Development package implementation password group function - public override bool DeveloperLogin(string username, string password, string DBName)
        /// <summary>
        /// 开发包实现密码组函数
        /// </summary>
        public override bool DeveloperLogin(string username, string password, string DBName)
        {
            string resultString = PubConstant.DeveloperPassword;
            StringBuilder strsql = new StringBuilder();
            strsql.Append(string.Format("select RoleId from [Sys_User] where UserAccount='{0}'", SqlEscape(username)));
            if (SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(resultString) && password == resultString)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            return false;
        }
        #endregion

        #region WebEditionDataAccess2 open message rights check - public override int OpenMessageRights(string loginid, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 open message rights check
        /// </summary>
        public override int OpenMessageRights(string loginid, string DBName)
        {
            int rights = 0;

            string resultString = "select PV_SName from Sys_Option where PV_OptionID='1'";
            string result = SQLDBManger.getDbHelper(DBName).sqltoname(resultString, 0);
            if (result == "1")//系统级别开放
            {
                switch (DBName)
                {
                    case "XT_DMKSK":
                    case "gyjg":
                    case "gicdb":
                    case "operation":
                    case "drhgj":
                    case "dicdb":
                    case "dirdb":
                    case "jmsyply":
                    case "jmhnply":
                    case "jmhnsyj":
                    case "jbpjm":
                    case "njdicdb":
                        rights = 1;
                        break;
                    default:
                        string resultstr = @"select '1' from Sys_OptionToUser where    
                                    PV_OptionID=1 and  
                                    ( PV_TypeID='1' and PV_UserID='" + SqlEscape(loginid) + @"' 	    
                                     or PV_TypeID='2' and PV_UserID in ( 
                                        select RoleID from Sys_User where PV_UserID='" + SqlEscape(loginid) + @"')
                                    )";
                        DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(resultstr).Tables[0];
                        if (dt2.Rows.Count > 0)
                        {
                            if (dt2.Rows[0][0].ToString() == "1")
                            {
                                rights = 1;
                            }
                            else
                            {
                                rights = 0;
                            }
                        }
                        break;
                }
            }
            else
            {
                rights = 0;
            }
            return rights;
        }
        #endregion

        #region WebEditionDataAccess2 and package implementation and goods pictures query - public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        /// <summary>
        /// 包实现查询商品图片是否存在
        /// </summary>
        public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select * from [Sjk_PicImage] where PV_Fripartsnumber='" + SqlEscape(ptypeid) + "' and PV_Num='" + SqlEscape(nubcount) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0].Rows.Count;
        }
        #endregion

        #region WebEditionDataAccess2 并包实现录入商品图片 - public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 并包实现录入商品图片
        /// </summary>
        public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append(string.Format("insert into [Sjk_PicImage] (PV_Fripartsnumber,PV_Num,PV_Picture) values ('" + SqlEscape(ptypeid) + "','" + SqlEscape(nub) + "','" + String.Empty + "')"));
            return SQLDBManger.getDbHelper(DBName).Write(strSql1.ToString(), imageBytes);
        }
        #endregion

        #region WebEditionDataAccess2 并包实现录入特殊证章 - public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 并包实现录入特殊证章 
        /// </summary>
        public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            int a = 0;
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select top(1) * from [Sjk_PicGoods] where PV_UserID=0");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            if (dt.Rows.Count == 1)//只有唯一的图片时
            {
                if (imagenum == 1)
                {
                    a = UpdateImage2(imageBytes, DBName);
                }
                else if (imagenum == 2)//点击左右键更新图片
                {
                    if (indexnum == "1")
                    {
                        a = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder strSql2 = new StringBuilder();
                        strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                        a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "2")
                    {
                        a = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 2)
            {
                if (imagenum == 1)
                {
                    a = UpdateImage3(imageBytes, DBName);
                }
                else if (imagenum == 2)//点击左右键更新图片
                {
                    if (indexnum == "1")
                    {
                        StringBuilder strSql2 = new StringBuilder();
                        strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                        a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder strSql2 = new StringBuilder();
                        strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                        a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "2")
                    {
                        a = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 3)//3个图片时
            {
                if (imagenum == 1)
                {
                    StringBuilder strSql2 = new StringBuilder();
                    strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                    a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder strSql2 = new StringBuilder();
                        strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                        a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage2(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder strSql2 = new StringBuilder();
                        strSql2.Append(string.Format("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')"));
                        a = SQLDBManger.getDbHelper(DBName).WriteImage(strSql2.ToString(), imageBytes);
                    }
                    else if (indexnum == "-1")
                    {
                        a = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "2")
                    {
                        a = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            return a;
        }
        #endregion

        #region WebEditionDataAccess2 并包实现录入特殊证章1 - public override int UpdateImage2(byte[] imageBytes, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 并包实现录入特殊证章1
        /// </summary>
        public override int UpdateImage2(byte[] imageBytes, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select top 1 PV_ID from [Sjk_PicGoods] where PV_UserID=0");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            if (dt.Rows.Count <= 0)
            {
                StringBuilder strSql3 = new StringBuilder();
                strSql3.Append("insert into [Sjk_PictureRecord] (currentDate,Pv_flowgoods,Pv_flowInsert,Pv_ID,Pv_operation,Pv_flowIndex)values(getdate(),'1000','{0}','{1}','2','0')");
                int result3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql3.ToString());
            }

            StringBuilder strSql2 = new StringBuilder();
            strSql2.Append("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
        }
        #endregion

        #region WebEditionDataAccess2 并包实现录入特殊证章3 - public override int UpdateImage3(byte[] imageBytes, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 并包实现录入特殊证章3
        /// </summary>
        public override int UpdateImage3(byte[] imageBytes, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select top 1 PV_ID from Sjk_PicGoods where PV_UserID=0 ");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            if (dt.Rows.Count <= 0)
            {
                StringBuilder strSql3 = new StringBuilder();
                strSql3.Append("insert into [Sjk_PictureRecord] (currentDate,Pv_flowgoods,Pv_flowInsert,Pv_ID,Pv_operation,Pv_flowIndex)values(getdate(),'1000','{0}','{1}','2','0')");
                int result3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql3.ToString());
            }

            StringBuilder strSql2 = new StringBuilder();
            strSql2.Append("insert into [Sjk_PicGoods] (PV_UserID,PV_Picture) values (0,'" + String.Empty + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
        }
        #endregion

        #region WebEditionDataAccess2 录入商品图片 - public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 录入商品图片
        /// </summary>
        public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            int a = 0;
            strSql1.Append("update [Sjk_PicImage] set PV_Picture='" + String.Empty + "' where PV_Fripartsnumber='" + SqlEscape(ptypeid) + "' and PV_Num='" + SqlEscape(nub) + "'");
            a = SQLDBManger.getDbHelper(DBName).Write(strSql1.ToString(), imageBytes);
            return a;
        }
        #endregion

        #region WebEditionDataAccess2 添加商品图片 - public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 添加商品图片
        /// </summary>
        public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("insert into [Sjk_PicImage] (PV_Fripartsnumber,PV_Num,PV_Picture) values('" + SqlEscape(ptypeid) + "',(select count(*)+1 from Sjk_PicImage where PV_Fripartsnumber='" + SqlEscape(ptypeid) + "'),'" + String.Empty + "')");
            strSql1.Append(string.Format(@"insert into Sjk_PictureRecord (currentDate,Pv_flowgoods,Pv_flowInsert,Pv_ID,Pv_operation,Pv_flowIndex)values(getdate(),'1000','{0}',
	                    (select PV_ID from [Sjk_PicImage] where PV_Fripartsnumber='{0}' and PV_Num=(select count(*) from Sjk_PicImage where PV_Fripartsnumber='{0}')),'1','0')", SqlEscape(ptypeid)));
            return SQLDBManger.getDbHelper(DBName).Write(strSql1.ToString(), imageBytes);
        }
        #endregion

        #region  WebEditionDataAccess2 商品图片 - public override DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 商品图片
        /// </summary>
        public override DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder strWhere = new StringBuilder();
            if (ptypeid.ToString().Trim() != "")
            {
                strWhere.Append(" and PV_Fripartsnumber='" + SqlEscape(ptypeid) + "' and PV_Num<='" + SqlEscape(numcount) + "'");
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select PV_Picture from [Sjk_PicImage] where 1=1" + strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region  WebEditionDataAccess2 商品图片展示墙 - public override DataTable GetPhotosWallList(string ptypeid, string DBName)
        /// <summary>
        /// WebEditionDataAccess2 商品图片展示墙
        /// </summary>
        public override DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            StringBuilder strWhere = new StringBuilder();
            if (ptypeid.ToString().Trim() != "")
            {
                strWhere.Append(" and PV_Fripartsnumber='" + SqlEscape(ptypeid) + "' order by PV_Num");
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from [Sjk_PicImage] where 1=1" + strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion
    }
}
