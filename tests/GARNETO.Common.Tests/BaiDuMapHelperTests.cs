/*
 * Checks the JavaScript marker text built from a table. Each row becomes one object literal, rows
 * are joined by single commas, and the prefix goes first. A table without rows gives the prefix
 * alone. An IMAGEPATH column adds an imagepath field, and quotes, backslashes and angle brackets
 * are escaped.
 */
using System.Data;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class BaiDuMapHelperTests
    {
        [Fact]
        public void TwoRowsGiveTwoMarkersJoinedByOneComma()
        {
            var table = new DataTable();
            foreach (var column in new[] { "MAPINFO", "MAP_OBJECTCODE", "MAP_ADDRESS", "MAP_TEL", "MAPX", "MAPY" })
            {
                table.Columns.Add(column);
            }
            table.Rows.Add("North", "A1", "Road 1", "110", "116.1", "39.9");
            table.Rows.Add("South", "B2", "Road 2", "120", "117.2", "38.8");

            string points = BaiDuMapHelper.GetBaiduPointString("var markers = ", table);

            // The icon block is the same for every row. The point is MAPX and MAPY joined by a
            // bar.
            Assert.Equal("var markers = "
                + "{ title: \"North\", objectcode: \"A1\", content: \"Road 1\",tel: \"110\", point: \"116.1|39.9\", isOpen: 0,icon: { w: 23, h: 25, l: 0, t: 21, x: 9, lb: 12} },"
                + "{ title: \"South\", objectcode: \"B2\", content: \"Road 2\",tel: \"120\", point: \"117.2|38.8\", isOpen: 0,icon: { w: 23, h: 25, l: 0, t: 21, x: 9, lb: 12} }",
                points);
            // Clone copies the columns without the rows.
            Assert.Equal("var markers = ", BaiDuMapHelper.GetBaiduPointString("var markers = ", table.Clone()));

            table.Columns.Add("IMAGEPATH");
            table.Rows[1]["IMAGEPATH"] = "b.png";
            Assert.EndsWith("isOpen: 0,imagepath:\"b.png\",icon: { w: 23, h: 25, l: 0, t: 21, x: 9, lb: 12} }",
                BaiDuMapHelper.GetBaiduPointString("", table));

            table.Rows[0]["MAPINFO"] = "Say \"hi\" \\ </script>";
            Assert.StartsWith("{ title: \"Say \\\"hi\\\" \\\\ \\u003c/script\\u003e\", objectcode", BaiDuMapHelper.GetBaiduPointString("", table));
        }
    }
}
