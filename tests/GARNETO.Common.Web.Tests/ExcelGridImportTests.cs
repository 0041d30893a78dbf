/*
 * Tests a GridView export and the reading of .xls and .xlsx files, plus sending a template file
 * for download. WriteWorkbook saves a small two-sheet workbook to a temp file that the import and
 * download tests read. Exports are captured through PageRequest, parsed with NPOI and flattened
 * with ExcelExportTests.Row.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SuperMap.RealEstate.Web.UI.WebControls;
using Xunit;

namespace GARNETO.Common.Web.Tests
{
    public class ExcelGridImportTests
    {
        /// <summary>
        /// Sheet 订单 gets a header row (编号, 数量) and one data row (A1, 5), followed by a second sheet
        /// 其他.
        /// </summary>
        private static string WriteWorkbook(IWorkbook workbook, string extension)
        {
            ISheet sheet = workbook.CreateSheet("订单");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("编号");
            sheet.GetRow(0).CreateCell(1).SetCellValue("数量");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("A1");
            sheet.GetRow(1).CreateCell(1).SetCellValue(5);
            workbook.CreateSheet("其他").CreateRow(0).CreateCell(0).SetCellValue("x");
            // A GUID in the name keeps each call's file apart.
            string path = Path.Combine(Path.GetTempPath(), "garneto-" + Guid.NewGuid().ToString("N") + extension);
            using (var file = File.Create(path))
            {
                workbook.Write(file);
            }
            return path;
        }

        [Fact]
        public void GridViewExportTakesVisibleColumnsTooltipsAndFooter()
        {
            // Created first so HttpContext.Current exists when the export writes its response.
            var request = new PageRequest();
            var grid = new GridViewEx { AutoGenerateColumns = false, ShowFooter = true };
            foreach (var field in new[] { "CHECK", "NO", "NAME", "SECRET", "NOTE" })
            {
                grid.Columns.Add(new BoundField { DataField = field, HeaderText = field == "NO" ? "序号" : field == "NOTE" ? "备注" : field == "NAME" ? "名称" : field });
            }
            // SECRET (index 3) is hidden to show that invisible columns are skipped.
            grid.Columns[3].Visible = false;
            var data = new DataTable();
            foreach (var field in new[] { "CHECK", "NO", "NAME", "SECRET", "NOTE" })
            {
                data.Columns.Add(field);
            }
            data.Rows.Add("x", "9", "苹果", "s", "很长的...");
            data.Rows.Add("x", "9", "梨", "s", "短");
            grid.DataSource = data;
            grid.DataBind();
            // The tooltip on row 0's note cell is exported in place of the shortened cell text.
            grid.Rows[0].Cells[4].ToolTip = "很长的备注全文";
            grid.FooterRow.Cells[2].Text = "合计&nbsp;2";

            new ExcelHelper().GridViewToExcel("商品", "S", "商品表", "", "2024年3月", "", "", grid, false);
            ISheet sheet = new HSSFWorkbook(new MemoryStream(request.Sent())).GetSheetAt(0);

            Assert.Equal("商品表", ExcelExportTests.Row(sheet, 0));
            Assert.Equal("2024年3月", ExcelExportTests.Row(sheet, 1));
            Assert.Equal("序号|名称|备注", ExcelExportTests.Row(sheet, 2));
            // CHECK does not appear, and the 序号 column holds the row number with a dot instead of
            // the bound value 9.
            Assert.Equal("1.|苹果|很长的备注全文", ExcelExportTests.Row(sheet, 3));
            Assert.Equal("2.|梨|短", ExcelExportTests.Row(sheet, 4));
            // The &nbsp; is removed rather than turned into a space, giving 合计2, and the other
            // footer cells stay blank.
            Assert.Equal("|合计2|", ExcelExportTests.Row(sheet, 5));
        }

        [Fact]
        public void XlsAndXlsxAreReadBack()
        {
            foreach (string path in new[] { WriteWorkbook(new HSSFWorkbook(), ".xls"), WriteWorkbook(new XSSFWorkbook(), ".xlsx") })
            {
                // Without a header flag the columns are named A and B, and the header text comes
                // through as the first data row.
                DataTable imported = ExcelHelper.ExcelImport(path);
                Assert.Equal("A,B", string.Join(",", imported.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
                Assert.Equal("编号|数量|A1|5", string.Join("|", imported.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray)));

                // With the header flag, row 0 supplies column names and the data starts at the
                // next row.
                DataTable named = new ExcelHelper().ExcelToDataTable(path, "订单", true);
                Assert.Equal("编号,数量", string.Join(",", named.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
                Assert.Equal("A1|5", string.Join("|", named.Rows[0].ItemArray));

                DataTable plain = new ExcelHelper().ExcelToDataTable(path, "订单", false);
                Assert.Equal("A,B", string.Join(",", plain.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
                Assert.Equal("编号|数量|A1|5", string.Join("|", plain.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray)));

                // A missing sheet name, or null, still reads the 订单 data, which is the first
                // sheet.
                Assert.Equal("A1", new ExcelHelper().ExcelToDataTable(path, "缺少", true).Rows[0]["编号"]);
                Assert.Equal("A1", new ExcelHelper().ExcelToDataTable(path, null, true).Rows[0]["编号"]);
            }
        }

        [Fact]
        public void TemplateIsSentForDownload()
        {
            string path = WriteWorkbook(new HSSFWorkbook(), ".xls");
            var request = new PageRequest();
            // The file is sent back unchanged, under a fixed attachment name whatever the temp
            // file is called.
            new ExcelHelper().ExcelExport(path, "订单", true);

            ISheet sheet = new HSSFWorkbook(new MemoryStream(request.Sent())).GetSheet("订单");
            Assert.Equal("A1|5", ExcelExportTests.Row(sheet, 1));
            Assert.Equal("attachment; filename=\"采购单导入模板.xls\"", request.Headers["Content-Disposition"]);
        }
    }
}
