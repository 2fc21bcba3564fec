/*
 * Builds SQL text for dealer registration records out of fragments fetched from StringTable and
 * runs it on the database picked by DbName through SQLDBManger.getDbHelper. Most methods share one
 * shape: a non-empty virtual name is escaped and wrapped between two fragments to form a
 * condition, otherwise a fixed fallback fragment takes its place, and that condition is spliced
 * between a command head and tail. Reads return the first table of the result; writes turn the
 * affected-row count into a bool. The class holds no state between calls.
 */
using System;
using System.Linq;
using System.Data;
using DBUtility.DBManager;
using Aspose.Cells;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository:BaseWEBEditionName
    {
        /// <summary>
        /// Reuses the VirualName parameter to carry the finished condition fragment instead of the
        /// raw name.
        /// </summary>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            // A null or empty name selects the fallback fragment, so no escaped value appears in
            // the command at all.
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(195834), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(195675);
            string cmdText = string.Concat(StringTable.GetString2(342087), VirualName, StringTable.GetString2(149469));
            // Only the first table of the returned DataSet is used; any further tables are
            // ignored.
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(cmdText);
            return ds.Tables[0];
        }

        /// <summary>
        /// Writes every given field, each passed through EscapeSqlValue, into one command whose
        /// scope is set by the virtual-name condition.
        /// </summary>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string condition;
            if (!String.IsNullOrEmpty(virtualname))
                condition = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virtualname), StringTable.GetString2(75));
            else
                condition = StringTable.GetString2(193428);
            // The pieces alternate fixed fragment then escaped value, in parameter order from
            // Cusercode to id, followed by the condition and a closing fragment; reordering the
            // array changes which column gets which value.
            string cmdText = string.Concat(new string[] {
                StringTable.GetString2(342357), EscapeSqlValue(Cusercode),
                StringTable.GetString2(193178), EscapeSqlValue(Company),
                StringTable.GetString2(193201), EscapeSqlValue(Sheng),
                StringTable.GetString2(193220), EscapeSqlValue(Shi),
                StringTable.GetString2(193235), EscapeSqlValue(RegisterType),
                StringTable.GetString2(193268), EscapeSqlValue(Person),
                StringTable.GetString2(193289), EscapeSqlValue(Tel),
                StringTable.GetString2(193306), EscapeSqlValue(Usercount),
                StringTable.GetString2(193333), EscapeSqlValue(Payfor),
                StringTable.GetString2(193354), EscapeSqlValue(banben),
                StringTable.GetString2(193375), EscapeSqlValue(id),
                StringTable.GetString2(193489), condition,
                StringTable.GetString2(193504)
            });
            // Uses >= 0 rather than > 0, so an update that touches zero rows still returns true;
            // for example 0 affected rows gives true here but false in DelDealersRegisterUser.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) >= 0;
        }

        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            string condition;
            if (!String.IsNullOrEmpty(virtualname))
                condition = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virtualname), StringTable.GetString2(75));
            else
                condition = StringTable.GetString2(193428);
            // The condition sits between a head and tail fragment, so it must be a complete
            // fragment on both branches.
            string cmdText = string.Concat(StringTable.GetString2(342454), condition, StringTable.GetString2(193663));
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(191624);
            // No tail fragment follows, so the condition ends the command text.
            string cmdText = string.Concat(StringTable.GetString2(342622), VirualName);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        /// <summary>
        /// Returns the scalar count read from the first cell of the first row.
        /// </summary>
        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(193704), EscapeSqlValue(VirualName), StringTable.GetString2(75));
            else
                VirualName = StringTable.GetString2(195255);
            // The condition and fallback fragments here differ from those in GetDealersData, so
            // the same virtual name can yield a different filter.
            string cmdText = string.Concat(StringTable.GetString2(342747), VirualName, StringTable.GetString2(195496));
            DataTable table = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            // Converts through ToString then int.Parse: an empty result throws on Rows[0], and a
            // DBNull cell becomes an empty string that int.Parse rejects with a FormatException.
            return int.Parse(table.Rows[0][0].ToString());
        }

        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(193704), EscapeSqlValue(VirualName), StringTable.GetString2(75));
            else
                VirualName = StringTable.GetString2(195255);
            // Only uniqueid and the virtual-name condition reach the command text; pcid does not.
            string cmdText = string.Concat(StringTable.GetString2(342929), EscapeSqlValue(uniqueid), StringTable.GetString2(3548), VirualName, StringTable.GetString2(195639));
            // Returns true only when at least one row was affected, so deleting an already absent
            // record gives false.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) > 0;
        }

        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            // Chooses between the same fallback fragment as GetDealersData and a different
            // escaped-name fragment.
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(195644), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(195675);
            string cmdText = string.Concat(StringTable.GetString2(343079), VirualName, StringTable.GetString2(195825));
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) > 0;
        }

        /// <summary>
        /// Builds an optional filter from up to four search fields, then appends it after the
        /// virtual-name condition.
        /// </summary>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            // Starts empty so that, with no search fields given, only the condition and the tail
            // fragment follow the head.
            string filter = "";
            // Each non-empty field is trimmed, escaped and appended with the same trailing
            // fragment; fields arrive in the order name, type, tel, imie regardless of parameter
            // order, so name " abc " and tel "123" produce the name part with "abc" first and then
            // the tel part.
            if (!String.IsNullOrEmpty(name))
                filter = string.Concat(filter, StringTable.GetString2(274214), EscapeSqlValue(name.Trim()), StringTable.GetString2(166931));
            if (!String.IsNullOrEmpty(type))
                filter = string.Concat(filter, StringTable.GetString2(274259), EscapeSqlValue(type.Trim()), StringTable.GetString2(166931));
            if (!String.IsNullOrEmpty(tel))
                filter = string.Concat(filter, StringTable.GetString2(274306), EscapeSqlValue(tel.Trim()), StringTable.GetString2(166931));
            if (!String.IsNullOrEmpty(imie))
                filter = string.Concat(filter, StringTable.GetString2(274351), EscapeSqlValue(imie.Trim()), StringTable.GetString2(166931));
            if (!String.IsNullOrEmpty(virualname))
                virualname = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virualname), StringTable.GetString2(3548));
            else
                virualname = StringTable.GetString2(194447);
            // The filter goes after the virtual-name condition and before the tail fragment, so it
            // extends that condition.
            string cmdText = string.Concat(StringTable.GetString2(343174), virualname, filter, StringTable.GetString2(274767));
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(343538);
            // The virtual-name condition comes last here, after the Guid value and its closing
            // fragment, unlike the methods above that put it in the middle.
            string cmdText = string.Concat(StringTable.GetString2(343613), EscapeSqlValue(upid), StringTable.GetString2(195944), EscapeSqlValue(Guid), StringTable.GetString2(75), VirualName);
            // Uses ExecuteSql rather than ExcueNoQuery, and success still means one or more
            // affected rows.
            return SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0;
        }

        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(343538);
            // Targets rows by the escaped imie value plus the virtual-name condition.
            string cmdText = string.Concat(StringTable.GetString2(343708), EscapeSqlValue(imie), StringTable.GetString2(3548), VirualName);
            return SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0;
        }

        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            else
                VirualName = StringTable.GetString2(343538);
            // The deleted value is written as given after escaping, so the same method serves both
            // directions, depending on the value the caller passes.
            string cmdText = string.Concat(StringTable.GetString2(343817), EscapeSqlValue(deleted), StringTable.GetString2(195944), EscapeSqlValue(Guid), StringTable.GetString2(3548), VirualName);
            return SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0;
        }

        /// <summary>
        /// The four GetDataBy methods each put a fixed head fragment before caller-built condition
        /// text, which is appended as passed, with no escaping in this method.
        /// </summary>
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            string cmdText = string.Concat(StringTable.GetString2(343918), contion);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            string cmdText = string.Concat(StringTable.GetString2(344652), contion);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            string cmdText = string.Concat(StringTable.GetString2(345048), contion);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        public override DataTable GetDataByDate(string contion, string DbName)
        {
            string cmdText = string.Concat(StringTable.GetString2(345546), contion);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }

        /// <summary>
        /// Runs one fixed command with no parameters and returns its first table.
        /// </summary>
        public override DataTable GetImgType(string DbName)
        {
            string cmdText = StringTable.GetString2(345902);
            return SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
        }
    }
}
