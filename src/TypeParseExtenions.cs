/*
 * Extension methods that turn loosely typed values, such as database fields, into concrete types
 * without throwing. Null and DBNull count as missing, and each TryParseTo method falls back to a
 * default on missing or unparsable input. The numeric ones also treat a parsed zero as missing, so
 * a real zero comes back as the default.
 */
using System;

namespace GARNETO.Common
{
    public static class TypeParseExtenions
    {
        #region  安全类型转换
        /// <summary>
        /// 判断数组是否为空
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public static bool IsEmpty(this object[] me)
        {
            if (me == null) { return true; }
            if (me.Length == 0) { return true; }
            return false;
        }
        /// <summary>
        /// 判断值是否为空包括DBNull
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public static bool IsNullOrDBNull(this object me)
        {
            // DBNull.Value is a single shared instance, so a reference comparison finds it.
            return me == null || me == DBNull.Value;
        }
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="me"></param>
        /// <returns></returns>
        public static T As<T>(this object me)
        {
            return As<T>(me, default(T));
        }
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T As<T>(this object me, T defaultValue)
        {
            try
            {
                // Convert.ChangeType does the conversion, so "12".As<int>() gives 12. Any
                // exception, such as converting "abc" to int, yields defaultValue.
                return (T)Convert.ChangeType(me, typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 转换时间
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public static DateTime? TryParseToDateTime(this object me)
        {
            if (me.IsNullOrDBNull()) { return null; }
            // A boxed DateTime is returned unchanged; anything else is parsed from its ToString
            // text using the current culture.
            if (me is DateTime) { return (DateTime)me; }
            DateTime result;
            if (DateTime.TryParse(me.ToString(), out result)) { return result; }
            return null;
        }
        /// <summary>
        /// 转换String
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public static string TryParseToString(this object me)
        {
            // DBNull and all other non-null values go through Convert.ToString.
            return (me == null) ? string.Empty : Convert.ToString(me);
        }
        /// <summary>
        /// 转换bool
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static bool TryParseToBool(this object me, bool defaultValue = false)
        {
            if (me.IsNullOrDBNull()) { return defaultValue; }
            if (me is int)
            {
                // Only a boxed int is read as a number: positive is true, and zero or negative is
                // false. Other values must parse as "true" or "false" text, so a long 1 or the
                // string "1" returns defaultValue.
                return (int)me > 0 ? true : false;
            }
            bool result;
            return bool.TryParse(me.ToString(), out result) ? result : defaultValue;
        }
        /// <summary>
        /// 转换short
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static short TryParseToShort(this object me, short defaultValue = 0)
        {
            var result = (short)0;
            var resultDecimal = 0M;
            if (!me.IsNullOrDBNull())
            {
                // Parsing as decimal first accepts fractional text: "12.6" becomes 12.6,
                // ToString("0") rounds it to "13", and the short parse gives 13. A failed decimal
                // parse leaves 0, and a value outside the short range fails the second parse, so
                // both cases end at defaultValue.
                decimal.TryParse(me.ToString(), out resultDecimal);
                short.TryParse(resultDecimal.ToString("0"), out result);
            }
            // A genuine 0 also maps to defaultValue, since zero serves as the failure marker.
            return result != 0 ? result : defaultValue;
        }
        /// <summary>
        /// 转换int
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int TryParseToInt(this object me, int defaultValue = 0)
        {
            var result = 0;
            var resultDecimal = 0M;
            if (!me.IsNullOrDBNull())
            {
                decimal.TryParse(me.ToString(), out resultDecimal);
                // Follows the same decimal-then-round path as TryParseToShort, bounded by the int
                // range.
                int.TryParse(resultDecimal.ToString("0"), out result);
            }
            return result != 0 ? result : defaultValue;
        }
        /// <summary>
        /// 转换long
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static long TryParseToLong(this object me, long defaultValue = 0)
        {
            var result = 0L;
            var resultDecimal = 0M;
            if (!me.IsNullOrDBNull())
            {
                decimal.TryParse(me.ToString(), out resultDecimal);
                // Follows the same path within the long range; for example, "3000000000" fits here
                // but not in TryParseToInt.
                long.TryParse(resultDecimal.ToString("0"), out result);
            }
            return result != 0 ? result : defaultValue;
        }
        /// <summary>
        /// 转换decimal
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static decimal TryParseToDecimal(this object me, decimal defaultValue = 0.0M)
        {
            var result = 0M;
            if (!me.IsNullOrDBNull())
            {
                decimal.TryParse(me.ToString(), out result);
            }
            // A zero or unparsable value becomes defaultValue. Decimal parsing keeps the fraction
            // without rounding.
            if (result == decimal.Zero) result = defaultValue;
            return result;
        }
        /// <summary>
        /// 转换double
        /// </summary>
        /// <param name="me"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static double TryParseToDouble(this object me, double defaultValue = 0)
        {
            var result = 0.0;
            if (!me.IsNullOrDBNull())
            {
                // The parse is culture-sensitive. A failure leaves 0, which then maps to
                // defaultValue just like an actual zero.
                double.TryParse(me.ToString(), out result);
            }
            if (result == 0) result = defaultValue;
            return result;
        }
        #endregion
    }
}
