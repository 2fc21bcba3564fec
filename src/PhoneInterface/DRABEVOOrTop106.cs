/*
 * Overrides AddBtype to create a record through a single sql_table_hh call with a dictionary of
 * named values. The first result row then drives the rest of the method: column 0 holds an id and
 * column 1 a code. When GatherBTypeID is empty, one extra statement runs with that id. Unless the
 * id equals a sentinel entry, the method then updates or inserts the edition's customer data, the
 * coordinates and the line link. Errors inside the two try blocks are caught and ignored, and the
 * method returns either the code or the id.
 */
using DBUtility.DBManager;
using DBUtility.PhoneInterface;
using Model.JsonClass;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 添加商户接口实现
    /// <summary>
    public class DRABEVOOrTop106 : LanriRix
    {
        public DRABEVOOrTop106() : base()
        {
        }
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Every key and several constant values come from StringTable, and blank strings fill
            // the fields the phone does not send. The whole dictionary goes to sql_table_hh in one
            // call.
            parameters[StringTable.GetString2(1299615)] = Parid;
            parameters[StringTable.GetString2(29313)] = FullName;
            parameters[StringTable.GetString2(249565)] = UserCode;
            // Example: an 8-character FullName such as ABCDEFGH gives ABCDEF, while names of 6
            // characters or fewer pass through unchanged. FullName must not be null, because
            // Length and GetChineseSpell.Convert are called on it.
            parameters[StringTable.GetString2(1290847)] = FullName.Length > 6 ? FullName.Substring(0, 6) : FullName;
            parameters[StringTable.GetString2(2175694)] = GetChineseSpell.Convert(FullName);
            parameters[StringTable.GetString2(2175707)] = TelAndAddress;
            parameters[StringTable.GetString2(2471874)] = LinkTel1;
            parameters[StringTable.GetString2(1299842)] = "";
            parameters[StringTable.GetString2(2471881)] = LinkMobile1;
            parameters[StringTable.GetString2(2175743)] = "";
            parameters[StringTable.GetString2(1299666)] = "";
            parameters[StringTable.GetString2(96459)] = LinkMan1;
            parameters[StringTable.GetString2(2471896)] = "";
            parameters[StringTable.GetString2(2471911)] = "";
            parameters[StringTable.GetString2(1299885)] = "";
            parameters[StringTable.GetString2(2471955)] = "";
            parameters[StringTable.GetString2(2175847)] = "";
            parameters[StringTable.GetString2(1299710)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(1299729)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2471980)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2471999)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2472018)] = "";
            parameters[StringTable.GetString2(2175958)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2175967)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2472039)] = "";
            parameters[StringTable.GetString2(29576)] = LinkComment1;
            parameters[StringTable.GetString2(2472048)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2472067)] = StringTable.GetString2(827);
            parameters[StringTable.GetString2(2472088)] = "";
            parameters[StringTable.GetString2(2472099)] = "";
            parameters[StringTable.GetString2(2472118)] = StringTable.GetString2(2997);
            parameters[StringTable.GetString2(2471928)] = GatherBTypeID;
            // The copied table is read by index below. An empty result throws at dt.Rows[0] at the
            // later read, which sits outside any try block, so the caller sees the exception.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_hh(StringTable.GetString2(2472131), dt, parameters).Copy();

            try
            {
                // Only when no GatherBTypeID is given, an extra statement is built by placing the
                // returned id twice between string-table fragments. Its row count is not used, and
                // any exception here, including one from a null GatherBTypeID, is ignored.
                if (GatherBTypeID.Equals(""))
                {
                    int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2669961) + dt.Rows[0][0].ToString().Trim() + StringTable.GetString2(22639) + dt.Rows[0][0].ToString().Trim() + StringTable.GetString2(4510));
                }
            }
            catch
            {

            }

            // Column 0 is the id used by every follow-up call; column 1 is the code returned in
            // one case at the end. Both values are read before dt is disposed.
            string urlstrpand3 = dt.Rows[0][0].ToString().Trim();
            string Customercode = dt.Rows[0][1].ToString().Trim();
            dt.Dispose();
            try
            {
                String urlstrpand = urlstrpand3;
                // When the id equals the GetString2(3441) entry, it is returned at once and no
                // follow-up data is written.
                if (urlstrpand.Equals(StringTable.GetString2(3441)))
                {
                    return urlstrpand3;
                }
                else
                {
                    // The existence check and the update go through the implementation registered
                    // for editionname. The insert uses this class's own
                    // UpdateCustomerinsertdatashenhe instead.
                    BasePhoneInterface basephp = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    // If a record for the id exists it is updated; otherwise one is inserted with
                    // an empty second argument and loginid passed twice.
                    if (basephp.UpdateCustomerifexists(DbName, urlstrpand))
                    {
                        if (basephp.UpdateCustomerupdate(DbName, urlstrpand, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {
                        }
                    }
                    else
                    {
                        if (UpdateCustomerinsertdatashenhe(DbName, "", urlstrpand, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {
                        }
                    }
                    // Coordinates are saved only when Longitude is non-empty; Latitude is not
                    // checked.
                    if (!Longitude.ToString().Equals(""))
                    {
                        bool boll3 = savedata(DbName, urlstrpand, Longitude, Latitude);
                    }
                    // The line link is saved only when LineID is neither null nor empty.
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        bool ss = insertnewbtypeid(DbName, urlstrpand, LineID, loginid);
                    }
                }
            }
            catch
            {
            }
            // If the id equals the GetString2(2997) entry, the code from column 1 is returned;
            // otherwise the id itself is returned. This line also runs when the follow-up steps
            // threw.
            return urlstrpand3.Equals(StringTable.GetString2(2997)) ? Customercode : urlstrpand3;
        }
    }
}
