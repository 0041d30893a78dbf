/*
 * Runs each ExcelHelper export inside a simulated page request and reads the sent bytes back as an
 * .xls workbook, checking the sheet name, row text, cell types, merged regions and download file
 * name. Export, Row and Merged turn the output into strings the assertions compare. Sales supplies
 * one table whose cells carry HTML, so the tests can show how each export variant handles tags and
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace GARNETO.Common.Web.Tests
{
    public class ExcelExportTests
    {
        /// <summary>
        /// Static, so it holds the Content-Disposition of whichever export ran last; each check
        /// reads it right after its Export call.
        /// </summary>
        private static string Disposition;

        /// <summary>
        /// Runs the export inside a request and reads the .xls that the response carried.
        /// </summary>
        private static ISheet Export(Action<ExcelHelper> export)
        {
            // The request must exist before the export runs: its constructor sets
            // HttpContext.Current, so the export's response lands in this request's buffer, and
            // Sent flushes it out.
            var request = new PageRequest();
            export(new ExcelHelper());
            byte[] sent = request.Sent();
            Disposition = request.Headers["Content-Disposition"];
            return new HSSFWorkbook(new MemoryStream(sent)).GetSheetAt(0);
        }

        internal static string Row(ISheet sheet, int index)
        {
            // Joins the text of a row's cells with '|', so an empty cell shows as nothing between
            // bars, as in "|数量|金额|备注".
            return string.Join("|", sheet.GetRow(index).Cells.Select(cell => cell.ToString()));
        }

        private static string Merged(ISheet sheet)
        {
            // Lists the merged regions in A1 notation separated by spaces, e.g. "A1:D1 A2:D2".
            return string.Join(" ", Enumerable.Range(0, sheet.NumMergedRegions).Select(i => sheet.GetMergedRegion(i).FormatAsString()));
        }

        /// <summary>
        /// Four columns of text, int and decimal; the first row mixes a &lt;br/&gt;, a font tag and
        /// an &amp;amp; entity.
        /// </summary>
        private static DataTable Sales()
        {
            var data = new DataTable();
            data.Columns.Add("名称");
            data.Columns.Add("销售数量", typeof(int));
            data.Columns.Add("销售金额", typeof(decimal));
            data.Columns.Add("备注");
            data.Rows.Add("苹果<br/>红", 3, 4.5m, "<font color='red'>急</font> &amp; 快");
            data.Rows.Add("梨", 2, 1m, "12");
            return data;
        }

        [Fact]
        public void PlainExportSendsTheTableCellsAndName()
        {
            ISheet sheet = Export(excel => excel.DataTableToExcel("销售<br/>表", Sales(), "明细<br/>", true));
            // The <br/> is dropped from the sheet name, while in a cell it becomes a newline; the
            // &amp; is decoded but the font tag is kept.
            Assert.Equal("明细", sheet.SheetName);
            Assert.Equal("名称|销售数量|销售金额|备注", Row(sheet, 0));
            Assert.Equal("苹果\n红|3|4.5|<font color='red'>急</font> & 快", Row(sheet, 1));
            // The file name is the title without <br/>, URL-encoded, then an underscore, a
            // 17-digit stamp and .xls.
            Assert.Matches("^attachment; filename=" + HttpUtility.UrlEncode("销售表") + "_\\d{17}\\.xls$", Disposition);

            // This variant uses the file name as given and writes cells through ToEncrypt; only
            // the first two cells of row 1 are compared, as a prefix of the joined row.
            sheet = Export(excel => excel.DataTableToExcelForEhange("加密.xls", Sales(), "S", false));
            Assert.Equal("梨".ToEncrypt() + "|" + "2".ToEncrypt(), Row(sheet, 1).Substring(0, ("梨".ToEncrypt() + "|" + "2".ToEncrypt()).Length));
            Assert.Equal("attachment; filename=加密.xls", Disposition);

            // Here row 0 holds fixed receivable-account headers and the data is shifted, so the
            // second table row lands at row 2; with the last flag true the header order changes.
            sheet = Export(excel => excel.DataTableToExcels("账款", Sales(), "S", true, false));
            Assert.Equal("服务区|所属区域|项目名称|经营商户|应收账款余额", string.Join("|", Row(sheet, 0).Split('|').Take(5)));
            Assert.Equal("梨|2|1|12", Row(sheet, 2));
            Assert.StartsWith("所属区域|服务区|应收账款合计", Row(Export(excel => excel.DataTableToExcels("账款", Sales(), "S", true, true)), 0));
        }

        [Fact]
        public void ReportExportHasTitleTimeMakerRowsAndMergedHeaderGroups()
        {
            // Each label maps to the number of columns it spans: 1 + 2 + 1 covers the table's four
            // columns, giving the regions A3, B3:C3 and D3.
            var groups = new Dictionary<string, int> { { "名称", 1 }, { "销售", 2 }, { " ", 1 } };
            ISheet sheet = Export(excel => excel.DataTableToExcel("销售<br/>报表", "2024年3月", "制表人：张三", "2024-03-31", groups, "报表", Sales(), "S", true));

            Assert.Equal("销售\n报表", Row(sheet, 0));
            Assert.Equal("2024年3月", Row(sheet, 1));
            Assert.Equal("名称|销售| ", Row(sheet, 2));
            // In the second header row 销售数量 shortens to 数量 under the 销售 group. The 名称 cell is
            // blank, and 备注 under the blank group keeps its name.
            Assert.Equal("|数量|金额|备注", Row(sheet, 3));
            Assert.Equal(CellType.Numeric, sheet.GetRow(4).GetCell(1).CellType);
            // Typed columns give numeric cells, but "12" in a text column stays a string.
            Assert.Equal(CellType.String, sheet.GetRow(5).GetCell(3).CellType);
            Assert.Equal("制表人：张三|2024-03-31", Row(sheet, 6));
            // Title and time rows span all four columns, and the maker and date each take half of
            // row 6.
            Assert.Equal("A1:D1 A2:D2 A3 B3:C3 D3 A7:B7 C7:D7", Merged(sheet));
            Assert.True(sheet.GetRow(0).GetCell(0).CellStyle.GetFont(sheet.Workbook).IsBold);

            // With title, time, maker and date empty, those rows are left out, so the two group
            // dictionaries become rows 0 and 1 and the plain column names follow.
            sheet = Export(excel => excel.DataTableToExcel("", "", "", "", groups, new Dictionary<string, int> { { "合计", 4 } }, "报表", Sales(), "S", true, false));
            Assert.Equal("名称|销售| ", Row(sheet, 0));
            Assert.Equal("合计", Row(sheet, 1));
            Assert.Equal("名称|销售数量|销售金额|备注", Row(sheet, 2));

            // The opinion text fills a block merged over A5:D10 (rows 4 to 9), which pushes the
            // maker and date row down to row 10.
            sheet = Export(excel => excel.DataTableToExcel("标题", "", "制表人", "日期", null, "报表", Sales(), "S", "审核意见：同意", true));
            Assert.Equal("审核意见：同意", Row(sheet, 4));
            Assert.Equal("制表人|日期", Row(sheet, 10));
            Assert.Contains("A5:D10", Merged(sheet));
        }

        [Fact]
        public void ModeAndTimeRowsAndHtmlHeaderText()
        {
            // Mode and time share row 1 when both are set; below, with the mode empty, row 1 holds
            // only the time.
            ISheet sheet = Export(excel => excel.DataTableToExcel("月报", "按月", "2024年3月", "", "", null, "报表", Sales(), "S", true));
            Assert.Equal("按月|2024年3月", Row(sheet, 1));
            // Unlike the plain export, this one strips the note's HTML to plain text.
            Assert.Equal("急 & 快", sheet.GetRow(3).GetCell(3).StringCellValue);
            Assert.Equal("2024年3月", Row(Export(excel => excel.DataTableToExcel("月报", "", "2024年3月", "", "", null, "报表", Sales(), "S", true)), 1));

            // Header markup: each <td colspan='n'> cell gives a label and its span, and each </tr>
            // ends a header row; the first row is 名称 (1), 销售 (2), 备注 (1), the second 数量 and 金额.
            const string header = "名称<td colspan='2'>销售</td><td colspan='1'>备注</td></tr><td colspan='1'>数量</td><td colspan='1'>金额</td></tr>";
            // The markup's first row becomes row 2 with B3:C3 merged, row 3 starts again with 名称,
            // and data begins at row 4.
            sheet = Export(excel => excel.DataTableToExcelss("月报", "按月", "", "制表人", "日期", header, 1, "报表", Sales(), "S", true));
            Assert.Equal("按月", Row(sheet, 1));
            Assert.Equal("名称|销售|备注", Row(sheet, 2));
            Assert.Equal("名称", sheet.GetRow(3).GetCell(0).StringCellValue);
            Assert.Equal("急 & 快", sheet.GetRow(4).GetCell(3).StringCellValue);
            Assert.Contains("B3:C3", Merged(sheet));

            // With no title and no header markup, the mode moves up to row 0 and the plain column
            // names follow.
            sheet = Export(excel => excel.DataTableToExcelss("", "按月", "", "制表人", "日期", "", 1, "报表", Sales(), "S", true));
            Assert.Equal("按月", Row(sheet, 0));
            Assert.Equal("名称|销售数量|销售金额|备注", Row(sheet, 1));

            var excelHelper = new ExcelHelper();
            // The expected dictionaries show how the markup parses: the first header row's spans,
            // then 名称 widened to 2 when a second row and an extra argument are given, then the
            // second row's labels behind an empty one.
            Assert.Equal(new Dictionary<string, int> { { "名称", 1 }, { "销售", 2 }, { "备注", 1 } }, excelHelper.GetTitleRows(1, header));
            Assert.Equal(new Dictionary<string, int> { { "名称", 2 }, { "销售", 1 }, { "备注", 1 } }, excelHelper.GetTitleRows(2, header, 1));
            Assert.Equal(new Dictionary<string, int> { { "", 1 }, { "数量", 1 }, { "金额", 1 } }, excelHelper.GetTitleRowsNew(0, header, 0, 1));
        }

        [Fact]
        public void StyleHelpersCenterBorderAndCreateFonts()
        {
            var workbook = new HSSFWorkbook();
            var style = (HSSFCellStyle)workbook.CreateCellStyle();
            var excel = new ExcelHelper();
            excel.setCellStyleAlignmentCenter(style);
            excel.setCellStyleBord(style);
            Assert.Equal(HorizontalAlignment.Center, style.Alignment);
            Assert.Equal(VerticalAlignment.Center, style.VerticalAlignment);
            Assert.Equal(BorderStyle.Thin, style.BorderLeft);
            Assert.Equal(BorderStyle.Thin, style.BorderBottom);
            short fonts = workbook.NumberOfFonts;
            Assert.NotNull(excel.createFont(workbook));
            // createFont adds exactly one font to the workbook, checked by counting before and
            // after.
            Assert.Equal(fonts + 1, workbook.NumberOfFonts);
        }
    }
}
