/*
 * Builds and runs a per-product sales-order summary query for the phone interface, shaped by the
 * login's permission flags and by optional date and ID filters. The method first loads the
 * permission flags for LoginID and escapes every string argument. It then derives the clause
 * fragments KFour, BFour, SFour, KK, Trr and XX and splices them between fixed SQL text taken from
 * StringTable. The permission lookup must run before the flags are read, and every fragment must
 * be ready before the SQL is assembled. The first table of the query result is returned.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Data;
    using System.Text;
    using DBUtility.DBManager;
    using Support;

    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetSaleOrderPTypeSumReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate,
                                                                string STypeID_, string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub, int NotZreo, int j)
        {
            // getUserPower fills PNum, BNum, KNum, ANum, SNum and ENum by ref for this login. The
            // branches below read PNum, BNum and KNum as string flags, where "0" means the right
            // is absent.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // Escaping runs after getUserPower, so the permission lookup receives the raw LoginID
            // while every later splice uses the escaped values.
            LoginID = EscapeSqlLiteral(LoginID);
            BeginDate = EscapeSqlLiteral(BeginDate);
            EndDate = EscapeSqlLiteral(EndDate);
            JHBeginDate = EscapeSqlLiteral(JHBeginDate);
            JHEndDate = EscapeSqlLiteral(JHEndDate);
            STypeID_ = EscapeSqlLiteral(STypeID_);
            KTypeID_ = EscapeSqlLiteral(KTypeID_);
            BTypeID_ = EscapeSqlLiteral(BTypeID_);
            ETypeID_ = EscapeSqlLiteral(ETypeID_);
            PTypeID_ = EscapeSqlLiteral(PTypeID_);
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            string KFour = "";
            string BFour = "";
            string SFour = "";
            string Trr = "";
            string KK = "";
            string XX = "";

            // When BTypeID_ equals this fixed value, only KFour is set, to an always-false clause.
            // BFour, SFour and KK stay empty, so no login-based restriction is added to those
            // parts.
            if (BTypeID_ == "161769")
            {
                KFour = " AND 1=2 ";
            }
            else
            {
                // A PNum of "0" empties the part filtered by KFour and leaves KK empty. Otherwise
                // KFour keeps rows whose IsStop is 0 or NULL, and KK carries a LoginID condition
                // that is appended at the very end of the query.
                if (PNum == "0")
                {
                    KFour = " AND 1=2 ";
                }
                else
                {
                    KFour = " WHERE (IsStop=0 OR IsStop IS NULL) ";
                    KK = StringTable.GetString2(1395364) + LoginID + "' ";
                }
                // BFour restricts bill rows under alias A, with the cases checked in order. BNum
                // "0" matches nothing; otherwise PNum "0" uses a stored fragment; otherwise KNum
                // "0" matches the login's UserID plus a stored fragment. In the remaining case the
                // UserID match is widened by an EmpID match and a stored fragment.
                if (BNum == "0")
                {
                    BFour = "  AND 1=2 ";
                }
                else if (PNum == "0")
                {
                    BFour = StringTable.GetString2(2301898) + LoginID + "')) ";
                }
                else if (KNum == "0")
                {
                    string[] bb = new string[5];
                    bb[0] = " AND ( A.UserID IN (Select UserID FROM t_User WHERE BillNo='";
                    bb[1] = LoginID;
                    bb[2] = StringTable.GetString2(1395773);
                    bb[3] = LoginID;
                    bb[4] = "')) ";
                    BFour = string.Concat(bb);
                }
                else
                {
                    string[] bb = new string[7];
                    bb[0] = " AND ( A.UserID IN (Select UserID FROM t_User WHERE BillNo='";
                    bb[1] = LoginID;
                    bb[2] = "') or A.EmpID in (Select EmpID from t_Emp where EmpID=(Select EmpID FROM t_User WHERE BillNo='";
                    bb[3] = LoginID;
                    bb[4] = StringTable.GetString2(1395773);
                    bb[5] = LoginID;
                    bb[6] = "')) ";
                    BFour = string.Concat(bb);
                }
                // SFour applies the same scheme to alias V. A PNum of "0" gives an always-false
                // clause, KNum "0" uses a stored fragment, and otherwise rows of the login's user
                // or employee match.
                if (PNum == "0")
                {
                    SFour = "  AND 1=2 ";
                }
                else if (KNum == "0")
                {
                    SFour = StringTable.GetString2(2302574) + LoginID + "')) ";
                }
                else
                {
                    string[] bb = new string[5];
                    bb[0] = "  AND ( V.UserID IN (Select UserID FROM t_User WHERE BillNo='";
                    bb[1] = LoginID;
                    bb[2] = "') OR V.EmpID=(SELECT EmpID FROM t_User WHERE BillNo='";
                    bb[3] = LoginID;
                    bb[4] = "')) ";
                    SFour = string.Concat(bb);
                }
            }
            // The JH dates bound S.BillDate strictly, so bills dated exactly on either bound are
            // excluded. An empty or null value drops that bound.
            if (!string.IsNullOrEmpty(JHBeginDate))
            {
                Trr = Trr + " AND S.BillDate>'" + JHBeginDate + "' ";
            }
            if (!string.IsNullOrEmpty(JHEndDate))
            {
                Trr = Trr + " AND S.BillDate<'" + JHEndDate + "' ";
            }
            // An empty ETypeID_ or BTypeID_ adds no condition; any other value requires an exact
            // match on S.EmpID or S.BTypeID.
            if (!string.IsNullOrEmpty(ETypeID_))
            {
                Trr = Trr + " AND S.EmpID = '" + ETypeID_ + "' ";
            }
            if (!string.IsNullOrEmpty(BTypeID_))
            {
                Trr = Trr + " AND S.BTypeID = '" + BTypeID_ + "' ";
            }
            // With a class ID, XX opens a subquery on t_SType, and Trr gains a condition matching
            // that class or any class whose STypeParent is that class. The match is only one level
            // deep: for "05", rows for "05" and its direct children match, but grandchildren do
            // not.
            if (!string.IsNullOrEmpty(STypeID_))
            {
                XX = " IN (SELECT STypeID FROM t_SType A WHERE ";
                string[] bb = new string[6];
                bb[0] = Trr;
                bb[1] = " AND (A.STypeID='";
                bb[2] = STypeID_;
                bb[3] = "' OR A.STypeID IN (SELECT STypeID FROM t_SType WHERE STypeParent='";
                bb[4] = STypeID_;
                bb[5] = "'))";
                Trr = string.Concat(bb);
            }

            // The fixed texts are appended in this order, and each spliced fragment lands at its
            // position, so reordering the appends changes the statement.
            sql.Append(StringTable.GetString2(2303377));
            sql.Append(StringTable.GetString2(2303563));
            sql.Append(StringTable.GetString2(2303711));
            sql.Append(StringTable.GetString2(1370180) + KFour);
            // PTypeID_ and j are spliced around the same separator fragment here and in the later
            // product-level appends.
            sql.Append(StringTable.GetString2(2304013) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2304110));
            sql.Append(StringTable.GetString2(2304175));
            sql.Append(StringTable.GetString2(2304260));
            sql.Append(StringTable.GetString2(2304367));
            sql.Append(StringTable.GetString2(2304555));
            sql.Append(StringTable.GetString2(2304693));
            sql.Append(StringTable.GetString2(2304776) + XX + BFour);
            // BeginDate and EndDate bound the main period, and Trr's optional conditions follow
            // them.
            sql.Append(StringTable.GetString2(2304918) + BeginDate + StringTable.GetString2(325824) + EndDate + "' " + Trr);
            sql.Append(StringTable.GetString2(2304999));
            sql.Append(StringTable.GetString2(2305068) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2305141));
            sql.Append(StringTable.GetString2(2305206) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2305305));
            sql.Append(StringTable.GetString2(2305334) + SFour);
            sql.Append(StringTable.GetString2(2305484));
            // These two filters test only against "", unlike the IsNullOrEmpty checks above.
            if (KTypeID_ != "")
            {
                sql.Append(StringTable.GetString2(2305541) + KTypeID_ + StringTable.GetString2(2305580) + KTypeID_ + StringTable.GetString2(2305625));
            }
            if (STypeID_ != "")
            {
                sql.Append(StringTable.GetString2(2305682) + STypeID_ + StringTable.GetString2(1388700));
            }
            sql.Append(StringTable.GetString2(2305727));
            sql.Append(StringTable.GetString2(2305911));
            sql.Append(StringTable.GetString2(2306085) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(193504));
            sql.Append(StringTable.GetString2(2306164) + PTypeID_ + StringTable.GetString2(1702760) + PTypeID_ + StringTable.GetString2(1353973) + KK);
            // Only a NotZreo of exactly 1 appends the extra fragment; any other value leaves the
            // query unchanged.
            if (NotZreo == 1)
            {
                sql.Append(StringTable.GetString2(2306304));
            }
            // The query runs on the helper for DbName, and only its first result table is
            // returned, replacing the empty DataTable created earlier.
            dt = SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
            return dt;
        }
    }
}
