using System.Configuration;

namespace DBUtility
{
    /// <summary>
    /// Settings read from the web application's configuration (web.config), and fixed names.
    /// </summary>
    public class PubConstant
    {
        /// <summary>
        /// The base connection string; the database name is appended to it (SQLDBManger).
        /// </summary>
        public static string ConnectionDBString
        {
            get { return ConfigurationManager.AppSettings["ConnectionDBString"]; }
        }

        /// <summary>
        /// The database that keeps the backup copies of the registration tables.
        /// </summary>
        public static string WebStudyDataBaseBakName
        {
            get { return ConfigurationManager.AppSettings["WebStudyDataBaseBakName"]; }
        }

        /// <summary>
        /// The developer login's password (DeveloperLogin of the web editions); none set refuses
        /// every developer login.
        /// </summary>
        public static string DeveloperPassword
        {
            get { return ConfigurationManager.AppSettings["DeveloperPassword"]; }
        }

        /// <summary>
        /// The account and password that the replication snapshot job runs as
        /// (ERPV3DravoZo90.GetPunchListByUser adds the job while sysConfig's isexpr is 0).
        /// </summary>
        public static string SnapshotJobLogin
        {
            get { return ConfigurationManager.AppSettings["SnapshotJobLogin"]; }
        }

        public static string SnapshotJobPassword
        {
            get { return ConfigurationManager.AppSettings["SnapshotJobPassword"]; }
        }

        public const string hhmmss = "HH:mm:ss";

        public const string ClearPromo_pos_promoRule_list = "pos_promoRule_list";
        public const string ClearPromo_pos_promoRule = "pos_promoRule";
        public const string ClearPromo_pos_promoMagBet = "pos_promoMagBet";
        public const string ClearPromo_pos_promo = "pos_promo";
        public const string ClearPromo_pos_promoUse = "pos_promoUse";
    }
}
