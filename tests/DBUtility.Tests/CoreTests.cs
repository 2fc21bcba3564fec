using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Xunit;

namespace DBUtility.Tests
{
    public class CompressHelperTests
    {
        [Fact]
        public void CompressBytesThenDecompressBytesGivesTheInputBack()
        {
            byte[] input = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("客户资料 phone sales ", 500)));
            byte[] packed = CompressHelper.CompressBytes(input);

            Assert.True(packed.Length < input.Length);
            Assert.Equal(input.Length, BitConverter.ToInt32(packed, 0));
            Assert.Equal(input, CompressHelper.DecompressBytes(packed));
        }

        [Fact]
        public void DecompressBytesOfTooShortInputIsNull()
        {
            Assert.Null(CompressHelper.DecompressBytes(new byte[] { 1, 2 }));
        }
    }

    public class BilltypeTests
    {
        [Fact]
        public void GetBillTypeNameAddsTheColumnsAndKeepsTheOriginalName()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("C_NAME", typeof(string));
            dt.Rows.Add("销售单");

            DataTable result = Billtype.GetBillTypeName("no such edition", dt);

            Assert.Same(dt, result);
            Assert.True(dt.Columns.Contains("SYNCMARK"));
            Assert.Equal("销售单", dt.Rows[0]["BILLNAME"]);
            Assert.Equal("销售单", dt.Rows[0]["C_NAME"]);
        }
    }

    [Collection("Database")]
    public class DbHelperSQLTests
    {
        private static DbHelperSQL Db(string name)
        {
            return TestDb.Run(name, "create table Goods (Id int, Name nvarchar(50), Price decimal(18,2), Img image)");
        }

        [Fact]
        public void GetDbHelperKeepsOneHelperPerDatabase()
        {
            Assert.Same(SQLDBManger.getDbHelper("core_same"), SQLDBManger.getDbHelper("core_same"));
            Assert.EndsWith("core_same", SQLDBManger.getDbHelper("core_same").connectionString);
        }

        [Fact]
        public void QueryInsertUpdateAndScalarsGoThroughTheDatabase()
        {
            DbHelperSQL db = Db("core_rows");
            Assert.Equal(1, db.ExcueNoQuery("insert into Goods (Id, Name, Price) values (1, N'手机', 999.5)"));
            Assert.Equal(1, db.ExecuteSql("insert into Goods (Id, Name, Price) values (2, N'耳机', 20)"));
            Assert.Equal(2, db.ExcueNoQuery("update Goods set Price = Price + 1"));

            DataTable rows = db.Query("select Id, Name, Price from Goods order by Id").Tables[0];
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("手机", rows.Rows[0]["Name"]);
            Assert.Equal(1000.5m, Convert.ToDecimal(rows.Rows[0]["Price"]));
            Assert.Equal("耳机", db.sqltoname("select Name from Goods where Id = 2", 0));
            Assert.Equal("", db.sqltoname("select Name from Goods where Id = 3", 0));
            Assert.Equal(2, Convert.ToInt32(db.GetFirstCell("select count(*) from Goods")));
            Assert.Null(db.GetSingle("select Name from Goods where Id = 3"));
            Assert.True(db.GetCounts("select 1 from Goods where Id = 1"));
            Assert.False(db.Exists("select count(*) from Goods where Id = 3"));
            Assert.Equal(3, db.GetMaxID("core_rows", "Id", "Goods"));
        }

        [Fact]
        public void ImagesAreBoundToTheParameterTheStatementNames()
        {
            DbHelperSQL db = Db("core_image");
            byte[] picture = { 0, 1, 2, 250, 255 };
            byte[] second = { 9, 8, 7 };
            Assert.Equal(1, db.Writre("insert into Goods (Id, Img) values (1, @Photo)", picture));
            Assert.Equal(picture, (byte[])db.GetFirstCell("select Img from Goods where Id = 1"));
            Assert.Equal(1, db.WriteImage("update Goods set Img = @PicStream where Id = 1", second));
            Assert.Equal(second, (byte[])db.GetFirstCell("select Img from Goods where Id = 1"));
        }

        [Fact]
        public void FailuresComeBackAsSqlServerReportsThem()
        {
            DbHelperSQL db = Db("core_errors");
            Assert.Throws<SqlException>(() => db.ExcueNoQuery("insert into NoSuchTable values (1)"));
            Exception ex = Assert.Throws<Exception>(() => db.Query("select * from NoSuchTable"));
            Assert.Contains("NoSuchTable", ex.Message);
            Assert.False(db.IsRunProcedure("NoSuchProcedure", new IDataParameter[] { new SqlParameter("@Id", 1) }));
            Assert.False(db.sql_table_run("delete from NoSuchTable"));
            Assert.True(db.sql_table_run("delete from Goods"));
        }

        [Fact]
        public void ExecuteSqlTranRollsBackAllWhenOneStatementFails()
        {
            DbHelperSQL db = Db("core_tran");
            Assert.Equal(2, db.ExecuteSqlTran(new System.Collections.Generic.List<string> { "insert into Goods (Id) values (1)", "insert into Goods (Id) values (2)" }));
            Assert.Equal(0, db.ExecuteSqlTran(new System.Collections.Generic.List<string> { "insert into Goods (Id) values (3)", "insert into NoSuchTable values (1)" }));
            Assert.Equal(2, Convert.ToInt32(db.GetFirstCell("select count(*) from Goods")));
        }

        [Fact]
        public void StatementsWithDictionaryParametersFillTheTable()
        {
            DbHelperSQL db = Db("core_params");
            var parameters = new System.Collections.Generic.Dictionary<string, object> { { "Id", 7 }, { "@Name", "路由器" } };
            Assert.True(db.sql_table_runfzz("insert into Goods (Id, Name) values (@Id, @Name)", parameters));
            Assert.Equal(1, db.ExecuteSql("update Goods set Price = @Price where Id = @Id", new SqlParameter("@Price", 12.5m), new SqlParameter("@Id", 7)));
            DataTable dt = db.sql_table_cm("select Name, Price from Goods where Id = @Id", new DataTable(), parameters);
            Assert.Equal("路由器", dt.Rows[0][0]);
            Assert.Equal(12.5m, Convert.ToDecimal(dt.Rows[0][1]));
        }
    }

    [Collection("Database")]
    public class SqlHelperTests
    {
        [Fact]
        public void SqlHelperWorksOnTheYfpDatabase()
        {
            SqlHelper.ExcueNoQuery("create table Users (LoginID nvarchar(20), Num int)");
            SqlHelper.ExcueNoQuery("insert into Users values (N'admin', 5)");
            Assert.Equal("admin", SqlHelper.sqltoname("select LoginID from Users where Num = 5", 0));
            Assert.Equal(5, SqlHelper.ExecuteSql("select Num from Users"));
            Assert.Equal(1, SqlHelper.GetDataTable("select * from Users").Rows.Count);
            Assert.Equal(0, SqlHelper.IsRunProcedure("NoSuchProcedure", new IDataParameter[0]));
        }
    }
}
