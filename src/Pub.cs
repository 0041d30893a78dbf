/*
 * Small helpers for a web application: reading a request value, finding the month boundaries
 * before a given date, and computing the great-circle distance between two coordinates.
 */
using System;
using System.Web;

namespace GARNETO.Common
{
    public class Pub
    {
        public static string Request(string key, string defaultValue = null)
        {
            // Form is checked first, so a posted field wins over a query-string field of the same
            // name. This needs a live HttpContext.
            string result = HttpContext.Current.Request.Form[key];
            if (result == null)
            {
                result = HttpContext.Current.Request.QueryString[key];
            }
            return result ?? defaultValue ?? string.Empty;
        }
        /// <summary>
        /// 今年的上个月第一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime FirstDayOfPreviousMonth(DateTime datetime)
        {
            // Moving back Day minus 1 days lands on day 1 with the time of day kept, then
            // AddMonths(-1) steps back a month. For example, day 15 of January becomes day 1 of
            // the previous December.
            return datetime.AddDays(1 - datetime.Day).AddMonths(-1);
        }
        /// <summary>
        /// //获取上个月最后一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime LastDayOfPrdviousMonth(DateTime datetime)
        {
            // Day 1 minus one day is the last day of the prior month, whether that month has 28,
            // 30 or 31 days.
            return datetime.AddDays(1 - datetime.Day).AddDays(-1);
        }

        //经纬度算距离
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLng1 = Rad(lng1);
            double radLat2 = Rad(lat2);
            double radLng2 = Rad(lng2);
            double a = radLat1 - radLat2;
            double b = radLng1 - radLng2;
            // Uses the haversine formula with a radius of 6378137 metres; dividing by 1000 returns
            // kilometres.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * 6378137 / 1000;
            return result;
        }
        private static double Rad(double d)
        {
            return d * Math.PI / 180d;
        }


    }
}
