/*
 * Static helpers that mostly turn values into text for hand-built Oracle SQL, such as WHERE
 * clauses, IN lists, NULL or TO_DATE literals and a column-metadata query. They also convert
 * between DateTime and seconds since a locally converted 1970 start, reformat compact digit date
 * strings, find the n-th occurrence of a char or string, and write appSettings to the executable's
 * config file. No state is shared between methods; each works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SuperMap.RealEstate.Web.UI.WebControls;

namespace GARNETO.Common.Common
{
    public class Common
    {
        /// <summary>
        /// 根据ObjectDataSource Select参数获取Where字符串条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetSqlWhereByParameter(SelectMethodParametersArgs e)
        {
            string whereStr = "";

            // Placeholders are written as ":name" inside the text; each parameter is substituted
            // textually, in dictionary order, before any WHERE prefix is added.
            string whereSql = e.WhereSqlString;
            // The cast throws InvalidCastException unless Parameters really is a
            // Dictionary<string, object>.
            foreach (var de in (Dictionary<string, object>)e.Parameters)
            {
                string key = de.Key;
                // A null parameter value throws here; single quotes are doubled so the value stays
                // inside a quoted literal.
                string value = de.Value.ToString().Replace("'", "''");
                // Values wrapped in % are LIKE patterns and get quoted, but only where the
                // placeholder is followed by a space or ")"; e.g. "NAME like :n order by ID" with
                // n="%ab%" becomes "NAME like '%ab%' order by ID".
                if (value.StartsWith("%") && value.EndsWith("%"))
                {
                    whereSql = whereSql.Replace(":" + key + " ", "'" + value + "' ").Replace(":" + key + ")", "'" + value + "')");
                }
                else
                {
                    // Other values replace ":key" unquoted, so string values must already carry
                    // their own quotes in WhereSqlString.
                    whereSql = whereSql.Replace(":" + key, value);
                }
            }
            whereStr = whereSql.TrimStart(' ');
            // The check is case-sensitive: text starting with "WHERE" in capitals gets a second "
            // WHERE " prefix.
            if (!string.IsNullOrEmpty(whereStr) && !whereStr.StartsWith("where"))
            {
                whereStr = " WHERE " + whereStr;
            }
            // Everything from the first lowercase "order by" on is cut, so the example above
            // returns " WHERE NAME like '%ab%' ".
            if (whereStr.IndexOf("order by") > -1)
            {
                whereStr = whereStr.Substring(0, whereStr.IndexOf("order by"));
            }
            return whereStr;
        }


        /// <summary>
        /// 将列表数据转换成IN表达式
        /// </summary>
        /// <param name="id">IN前边那个属性值的名称</param>
        /// <param name="list">值集合</param>
        /// <returns></returns>
        public static string GetInString(string id, List<string> list)
        {
            StringBuilder sb = new StringBuilder();

            // An empty or null list yields "(id='')", a condition that still parses in SQL.
            if (list == null || list.Count == 0)
            {
                return "(" + sb.Append(id).Append("=''").ToString() + ")";
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    sb.Append(id);
                    sb.Append(" in (");
                }

                //每隔900进行一次 "," 及 "in" 添加， 避免超过ORACLE出现ORA-1795错误.
                sb.Append("'");
                sb.Append(list[i].ToString().Replace("'", "''"));
                sb.Append("'");

                // Items 0 to 900 form the first IN list (901 values); a new ") or id in (" group
                // then starts after every further 900th index, so later groups hold 900 values
                // each.
                if (i >= 900 && i < list.Count - 1)
                {
                    if (i % 900 == 0)
                    {
                        sb.Append(") or ");
                        sb.Append(id);
                        sb.Append(" in (");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                }
                else if (i < list.Count - 1)
                {
                    sb.Append(",");
                }
                // The last item closes the open IN list; the outer parentheses added on return
                // keep the OR-joined groups together when combined with other conditions.
                if (i == list.Count - 1)
                {
                    sb.Append(")");
                }
            }
            return "(" + sb.ToString() + ")";
        }

        /// <summary>
        /// 获取当前日期上个月第一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime FirstDayOfPreviousMonth(DateTime datetime)
        {
            // Steps back to day 1 of the current month, then one month back; the time of day is
            // kept.
            return datetime.AddDays(1 - datetime.Day).AddMonths(-1);
        }

        /// <summary>
        /// 获取上个月最后一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime LastDayOfPrdviousMonth(DateTime datetime)
        {
            // Day 1 of the current month minus one day gives the last day of the previous month,
            // whatever its length.
            return datetime.AddDays(1 - datetime.Day).AddDays(-1);
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式 
        /// </summary>
        /// <param name="dt"> 时间 </param>
        /// <returns> 输出为long类型的时间戳, 单位: 秒 </returns>
        public static long ConvertDataTimeLong(DateTime dt)
        {
            // The epoch is taken in local time, so the result counts seconds from local 1970-01-01
            // rather than UTC.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(dtStart);
            long timeStamp = toNow.Ticks;
            // Dropping the last seven decimal digits divides ticks by 10^7, truncating to whole
            // seconds; a span under one second leaves an empty string and long.Parse throws
            // FormatException.
            timeStamp = long.Parse(timeStamp.ToString().Substring(0, timeStamp.ToString().Length - 7));
            return timeStamp;
        }
        /// <summary>
        /// 时间戳转为DateTime
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DateTime ConvertLongDateTime(long d)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies seconds by 10^7 to get ticks, e.g. 60 becomes
            // 600000000 ticks, which is 60 seconds after the local epoch.
            long lTime = long.Parse(d + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        /// <summary>
        /// 时间戳转为DateTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static DateTime TicksToDate(string time)
        {
            // The input is read as milliseconds (times 10000 ticks) and offset by a fixed tick
            // count; unlike ConvertLongDateTime no local-time conversion is applied and the Kind
            // is Unspecified.
            return new DateTime(Convert.ToInt64(time) * 10000 + 621355968000000000);
        }

        public static string TranslateDateTime(String DateTimeString)
        {
            String result = "";

            // Expects compact digits: length 6 "123456" gives "1234/56", 8 gives "yyyy/MM/dd", 14
            // or more gives date and time; lengths 7 and 9 to 13 or under 6 return "", and null
            // throws.
            switch (DateTimeString.Length)
            {
                case 6:
                    result = DateTimeString.Substring(0, 4) + "/" + DateTimeString.Substring(4, 2);
                    break;
                case 8:
                    result = DateTimeString.Substring(0, 4) + "/" + DateTimeString.Substring(4, 2) + "/" + DateTimeString.Substring(6, 2);
                    break;
                default:
                    if (DateTimeString.Length >= 14)
                    {
                        result = DateTimeString.Substring(0, 4) + "/" + DateTimeString.Substring(4, 2) + "/" + DateTimeString.Substring(6, 2) + " " + DateTimeString.Substring(8, 2) + ":" + DateTimeString.Substring(10, 2) + ":" + DateTimeString.Substring(12, 2);
                    }
                    break;
            }
            return result;
        }

        public static DateTime TranslateMonth(String MonthString)
        {
            // Uses the first six characters as year and month and parses day 01 with the current
            // culture; shorter input throws ArgumentOutOfRangeException.
            return DateTime.Parse(MonthString.Substring(0, 4) + "-" + MonthString.Substring(4, 2) + "-01");
        }

        /// <summary>
        /// 将int类型结果插入到oracle中的数字
        /// </summary>
        /// <param name="data"> int类型数据，可为空 </param>
        /// <returns> string 类型数据 </returns>
        public static string InsertNumberToOracle(int? data)
        {
            if (data.HasValue)
            {
                return data.ToString();
            }
            else
            {
                // Returns the bare SQL keyword, so callers concatenate the result without adding
                // quotes.
                return "NULL";
            }
        }

        /// <summary>
        /// 将数字字符串插入到oracle中的数字
        /// </summary>
        /// <param name="data"> 字符串类型数据，可为空 </param>
        /// <returns> string 类型数据 </returns>
        public static string InsertNumberToOracle(string data)
        {
            if (!string.IsNullOrWhiteSpace(data))
            {
                // The string is returned unquoted and unchanged, so it must already be valid
                // numeric SQL text; blank or whitespace input becomes NULL.
                return data;
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// 将DateTime类型结果插入到oracle中日期列
        /// </summary>
        /// <param name="data"> DateTime 类型数据， 可为空</param>
        /// <returns> string 类型数据 </returns>
        public static string InsertDateToOracle(DateTime? data)
        {
            if (data.HasValue)
            {
                // The DateTime is formatted with the current culture's default ToString, so the
                // TO_DATE mask only matches when that culture prints year/month/day with 24-hour
                // time.
                return "TO_DATE('" + data + "','YYYY/MM/DD HH24:MI:SS')";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// 将日期字符串插入到oracle中日期列
        /// </summary>
        /// <param name="data"> 日期字符串， 可为空</param>
        /// <returns> string 类型数据 </returns>
        public static string InsertDateToOracle(string data)
        {
            if (!string.IsNullOrWhiteSpace(data))
            {
                // Quotes are doubled, but the text must already follow the YYYY/MM/DD HH24:MI:SS
                // mask for TO_DATE to accept it.
                return "TO_DATE('" + data.Replace("'", "''") + "','YYYY/MM/DD HH24:MI:SS')";
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// 获取字符串中子字符串(char)出现第searchTime次的位置，如果没有此次出现则返回-1
        /// </summary>
        /// <param name="originValue"> 原始值 </param>
        /// <param name="searchValue"> 搜索的字符 </param>
        /// <param name="startIndex"> 原始值搜索起始位置 </param>
        /// <param name="searchTime"> 搜索第几次出现 </param>
        /// <returns> 获取到的位置值 </returns>
        public static int ValueIndexOf(string originValue, char searchValue, int startIndex = 0, uint searchTime = 1)
        {
            int index = -1;
            // A startIndex past the string's length makes Substring throw before any search.
            if (originValue.Substring(startIndex).IndexOf(searchValue) >= 0)
            {
                string[] parts = originValue.Substring(startIndex).Split(searchValue);
                for (int i = 0; i < parts.Length && i < searchTime; i++)
                {
                    // index starts at -1, so adding each part's length plus one lands on the
                    // separator; "a,b,c" with searchTime 2 gives -1+2=1, then 1+2=3, the second
                    // comma.
                    index += parts[i].Length + 1;
                }
                // Fewer than searchTime separators leaves at most searchTime parts, so the result
                // is -1; otherwise the offset is shifted back to a position in the full string.
                index = parts.Length > searchTime ? index + startIndex : -1;
            }
            return index;
        }

        /// <summary>
        /// 获取字符串中子字符串(string)出现第searchTime次的位置，如果没有此次出现则返回-1
        /// </summary>
        /// <param name="originValue"> 原始值 </param>
        /// <param name="searchValue"> 搜索的字符 </param>
        /// <param name="startIndex"> 原始值搜索起始位置 </param>
        /// <param name="searchTime">搜索第几次出现</param>
        /// <returns> 获取到的位置值 </returns>
        public static int ValueIndexOf(string originValue, string searchValue, int startIndex = 0, uint searchTime = 1)
        {
            int index = -1;
            if (originValue.Substring(startIndex).IndexOf(searchValue) >= 0)
            {
                string[] parts = RealEstate_Extend.Split(originValue.Substring(startIndex), searchValue);
                for (int i = 0; i < parts.Length && i < searchTime; i++)
                {
                    // The first step adds 1 to cancel the initial -1 and later steps skip a whole
                    // separator; e.g. "x--y--z" split by "--" gives 1, then 1+1+2=4, the second
                    // "--".
                    index += parts[i].Length + (i == 0 ? 1 : searchValue.Length);
                }
                index = parts.Length > searchTime ? index + startIndex : -1;
            }
            return index;
        }

        /// <summary>
        /// 更新配置文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>

        public static void AddUpdateAppSettings(string key, string value)
        {
            // ConfigurationUserLevel.None opens the application-level config file of the running
            // executable.
            var configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            var settings = configFile.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            // Modified saves only changed settings; RefreshSection then makes later
            // ConfigurationManager.AppSettings reads see the new value without a restart.
            configFile.Save(System.Configuration.ConfigurationSaveMode.Modified);
            System.Configuration.ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
        }

        /// <summary>
        /// 获取模型对应数据表在数据库中的结构信息
        /// </summary>
        /// <param name="OwnerName"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static string GetTableColumnSQL(string OwnerName,string TableName)
        {
            // Null names become empty strings and quotes are doubled; the LEFT JOIN keeps columns
            // that have no comment, leaving COMMENTS null, and owner and table are compared as
            // exact, case-sensitive strings.
            return string.Format(@"SELECT 
	                A.OWNER,A.TABLE_NAME,A.COLUMN_NAME,B.COMMENTS,
	                A.DATA_TYPE,A.CHAR_LENGTH,A.DATA_PRECISION,
	                A.DATA_SCALE,A.NULLABLE,A.DATA_DEFAULT,A.COLUMN_ID 
                FROM 
	                DBA_TAB_COLUMNS A 
                LEFT JOIN 
	                ALL_COL_COMMENTS B 
                ON 
	                A.OWNER = B.OWNER AND 
	                A.TABLE_NAME = B.TABLE_NAME AND 
	                A.COLUMN_NAME = B.COLUMN_NAME 
                WHERE 
	                A.OWNER = '{0}' AND A.TABLE_NAME = '{1}'", (OwnerName ?? "").Replace("'", "''"), (TableName ?? "").Replace("'", "''"));
        }
    }
}
