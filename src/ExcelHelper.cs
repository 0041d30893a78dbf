/*
 * Builds Excel workbooks in memory with NPOI from a DataTable, or from the rows of a grid
 * flattened into one, and sends them to the current HTTP response as an .xls attachment. It also
 * reads the first or a named sheet of an Excel file back into a DataTable of strings. The export
 * overloads share one layout order: an optional title row, an optional statistics row, optional
 * merged group-header rows, the column-name row, the data rows, an optional sign-off row, and then
 * column widths fitted to the content. GridViewToExcel turns the header markup into groups through
 * GetTitleRowsNew and passes them to one of those overloads. The workbook and stream fields are
 * overwritten by each call and not kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;


using System.Collections;
using SuperMap.RealEstate.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using NPOI.Util;
using SuperMap.RealEstate.Utility;


namespace GARNETO.Common
{
    /// <summary>
    /// 类名：ExcelHelper
    /// 描述：基于NPOI的ExcelHelper.cs文件，用于实现对Excel文件的基本读写操作
    /// </summary>


    public class ExcelHelper
    {
        private string fileName = null;//文件名
        /// <summary>
        /// Holds the workbook of the current call. Every export method assigns a new one at its
        /// start and sets it back to null after the response is written, while ExcelExport and
        /// ExcelToDataTable leave their loaded workbook here.
        /// </summary>
        private IWorkbook workbook = null;
        /// <summary>
        /// Assigned only when a method opens a file: ExcelExport and ExcelToDataTable always do,
        /// and the export methods do only in their branch for a non-null fileName field.
        /// </summary>
        private FileStream fs = null;
        private bool disposed;
        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcel(string FileName, DataTable data, string sheetName, bool isColumnWritten)
        {
            // i and j are declared at method scope and reused by the header and data loops. count
            // is the next sheet row to write and ends as the return value; with column names and 3
            // data rows it goes 1, 2, 3, 4 and 4 is returned.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;

            #region 过滤掉可能包含的<br/>

            // The exact strings "<br/>" and "<BR/>" are removed from the download name and the
            // sheet name; other casings such as "<Br/>" are left in place. The '/' they contain is
            // a character Excel does not allow in a sheet name.
            if (!string.IsNullOrWhiteSpace(FileName))
            {
                // The Contains checks only avoid needless Replace calls; Replace alone would give
                // the same result.
                if (FileName.Contains("<br/>") || FileName.Contains("<BR/>"))
                {
                    FileName = FileName.Replace("<br/>", "").Replace("<BR/>", "");
                }
            }

            if (!string.IsNullOrWhiteSpace(sheetName))
            {
                if (sheetName.Contains("<br/>") || sheetName.Contains("<BR/>"))
                {
                    sheetName = sheetName.Replace("<br/>", "").Replace("<BR/>", "");
                }
            }

            #endregion

            // This reads the fileName field, not the FileName parameter. The field is never set, so
            // every export builds an in-memory .xls (HSSF) workbook.
            if (fileName == null)
            {
                // HSSFWorkbook writes the binary .xls format, which matches the ".xls" extension
                // put into the download name further down.
                workbook = new HSSFWorkbook();
            }
            else
            {
                // In this branch the path picks the format: ".xlsx" found after the first
                // character gives XSSF, otherwise ".xls" gives HSSF. IndexOf > 0 means a match at
                // position 0 is not counted, and with neither match workbook is not assigned here.
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }
            try
            {
                // A null workbook ends the export with -1 before any sheet is created or any
                // response is written.
                if (workbook != null)
                {
                    // CreateSheet rejects names Excel does not accept, and that exception is
                    // caught below, so the caller sees -1.
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                // Column names take row 0 and the data then starts at row 1; without them the data
                // starts at row 0.
                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(0);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        dataRow.CreateCell(j).SetCellValue(data.Columns[j].ColumnName);
                    }
                    count = 1;
                }
                else
                {
                    count = 0;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    // Each DataTable row becomes the sheet row at count, so the sheet rows stay
                    // consecutive whether or not the header was written.
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        #region 过滤掉字符串中的<br/>,替换为换行符
                        // Every value is written as text through ToString, numbers included; a
                        // DBNull value gives the empty string before Utils.ChangeHtmlToString sees
                        // it.
                        dataRow.CreateCell(j).SetCellValue(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()));
                        #endregion
                    }
                    ++count;
                }
                // Widths are fitted only after all rows exist, so every written cell can be
                // measured.
                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    // Measuring starts at row 1, so row 0, which is the column-name row here and
                    // the title row in the overloads that have one, never widens a column. A
                    // missing row is created empty only so it can be read, and it has no cells to
                    // measure.
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);
                            // Text length is counted in bytes under Encoding.Default, so a
                            // character that takes two bytes there counts as two. The widest cell
                            // wins over the column's current width, which GetColumnWidth reports
                            // in 1/256 of a character and which is divided by 256 above.
                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    // The width goes back into 1/256-character units: a widest text of 12 bytes
                    // gives 12 * 256 = 3072. 65280 is 255 * 256, Excel's largest column width, so
                    // a column measuring 255 characters or more gets the fixed 6000, about 23
                    // characters, instead.
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                // The whole workbook is serialized into memory first so its bytes can go to the
                // response in a single BinaryWrite.
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                // UrlEncode with UTF-8 turns non-ASCII characters into percent escapes and spaces
                // into '+', which keeps the header value ASCII. The encoded form is the name the
                // browser receives.
                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                // Clear drops anything the page had already buffered, so the response body holds
                // only the workbook bytes.
                HttpContext.Current.Response.Clear();
                // Buffering holds the headers until End, which is why the ContentType set after
                // BinaryWrite still takes effect.
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                // The download name is the encoded FileName, then "_", then a 17-digit
                // yyyyMMddHHmmssfff timestamp, then ".xls". Two exports of the same report
                // therefore differ down to the millisecond, and the name is not quoted in the
                // header.
                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                // End sends the buffered response and stops further processing of the page.
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                // The return is the number of sheet rows written, with the column-name row
                // included.
                return count;
            }
            catch (Exception ex)
            {
                // Any failure, a rejected sheet name included, is written only to the console and
                // reported to the caller as -1.
                Console.WriteLine("Exception: " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="Title">表格抬头</param>
        /// <param name="StaticTime">统计时间</param>
        /// <param name="OrderMaker">制表人</param>
        /// <param name="MakingTime">制表日期</param>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcel(string Title, string StaticTime, string OrderMaker, string MakingTime, Dictionary<string, int> _title, string FileName, DataTable data, string sheetName, bool isColumnWritten, bool changeColumnName = true)
        {
            // Builds a sheet with an optional bold title, an optional right-aligned statistics
            // line, one optional merged group-header row from _title, the column-name row, typed
            // data rows and an optional sign-off row. It then fits the widths and streams the
            // workbook the same way as the simpler overload.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }

            // The two shared styles are created once per workbook and reused for every cell.
            // stylesj right-aligns numeric cells and stylezx centres text and headers, which keeps
            // the workbook's style table small; the .xls format caps the number of styles.
            ICellStyle stylesj = workbook.CreateCellStyle();
            stylesj.Alignment = HorizontalAlignment.Right;//水平对齐
            stylesj.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylezx = workbook.CreateCellStyle();
            stylezx.Alignment = HorizontalAlignment.Center;//水平对齐
            stylezx.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                // An empty string skips the title row. A null Title passes this check and throws
                // at Replace, and the catch then returns -1.
                if (Title != "")
                {
                    IRow row1 = sheet.CreateRow(count);
                    // Row height is in 1/20 of a point, so 1000 makes the title row 50 points
                    // tall, which leaves room for a wrapped title of a few lines.
                    row1.Height = 1000;
                    ICell cell = row1.CreateCell(0);
                    // "<br/>" becomes a newline here; it shows as a line break only because the
                    // title style turns on WrapText.
                    cell.SetCellValue(Title.Replace("<br/>", "\n"));

                    ICellStyle style = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    font.Boldweight = (short)FontBoldWeight.Bold;
                    // FontHeight is also in 1/20 of a point, so 18 * 18 = 324 gives a bold font of
                    // 16.2 points.
                    font.FontHeight = 18 * 18;
                    style.SetFont(font);

                    style.Alignment = HorizontalAlignment.Center;//水平对齐
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

                    style.WrapText = true;


                    // The title spans columns 0 to Columns.Count - 1 on its row; with 5 columns
                    // that is 0..4.
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    // count now points at the next free row, and each optional block below
                    // advances it only when it writes a row.
                    count++;
                }

                // The statistics text sits alone in one merged, right-aligned row across all
                // columns.
                if (StaticTime != "")
                {
                    IRow row2 = sheet.CreateRow(count);
                    ICell cell = row2.CreateCell(0);
                    cell.SetCellValue(StaticTime);
                    ICellStyle style = workbook.CreateCellStyle();


                    style.Alignment = HorizontalAlignment.Right;
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                // name gets one entry per sheet column covered by a group: the trimmed group text,
                // repeated once for each column it spans. The column-name row uses it to strip the
                // group text from column names.
                List<string> name = new List<string>();
                if (_title != null && _title.Count > 0)
                {
                    int beginIndex = -1;
                    int beginJ = 0;
                    IRow _row = sheet.CreateRow(count);
                    foreach (KeyValuePair<string, int> pair in _title)
                    {
                        // beginIndex is the last column covered so far and starts at -1. For
                        // {"Sales": 2, "Cost": 3}, Sales gives beginIndex 1, a cell at column 0
                        // and a merge over 0..1; Cost gives beginIndex 4, a cell at column 2 and a
                        // merge over 2..4. name becomes Sales, Sales, Cost, Cost, Cost.
                        beginIndex += pair.Value;
                        ICell cell = _row.CreateCell(beginJ);
                        cell.SetCellValue(pair.Key);
                        // A span of 0 moves neither beginIndex nor beginJ, so its text takes the
                        // same column as the next group's and is replaced there; its merge starts
                        // at column 0.
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, pair.Value == 0 ? 0 : beginIndex - (pair.Value - 1), beginIndex));
                        cell.CellStyle = stylezx;

                        beginJ += pair.Value;
                        for (int k = 0; k < pair.Value; k++)
                        {
                            name.Add(pair.Key.Trim());
                        }
                    }
                    count++;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        // Under a group, each column name loses every occurrence of its group's
                        // text, so under "Sales" a column "Sales Q1" is shown as " Q1". A column
                        // beyond the groups, a blank group, or changeColumnName set to false keeps
                        // the name whole.
                        if (name != null && name.Count > j && name[j] != "" && changeColumnName)
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName.Replace(name[j], ""));
                        }
                        else
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName);
                        }
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        #region 过滤掉字符串中的<br/>,替换为换行符

                        ICell cell = dataRow.CreateCell(j);
                        double value;
                        // A value becomes a numeric cell only when its text parses as a double and
                        // its column type is decimal, int or double. Other types such as long or
                        // string keep the text, so "42" in a string column stays text. Parsing
                        // follows the current culture.
                        if (double.TryParse(data.Rows[i][j].ToString(), out value))
                        {
                            if (data.Columns[j].DataType == typeof(decimal)
                                || data.Columns[j].DataType == typeof(int)
                                || data.Columns[j].DataType == typeof(double))
                            {
                                cell.SetCellValue(value);
                                cell.CellStyle = stylesj;
                                // continue skips the text write below, so the cell keeps the
                                // number and its right alignment.
                                continue;
                            }
                        }
                        // Values that are not numeric, and DBNull, which gives an empty string,
                        // are written as text through Utils.ChangeHtmlToString and centred.
                        cell.SetCellValue(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()));
                        cell.CellStyle = stylezx;

                        #endregion
                    }
                    count++;
                }

                // The sign-off row needs both texts non-empty. OrderMaker fills columns 0..1 and
                // MakingTime the last two columns; the two merges are disjoint only with four or
                // more columns, so 6 columns give 0..1 and 4..5.
                if (OrderMaker != "" && MakingTime != "")
                {
                    IRow row3 = sheet.CreateRow(count);
                    ICell cell = row3.CreateCell(0);
                    cell.SetCellValue(OrderMaker);
                    ICell cell2 = row3.CreateCell(data.Columns.Count - 2);
                    cell2.SetCellValue(MakingTime);

                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                    cell.CellStyle = stylezx;
                    cell2.CellStyle = stylezx;
                    count++;
                }

                // Widths are fitted after the sign-off row so that its text is measured too. Row
                // 0, the title when there is one, is skipped, but the statistics and group rows
                // are measured as single cells even though they are merged.
                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);

                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                // As in the simpler overload, the bytes are built in memory before any response
                // header is touched, so a failure while writing the workbook leaves the response
                // unchanged.
                MemoryStream ms = new MemoryStream();

                workbook.Write(ms);

                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                // The sheet name and the download name are independent; only FileName, encoded
                // above, reaches the header.
                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();


                workbook = null;
                ms.Close();
                ms.Dispose();
                // count now covers the title, statistics, group-header, column-name, data and
                // sign-off rows; with every block present and ten data rows it is 1 + 1 + 1 + 1 +
                // 10 + 1 = 15.
                return count;
            }
            catch (Exception ex)
            {
                // Failures here go to LogUtil.WriteLog and not to the console; the caller still
                // sees only -1.
                LogUtil.WriteLog(ex);
                return -1;
            }
        }

        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="Title">表格抬头</param>
        /// <param name="StaticTime">统计时间</param>
        /// <param name="OrderMaker">制表人</param>
        /// <param name="MakingTime">制表日期</param>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcel(string Title, string StaticTime, string OrderMaker, string MakingTime, Dictionary<string, int> _title, Dictionary<string, int> _title2, string FileName, DataTable data, string sheetName, bool isColumnWritten, bool changeColumnName = true)
        {

            // Follows the overload with one group dictionary and adds a second merged group-header
            // row from _title2 directly under the first. Column names are still trimmed using the
            // first dictionary's groups alone.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }

            ICellStyle stylesj = workbook.CreateCellStyle();
            stylesj.Alignment = HorizontalAlignment.Right;//水平对齐
            stylesj.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylezx = workbook.CreateCellStyle();
            stylezx.Alignment = HorizontalAlignment.Center;//水平对齐
            stylezx.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (Title != "")
                {
                    IRow row1 = sheet.CreateRow(count);
                    row1.Height = 1000;
                    ICell cell = row1.CreateCell(0);
                    cell.SetCellValue(Title.Replace("<br/>", "\n"));

                    ICellStyle style = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    font.Boldweight = (short)FontBoldWeight.Bold;
                    font.FontHeight = 18 * 18;
                    style.SetFont(font);

                    style.Alignment = HorizontalAlignment.Center;//水平对齐
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

                    style.WrapText = true;


                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                if (StaticTime != "")
                {
                    IRow row2 = sheet.CreateRow(count);
                    ICell cell = row2.CreateCell(0);
                    cell.SetCellValue(StaticTime);
                    ICellStyle style = workbook.CreateCellStyle();


                    style.Alignment = HorizontalAlignment.Right;
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                List<string> name = new List<string>();
                if (_title != null && _title.Count > 0)
                {
                    int beginIndex = -1;
                    int beginJ = 0;
                    IRow _row = sheet.CreateRow(count);
                    foreach (KeyValuePair<string, int> pair in _title)
                    {
                        beginIndex += pair.Value;
                        ICell cell = _row.CreateCell(beginJ);
                        cell.SetCellValue(pair.Key);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, pair.Value == 0 ? 0 : beginIndex - (pair.Value - 1), beginIndex));
                        cell.CellStyle = stylezx;

                        beginJ += pair.Value;
                        for (int k = 0; k < pair.Value; k++)
                        {
                            name.Add(pair.Key.Trim());
                        }
                    }
                    count++;
                }

                // The second header row uses the same beginIndex arithmetic, starting again at
                // column 0, so its spans are laid out independently and need not line up with the
                // group boundaries of _title.
                List<string> name2 = new List<string>();
                if (_title2 != null && _title2.Count > 0)
                {
                    int beginIndex = -1;
                    int beginJ = 0;
                    IRow _row = sheet.CreateRow(count);
                    foreach (KeyValuePair<string, int> pair in _title2)
                    {
                        beginIndex += pair.Value;
                        ICell cell = _row.CreateCell(beginJ);
                        cell.SetCellValue(pair.Key);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, pair.Value == 0 ? 0 : beginIndex - (pair.Value - 1), beginIndex));
                        cell.CellStyle = stylezx;

                        beginJ += pair.Value;
                        for (int k = 0; k < pair.Value; k++)
                        {
                            name2.Add(pair.Key.Trim());
                        }
                    }
                    count++;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        // name comes from _title alone, so texts from _title2 are never removed
                        // from column names.
                        if ((name != null && name.Count > j && name[j] != "") && changeColumnName)
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName.Replace(name[j], ""));
                        }
                        else
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName);
                        }
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        #region 过滤掉字符串中的<br/>,替换为换行符

                        ICell cell = dataRow.CreateCell(j);
                        double value;
                        // The same typed-cell rule applies: a parsable value becomes numeric only
                        // in decimal, int or double columns.
                        if (double.TryParse(data.Rows[i][j].ToString(), out value))
                        {
                            if (data.Columns[j].DataType == typeof(decimal)
                                || data.Columns[j].DataType == typeof(int)
                                || data.Columns[j].DataType == typeof(double))
                            {
                                cell.SetCellValue(value);
                                cell.CellStyle = stylesj;
                                continue;
                            }
                        }
                        cell.SetCellValue(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()));
                        cell.CellStyle = stylezx;

                        #endregion
                    }
                    count++;
                }

                if (OrderMaker != "" && MakingTime != "")
                {
                    IRow row3 = sheet.CreateRow(count);
                    ICell cell = row3.CreateCell(0);
                    cell.SetCellValue(OrderMaker);
                    ICell cell2 = row3.CreateCell(data.Columns.Count - 2);
                    cell2.SetCellValue(MakingTime);

                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                    cell.CellStyle = stylezx;
                    cell2.CellStyle = stylezx;
                    count++;
                }

                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    // Row 0 is skipped as before, while both group-header rows are measured cell
                    // by cell.
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);
                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                MemoryStream ms = new MemoryStream();

                workbook.Write(ms);

                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();


                workbook = null;
                ms.Close();
                ms.Dispose();
                // The returned count includes both group-header rows when they are written.
                return count;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return -1;
            }
        }

        /// <summary>
        /// 将DataTable数据导入到excel中(使用异议中华)
        /// </summary>
        /// <param name="Title">表格抬头</param>
        /// <param name="StaticTime">统计时间</param>
        /// <param name="OrderMaker">制表人</param>
        /// <param name="MakingTime">制表日期</param>
        /// <param name="OpinionName">异议名称</param>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcel(string Title, string StaticTime, string OrderMaker, string MakingTime, Dictionary<string, int> _title, string FileName, DataTable data, string sheetName, string OpinionName, bool isColumnWritten)
        {
            // Follows the single-dictionary overload but always strips group text from column
            // names, since it has no changeColumnName switch. It can also add a six-row opinion
            // block between the data rows and the sign-off row.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }

            ICellStyle stylesj = workbook.CreateCellStyle();
            stylesj.Alignment = HorizontalAlignment.Right;//水平对齐
            stylesj.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylezx = workbook.CreateCellStyle();
            stylezx.Alignment = HorizontalAlignment.Center;//水平对齐
            stylezx.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (Title != "")
                {
                    IRow row1 = sheet.CreateRow(count);
                    row1.Height = 1000;
                    ICell cell = row1.CreateCell(0);
                    cell.SetCellValue(Title.Replace("<br/>", "\n"));

                    ICellStyle style = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    font.Boldweight = (short)FontBoldWeight.Bold;
                    font.FontHeight = 18 * 18;
                    style.SetFont(font);

                    style.Alignment = HorizontalAlignment.Center;//水平对齐
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

                    style.WrapText = true;


                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                if (StaticTime != "")
                {
                    IRow row2 = sheet.CreateRow(count);
                    ICell cell = row2.CreateCell(0);
                    cell.SetCellValue(StaticTime);
                    ICellStyle style = workbook.CreateCellStyle();


                    style.Alignment = HorizontalAlignment.Right;
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                List<string> name = new List<string>();
                if (_title != null && _title.Count > 0)
                {
                    int beginIndex = -1;
                    int beginJ = 0;
                    IRow _row = sheet.CreateRow(count);
                    foreach (KeyValuePair<string, int> pair in _title)
                    {
                        beginIndex += pair.Value;
                        ICell cell = _row.CreateCell(beginJ);
                        cell.SetCellValue(pair.Key);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, pair.Value == 0 ? 0 : beginIndex - (pair.Value - 1), beginIndex));
                        cell.CellStyle = stylezx;

                        beginJ += pair.Value;
                        for (int k = 0; k < pair.Value; k++)
                        {
                            name.Add(pair.Key.Trim());
                        }
                    }
                    count++;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        // With no changeColumnName flag, group text is removed whenever a
                        // non-blank group covers the column.
                        if (name != null && name.Count > j && name[j] != "")
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName.Replace(name[j], ""));
                        }
                        else
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName);
                        }
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        double value;
                        if (double.TryParse(data.Rows[i][j].ToString(), out value))
                        {
                            if (data.Columns[j].DataType == typeof(decimal)
                                || data.Columns[j].DataType == typeof(int)
                                || data.Columns[j].DataType == typeof(double))
                            {
                                cell.SetCellValue(value);
                                cell.CellStyle = stylesj;
                                continue;
                            }
                        }
                        cell.SetCellValue(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()));
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                // An empty OpinionName skips the opinion block, and the sign-off row then follows
                // the data directly.
                if (OpinionName != "")
                {
                    //增加异议信息
                    ICellStyle bbstyle = workbook.CreateCellStyle();
                    // Left and top alignment put the opinion text at the upper left of its tall
                    // merged block.
                    bbstyle.Alignment = HorizontalAlignment.Left;//水平对齐
                    bbstyle.VerticalAlignment = VerticalAlignment.Top;//垂直对齐
                    IRow row4 = sheet.CreateRow(count);
                    ICell cell7 = row4.CreateCell(0);
                    cell7.SetCellValue(OpinionName);
                    // The opinion text fills one merged region six rows high and as wide as the
                    // table, rows count to count + 5. Only the first of those rows is created
                    // here, and count += 6 places the sign-off row after the block.
                    sheet.AddMergedRegion(new CellRangeAddress(count, count + 5, 0, data.Columns.Count - 1));
                    cell7.CellStyle = bbstyle;
                    count += 6;
                }

                if (OrderMaker != "" && MakingTime != "")
                {
                    IRow row3 = sheet.CreateRow(count);
                    ICell cell = row3.CreateCell(0);
                    cell.SetCellValue(OrderMaker);
                    ICell cell2 = row3.CreateCell(data.Columns.Count - 2);
                    cell2.SetCellValue(MakingTime);

                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                    cell.CellStyle = stylezx;
                    cell2.CellStyle = stylezx;
                    count++;
                }



                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    // The five rows under the opinion text were never created, so this loop
                    // creates them empty while measuring. The opinion cell is measured as one cell
                    // in column 0, so long opinion text widens column 0, up to the 6000 fallback.
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);

                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                // The returned count includes six rows for the opinion block when it is written.
                return count;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return -1;
            }
        }


        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="Title">表格抬头</param>
        /// <param name="StaticTime">统计时间</param>
        /// <param name="OrderMaker">制表人</param>
        /// <param name="MakingTime">制表日期</param>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcel(string Title, string staticMode, string staticTime, string OrderMaker, string MakingTime, Dictionary<string, int> _title, string FileName, DataTable data, string sheetName, bool isColumnWritten, bool changeColumnName = true)
        {
            // Follows the single-dictionary overload, but its statistics row can carry two texts,
            // a mode and a time, and data text also has font tags stripped. GridViewToExcel calls
            // this overload.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }

            // Left alignment, used only for the mode text when the mode and the time share the
            // statistics row.
            ICellStyle stylezz = workbook.CreateCellStyle();
            stylezz.Alignment = HorizontalAlignment.Left;//水平对齐
            stylezz.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylesj = workbook.CreateCellStyle();
            stylesj.Alignment = HorizontalAlignment.Right;//水平对齐
            stylesj.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylezx = workbook.CreateCellStyle();
            stylezx.Alignment = HorizontalAlignment.Center;//水平对齐
            stylezx.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (Title != "")
                {
                    IRow row1 = sheet.CreateRow(count);
                    row1.Height = 1000;
                    ICell cell = row1.CreateCell(0);
                    // The title takes "<br/>", "<BR/>" and "<br>" as line breaks, which is more
                    // forms than the earlier overloads accept.
                    cell.SetCellValue(Title.Replace("<br/>", "\n").Replace("<BR/>", "\n").Replace("<br>", "\n"));

                    ICellStyle style = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    font.Boldweight = (short)FontBoldWeight.Bold;
                    font.FontHeight = 18 * 18;
                    style.SetFont(font);

                    style.Alignment = HorizontalAlignment.Center;//水平对齐
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐
                    style.WrapText = true;
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                // Whitespace-only values count as absent here. Mode only gives one left-aligned
                // merged row and time only one right-aligned merged row. Both put the mode over
                // columns 0..1 and the time over the last two columns, e.g. 0..1 and 6..7 for 8
                // columns. Each case uses exactly one row.
                if (!string.IsNullOrWhiteSpace(staticMode) || !string.IsNullOrWhiteSpace(staticTime))
                {
                    if (string.IsNullOrWhiteSpace(staticMode)) //只有统计时间
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticTime);
                        ICellStyle style = workbook.CreateCellStyle();

                        style.Alignment = HorizontalAlignment.Right;
                        style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                        cell.CellStyle = style;
                    }
                    else if (string.IsNullOrWhiteSpace(staticTime))//只有统计模式
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticMode);
                        ICellStyle style = workbook.CreateCellStyle();
                        style.Alignment = HorizontalAlignment.Left;//水平对齐
                        style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                        cell.CellStyle = style;
                    }
                    else
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticMode);
                        ICell cell2 = row2.CreateCell(data.Columns.Count - 2);
                        cell2.SetCellValue(staticTime);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                        cell.CellStyle = stylezz;
                        cell2.CellStyle = stylesj;
                    }
                    count++;
                }

                List<string> name = new List<string>();
                if (_title != null && _title.Count > 0)
                {
                    int beginIndex = -1;
                    int beginJ = 0;
                    IRow _row = sheet.CreateRow(count);
                    foreach (KeyValuePair<string, int> pair in _title)
                    {
                        beginIndex += pair.Value;
                        ICell cell = _row.CreateCell(beginJ);
                        cell.SetCellValue(pair.Key);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, pair.Value == 0 ? 0 : beginIndex - (pair.Value - 1), beginIndex));
                        cell.CellStyle = stylezx;

                        beginJ += pair.Value;
                        for (int k = 0; k < pair.Value; k++)
                        {
                            name.Add(pair.Key.Trim());
                        }
                    }
                    count++;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        if (name != null && name.Count > j && name[j] != "" && changeColumnName)
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName.Replace(name[j], ""));
                        }
                        else
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName);
                        }
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        double value;
                        if (double.TryParse(data.Rows[i][j].ToString(), out value))
                        {
                            if (data.Columns[j].DataType == typeof(decimal)
                                || data.Columns[j].DataType == typeof(int)
                                || data.Columns[j].DataType == typeof(double))
                            {
                                cell.SetCellValue(value);
                                cell.CellStyle = stylesj;
                                continue;
                            }
                        }
                        // After Utils.ChangeHtmlToString, every "</font>" and every opening tag
                        // matching <font\b[^>]*> is removed, so "<font color='red'>12</font>" is
                        // written as the text "12". \b keeps tags such as "<fonts>" from matching,
                        // and because the numeric test above ran on the raw value, a tagged value
                        // never becomes a numeric cell.
                        string datarowdata = Regex.Replace(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()).Replace("</font>", ""), "<font\\b[^>]*>", "");
                        cell.SetCellValue(datarowdata);
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                if (OrderMaker != "" && MakingTime != "")
                {
                    IRow row3 = sheet.CreateRow(count);
                    ICell cell = row3.CreateCell(0);
                    cell.SetCellValue(OrderMaker);
                    ICell cell2 = row3.CreateCell(data.Columns.Count - 2);
                    cell2.SetCellValue(MakingTime);

                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                    cell.CellStyle = stylezx;
                    cell2.CellStyle = stylezx;
                    count++;
                }

                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);
                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                MemoryStream ms = new MemoryStream();

                workbook.Write(ms);

                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                // The returned count includes the single statistics row whenever a mode or a time
                // was given.
                return count;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return -1;
            }
        }

        /// <summary>
        /// 将DataTable数据导入到excel中
        /// 增加合并表头
        /// </summary>
        public int DataTableToExcelss(string Title, string staticMode, string staticTime, string OrderMaker, string MakingTime, string TitleText, int firstCloums, string FileName, DataTable data, string sheetName, bool isColumnWritten, bool changeColumnName = true)
        {
            // Follows the mode/time overload, but its group-header rows come from TitleText,
            // header markup split into rows on "</tr>" and into cells on "</td>". firstCloums
            // gives the span of the leading text of the first row.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }

            ICellStyle stylezz = workbook.CreateCellStyle();
            stylezz.Alignment = HorizontalAlignment.Left;//水平对齐
            stylezz.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylesj = workbook.CreateCellStyle();
            stylesj.Alignment = HorizontalAlignment.Right;//水平对齐
            stylesj.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            ICellStyle stylezx = workbook.CreateCellStyle();
            stylezx.Alignment = HorizontalAlignment.Center;//水平对齐
            stylezx.VerticalAlignment = VerticalAlignment.Center;//垂直对齐

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (Title != "")
                {
                    IRow row1 = sheet.CreateRow(count);
                    row1.Height = 1000;
                    ICell cell = row1.CreateCell(0);
                    cell.SetCellValue(Title.Replace("<br/>", "\n").Replace("<BR/>", "\n").Replace("<br>", "\n"));

                    ICellStyle style = workbook.CreateCellStyle();
                    IFont font = workbook.CreateFont();
                    font.Boldweight = (short)FontBoldWeight.Bold;
                    font.FontHeight = 18 * 18;
                    style.SetFont(font);

                    style.Alignment = HorizontalAlignment.Center;//水平对齐
                    style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐
                    style.WrapText = true;
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                    cell.CellStyle = style;
                    count++;
                }

                if (!string.IsNullOrWhiteSpace(staticMode) || !string.IsNullOrWhiteSpace(staticTime))
                {
                    if (string.IsNullOrWhiteSpace(staticMode)) //只有统计时间
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticTime);
                        ICellStyle style = workbook.CreateCellStyle();
                        style.Alignment = HorizontalAlignment.Right;
                        style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                        cell.CellStyle = style;
                    }
                    else if (string.IsNullOrWhiteSpace(staticTime))//只有统计模式
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticMode);
                        ICellStyle style = workbook.CreateCellStyle();
                        style.Alignment = HorizontalAlignment.Left;
                        style.VerticalAlignment = VerticalAlignment.Center;//垂直对齐 
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, data.Columns.Count - 1));
                        cell.CellStyle = style;
                    }
                    else
                    {
                        IRow row2 = sheet.CreateRow(count);
                        ICell cell = row2.CreateCell(0);
                        cell.SetCellValue(staticMode);
                        ICell cell2 = row2.CreateCell(data.Columns.Count - 2);
                        cell2.SetCellValue(staticTime);
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                        sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                        cell.CellStyle = stylezz;
                        cell2.CellStyle = stylesj;
                    }
                    count++;
                }

                // firstRowWritten separates the first header row, which is built from firstCloums
                // plus its cells, from the later rows, which only append text to the name entries
                // already created.
                bool firstRowWritten = false;
                List<string> name = new List<string>();
                if (!string.IsNullOrEmpty(TitleText))
                {
                    // Every non-empty piece between "</tr>" markers becomes one sheet row; empty
                    // pieces, such as the one after a final "</tr>", are skipped.
                    string[] trArr = TitleText.Split("</tr>");
                    foreach (string tr in trArr)
                    {
                        if (!string.IsNullOrEmpty(tr))
                        {
                            int beginIndex = -1;
                            int beginJ = 0;
                            int listIndex = 0;
                            // beginIndex, beginJ and listIndex start again for each header row, so
                            // every row is laid out from column 0.
                            IRow _row = sheet.CreateRow(count);
                            if (!firstRowWritten)
                            {
                                // The first row's leading group is the text before its first "<",
                                // spanning firstCloums columns. With firstCloums 2 and the text
                                // "Area", it is written at column 0, merged over 0..1, and name
                                // starts as Area, Area.
                                string one_val = tr.Split("<")[0];
                                beginIndex += firstCloums;
                                ICell cell = _row.CreateCell(beginJ);
                                cell.SetCellValue(one_val);
                                sheet.AddMergedRegion(new CellRangeAddress(count, count, beginIndex - (firstCloums - 1), beginIndex));
                                cell.CellStyle = stylezx;
                                beginJ += firstCloums;
                                for (int k = 0; k < firstCloums; k++)
                                {
                                    name.Add(one_val);
                                }


                                firstRowWritten = true;
                                string[] tds = tr.Split("</td>");
                                foreach (string td in tds)
                                {
                                    if (!string.IsNullOrEmpty(td))
                                    {
                                        // Each td piece looks like "<td colspan='3'>Sales": the
                                        // text is what follows the first ">", and the span is the
                                        // part between the first two single quotes, converted by
                                        // TryParseToInt with 0 passed. Continuing the example
                                        // gives a merge over 2..4 and name Area, Area, Sales,
                                        // Sales, Sales. A piece with no ">" or no quote throws at
                                        // [1], and the catch returns -1.
                                        one_val = td.Split(">")[1].Replace("</td>", "");
                                        int val = td.Split("'")[1].TryParseToInt(0);
                                        beginIndex += val;
                                        ICell cell2 = _row.CreateCell(beginJ);
                                        cell2.SetCellValue(one_val);
                                        sheet.AddMergedRegion(new CellRangeAddress(count, count, beginIndex - (val - 1), beginIndex));
                                        cell2.CellStyle = stylezx;
                                        beginJ += val;
                                        for (int k = 0; k < val; k++)
                                        {
                                            name.Add(one_val);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string[] tds = tr.Split("</td>");
                                foreach (string td in tds)
                                {
                                    if (!string.IsNullOrEmpty(td))
                                    {
                                        string one_val = td.Split(">")[1].Replace("</td>", "");
                                        int val = td.Split("'")[1].TryParseToInt(0);
                                        // In later header rows a span of zero or less ends that
                                        // row's cells early; the first row has no such check.
                                        if (val <= 0)
                                        {
                                            break;
                                        }
                                        beginIndex += val;
                                        ICell cell2 = _row.CreateCell(beginJ);
                                        cell2.SetCellValue(one_val);
                                        sheet.AddMergedRegion(new CellRangeAddress(count, count, beginIndex - (val - 1), beginIndex));
                                        cell2.CellStyle = stylezx;
                                        beginJ += val;
                                        for (int k = 0; k < val; k++)
                                        {
                                            // Later rows add no name entries. Each column they
                                            // cover appends its text to the entry at the same
                                            // position, counted from column 0, so a second row
                                            // "<td colspan='2'>N</td><td colspan='3'>Q</td>" turns
                                            // name into AreaN, AreaN, SalesQ, SalesQ, SalesQ.
                                            name[listIndex] += one_val;
                                            listIndex++;
                                        }
                                    }
                                }
                            }

                            // count advances once for each header row written.
                            count++;
                        }
                    }
                    // The next row written overwrites the last header row.
                    count--;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        // The whole combined entry is removed from the column name. An entry
                        // "SalesQ" turns "SalesQ total" into " total", while the group and sub
                        // texts are not removed separately.
                        if (name != null && name.Count > j && changeColumnName)
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName.Replace(name[j], ""));
                        }
                        else
                        {
                            cell.SetCellValue(data.Columns[j].ColumnName);
                        }
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        ICell cell = dataRow.CreateCell(j);
                        double value;
                        if (double.TryParse(data.Rows[i][j].ToString(), out value))
                        {
                            if (data.Columns[j].DataType == typeof(decimal)
                                || data.Columns[j].DataType == typeof(int)
                                || data.Columns[j].DataType == typeof(double))
                            {
                                cell.SetCellValue(value);
                                cell.CellStyle = stylesj;
                                continue;
                            }
                        }
                        // Data text gets the same font-tag stripping as in the mode/time overload.
                        string datarowdata = Regex.Replace(Utils.ChangeHtmlToString(data.Rows[i][j].ToString()).Replace("</font>", ""), "<font\\b[^>]*>", "");
                        cell.SetCellValue(datarowdata);
                        cell.CellStyle = stylezx;
                    }
                    count++;
                }

                if (OrderMaker != "" && MakingTime != "")
                {
                    IRow row3 = sheet.CreateRow(count);
                    ICell cell = row3.CreateCell(0);
                    cell.SetCellValue(OrderMaker);
                    ICell cell2 = row3.CreateCell(data.Columns.Count - 2);
                    cell2.SetCellValue(MakingTime);

                    sheet.AddMergedRegion(new CellRangeAddress(count, count, 0, 1));
                    sheet.AddMergedRegion(new CellRangeAddress(count, count, data.Columns.Count - 2, data.Columns.Count - 1));
                    cell.CellStyle = stylezx;
                    cell2.CellStyle = stylezx;
                    count++;
                }

                for (int i1 = 0; i1 < data.Columns.Count; i1++)
                {
                    //设置列宽
                    int columnWidth = sheet.GetColumnWidth(i1) / 256;
                    // Row 0 is skipped, and the header rows still present after the overwrite are
                    // measured cell by cell.
                    for (int j1 = 1; j1 <= sheet.LastRowNum; j1++)
                    {
                        IRow row;
                        if (sheet.GetRow(j1) == null)
                        {
                            row = sheet.CreateRow(j1);
                        }
                        else
                        {
                            row = sheet.GetRow(j1);
                        }
                        if (row.GetCell(i1) != null)
                        {
                            #region 自动列宽

                            ICell cell = row.GetCell(i1);
                            int length = System.Text.Encoding.Default.GetBytes(cell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }

                            #endregion
                        }
                    }
                    int colwidth = columnWidth * 256;
                    if (colwidth < 65280)
                    {
                        sheet.SetColumnWidth(i1, colwidth);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i1, 6000);
                    }
                }
                MemoryStream ms = new MemoryStream();

                workbook.Write(ms);

                FileName = HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;

                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码

                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                // Because of the decrement, the returned count no longer includes the overwritten
                // last header row.
                return count;
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(ex);
                return -1;
            }
        }

        /// <summary>
        /// 得到标题
        /// </summary>
        public Dictionary<string, int> GetTitleRows(int firstRowColumnspan, string HeardText, int rowsColumns = 0)
        {
            // Builds a dictionary of group text to span from the first row of header markup. The
            // text before the first tag takes firstRowColumnspan, and each later cell takes its
            // own colspan, or rowsColumns when that is non-zero.
            Dictionary<string, int> _title = new Dictionary<string, int>();
            int colspan = firstRowColumnspan;
            // Only the text before the first "</tr>" is used, and each "</td>" becomes ">", so
            // that splitting on ">" alternates tag pieces and cell texts.
            string tr = HeardText.Split("</tr>")[0].Replace("</td>", ">");
            _title.Add(tr.Split("<")[0], colspan);
            // For "Area<td colspan='2'>Sales</td><td colspan='3'>Cost</td>" the pieces are
            // "Area<td colspan='2'", "Sales", "<td colspan='3'", "Cost" and "". Even indexes are
            // tags whose quoted value sets colspan and odd indexes are texts, so the result is
            // Area with the first span, Sales 2 and Cost 3.
            string[] tds = tr.Split(">");
            for (int i = 0; i < tds.Length; i++)
            {
                if ((i + 1) % 2 == 0)
                {
                    // Dictionary.Add throws ArgumentException when two cells share the same text,
                    // empty text included.
                    _title.Add(tds[i], (rowsColumns == 0 ? colspan : rowsColumns));
                }
                else
                {
                    // A tag piece without a single quote throws at [1]. A quoted value that is not
                    // a number sets colspan to 0, because int.TryParse writes 0 to its out value
                    // on failure; the trailing empty piece is skipped.
                    if (tds[i] != "") int.TryParse(tds[i].Split("'")[1], out colspan);
                }
            }

            return _title;
        }

        /// <summary>
        /// 得到标题
        /// </summary>
        public Dictionary<string, int> GetTitleRowsNew(int firstRowColumnspan, string HeardText, int rowsColumns = 0, int col = 0)
        {
            // Reads only the second header row, index 1 after splitting on "</tr>", and maps each
            // cell text to its colspan. When col > 0 it first adds a group with empty text and
            // that width, placed ahead of the others.
            Dictionary<string, int> _title = new Dictionary<string, int>();
            string[] content = HeardText.Split("</tr>");
            if (col > 0)
            {
                _title.Add("", col);
            }
            // The loop stops before the last piece, the text after the final "</tr>", so the
            // second row is read only when the markup holds at least two "</tr>" markers;
            // otherwise the result holds at most the empty-text entry.
            for (int i = 0; i < content.Length - 1; i++)
            {
                if (content[i] != "" && i == 1)
                {
                    // The pattern needs colspan as the first attribute in single quotes and cell
                    // text without "<"; case is ignored. "<td colspan='2' class='x'>Sales</td>"
                    // yields Sales with 2, and a cell with no colspan attribute is not matched and
                    // adds nothing.
                    MatchCollection matches = Regex.Matches(content[i], "<td colspan='(?<val1>[^<]*?)'([\\s\\S]*?)>(?<val2>[^<]*?)</td>", RegexOptions.IgnoreCase);
                    if (matches.Count > 0)
                    {
                        for (int j = 0; j < matches.Count; j++)
                        {
                            // Convert.ToInt32 throws on a colspan that is not numeric. Add throws
                            // on a repeated text, including a second empty text when col > 0 and a
                            // cell has none.
                            _title.Add(matches[j].Groups["val2"].Value, Convert.ToInt32(matches[j].Groups["val1"].Value));
                        }
                    }
                }
            }
            return _title;
        }


        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcelForEhange(string FileName, DataTable data, string sheetName, bool isColumnWritten)
        {
            // Writes the column names and all values as text, with no title, styles or width
            // fitting. Every value passes through ToEncrypt before it is written, and the download
            // name is sent as given, with no timestamp or URL encoding.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }
            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(0);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        dataRow.CreateCell(j).SetCellValue(data.Columns[j].ColumnName);
                    }
                    count = 1;
                }
                else
                {
                    count = 0;
                }
                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        try
                        {
                            // CreateCell runs before ToString and ToEncrypt are evaluated, so when
                            // either throws, the cell already exists and stays empty. The error is
                            // logged and the row continues with the next column.
                            dataRow.CreateCell(j).SetCellValue(data.Rows[i][j].ToString().ToEncrypt());
                        }
                        catch (Exception ex)
                        {
                            LogUtil.WriteLog(ex);
                        }
                    }
                    ++count;
                }
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;
                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码
                // FileName goes into the header unencoded, so it must already carry its extension.
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName);//指定文件名
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                return count;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 从Excel文件导入数据到DataTable
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static DataTable ExcelImport(string filePath)
        {
            // Static, so it works only with local variables and never with the instance fields;
            // the local fs below hides the field of the same name. It reads the first sheet, names
            // columns by letter and returns every cell as text.
            IWorkbook wk = null;
            try
            {
                // The using block closes the file once parsing is done; the sheet is read
                // afterwards from the workbook already loaded.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        // The XSSF (.xlsx) parse is tried first, and on failure HSSF (.xls) is
                        // tried on the same stream, rewound to its start.
                        wk = new XSSFWorkbook(fs);   //xlsx数据读入 wk为一个Excel对象
                    }
                    catch (Exception)
                    {
                        fs.Position = 0;
                        wk = new HSSFWorkbook(fs);   //xls数据读入 wk为一个Excel对象
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            //读取第一个表格内容
            ISheet sheet = wk.GetSheetAt(0);
            //遍历行
            IEnumerator rows = sheet.GetRowEnumerator();
            DataTable dt = new DataTable();
            //构造DataTable表头,采用Excel列名
            for (int j = 0; j < sheet.GetRow(0).LastCellNum; j++)
            {
                // The column count comes from LastCellNum of row 0, which is one more than its
                // last cell index, and 65 is 'A', so a first row with cells A..C gives columns
                // "A", "B" and "C".
                dt.Columns.Add((Convert.ToChar(65 + j)).ToString());
            }
            // Row 0 is read as data too, so a header row in the file becomes the first DataTable
            // row.
            while (rows.MoveNext())
            {
                IRow row = (IRow)rows.Current;
                DataRow dr = dt.NewRow();
                for (int i = 0; i < row.LastCellNum; i++)
                {
                    ICell cell = row.GetCell(i);
                    if (cell == null)
                    {
                        // Missing cells are set to null and present cells store cell.ToString(),
                        // so every column holds text.
                        dr[i] = null;
                    }
                    else
                    {
                        dr[i] = cell.ToString();
                    }
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }


        /// <summary>
        /// 将DataTable数据导入到excel中
        /// </summary>
        /// <param name="FileName">excel路径，为null则弹出页面提示选择路径，
        /// 从后台导出时需指定路径，导出到前台时不需指定，可直接return -1</param>
        /// <param name="data">要导入的数据</param>
        /// <param name="sheetName">要导入的excel的sheet的名称, 不能为空</param>
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param>
        /// <returns>导入数据行数(包含列名那一行),遇到异常返回-1</returns>
        public int DataTableToExcels(string FileName, DataTable data, string sheetName, bool isColumnWritten, bool isDetail)
        {
            // Writes one of two fixed header rows in place of the DataTable's column names:
            // isDetail picks the 10-column layout, otherwise the 15-column one is used. Data is
            // written as plain ToString text with no HTML conversion, styles or width fitting.
            int i = 0;
            int j = 0;
            int count = 0;
            ISheet sheet = null;
            if (fileName == null)
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook();
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook();
            }
            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    return -1;
                }

                if (isColumnWritten == true) //写入DataTable的列名
                {
                    IRow dataRow = sheet.CreateRow(0);

                    // The fixed header row does not read data.Columns, so the DataTable's columns
                    // must come in this order and number for each header to sit over its values.
                    if (!isDetail)
                    {
                        dataRow.CreateCell(0).SetCellValue("服务区");
                        dataRow.CreateCell(1).SetCellValue("所属区域");
                        dataRow.CreateCell(2).SetCellValue("项目名称");
                        dataRow.CreateCell(3).SetCellValue("经营商户");
                        dataRow.CreateCell(4).SetCellValue("应收账款余额");
                        dataRow.CreateCell(5).SetCellValue("账期<一个月");
                        dataRow.CreateCell(6).SetCellValue("一个月<账期<三个月");
                        dataRow.CreateCell(7).SetCellValue("三个月<账期");
                        dataRow.CreateCell(8).SetCellValue("其他应收款余额");
                        dataRow.CreateCell(9).SetCellValue("账期<一个月");
                        dataRow.CreateCell(10).SetCellValue("一个月<账期<三个月");
                        dataRow.CreateCell(11).SetCellValue("三个月<账期");
                        dataRow.CreateCell(12).SetCellValue("逾期金额合计");
                        dataRow.CreateCell(13).SetCellValue("逾期原因分析");
                        dataRow.CreateCell(14).SetCellValue("备注");
                    }
                    else
                    {
                        dataRow.CreateCell(0).SetCellValue("所属区域");
                        dataRow.CreateCell(1).SetCellValue("服务区");
                        dataRow.CreateCell(2).SetCellValue("应收账款合计");
                        dataRow.CreateCell(3).SetCellValue("正常(账期<1个月)");
                        dataRow.CreateCell(4).SetCellValue("异常(1个月<账期<3个月)");
                        dataRow.CreateCell(5).SetCellValue("严重逾期(3个月<账期)");
                        dataRow.CreateCell(6).SetCellValue("其他应收款余额");
                        dataRow.CreateCell(7).SetCellValue("正常(账期<1个月)");
                        dataRow.CreateCell(8).SetCellValue("异常(1个月<账期<3个月)");
                        dataRow.CreateCell(9).SetCellValue("严重逾期(3个月<账期)");
                    }

                    count = 1;
                }
                else
                {
                    count = 0;
                }
                for (i = 0; i < data.Rows.Count; ++i)
                {
                    IRow dataRow = sheet.CreateRow(count);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {
                        dataRow.CreateCell(j).SetCellValue(data.Rows[i][j].ToString());
                    }
                    ++count;
                }
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;
                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");//设置字符集编码
                // The timestamped name follows the same pattern as the DataTableToExcel overloads,
                // but FileName is not URL-encoded here.
                HttpContext.Current.Response.AddHeader("Content-Disposition", string.Format("attachment; filename=" + FileName + "_{0}.xls", System.DateTime.Now.ToString("yyyyMMddHHmmssfff")));
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.ContentType = "application/ms-excel";
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
                return count;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// 设置Cell的样式居中
        /// </summary>
        /// <param name="style"></param>
        public void setCellStyleAlignmentCenter(HSSFCellStyle style)
        {
            // Centres the style both ways. It takes the HSSF style type, so only styles from an
            // .xls workbook can be passed.
            style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
        }
        /// <summary>
        /// 创建Font
        /// </summary>
        /// <param name="hssfworkbook"></param>
        /// <returns></returns>
        public HSSFFont createFont(HSSFWorkbook hssfworkbook)
        {
            // Casts the created font to HSSFFont, matching the HSSFWorkbook it is given.
            return (HSSFFont)hssfworkbook.CreateFont();
        }
        /// <summary>
        /// 设置cell的边线
        /// </summary>
        /// <param name="style"></param>
        public void setCellStyleBord(HSSFCellStyle style)
        {
            // Sets thin borders on all four sides; the style still has to be assigned to cells
            // before the borders show.
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
        }

        /// <summary>
        /// 导出采购单导入模板
        /// </summary>
        /// <param name="fileName">导出到protal的文件路径</param>
        /// <param name="sheetName">excel导入模板名称</param>
        /// <param name="isFirstRowColumn">第一行是否是DataTable的列名</param>
        /// 
        public void ExcelExport(string fileName, string sheetName, bool isFirstRowColumn)
        {

            // Reads an existing workbook file and sends it back as a download under a fixed name.
            // Any exception, including a missing file, is rethrown to the caller.
            try
            {
                //读取Excel模板文件
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // The path picks the parser, XSSF for ".xlsx" and HSSF for ".xls", and the bytes
                // sent are NPOI's re-serialization of the workbook, not a copy of the file.
                if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                    workbook = new XSSFWorkbook(fs);
                else if (fileName.IndexOf(".xls") > 0) // 2003版本
                    workbook = new HSSFWorkbook(fs);
                //将工作簿数据转换为数据流
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);

                // The download name is fixed and ends in ".xls" whatever format the file has.
                string presentationName = "采购单导入模板.xls";
                // 清除缓冲区流中的所有内容输出
                HttpContext.Current.Response.Clear();

                // 将缓冲区数据立刻输出
                HttpContext.Current.Response.Buffer = true;

                // 设置回传流编码格式
                HttpContext.Current.Response.Charset = "gb2312";
                // This download uses GB2312 as its charset, unlike the UTF-8 used by the export
                // methods.
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");

                // 判断客户端是否是IE浏览器
                if (HttpContext.Current.Request.Browser.Browser == "IE")
                {
                    // Only browsers reported as "IE" get the name percent-encoded with
                    // UrlPathEncode; all others receive the raw name inside the quotes.
                    presentationName = HttpUtility.UrlPathEncode(presentationName);
                }

                // 设置回传的头信息，触发下载动作
                string disposition = string.Format("attachment; filename=\"{0}\"", presentationName);
                HttpContext.Current.Response.AddHeader("Content-Disposition", disposition);

                // 设置回传的内容类型
                HttpContext.Current.Response.ContentType = "application/octet-stream";

                //把结果输出到回传流
                HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                HttpContext.Current.Response.End();

                workbook = null;
                ms.Close();
                ms.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        /// <summary>
        /// 从excel文件中读取数据
        /// </summary>
        /// <param name="fileName">excel文件名称</param>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="isFirstRowColumn">第一行是否是DataTable的列名</param>
        /// 
        public DataTable ExcelToDataTable(string fileName, string sheetName, bool isFirstRowColumn)
        {
            // Loads a workbook into the instance fields and reads one sheet into a DataTable: the
            // named sheet when it exists, otherwise the first. The first row can supply the column
            // names.
            ISheet sheet = null;
            DataTable data = new DataTable();
            int startRow = 0;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                try
                {
                    // The same XSSF-then-HSSF fallback as ExcelImport, with the stream rewound
                    // before the second attempt.
                    workbook = new XSSFWorkbook(fs);
                }
                catch
                {
                    fs.Position = 0;
                    workbook = new HSSFWorkbook(fs);
                }
                if (sheetName != null)
                {
                    sheet = workbook.GetSheet(sheetName);
                    if (sheet == null) //如果没有找到指定的sheetName对应的sheet，则尝试获取第一个sheet
                    {
                        sheet = workbook.GetSheetAt(0);
                    }
                }
                else
                {
                    sheet = workbook.GetSheetAt(0);
                }
                if (sheet != null)
                {
                    IRow firstRow = sheet.GetRow(0);
                    // LastCellNum of row 0 sets the column count for the whole sheet, so cells
                    // past it in later rows are not read; a row 0 with cells A..E gives 5.
                    int cellCount = firstRow.LastCellNum; //一行最后一个cell的编号 即总的列数


                    if (isFirstRowColumn)
                    {
                        for (int i = firstRow.FirstCellNum; i < cellCount; ++i)
                        {
                            ICell cell = firstRow.GetCell(i);
                            if (cell != null)
                            {
                                // Names come from StringCellValue, so a numeric cell in the first
                                // row throws and the catch rethrows. A missing first-row cell adds
                                // no column, and two equal names make Columns.Add throw.
                                string cellValue = cell.StringCellValue;
                                if (cellValue != null)
                                {
                                    DataColumn column = new DataColumn(cellValue);
                                    data.Columns.Add(column);
                                }
                            }
                        }
                        // With names, data starts at the row after FirstRowNum. Without them the
                        // columns are named A, B, C and so on, and reading starts at FirstRowNum
                        // itself.
                        startRow = sheet.FirstRowNum + 1;
                    }
                    else
                    {
                        for (int i = 0; i < cellCount; ++i)
                        {
                            data.Columns.Add((Convert.ToChar(65 + i)).ToString());
                        }
                        startRow = sheet.FirstRowNum;
                    }

                    //最后一行的标号
                    int rowCount = sheet.LastRowNum;
                    for (int i = startRow; i <= rowCount; ++i)
                    {
                        IRow row = sheet.GetRow(i);
                        // Rows the sheet does not hold come back as null and are skipped, so they
                        // add no blank DataRows.
                        if (row == null) continue; //没有数据的行默认是null　　　　　　　

                        DataRow dataRow = data.NewRow();
                        // Values are placed by cell index, so the cell in column D fills the
                        // fourth DataColumn; each value is the cell's ToString text.
                        for (int j = row.FirstCellNum; j < cellCount; ++j)
                        {
                            if (row.GetCell(j) != null) //同理，没有数据的单元格都默认是null
                                dataRow[j] = row.GetCell(j).ToString();
                        }
                        data.Rows.Add(dataRow);
                    }
                }

                return data;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 从GridView中导出到Excel
        /// </summary>
        public void GridViewToExcel(string fileName, string sheetName, string tableTitle, string staticMode, string staticTime, string orderMaker, string makingTime, GridViewEx gridViewEx)
        {
            // Same export as the full overload, with ContainFirstColumn set to true.
            GridViewToExcel(fileName, sheetName, tableTitle, staticMode, staticTime, orderMaker, makingTime, gridViewEx, true);
        }

        /// <summary>
        /// 从GridView中导出到Excel
        /// </summary>
        public void GridViewToExcel(string fileName, string sheetName, string tableTitle, string staticMode, string staticTime, string orderMaker, string makingTime, GridViewEx gridViewEx, bool ContainFirstColumn)
        {

            // The DataTable's columns are the visible grid columns, named by their header text,
            // and column 0 is left out when ContainFirstColumn is false. Two visible columns with
            // the same header text make Columns.Add throw DuplicateNameException.
            DataTable data = new DataTable();
            for (int cc = 0; cc < gridViewEx.Columns.Count; cc++)
            {
                if (cc == 0 && !ContainFirstColumn)
                {
                    continue;
                }
                if (gridViewEx.Columns[cc].Visible)
                {
                    data.Columns.Add(gridViewEx.Columns[cc].HeaderText);
                }
            }
            // num is the 1-based row number written into a column headed "序号" as "1.", "2." and so
            // on.
            int num = 1;
            foreach (GridViewRow row in gridViewEx.Rows)
            {
                DataRow _row = data.NewRow();
                for (int col_i = 0; col_i < row.Cells.Count; col_i++)
                {

                    if (col_i == 0 && !ContainFirstColumn)
                    {
                        continue;
                    }
                    if (gridViewEx.Columns[col_i].Visible)
                    {
                        if (gridViewEx.Columns[col_i].HeaderText == "序号")
                        {
                            _row[gridViewEx.Columns[col_i].HeaderText] = num.ToString() + ".";
                        }
                        else
                        {
                            // Hidden cells, and cells whose column header is blank after removing
                            // "&nbsp;", stay empty in the DataRow.
                            if (row.Cells[col_i].Visible && gridViewEx.Columns[col_i].HeaderText.Replace("&nbsp;", "") != "")
                            {
                                // Cell text ending in "..." is treated as shortened, so the
                                // ToolTip, when it is not blank, supplies the full text.
                                if (row.Cells[col_i].Text.Trim().EndsWith("...") && !string.IsNullOrWhiteSpace(row.Cells[col_i].ToolTip.Trim().Replace("&nbsp;", "")))
                                {
                                    _row[gridViewEx.Columns[col_i].HeaderText] = Utils.ChangeHtmlToString(row.Cells[col_i].ToolTip.Trim().Replace("&nbsp;", ""));
                                }
                                else
                                {
                                    _row[gridViewEx.Columns[col_i].HeaderText] = Utils.ChangeHtmlToString(row.Cells[col_i].Text.Trim().Replace("&nbsp;", ""));
                                }
                            }
                        }
                    }
                }
                data.Rows.Add(_row);
                num++;
            }

            // The footer row, usually the totals, is added as the last data row only when the grid
            // has rows. Cells whose header is blank after removing "&nbsp;" are left empty.
            if (gridViewEx.Rows.Count > 0)
            {
                DataRow _row = data.NewRow();
                for (int i = 0; i < gridViewEx.FooterRow.Cells.Count; i++)//多加了一列,注意
                {
                    if (i == 0 && !ContainFirstColumn)
                    {
                        continue;
                    }
                    // Footer values are stored by the same header-name lookup as data cells, so
                    // each one lands under its matching column.
                    if (gridViewEx.Columns[i].Visible && gridViewEx.Columns[i].HeaderText.Replace("&nbsp;", "") != "")
                    {
                        _row[gridViewEx.Columns[i].HeaderText] = Utils.ChangeHtmlToString(gridViewEx.FooterRow.Cells[i].Text.Trim().Replace("&nbsp;", ""));
                    }
                }
                data.Rows.Add(_row);
            }

            // The group header comes from the markup of the first header cell through
            // GetTitleRowsNew, which reads its second "</tr>" row. Markup without that row gives
            // an empty dictionary, and then no group row is written.
            Dictionary<string, int> _title = GetTitleRowsNew(gridViewEx.HeaderRow.Cells[0].ColumnSpan, gridViewEx.HeaderRow.Cells[0].Text, 0, 0);
            // The row count or -1 returned by the export is not passed on, since this method
            // returns void; failures surface only through LogUtil.
            DataTableToExcel(tableTitle, staticMode, staticTime, orderMaker, makingTime, _title, fileName, data, sheetName, true, true);
        }


    }
}
