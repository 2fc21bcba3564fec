using DBUtility.DBManager;
using Support;
using System;
using System.Data;
namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string text = "";
            string text2 = "";
            string sk = "";
            string text3 = "";
            string text4 = "";
            string text6 = "";
            string userIdSql = EscapeSqlText(UserId);
            string typeIdSql = EscapeSqlText(typeId);
            if (typeId != "")
            {
                text2 = string.Concat(StringTable.GetString2(42375), typeIdSql, StringTable.GetString2(75));
            }
            if (typeId == "")
            {
                text2 = StringTable.GetString2(42404);
            }
            if (typeId != "")
            {
                text2 = string.Concat(StringTable.GetString2(42375), typeIdSql, StringTable.GetString2(75));
            }
            sk = StringTable.GetString2(403379);
            text3 = StringTable.GetString2(42495);
            text4 = StringTable.GetString2(42514);
            text6 = StringTable.GetString2(39022);
            string text7 = StringTable.GetString2(1223026);
            if (typeId == StringTable.GetString2(28461))
            {
                text2 = string.Concat(text2, StringTable.GetString2(401745));
            }
            else if (typeId.Length >= 5 && typeId.Length < 10)
            {
                text2 = string.Concat(text2, StringTable.GetString2(1223164));
                text2 = string.Concat(text2, StringTable.GetString2(1223312));
            }
            else if (typeId.Length >= 10)
            {
                if (typeId == StringTable.GetString2(43034))
                {
                    text7 = "";
                    text2 = StringTable.GetString2(1223452);
                }
                else
                {
                    text7 = "";
                    text2 = string.Concat(text2, StringTable.GetString2(1223841));
                }
            }
            if (UserId == StringTable.GetString2(39039))
            {
                string[] params_ = new string[]{
                    StringTable.GetString2(901165),
                    sk,
                    StringTable.GetString2(45181),
                    text3,
                    StringTable.GetString2(45200),
                    text6,
                    StringTable.GetString2(45219),
                    text4,
                    StringTable.GetString2(45242),
                    sk,
                    StringTable.GetString2(41672),
                    userIdSql,
                    StringTable.GetString2(45414),
                    text2,
                    StringTable.GetString2(45463),
                    text7
                };
                text = string.Concat(params_);
            }
            else
            {
                string text8 = string.Concat(StringTable.GetString2(45466), userIdSql, StringTable.GetString2(39533));
                string text9 = SQLDBManger.getDbHelper(DBName).sqltoname(text8, 0);
                if (text9 == StringTable.GetString2(14213))
                {
                    if (typeId.Length == 0)
                    {
                        string[] params_2 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1224276),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2
                        };
                        text = string.Concat(params_2);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        string[] params_3 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1224276),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2,
                            StringTable.GetString2(1224428)
                        };
                        text = string.Concat(params_3);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        text = string.Concat(StringTable.GetString2(1224642), typeIdSql, StringTable.GetString2(1225258));
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        string[] params_4 = new string[]{
                            StringTable.GetString2(1225440),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        text = string.Concat(params_4);
                    }
                    else
                    {
                        text = string.Concat(new string[]{
                            StringTable.GetString2(1225440),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1226095)
                        });
                    }
                }
                else if (text9 == StringTable.GetString2(2997))
                {
                    if (typeId.Length == 0)
                    {
                        string[] params_5 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1226237),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2
                        };
                        text = string.Concat(params_5);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        string[] params_6 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1226237),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2,
                            StringTable.GetString2(1226387)
                        };
                        text = string.Concat(params_6);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        text = string.Concat(StringTable.GetString2(1226595), typeIdSql, StringTable.GetString2(1227181));
                    }
                    else if (typeId == StringTable.GetString2(48853))
                    {
                        string[] params_7 = new string[]{
                            StringTable.GetString2(1227361),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        text = string.Concat(params_7);
                    }
                    else
                    {
                        text = string.Concat(new string[]{
                            StringTable.GetString2(1227361),
                            userIdSql,
                            StringTable.GetString2(1227725),
                            typeIdSql,
                            StringTable.GetString2(1227814)
                        });
                    }
                }
                else
                {
                    if (typeId.Length == 0)
                    {
                        string[] params_8 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1227970),
                            sk,
                            StringTable.GetString2(41672),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2,
                            StringTable.GetString2(3522)
                        };
                        text = string.Concat(params_8);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        string[] params_9 = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1228120),
                            sk,
                            StringTable.GetString2(41672),
                            userIdSql,
                            StringTable.GetString2(45414),
                            text2,
                            StringTable.GetString2(1228282)
                        };
                        text = string.Concat(params_9);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        text = string.Concat(StringTable.GetString2(1228476), typeIdSql, StringTable.GetString2(1229122));
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        string[] params_10 = new string[]{
                            StringTable.GetString2(1229298),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        text = string.Concat(params_10);
                    }
                    else
                    {
                        text = string.Concat(new string[]{
                            StringTable.GetString2(1229298),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1229696)
                        });
                    }
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(text).Tables[0];
        }
    }
}
