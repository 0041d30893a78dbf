// Stand-in for the SuperMap.RealEstate framework (not its code): the text, enum and cipher helpers
// that GARNETO.Common calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace SuperMap.RealEstate.Enums
{
    public enum EnumState
    {
        All
    }
}

namespace SuperMap.RealEstate.Utility
{
    public static class Utils
    {
        /// <summary>
        /// 换行标签转为换行符，并解码HTML实体
        /// </summary>
        public static string ChangeHtmlToString(string html)
        {
            return HttpUtility.HtmlDecode(Regex.Replace(html, "<br/>|<br>|<BR/>", "\n"));
        }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// 枚举的值与说明（无Description时取成员名）
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetGridViewDictionary<T>(string name, Enums.EnumState state)
        {
            var values = new Dictionary<string, string>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                values.Add(Convert.ToInt64(field.GetValue(null)).ToString(), description == null ? field.Name : description.Description);
            }
            return new Dictionary<string, Dictionary<string, string>> { { name, values } };
        }
    }
}

/// <summary>
/// 字符串与加密扩展
/// </summary>
public static class RealEstate_Extend
{
    private static readonly byte[] _Key = Encoding.ASCII.GetBytes("StandIn-Key-0001");

    public static string[] Split(this string s, string separator)
    {
        return s.Split(new[] { separator }, StringSplitOptions.None);
    }

    /// <summary>
    /// 加密为可放入URL的文本（null与DBNull为空字符串）
    /// </summary>
    public static string ToEncrypt(this object value)
    {
        if (value == null || value == DBNull.Value)
        {
            return "";
        }
        byte[] data = Encoding.UTF8.GetBytes(value.ToString());
        using (Aes aes = Aes.Create())
        using (ICryptoTransform encryptor = aes.CreateEncryptor(_Key, _Key))
        {
            return HttpServerUtility.UrlTokenEncode(encryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }

    internal static string ToDecrypt(string value)
    {
        byte[] data = HttpServerUtility.UrlTokenDecode(value);
        using (Aes aes = Aes.Create())
        using (ICryptoTransform decryptor = aes.CreateDecryptor(_Key, _Key))
        {
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
