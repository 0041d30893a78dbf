/*
 * Turns the rows of a DataTable into JavaScript object literals for Baidu map markers by appending
 * text to a prefix the caller passes in. A single static method walks the rows in order. Each row
 * yields an object with title, objectcode, content, tel, a combined point, an optional imagepath
 * and fixed icon metrics. Objects are separated by commas, with none after the last, so the
 * appended text reads as a comma-separated list.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Newtonsoft.Json;
namespace GARNETO.Common
{
    public class BaiDuMapHelper
    {

        /// <summary>
        /// Appends one marker object per row to PointString and returns the result. An empty table
        /// returns PointString unchanged. Each value is escaped as JavaScript string text between its
        /// quotes, and a DBNull cell becomes an empty string.
        /// </summary>
        public static string GetBaiduPointString(string PointString, System.Data.DataTable _DataTable)
        {
             
            //遍历返回的数据并组成百度地图展示的JSON 格式
            for (int i = 0; i < _DataTable.Rows.Count; i++)
            {
                int iSpace = 0;
                string iconShowClass = "";
                // With iSpace at 0, this range test picks "0", which is written out as the icon's
                // l value.
                if (iSpace >= 0 && iSpace < 3)
                {
                    iconShowClass = "0";
                }
                else
                {
                    iconShowClass = "46";
                }
                // Only the last row leaves off the trailing comma, so three rows append
                // "{...},{...},{...}" to the prefix.
                if (_DataTable.Rows.Count - 1 == i)
                {
                    string imagePath = "";
                    // IMAGEPATH is optional: if the table has no such column, the indexer throws,
                    // the catch clears imagePath, and the object is written without an imagepath
                    // property. The other columns have no such guard, so a missing one throws out
                    // of the method.
                    try
                    {
                        imagePath = "imagepath:\"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["IMAGEPATH"]?.ToString()) + "\",";
                    }
                    catch
                    {
                        imagePath = "";
                    }
                    // MAPX and MAPY are escaped separately and joined by a pipe, so 120.15 and
                    // 30.28 become point: "120.15|30.28".
                    PointString = PointString + "{ title: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPINFO"].ToString())
                        + "\", objectcode: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_OBJECTCODE"].ToString())
                         + "\", content: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_ADDRESS"].ToString()) + "\",tel: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_TEL"].ToString())
                        + "\", point: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPX"].ToString()) + "|" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPY"].ToString()) + "\", isOpen: 0," + imagePath + "icon: { w: 23, h: 25, l: " + iconShowClass + ", t: 21, x: 9, lb: 12} }";

                }
                else
                {
                    string imagePath = "";
                    try
                    {
                        imagePath = "imagepath:\"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["IMAGEPATH"]?.ToString()) + "\",";
                    }
                    catch
                    {
                        imagePath = "";
                    }
                    // Builds the same object as the last-row branch, but ends it with a comma so
                    // the next row's object can follow.
                    PointString = PointString + "{ title: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPINFO"].ToString())
                        + "\", objectcode: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_OBJECTCODE"].ToString())
                        + "\", content: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_ADDRESS"].ToString())
                        + "\",tel: \"" + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAP_TEL"].ToString())
                        + "\", point: \""
                        + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPX"].ToString()) + "|"
                        + HttpUtility.JavaScriptStringEncode(_DataTable.Rows[i]["MAPY"].ToString()) + "\", isOpen: 0,"
                        + imagePath
                        + "icon: { w: 23, h: 25, l: "
                        + iconShowClass +
                        ", t: 21, x: 9, lb: 12} },";
                }
            }
            return PointString;
        }

    }
}
