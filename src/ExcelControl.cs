/*
 * Sends one file from the folder named by the xsdoutPath app setting to the current web response
 * as an Excel attachment, then deletes it from disk. The constructors only store their arguments
 * in fields; filedonw reads none of them and works entirely through HttpContext.Current, so it
 * must run inside an ASP.NET request.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web.Configuration;
using System.IO;
using System.Text;

namespace DBUtility
{
    public class ExcelControl
    {
        private string strTableName, strFileName, strSqlCondition, strSqlOrder, strServerPath, strExcelPath;
        private DataTable dstP;
        public ExcelControl()
        {
        }

        public ExcelControl(string strexcelpath)
        {
            strExcelPath = strexcelpath;
        }
        public ExcelControl(DataTable dst, string strtablename, string strfilename, string strsqlcondition, string strsqlorder,
            string strserverpath, string strexcelpath)
        {
            this.strTableName = strtablename;
            this.strFileName = strfilename;
            this.strSqlCondition = strsqlcondition;
            this.strSqlOrder = strsqlorder;
            this.strServerPath = strserverpath;
            this.strExcelPath = strexcelpath;
            this.dstP = dst;

        }
        public bool filedonw(string filename)
        {
            try
            {
                string webPath = System.Web.HttpContext.Current.Server.MapPath(System.Web.Configuration.WebConfigurationManager.AppSettings["xsdoutPath"]);
                // The base path is normalized to end in exactly one separator so the prefix test
                // below cannot match a sibling folder, e.g. a base of C:\out\ rejects
                // C:\out2\a.xls.
                string basePath = Path.GetFullPath(webPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // GetFullPath collapses .. segments, so a name like ..\web.config resolves outside
                // the base folder and fails the StartsWith check, returning false.
                string fileName = Path.GetFullPath(webPath + "\\" + filename);

                if (!fileName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (!File.Exists(fileName))
                {
                    return false;
                }
                FileInfo file = new FileInfo(fileName);
                // Clear drops any output already buffered so only the file bytes follow the
                // headers.
                System.Web.HttpContext.Current.Response.Clear();
                System.Web.HttpContext.Current.Response.Charset = "GB2312";
                System.Web.HttpContext.Current.Response.AppendHeader("Content-Disposition",
                    "attachment; filename=" + System.Web.HttpContext.Current.Server.UrlEncode(file.Name));
                System.Web.HttpContext.Current.Response.ContentEncoding = Encoding.GetEncoding("GB2312");

                System.Web.HttpContext.Current.Response.AddHeader("Content-Length", file.Length.ToString());
                System.Web.HttpContext.Current.Response.ContentType = "application/ms-excel";
                System.Web.HttpContext.Current.Response.WriteFile(file.FullName);
                System.Web.HttpContext.Current.Response.Flush();

                // CompleteRequest skips the rest of the pipeline without aborting the thread, so
                // execution continues to the delete below.
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();

                // Removing the file after sending allows each file to be downloaded once; an
                // exception here still returns false even though the body was already sent.
                file.Delete();

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
