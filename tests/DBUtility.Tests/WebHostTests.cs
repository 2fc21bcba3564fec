using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The start as the README runs it: the self-host over web/ with its web.config, and the SQL
    /// Server stand-in at the port that web.config names.
    /// </summary>
    public sealed class WebHost : IDisposable
    {
        private const int Port = 8089;
        private readonly SqlServerStub database;
        private readonly Process host;

        public WebHost()
        {
            string root = SqlServerStub.RepositoryRoot;
            string seed = Path.Combine(Path.GetTempPath(), "webhost_seed.sql");
            File.WriteAllText(seed, "USE yfp\nGO\ncreate table S_user (LoginID nvarchar(20), UserName nvarchar(20), PassWord nvarchar(20))\n"
                + "insert into S_user values (N'wang', N'王五', N'secret')\n"
                + "create table Belrator_UseUser (GUID varchar(40), LoginId varchar(20), UserName nvarchar(20), imie varchar(20), PhoneType varchar(20), "
                + "PhoneTel varchar(20), UsePeople nvarchar(20), UpdateTime datetime, isstop int, a varchar(2), b varchar(2))\nGO\n");
            XElement setting = XDocument.Load(Path.Combine(root, "web", "web.config")).Descendants("add")
                .First(e => (string)e.Attribute("key") == "ConnectionDBString");
            database = new SqlServerStub(setting.Attribute("value").Value, seed);
            host = Process.Start(new ProcessStartInfo("mono", "web/bin/DBUtility.Host.exe " + Port + " web")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            host.StandardOutput.ReadLine();
        }

        public JObject Get(string handlerAndQuery)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JObject.Parse(client.DownloadString("http://127.0.0.1:" + Port + "/" + handlerAndQuery));
            }
        }

        /// <summary>Sends the request line as curl does: non-ASCII characters as raw UTF-8 bytes.</summary>
        public JObject GetRaw(string handlerAndQuery)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", Port))
            {
                byte[] request = Encoding.UTF8.GetBytes("GET /" + handlerAndQuery + " HTTP/1.0\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                string response = new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
                return JObject.Parse(response.Substring(response.IndexOf("\r\n\r\n") + 4));
            }
        }

        public void Dispose()
        {
            host.Kill();
            database.Dispose();
        }
    }

    public class WebHostTests : IClassFixture<WebHost>
    {
        private readonly WebHost web;

        public WebHostTests(WebHost web)
        {
            this.web = web;
        }

        [Fact]
        public void PhoneHandlerAnswersTheLoginOfTheFirstPhoneEditionAsJson()
        {
            Assert.True((bool)web.GetRaw("Phone.ashx?class=SqlPhoneInterface&method=GetDelarsLogin&DbName=yfp&UserID=王五&PassWord=secret")["result"]);
            Assert.False((bool)web.Get("Phone.ashx?class=SqlPhoneInterface&method=GetDelarsLogin&DbName=yfp&UserID=wang&PassWord=wrong")["result"]);
        }

        [Fact]
        public void UnknownClassOrMethodGetsAnErrorAnswer()
        {
            Assert.Equal("unknown method: NoSuchMethod", (string)web.Get("Phone.ashx?class=GetDBtime&method=NoSuchMethod&DbName=yfp")["error"]);
            Assert.Equal("unknown class: NoSuchEdition", (string)web.Get("Web.ashx?class=NoSuchEdition&method=GetCustomer")["error"]);
            Assert.Equal("unknown method: InsertUser", (string)web.Get("Phone.ashx?class=Belrator_Data&method=InsertUser&DbName=yfp&Guid=g1&Loginid=wang"
                + "&UserName=Wang&Imie=860009&PhoneType=Android&PhoneTel=1&isstop=&UsePeople=Wang")["error"]);
            Assert.Equal("unknown method: ifbang", (string)web.Get("Phone.ashx?class=SqlPhoneInterface&method=ifbang&DbName=yfp&guid=g2&IfUpdate=0"
                + "&imie=860009&Loginid=li&UserName=Li&UsePeople=Li&PhoneType=A&PhoneTel=2")["error"]);
            Assert.Empty((JArray)web.Get("Phone.ashx?class=Belrator_Data&method=Getifbang&DbName=yfp&imie=860009")["result"]);
        }
    }
}
