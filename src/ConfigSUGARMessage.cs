using System.Configuration;

namespace DBUtility
{
    /// <summary>
    /// Settings read from the web application's configuration (web.config).
    /// </summary>
    public class ConfigSUGARMessage
    {
        /// <summary>
        /// The folder, under the web root, that uploaded product pictures are saved in.
        /// </summary>
        public static string UploadPicturePath
        {
            get { return ConfigurationManager.AppSettings["UploadPicturePath"]; }
        }
    }
}
