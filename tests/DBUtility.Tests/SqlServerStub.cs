using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/sqlserver) at the port that the test settings name,
    /// for the tests of one collection, and stops it after them.
    /// </summary>
    public sealed class SqlServerStub : IDisposable
    {
        private readonly Process process;

        public static string RepositoryRoot
        {
            get { return Root(); }
        }

        private static string Root([CallerFilePath] string thisFile = "")
        {
            // Beside this source file; else above the test assembly (a build that maps paths).
            string dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
            for (string up = AppDomain.CurrentDomain.BaseDirectory; !File.Exists(Path.Combine(dir, "DBUtility.csproj")); up = Path.GetDirectoryName(up))
            {
                dir = up;
            }
            return dir;
        }

        public SqlServerStub() : this(ConfigurationManager.AppSettings["ConnectionDBString"])
        {
        }

        internal SqlServerStub(string connectionString, params string[] sqlFiles)
        {
            string dataSource = new SqlConnectionStringBuilder(connectionString).DataSource;
            int port = int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1));
            process = Process.Start(new ProcessStartInfo("node", "stubs/sqlserver/server.js --port " + port + " " + string.Join(" ", sqlFiles))
            {
                WorkingDirectory = RepositoryRoot,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // It says "listening 127.0.0.1:port" once it is ready, and ends at once if the port is taken.
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening"))
            {
            }
            if (line == null)
            {
                throw new InvalidOperationException("the SQL Server stand-in did not start on port " + port);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SqlServerStub>
    {
    }
}
