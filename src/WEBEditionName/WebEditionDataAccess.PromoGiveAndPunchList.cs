using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml.Linq;
using DBUtility;
using System.Xml.XPath;
using Newtonsoft.Json.Linq;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 开放台账
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            //增加中小页面开放数据中增加当前登录这新增的基础帐套
            string qyData = string.Format("SELECT editionid FROM tb_attribute_btype_sort WHERE (editionid LIKE '%{0}%') and fzUser in (SELECT fzUser FROM tb_attribute_btype_sort WHERE (editionid LIKE '%{0}%')) and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') ", EscapeSqlValue(imie));
            string id = qyData + string.Format("UPDATE tb_permission SET editionid=editionid+'{0}' WHERE fzUser in (SELECT fzUser FROM tb_attribute_btype_sort WHERE (editionid LIKE '%{0}%')) and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工')", EscapeSqlValue(imie));
            return (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(id) < 0) ? false : true;
        }
        #endregion

        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            return false;
        }

        #region 赠送规则
        /// <summary>
        /// 不存在，创建"promotxtype_list"表，记录ptype与billnumberId的关系
        /// </summary>
        /// <param name="DBName"></param>
        public bool CreatePromoPtype_List(string DBName)
        {
            StringBuilder s = new StringBuilder();

            string sql = "select count(1) from sysobjects where name='promotxtype_list'";
            string cloumn = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (!cloumn.Equals("1"))
            {
                s = new StringBuilder();
                s.Append("CREATE TABLE [promotxtype_list](");
                s.Append("[BillNumberID] [nvarchar](50) NOT NULL,");
                s.Append("[typeid] [nvarchar](50) NOT NULL,");
                s.Append("[enableqty] [nvarchar](50) NULL,");  //能送数量
                s.Append("[Strdate] [nvarchar](50) NOT NULL,");
                s.Append("[enddate] [nvarchar](50) NOT NULL,");
                s.Append("[uppercent] [nvarchar](50) NULL,");  //上浮比例
                s.Append("[downcent] [nvarchar](50) NULL,");  //下浮比例
                s.Append("[disvalue] [nvarchar](50) NULL,");  //折扣值
                s.Append("[disrate] [nvarchar](50) NULL,");   //扣率
                s.Append("[unit] [nvarchar](50) NULL");
                s.Append(") ON [PRIMARY] ");
                int flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(s.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// 赠送数据
        /// </summary>
        /// <returns></returns>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            bool flag2 = CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    return null;
                }
            }
            string totalSql = string.Format("SELECT * FROM ( SELECT ROW_NUMBER() OVER ( order by Adddate DESC) AS rowNumber,billnumberid,customername,totalqty,totalbalance,[checkvalue],[billrate],[promoremark],adddate from bg_promogiveties ) T WHERE rowNumber > {0}*({1}-1) and rowNumber <= {0}*{1}", pagesize, page);

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(1) from bg_promogiveties");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(totalSql).Tables[0];
        }

        //促销规则 删除
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            string deleteSql = string.Format("delete from promotxtype_list WHERE typeid='{0}' and  billnumberid='{1}'", EscapeSqlValue(typeid), EscapeSqlValue(billnumberid));
            return (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(deleteSql) > 0);
        }

        //获取赠送数据
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string sWhere = " WHERE 1=1 ";
            if (!string.IsNullOrEmpty(ptypeId))
            {
                sWhere += string.Format(" and ptypeid='{0}' ", EscapeSqlValue(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                sWhere += string.Format(" and CONVERT(varchar(100), Strdate, 23)>='{0}'", EscapeSqlValue(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                sWhere += string.Format(" and CONVERT(varchar(100), Strdate, 23)<='{0}'", EscapeSqlValue(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                sWhere += string.Format(" and CONVERT(varchar(100), enddate, 23)>='{0}'", EscapeSqlValue(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                sWhere += string.Format(" and CONVERT(varchar(100), enddate, 23)<='{0}'", EscapeSqlValue(endDateCX));
            }
            //获取分页计算
            string totalSql = string.Format("SELECT * FROM ( SELECT ROW_NUMBER() OVER ( order by Adddate DESC) AS rowNumber,ptypeid,Ptypename,Strdate,enddate,adddate,Isstop,operationid,remark,pqty,[unit],[bathno],[enableqty]from tb_promotype {0} ) T WHERE rowNumber > {1}*({2}-1) and rowNumber <= {1}*{2}", sWhere, pageSize, page);

            string countSql = string.Format("select count(1) from tb_promotype {0}", sWhere);
            counts = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(totalSql).Tables[0];
        }

        /// <summary>
        /// 更新 totalqty
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SetQty(string qty, string DBName)
        {
            string pqtysql = string.Format("update bg_promogiveties set totalqty='{0}'", EscapeSqlValue(qty));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(pqtysql) > 0;
        }

        /// <summary>
        /// 更新 pqty
        /// </summary>
        /// <param name="pqty"></param>
        /// <param name="billNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            string pqtysql = string.Format("update tb_promotype set pqty='{0}' where BillNumberID='{1}'", EscapeSqlValue(pqty), EscapeSqlValue(billNumberID));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(pqtysql) > 0;
        }

        /// <summary>
        /// 将满赠规则中被修改的数据单独记录下来，修改字段fieldName值为fieldValue
        /// </summary>
        /// <param name="typeid">单据编号</param>
        /// <param name="fieldValue">被修改那列的数据</param>
        /// <param name="fieldName">被修改列的列名</param>
        /// <param name="fieldValue2">被修改那列的数据</param>
        /// <param name="fieldName2">被修改列的列名</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>成功失败</returns>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            string ptypelistsql = string.Format("update promotxtype_list set [{1}]='{2}' WHERE billnumberid='{0}' ", EscapeSqlValue(typeid), EscapeSqlName(fieldName), EscapeSqlValue(fieldValue));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                ptypelistsql += string.Format("update promotxtype_list set [{1}]='{2}' WHERE billnumberid='{0}' ", EscapeSqlValue(typeid), EscapeSqlName(fieldName2), EscapeSqlValue(fieldValue2));
            }
            return (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(ptypelistsql) > 0);
        }

        /// <summary>
        /// 增加赠送数据
        /// </summary>
        /// <returns></returns>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            bool saveresult = SavePromoRule_list(billnumberId, DBName);
            bool saveresult2 = SavePromoStock(billnumberId, DBName);
            bool saveresult3 = SavePromoBtype(billnumberId, DBName);
            bool saveresult4 = SavePromoEmploee(billnumberId, DBName);
            string checkList = check;
            string[] idlist = checkList.Split(',');
            string gaveSql =
            " insert into bg_promogiveties (BillNumberID,Customername,Fullname,LoginID,Adddate,Strdate,enddate,billrate,[ptypeid],[disrate],remark,adddate,ecodes,disvalue,unitprice,totalqty,[totalbalance],[checkvalue],[FZUser]) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{1}|{5}|{6}','{12}','{13}','{14}','{15}','{16}','{17}') ";
            gaveSql = string.Format(gaveSql, EscapeSqlValue(billnumberId), EscapeSqlValue(billNid), EscapeSqlValue(txtbfullname), EscapeSqlValue(loginid), DateTime.Now.ToShortDateString().Replace("/", "-"), EscapeSqlValue(pmStartDate), EscapeSqlValue(pmEndDate), idlist.Length, EscapeSqlValue(check), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlValue(rsRemark), DateTime.Now, EscapeSqlValue(DBName));
            return (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(gaveSql) > 0);
        }

        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            bool saveresult = SavePromoRule_list(billnumberId, DBName);
            bool saveresult2 = SavePromoStock(billnumberId, DBName);
            bool saveresult3 = SavePromoBtype(billnumberId, DBName);
            bool saveresult4 = SavePromoEmploee(billnumberId, DBName);
            string checkList = check;
            string[] idlist = checkList.Split(',');
            string gaveSql =
             "update bg_promogiveties set Fullname='{0}',checkvalue='{1}',totalqty='{2}',Strdate='{3}' ,enddate='{4}',customername='{5}',billrate='{6}',remark='{7}',promoremark='{8}', unitprice='{9}',ecodes=customername+'|'+'{3}'+'|'+'{4}' where BillNumberID='{10}'";
            gaveSql = string.Format(gaveSql, EscapeSqlValue(txtbfullname), EscapeSqlValue(check), idlist.Length, EscapeSqlValue(pmStartDate), EscapeSqlValue(pmEndDate), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename), EscapeSqlValue(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlValue(billnumberId), EscapeSqlValue(billnumberId));
            return (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(gaveSql) > 0);
        }
        #endregion
        #region 生日清单
        // 查询生日清单

        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            DataTable dt = new DataTable();

            return dt;
        }

        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            string yearMonth;
            if (!string.IsNullOrEmpty(aStrDate))
            {
                yearMonth = aStrDate;
            }
            else
            {
                yearMonth = System.DateTime.Now.ToShortDateString();
            }

            yearMonth = System.DateTime.Parse(yearMonth).ToString("yyyy-MM");

            string mm;
            mm = "";
            StringBuilder str1 = new StringBuilder();
            //选择当前用户的数据
            if (string.IsNullOrEmpty(aLoginID))
            {
                str1.Append("select employeename,email,telephone,entrydate,phonenumber,identitycard,religion,skilllevel,education,editionid,sex,SysUser,office,entrydate,Responsibility,employmentform from tb_attribute where category='员工' and flag='ABC'  ");
            }
            else
            {
                // 当前用户
                str1.AppendFormat(" and loginid='{0}'", EscapeSqlValue(aLoginID));
            }


            StringBuilder Stry24 = new StringBuilder();
            StringBuilder Stry0 = new StringBuilder();

            string str;
            //月查询
            if (aType.Equals("2"))
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    str1.Append(" and Convert(varchar(100), entrydate, 23)='{0}' ");

                    string date = aStrDate.ToString();
                    string[] li = date.Split('-');
                    int ndate = Int32.Parse(li[0]);
                    int mdate = Int32.Parse(li[1]);

                    Stry24.AppendFormat(" and CONVERT(int,SUBSTRING(CONVERT(varchar,entrydate,23),1,4))={0} and CONVERT(int, SUBSTRING(CONVERT (varchar,entrydate,23),6,2))={1}", ndate, mdate);
                    Stry0.AppendFormat(" AND CONVERT(int,SUBSTRING(CONVERT(varchar,hiredate,23),1,4))={0} AND CONVERT(int,SUBSTRING(CONVERT(varchar,hiredate,23),6,2))={1}", ndate, mdate);

                }

                mm = "￣￥";

                DataTable dtadd = GetDailyRecords("BBB", yearMonth, DBName);
                if (dtadd.Rows.Count > 0)
                {
                    for (int i = 0; i < dtadd.Rows.Count; i++)
                    {
                        mm = mm + "￣￥" + dtadd.Rows[i]["identitycard"].ToString() + "BBB";
                    }
                }

            }
            //周查询
            else if (aType.Equals("1"))
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    Stry24.AppendFormat(" and CONVERT(varchar(10), entrydate,120)>='{0}' and CONVERT(varchar(10), entrydate,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    Stry0.AppendFormat(" and CONVERT(varchar(10), entrydate,120)>='{0}' and CONVERT(varchar(10), entrydate,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {

                    Stry24.AppendFormat(" and CONVERT(varchar(10), entrydate,120)='{0}' ", EscapeSqlValue(aStrDate));
                    Stry0.AppendFormat(" and CONVERT(varchar(10), entrydate,120)='{0}' ", EscapeSqlValue(aStrDate));
                }
            }
            str = "SELECT * FROM ( SELECT ROW_NUMBER() OVER ( ORDER BY entrydate DESC) AS rowNumber,employeename,email,skilllevel,telephone,identitycard, office, sex,editionid,SysUser,entrydate,phonenumber,religion,Responsibility,employmentform FROM ( SELECT employeename,email,telephone,identitycard,sex,editionid,SysUser, office,entrydate,phonenumber,religion, skilllevel,Responsibility,employmentform FROM tb_attribute WHERE category='员工' AND skilllevel='' {0}{1}{2}{3} ) A UNION SELECT * FROM( SELECT employeename,email,skilllevel,telephone,identitycard, office, sex,editionid,SysUser,entrydate,phonenumber,religion,Responsibility,employmentform FROM ( SELECT employeename,email,telephone,identitycard,sex,editionid,entrydate,phonenumber,religion,skilllevel,office, SysUser,Responsibility,employmentform FROM tb_attribute WHERE category='员工' AND skilllevel!='' {0}{1}{2}{3} ) B ) C ) D ";
            str = string.Format(str, Stry24, Stry0, str1, mm);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        //查询本月全员生日名单
        public DataTable GetDailyRecords(string TYPE, string month, string DBName)
        {
            DbHelperSQL str = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName);
            string[] ren = { "SELECT distinct CONVERT(CHARINDEX(", EscapeSqlValue(TYPE), ",CONVERT(VARCHAR(100),entrydate,23)),114) identitycard FROM tb_attribute WHERE category='员工' AND CONVERT(int,SUBSTRING(CONVERT(varchar,entrydate,23),1,4))<={0} AND CONVERT(int,SUBSTRING(CONVERT(varchar,entrydate,23),6,2))<={1} AND skilllevel=''", EscapeSqlValue(month), "=1 ORDER BY identitycard" };
            DataTable dt = str.Query(string.Concat(ren)).Tables[0];
            return dt;
        }
        #endregion
        /// <summary>
        /// 是否为企业授权模式和启动
        /// </summary>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool IsOrStopBranch(string EditionName)
        {
            return true;
        }
        /// <summary>
        /// 判断当前用户有没有设置中小店账户资料数据权限；
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsDealerUserPower(string DBName)
        {
            return "";
        }
        /// <summary>
        /// 中小店账户资料数据
        /// </summary>
        /// <returns></returns>
        #region 中小店账户资料数据

        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder str = new StringBuilder();

            str.Append("select 1 from tb_attribute_btype_sort where LEN(ISNULL(editionid,'')+'')<2 and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工')");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }


        /// <summary>
        /// 中小店账户 设置
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="loginset"></param>
        /// <param name="DBName"></param>

        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder str = new StringBuilder();
            if (loginset.Equals("2"))
            {
                str.Append("UPDATE tb_attribute SET skilllevel='{0}' WHERE category='员工' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%' ) @loginid'");

            }
            else if (loginset.Equals("1"))
            {
                str.Append("UPDATE tb_attribute SET skilllevel='{0}' WHERE category='员工' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%' ) @loginid'");

            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@loginid", loginid));

        }
        /// <summary>
        /// 中小店账户停用
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="isstop"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder str = new StringBuilder();
            if (isstop.Equals("2"))
            {
                str.Append("UPDATE tb_attribute SET Responsibility='{0}' WHERE category='员工' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%' ) @loginid'");

            }
            else if (isstop.Equals("1"))
            {
                str.Append("UPDATE tb_attribute SET Responsibility='{0}' WHERE category='员工' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%' ) @loginid'");

            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@loginid", loginid));

        }
        /// <summary>
        /// 中小店账户删除账套
        /// </summary>
        /// <param name="num"></param>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            str.Append("UPDATE tb_attribute SET editionid=(replace(editionid,'{0}','')) WHERE category='员工' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND attributeid IN ( @loginid SELECT attributeid FROM tb_attribute_btype_sort WHERE category='员工' AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%') AND editionid LIKE '%{1}%' @num'");
            str.Append("UPDATE tb_attribute SET editionid=(replace(editionid,'{0}','')) WHERE  editionid LIKE '%{0}%' and attributeid in (SELECT attributeid FROM [tb_attribute] WHERE [category]='员工') AND fzUser IN ( SELECT fzUser FROM tb_attribute WHERE category='员工' AND editionid LIKE '%{0}%' ) @loginid'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@loginid", loginid), new SqlParameter("@num", num));
        }
        /// <summary>
        /// 中小店账户进入账套列表里拿报表数量；
        /// </summary>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder aStrSql = new StringBuilder();
            string mm = string.Empty;
            string[] attr = new string[0];
            if (!string.IsNullOrEmpty(customerid))
            {
                attr = customerid.Split(';');
            }
            else
            {
                mm = "SELECT CONVERT(relationtarget, editionid) as editionname FROM tb_Relationship WHERE elation='file' ";
            }
            for (int i = 0; i < attr.Length; i++)
            {
                string Name = attr[i];
                string[] arrName = Name.Split(',');
                if (arrName[1].Equals("2"))
                {
                    mm += "SELECT '{0}' $$ FROM tb_Relationship WHERE elation='file' '" + EscapeSqlValue(arrName[0]) + "'$$BBB";
                }
                else
                {
                    mm += "SELECT '{0}' $$ FROM tb_Relationship WHERE elation='file' '" + EscapeSqlValue(arrName[0]) + "'$$﻿";
                }
            }
            mm = mm.Remove(mm.Length - 2, 2);
            aStrSql.Append("select convert(stuff(replace(xmlSetName{1},'<editionname align=\"left\">','&#60;editionname&#62;'),charindex(',',replace(xmlSetName{1},'<editionname align=\"left\">','&#60;editionname&#62;'),  charindex('<editionname align=\"left\">',replace(xmlSetName{1},'<editionname align=\"left\">','&#60;editionname&#62;'))), charindex('<editionname align=\"right\">','<editionname align=\"right\">'),''),'&#60;editionname&#62;','<editionname align=\"left\">')from bg_accredit where xmlSetNameID='{0}'" + mm + "as editionname ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(aStrSql.ToString()).Tables[0];
        }
        #endregion

        private static string EscapeSqlName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }
    }
}
