using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace DBUtility.Tests
{
    public class ExcelOperateTests
    {
        private static DataSet Goods()
        {
            DataTable dt = new DataTable("库存");
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Qty", typeof(int));
            dt.Rows.Add("手机", 3);
            dt.Rows.Add("耳机", 12);
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ExportedWorkbookReadsBackWithItsRowsAndColumns(string extension)
        {
            string file = Path.Combine(Path.GetTempPath(), "goods_" + Path.GetRandomFileName() + extension);
            string message = "";

            Assert.Equal(1, ExcelOperate.ExportDataSetToExcel(Goods(), file, ref message));
            DataSet back = ExcelOperate.ImportDataSetFromExcel(file, ref message);
            File.Delete(file);

            DataTable dt = Assert.Single(back.Tables.Cast<DataTable>());
            Assert.Equal(new[] { "Name", "Qty" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName });
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("耳机", dt.Rows[1]["Name"]);
            Assert.Equal("12.00", dt.Rows[1]["Qty"]);
            Assert.Equal("", message);
        }

        [Fact]
        public void ErrorsComeBackThroughMessage()
        {
            string message = "";
            Assert.Equal(-1, ExcelOperate.ExportDataSetToExcel(Goods(), "/no/such/folder/goods.xls", ref message));
            Assert.NotEqual("", message);

            Assert.Null(ExcelOperate.ImportDataSetFromExcel("/no/such/folder/goods.xls", ref message));
            Assert.Equal("导入的文件不存在!", message);
            Assert.Equal(-1, ExcelOperate.ExportDataSetToExcel(new DataSet(), "goods.xls", ref message));
        }

        [Fact]
        public void ExportToAnotherExtensionFailsAndKeepsTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "goods_" + Path.GetRandomFileName() + ".txt");
            File.WriteAllText(file, "old");
            string message = "";

            Assert.Equal(-1, ExcelOperate.ExportDataSetToExcel(Goods(), file, ref message));
            Assert.Equal("old", File.ReadAllText(file));
            File.Delete(file);
        }
    }
}
