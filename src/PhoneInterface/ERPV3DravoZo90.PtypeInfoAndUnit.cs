/*
 * Builds SQL for the PType list, the unit list and the serial check by joining StringTable text
 * with caller values escaped through SqlText. Each query runs on the database helper chosen by the
 * given database name, and the method returns the first result table. GetPTypeInfoList first runs
 * three settings lookups, each setting a flag to one of two StringTable values. It then combines
 * those flags with a filter built from Parid or Condition to pick one of three query forms.
 * BillBodyPTypeCheckSerial turns the request's serial list into one delimited string and picks a
 * query by the in/out type.
 */
using System;
using System.Data; 
using DBUtility.DBManager;
using Model.JsonClass;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {

        public override DataTable GetPTypeInfoList(string DBName, string loginid, string Condition, string Parid, string KTypeID)
        {

            // Each flag stays empty when its lookup returns no rows, and an empty flag never
            // equals the StringTable value tested below. An empty isJoinPType therefore sends the
            // method to the plain query form at the end.
            string isJoinPType = "";
            string isJoinCargo = "";
            string isPlatformDetailed = "";
            string Sql = StringTable.GetString2(1551212);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0][StringTable.GetString2(356128)].ToString().Equals(StringTable.GetString2(356149)))
                {
                    isJoinPType = StringTable.GetString2(13187);
                }
                else
                {
                    isJoinPType = StringTable.GetString2(2997);
                }
            }

            // The escaped login id is reused in the next two lookups and again inside the final
            // joined query.
            loginid = SqlText(loginid);
            Sql = StringTable.GetString2(1551327) + loginid + StringTable.GetString2(1551418);
            dt = SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                isJoinCargo = StringTable.GetString2(13187);
            }
            else
            {
                isJoinCargo = StringTable.GetString2(2997);
            }
            Sql = StringTable.GetString2(1551495) + loginid + StringTable.GetString2(16329);
            dt = SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0][StringTable.GetString2(1551582)].ToString().Equals(StringTable.GetString2(13187)))
                {
                    isPlatformDetailed = StringTable.GetString2(13187);
                }
                else
                {
                    isPlatformDetailed = StringTable.GetString2(2997);
                }
            }

            string join = "";
            // The Parid and Condition filters are never combined: a non-empty Condition resets
            // strWhere and drops any Parid filter, and one particular Parid value also keeps only
            // the bare base clause.
            string strWhere = StringTable.GetString2(274388);
            if (!string.IsNullOrEmpty(Parid))
            {
                strWhere = StringTable.GetString2(274388) + StringTable.GetString2(1551597) + SqlText(Parid) + StringTable.GetString2(1551630) + SqlText(Parid) + StringTable.GetString2(1551663);
                if (Parid.Equals(StringTable.GetString2(1551706)))
                {
                    strWhere = StringTable.GetString2(274388);
                }
            }
            // Condition must not be null, since Trim is called on it before the empty check.
            if (!string.IsNullOrEmpty(Condition.Trim()))
            {
                strWhere = StringTable.GetString2(274388);
                Condition = SqlText(Condition);
                // The same escaped Condition is inserted four times, so one search text is matched
                // in four places of the clause.
                strWhere = strWhere + StringTable.GetString2(2104923) + Condition + StringTable.GetString2(1551760) + Condition + StringTable.GetString2(1551809) + Condition + StringTable.GetString2(1551858) + Condition + StringTable.GetString2(1293065);
            }
            // The cargo flag matters only when the PType flag is set and the platform flag is not;
            // every other combination uses the same query form as the cargo case.
            if (isJoinPType.Equals(StringTable.GetString2(13187)) && !isPlatformDetailed.Equals(StringTable.GetString2(13187)))
            {
                if (isJoinCargo.Equals(StringTable.GetString2(13187)))
                {
                    join = string.Format(StringTable.GetString2(2105006) + strWhere, new object[0]);
                }
                else
                {
                    join = StringTable.GetString2(2105752) +
                           strWhere +
                           StringTable.GetString2(2106586) + loginid + StringTable.GetString2(2106619);

                    // string.Format with no arguments only turns doubled braces into single ones.
                    // The text must hold no placeholder such as {0}, or Format throws.
                    join = string.Format(join, new object[0]);
                }
            }
            else
            {
                join = string.Format(StringTable.GetString2(2105006) + strWhere, new object[0]);
            }

            return SQLDBManger.getDbHelper(DBName).Query(join).Tables[0];
        }
        public override DataTable GetPTypeUnitList(string DBName, string LoginID, string PTypeID)
        {
            string Sql = StringTable.GetString2(2106694) + SqlText(PTypeID) + StringTable.GetString2(16329);
            return SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
        }

        public override DataTable BillBodyPTypeCheckSerial(BillBodyPTypeCheckSerialObject back)
        {
            string sql = "";

            string chenjiaSerial = string.Empty;
            // Each serial is escaped and followed by a separator string; an empty SerialList
            // leaves chenjiaSerial empty.
            foreach (var chenJiaodian in back.SerialList)
            {
                chenjiaSerial = chenjiaSerial + SqlText(Convert.ToString(chenJiaodian)) + StringTable.GetString2(64);
            }

            // TrimEnd removes every trailing comma from the joined text.
            chenjiaSerial = chenjiaSerial.TrimEnd(',');
            string codition = "";
            string join = "";
            // In both branches {0} takes PTypeID, {1} takes KTypeID and {2} takes the serial list.
            // Because join and codition are empty, the two query halves are joined directly. An
            // InOutType matching neither value leaves sql empty, and that empty text is still run.
            if (string.Equals(back.InOutType, StringTable.GetString2(1279021)))
            {
                sql = string.Format(StringTable.GetString2(1279026) + join + codition + StringTable.GetString2(1280136), SqlText(Convert.ToString(back.PTypeID)), SqlText(Convert.ToString(back.KTypeID)), chenjiaSerial);
            }
            else if (string.Equals(back.InOutType, StringTable.GetString2(1280197)))
            {
                sql = string.Format(StringTable.GetString2(1280204) + join + codition + StringTable.GetString2(1281308), SqlText(Convert.ToString(back.PTypeID)), SqlText(Convert.ToString(back.KTypeID)), chenjiaSerial);
            }
            return SQLDBManger.getDbHelper(back.DbName).Query(sql.ToString()).Tables[0];
        }

    }
}
