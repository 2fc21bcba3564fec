using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace DBUtility.Host
{
    /// <summary>
    /// Lives in the web application's domain and hands each request to ASP.NET.
    /// </summary>
    public class Gateway : MarshalByRefObject
    {
        public string Process(string page, string query)
        {
            using (StringWriter writer = new StringWriter())
            {
                HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
                return writer.ToString();
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// Serves the web application in web/ on 127.0.0.1: DBUtility.Host [port] [web folder].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string web = Path.GetFullPath(args.Length > 1 ? args[1] : "web");
            Gateway gateway = (Gateway)ApplicationHost.CreateApplicationHost(typeof(Gateway), "/", web);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // The listener reads the request line byte by byte into chars: give each byte of a
                // non-ASCII value back to ASP.NET percent-encoded, so that it decodes the UTF-8 the client sent.
                string raw = context.Request.RawUrl, query = raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : "";
                query = string.Concat(query.Select(c => c < 0x80 ? c.ToString() : "%" + ((int)c).ToString("X2")));
                string answer = gateway.Process(context.Request.Url.AbsolutePath.TrimStart('/'), query);
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
