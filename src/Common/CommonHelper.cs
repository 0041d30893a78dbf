/*
 * Static helpers for a web application. They turn data-dictionary rows from the T_FieldEnum and
 * T_FieldExplain tables into nested drop-down items or field-to-value maps, send HTTP POST and
 * SOAP calls to endpoints read from AppSettings, and format dates, hashes and 3DES ciphertext. The
 * drop-down path runs GetBindingDataSource, which builds and runs one SQL query, then feeds a
 * recursive binder that walks parent IDs down from -1. GetDictionary reads a shared service cache
 * first, queries only the fields it missed, and writes the new sets back. Several remote calls go
 * through HttpUrlPost, which returns either the response body or the exception text instead of
 * throwing. File upload, file delete and getlevelText read HttpContext.Current, so they need a
 * live request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using SuperMap.RealEstate;
using SuperMap.RealEstate.CoreFrameWork;
using SuperMap.RealEstate.CoreFrameWork.Dictionary.Business;
using SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface;
using SuperMap.RealEstate.Enums;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.Utility;
using SuperMap.RealEstate.Web;
using SuperMap.RealEstate.Web.UI.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Services;

namespace GARNETO.Common.Common
{
    /// <summary>
    /// Holds no state of its own. Every member except getlevelText is static, and the only shared
    /// store is the ServiceCacheHelper cache used by GetDictionary.
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// 数据字典绑定下拉列表
        /// </summary>
        /// <param name="fieldexplain_field">数据字典枚举说明字段(T_FieldExplain.FieldExplain_Field)</param>
        /// <param name="items">下拉列表</param>
        /// <param name="disabledValue">不可操作字典值(传免操作时空字符串)</param>
        /// <param name="obscureValue">模糊查询字典值(传免操作时空字符串)</param>
        /// <param name="_Transaction"></param>
        public static void BindingDropDownList(string fieldexplain_field, List<ListItemEx> items, string disabledValue, string obscureValue, Transaction _Transaction)
        {
            // Passes status false, so items carry FieldEnum_ID as their value, rows with status 2
            // are kept, and no value-length filter applies.
            CommonHelper.BindingDropDownList(fieldexplain_field, items, disabledValue, obscureValue, false, _Transaction);
        }

        /// <summary>
        /// 数据字典绑定下拉列表
        /// </summary>
        /// <param name="fieldexplain_field">数据字典枚举说明字段(T_FieldExplain.FieldExplain_Field)</param>
        /// <param name="items">下拉列表</param>
        /// <param name="disabledValue">不可操作字典值(传免操作时空字符串)</param>
        /// <param name="obscureValue">模糊查询字典值(传免操作时空字符串)</param>
        /// <param name="status">状态：依国家统一字典状态规定（ 1：启用2：禁用3：审核中4：已删除）</param>
        /// <param name="_Transaction"></param>
        public static void BindingDropDownList(string fieldexplain_field, List<ListItemEx> items, string disabledValue, string obscureValue, bool status, Transaction _Transaction, int? ValueLength = null)
        {
            // Loads every row for the field with no parent or name filter. The walk then starts at
            // parent "-1", level 0, with the disabled flag true, which in the walk below leaves
            // items enabled until a rule clears them.
            BindingDropDownList(GetBindingDataSource(fieldexplain_field, String.Empty, String.Empty, obscureValue, _Transaction, ValueLength), "-1", items, disabledValue, 0, true, status);
        }

        /// <summary>
        /// Depth-first walk. Each row whose FieldEnum_PID equals pid is appended, then the method
        /// recurses with that row's FieldEnum_ID as the new pid, so children follow their parent
        /// directly in items and Level counts depth from 0. An item is marked not enabled when the
        /// passed-down flag is false. The flag turns false at the item whose value equals
        /// disabledValue, so that item and all of its descendants come out not enabled. Rows whose
        /// PID chain never reaches -1 are never visited.
        /// </summary>
        private static void BindingDropDownList(DataTable _DataTable, string pid, List<ListItemEx> items, string disabledValue, int level, bool disabled, bool status)
        {
            // pid goes into the DataTable filter expression unquoted, so it must be numeric text
            // such as -1 or a row ID.
            DataRow[] drs = _DataTable.Select("FieldEnum_PID = " + pid);
            foreach (DataRow dr in drs)
            {
                // The PID is also compared as text, so a row is kept only when its PID string
                // equals pid exactly.
                if (dr["FieldEnum_PID"].ToString() != pid)
                    continue;

                // With status on, a row marked 2 is left out together with its whole subtree,
                // because recursion only starts from rows that were added.
                if (status && dr["FieldEnum_Status"].ToString() == "2")
                    continue;

                bool isDisabled = disabled;
                ListItemEx item = new ListItemEx();

                // status picks the item key: FieldEnum_Value when true, FieldEnum_ID when false.
                // disabledValue is compared against whichever key was chosen.
                if (status)
                {
                    item.Value = dr["FieldEnum_Value"].ToString();
                }
                else
                {
                    item.Value = dr["FieldEnum_ID"].ToString();
                }

                item.Text = dr["FieldEnum_Name"].ToString();
                item.Level = level;

                if (item.Value == disabledValue)
                {
                    isDisabled = false;
                }

                // With status on, any status other than 1 (rows with 2 were already skipped) shows
                // the item as not enabled. This does not change isDisabled, so its children are
                // judged on their own status.
                if (status && dr["FieldEnum_Status"].ToString() != "1")
                {
                    item.Enabled = false;
                }
                else if (!isDisabled)
                {
                    item.Enabled = false;
                }
                items.Add(item);

                // Children are added right after this item at level + 1 and inherit isDisabled.
                // Recursion stops at rows that have no children.
                BindingDropDownList(_DataTable, dr["FieldEnum_ID"].ToString(), items, disabledValue, level + 1, isDisabled, status);
            }
        }

        /// <summary>
        /// 取枚举值数据源
        /// </summary>
        /// <param name="fieldExplain_ID">数据字典ID(T_FieldExplain.FieldExplain_ID)</param>
        /// <param name="pid">数据字典值上级ID(T_FieldEnum.FieldEnum_PID)</param>
        /// <param name="_Transaction"></param>
        /// <returns></returns>
        public static DataTable GetBindingDataSource(string fieldExplain_ID, string pid, Transaction _Transaction)
        {
            // Forwards the first argument as the field-name filter and pid as the parent filter,
            // with no name, value or length filter.
            return GetBindingDataSource(fieldExplain_ID, pid, String.Empty, String.Empty, _Transaction);
        }

        /// <summary>
        /// 取枚举值数据源
        /// </summary>
        /// <param name="fieldexplain_field">数据字典枚举说明字段(T_FieldExplain.FieldExplain_Field)</param>
        /// <param name="pid">数据字典值上级ID(T_FieldEnum.FieldEnum_PID)</param>
        /// <param name="obscureName">数据字典文本模糊查询条件</param>
        /// <param name="obscureValue">数据字典值模糊查询条件</param>
        /// <param name="_Transaction"></param>
        /// <returns></returns>
        public static DataTable GetBindingDataSource(string fieldexplain_field, string pid, string obscureName, string obscureValue, Transaction _Transaction, int? ValueLength = null)
        {
            // Selects every T_FieldEnum row whose T_FieldExplain parent has the given field name.
            // Slot 1 takes the PID filter and slot 2 the name, value and length filters. Rows come
            // back ordered by PID, index, then value, which keeps siblings in display order for
            // the binder.
            string sSql =
                @"Select * From T_FieldEnum A Where Exists (Select 1 From T_FieldExplain B 
                    Where A.FieldExplain_ID = B.FieldExplain_ID And B.FieldExplain_Field = '{0}') {1} {2} 
                Order By FieldEnum_PID,FieldEnum_Index,FieldEnum_Value";

            //上级字典过滤
            string sWherePID = String.IsNullOrEmpty(pid) ? "" : " And FieldEnum_PID = " + pid;

            //模糊查询文本过滤
            string sWhereName = String.IsNullOrEmpty(obscureName) ? "" : " And FieldEnum_Name Like '" + obscureName.Replace("'", "''") + "'";

            //模糊查询值过滤
            if (!String.IsNullOrEmpty(obscureValue))
            {
                // Appended to the name-filter string so both land in the same slot. Both LIKE
                // patterns are used as given, so callers supply their own % or _ wildcards; only
                // single quotes are doubled.
                sWhereName += " And FieldEnum_Value Like '" + obscureValue.Replace("'", "''") + "'";
            }

            if (ValueLength != null)
            {
                // Example: ValueLength 2 adds AND LENGTH(FieldEnum_Value) = 2, keeping only
                // two-character values. The database must accept the LENGTH function name.
                sWhereName += @" AND LENGTH(FieldEnum_Value) = " + ValueLength;
            }

            FieldEnum _FieldEnum = new FieldEnum(_Transaction);

            // The field name is null-coalesced and quote-doubled before formatting. The query runs
            // through a FieldEnum bound to the caller's transaction.
            return _FieldEnum.ExecuteDataTable(String.Format(sSql, (fieldexplain_field ?? "").Replace("'", "''"), sWherePID, sWhereName));
        }

        /// <summary>
        /// 获取间隔时间
        /// </summary>
        /// <param name="span"></param>
        /// <param name="TitleName"></param>
        /// <returns></returns>
        public static string GetSumTimes(TimeSpan span, string TitleName = "")
        {
            // Buckets by TotalHours. Under 1 gives a fixed text, under 24 gives the whole-hours
            // component (90 minutes is 1.5 hours, shown as 1), and anything else gives only the
            // days component, so 30 hours reads as 1 day and the other 6 hours are dropped. A
            // negative span falls into the first bucket.
            if (span.TotalHours < 1)
            {
                return TitleName + "小于1小时";
            }
            else if (span.TotalHours < 24)
            {
                return TitleName + span.Hours + "时";
            }
            return TitleName + span.Days + "天";
        }

        /// <summary>
        /// 绑定GDYW级数
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private string getlevelText(int level)
        {
            // Builds two &nbsp; entities per level (level 2 gives four), then HTML-decodes them
            // into non-breaking space characters so the indent survives as plain text.
            string result = "";
            for (int i = 0; i < level; i++)
            {
                result += "&nbsp;&nbsp;";
            }
            if (String.IsNullOrEmpty(result))
            {
                // Level 0 or less returns here without touching HttpContext.
                return "";
            }
            // Needs HttpContext.Current, so this only works inside a request.
            return HttpContext.Current.Server.HtmlDecode(result);
        }

        /// <summary>
        /// 数据字典枚举值集
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="FieldExplain_Fields">数据字典枚举说明字段(多个按逗号隔开(T_FieldExplain.FieldExplain_Field))</param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<string, string>> GetDictionary(Transaction transaction, string obscureValue, int? ValueLength, params string[] FieldExplain_Fields)
        {
            // Returns null, not an empty map, when no field names are given.
            if (FieldExplain_Fields == null || FieldExplain_Fields.Length == 0)
                return null;

            // dictionary collects the result keyed by field name. fields collects the quoted names
            // of cache misses for a single IN list.
            Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
            List<string> fields = new List<string>();
            // The cache key holds the filters, so a filtered set is served only to the same filters.
            string cacheFilter = "|" + obscureValue + "|" + ValueLength;

            foreach (string field in FieldExplain_Fields)
            {
                // Names are upper-cased for both the cache key and the query. Result keys filled
                // from the database use the stored FieldExplain_Field text, so they match the
                // upper-cased keys only when the stored names are upper case.
                string upperField = field.ToUpper();

                // Skips names already served from cache in this call. A name that missed can still
                // appear twice in the IN list, which SQL treats as one value.
                if (!dictionary.ContainsKey(upperField))
                {
                    CarcheDictionaryEx cacheDic;

                    // The cache key is the upper-cased name plus the filter suffix, e.g.
                    // ABC|%1%|2, or ABC|| with no filters. A hit is copied into a new dictionary,
                    // so callers cannot change the cached map.
                    if (ServiceCacheHelper<CarcheDictionaryEx>.Read(upperField + cacheFilter, out cacheDic))
                    {
                        dictionary.Add(upperField, new Dictionary<string, string>(cacheDic.Dictionary));
                    }
                    else
                    {
                        // Quote-doubled and wrapped in single quotes for the IN list.
                        fields.Add("'" + upperField.Replace("'", "''") + "'");
                    }
                }
            }
            //表示缓存取到的
            if (fields.Count == 0)
            {
                // Every requested name came from cache, so no query runs.
                return dictionary;
            }

            //模糊查询值过滤
            if (!String.IsNullOrEmpty(obscureValue))
            {
                // From here obscureValue holds the SQL fragment, not the raw filter. cacheFilter
                // was built earlier and still holds the raw value.
                obscureValue = " And B.FieldEnum_Value Like '" + obscureValue.Replace("'", "''") + "'";
            }

            if (ValueLength != null)
            {
                // Same length rule as in GetBindingDataSource, but against the B alias.
                obscureValue += @" AND LENGTH(B.FieldEnum_Value) = " + ValueLength;
            }

            // The query runs through a FieldExplain bound to the caller's transaction.
            FieldExplain _FieldExplain = new FieldExplain(transaction);

            // Joins explain and enum rows for all missed fields in one query. The ordering by
            // field, index and value sets the insertion order of each inner dictionary.
            string sSql = string.Format(@"select A.FieldExplain_Field,B.FieldEnum_Name,B.FieldEnum_Value,B.FieldEnum_Index 
                from T_FieldExplain A,T_FieldEnum B where A.FieldExplain_ID = B.FieldExplain_ID and A.FieldExplain_Field in ({0}){1} 
                order by FieldExplain_Field,FieldEnum_Index,FieldEnum_Value", string.Join(",", fields.ToArray()), obscureValue);

            // Groups rows by the field name as stored in the database.
            Dictionary<string, Dictionary<string, string>> newDictionary = new Dictionary<string, Dictionary<string, string>>();

            foreach (DataRow dr in _FieldExplain.ExecuteDataTable(sSql).Rows)
            {
                string field = dr["FieldExplain_Field"].ToString();

                if (!newDictionary.ContainsKey(field))
                {
                    newDictionary.Add(field, new Dictionary<string, string>());
                }

                // Add throws ArgumentException when two enum rows of one field share a
                // FieldEnum_Value, and that aborts the whole call before anything is cached.
                newDictionary[field].Add(dr["FieldEnum_Value"].ToString(), dr["FieldEnum_Name"].ToString());
            }
            // Only fields that returned rows are cached and returned. A missed field with no rows
            // is absent from the result and is queried again on every call.
            foreach (string sField in newDictionary.Keys)
            {
                CarcheDictionaryEx cacheDic = new CarcheDictionaryEx();
                Dictionary<string, string> dic = newDictionary[sField];
                cacheDic.Dictionary = new Dictionary<string, string>(dic);

                // The cache holds its own copy, so later edits to the returned map do not reach
                // it.
                ServiceCacheHelper<CarcheDictionaryEx>.Insert(sField + cacheFilter, cacheDic);
                dictionary.Add(sField, new Dictionary<string, string>(dic));
            }
            return dictionary;
        }

        /// <summary>
        /// 取是否……
        /// </summary>
        /// <param name="FieldExplain_Fields"></param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<string, string>> GetDictionaryByYesNo(params string[] FieldExplain_Fields)
        {
            // All named fields share this one map of 1 and 0, so a change through one field shows
            // in every field. A repeated field name makes the Add below throw.
            Dictionary<string, string> Dictionary = new Dictionary<string, string>();
            Dictionary.Add("1", "是");
            Dictionary.Add("0", "否");
            Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
            foreach (string sField in FieldExplain_Fields)
            {
                dictionary.Add(sField, Dictionary);
            }
            return dictionary;
        }

        public static Dictionary<string, string> GetDictionaryKeyValue(Transaction transaction, string obscureValue, int? ValueLength, string FieldExplain_Fields)
        {
            // Looks up by the upper-cased name. The indexer throws KeyNotFoundException when the
            // field returned no rows or its stored name is not upper case.
            return GetDictionary(transaction, obscureValue, ValueLength, FieldExplain_Fields)[FieldExplain_Fields.ToUpper()];
        }

        /// <summary>
        /// 根据枚举类型取键值对
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="FieldName">字典名称</param>
        /// <returns></returns>
        public static Dictionary<string, Dictionary<string, string>> GetDictionary<T>(string FieldName, EnumState state = EnumState.All)
        {
            // Delegates to EnumHelper and passes the state filter through unchanged.
            return EnumHelper.GetGridViewDictionary<T>(FieldName, state);
        }

        /// <summary>
        /// 写入GDYWPost数据类型到省级服务器GDYW
        /// </summary>
        /// <param name="BaseUrl">项目地址</param>
        /// <param name="parameters">目标服务器相关执行方法应的参数</param>
        /// <param name="provinceCode">省份编码，用于取租户ID</param>
        /// <param name="timeout">提交到服务器数据的超时时间(秒级别)</param>
        public static string PostService(string BaseUrl, string parameters, string provinceCode, string ContentType = "application/json", int timeout = 0)
        {
            string result = "";
            try
            {
                // The URL is BaseUrl with parameters appended, and the same parameters text is
                // also sent as the request body.
                string stUrl = BaseUrl + parameters;
                //租户ID
                string tenantDB = ConfigurationManager.AppSettings["tenantDB_" + provinceCode] != null ? ConfigurationManager.AppSettings["tenantDB_" + provinceCode].ToString() : "";

                result = HttpUrlPost(parameters, stUrl, tenantDB, ContentType, timeout);
            }
            catch (Exception ex)
            {
                // Failures here come back as text starting with "error:", so callers must check
                // the string instead of catching.
                result = "error:" + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 写入GDYWPost数据类型到省级服务器GDYW
        /// </summary>
        /// <param name="postDataStr">提交到目标服务器的数据</param>
        /// <param name="RequestUrl">目标服务器请求地址</param>
        /// <param name="tenantDB">租户ID</param>
        /// <param name="timeout">提交到服务器数据的超时时间(秒级别)</param>
        public static string HttpUrlPost(string postDataStr, string RequestUrl, string tenantDB = "", string ContentType = "application/json", int timeout = 0)
        {
            try
            {
                // These ServicePointManager settings are process-wide and are set on every call,
                // so the protocol choice and certificate callback apply to all later HTTP requests
                // in the application.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                CookieContainer cookieContainer = new CookieContainer();
                byte[] data = Encoding.UTF8.GetBytes(postDataStr);
                // The callback accepts a server certificate only when it has no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest request = WebRequest.Create(RequestUrl) as HttpWebRequest;
                // timeout is in seconds and converted to milliseconds. 0 or less keeps the default
                // HttpWebRequest timeout.
                if (timeout > 0)
                    request.Timeout = timeout * 1000;
                // The tenantDB header is sent only when a non-blank value is given.
                if (!string.IsNullOrWhiteSpace(tenantDB))
                {
                    request.Headers.Add("tenantDB", tenantDB);
                }
                request.Method = "POST";
                // KeepAlive off closes the connection after each call. The new CookieContainer
                // means no cookies carry over between calls.
                request.KeepAlive = false;
                request.ContentType = ContentType;
                request.CookieContainer = cookieContainer;
                // ContentLength is the UTF-8 byte count, not the character count. Two Chinese
                // characters, for example, give 6 bytes.
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    // Reads the whole body as UTF-8 whatever charset the response declares. A
                    // non-success status makes GetResponse throw into the catch below.
                    return new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                // Logs the body and URL, then returns the full exception text. Callers can tell a
                // failure from a real body only by its content.
                LogUtil.WriteLog(ex, "Post请求：" + postDataStr + "，" + RequestUrl);
                return ex.ToString();
            }
        }

        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
        {
            // Returns true only when the chain and name checks reported no errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// 日期转换按指定格式（0:长日期;1:短日期）
        /// </summary>
        /// <param name="_DateTime"></param>
        /// <param name="DataFormat"></param>
        /// <returns></returns>
        public static string ChangeTimeToDateString(DateTime? _DateTime, int DataFormat = 1)
        {
            string result = "";
            // Null gives an empty string, as does any format other than 0 or 1. Both date forms
            // use the current thread culture.
            if (_DateTime == null)
            {
                return result;
            }
            DateTime _DateTimeValue = _DateTime.Value;
            switch (DataFormat)
            {
                case 0:
                    result = _DateTimeValue.ToLongDateString();
                    break;
                case 1:
                    result = _DateTimeValue.ToShortDateString();
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// 同步数据版本
        /// </summary>
        public static bool SynchroDataVersion(string TableName, string DataVersion, string ServerpartCode, string ShopCode = "", string MachineCode = "", string BusinessType = "")
        {
            // Reads SynchroUrl on each call. The shop-level variant sends an empty province code.
            string SynchroUrl = ConfigurationManager.AppSettings["SynchroUrl"];
            return SynchroDataVersion(SynchroUrl, TableName, DataVersion, ServerpartCode, ShopCode, MachineCode, BusinessType, "");
        }
        public static bool SynchroUniformDataVersion(string TableName, string DataVersion, string ProvinceCode, string BusinessType)
        {
            string SynchroUrl = ConfigurationManager.AppSettings["SynchroUrl"];
            // The province-level variant sends empty serverpart, shop and machine codes.
            return SynchroDataVersion(SynchroUrl, TableName, DataVersion, "", "", "", BusinessType, ProvinceCode);
        }

        public static bool SynchroDataVersion(string SynchroUrl, string TableName, string DataVersion, string ServerpartCode, string ShopCode, string MachineCode, string BusinessType, string ProvinceCode)
        {
            // All seven values go to the SetNewDataVersion SOAP method by name. The reply text
            // must be JSON with error and msg members.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("TableName", TableName);
            hashtable.Add("ProvinceCode", ProvinceCode);
            hashtable.Add("DataVersion", DataVersion);
            hashtable.Add("ServerpartCode", ServerpartCode);
            hashtable.Add("ShopCode", ShopCode);
            hashtable.Add("MachineCode", MachineCode);
            hashtable.Add("BusinessType", BusinessType);
            JObject jsonReturn = JObject.Parse(SoapWSHelper.QuerySoapWebServiceString(SynchroUrl, "SetNewDataVersion", hashtable));

            // Success is error equal to 1; any other value is logged with msg and returns false. A
            // reply with no error member makes ToString throw on null, and a non-JSON reply makes
            // Parse throw. Neither is caught here.
            if (jsonReturn["error"].ToString() == "1")
                return true;
            else
            {
                LogUtil.WriteLog("[" + TableName + "]数据版本同步异常：" + jsonReturn["msg"].ToString());
                return false;
            }
        }
        /// <summary>
        /// 交易统计上传时同步数据版本WebService
        /// </summary>
        /// <param name="JsonString">上传的JSon字符串</param>
        /// <param name="PostDataType">上传数据类型</param>
        /// <returns></returns>
        public static bool SynchroUploadDataVersion(string JsonString, string PostDataType)
        {
            // Reads SynchroUploadUrl from AppSettings on each call.
            string SynchroUrl = ConfigurationManager.AppSettings["SynchroUploadUrl"];
            return SynchroUploadDataVersion(JsonString, PostDataType, SynchroUrl);
        }

        /// <summary>
        /// 交易统计上传时同步数据版本WebService
        /// </summary>
        /// <param name="JsonString">上传的JSon字符串</param>
        /// <param name="PostDataType">上传数据类型</param>
        /// <param name="SynchroUrl"></param>
        /// <returns></returns>
        public static bool SynchroUploadDataVersion(string JsonString, string PostDataType, string SynchroUrl)
        {
            // Sends JsonString and PostDataType to PostNewDataVersion and applies the same "error
            // equal to 1" success rule and logging as SynchroDataVersion.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("JsonString", JsonString);
            hashtable.Add("PostDataType", PostDataType);
            JObject jsonReturn = JObject.Parse(SoapWSHelper.QuerySoapWebServiceString(SynchroUrl, "PostNewDataVersion", hashtable));
            if (jsonReturn["error"].ToString() == "1")
                return true;
            else
            {
                LogUtil.WriteLog("[" + PostDataType + "]数据版本同步异常：" + jsonReturn["msg"].ToString());
                return false;
            }
        }

        /// <summary>
        /// MD5编码   
        /// </summary>
        public static string CreateMD5(string text)
        {
            //创建MD5加密服务
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            //计算字符串的MD5值
            return BitConverter.ToString(md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(text)), 4, 8).Replace("-", "");
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and returns all 16 bytes as 32 upper-case hex digits. CreateMD5
        /// keeps only bytes 4 through 11 and gives 16 digits.
        /// </summary>
        public static string Create32MD5(string text)
        {
            //创建MD5加密服务
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            //计算字符串的MD5值
            return BitConverter.ToString(md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        /// <summary>
        /// 同步数据以JSon格式上传
        /// </summary>
        /// <param name="CommodityJson">上传的JSon字符串</param>
        /// <param name="ProvinceCode">省份编码</param>
        /// <param name="ServerpartID">服务区ID【上传至基础平台转换成省级服务区ID】</param>
        /// <returns></returns>
        public static string PostCommodityToWebAPI(string CommodityJson, string ProvinceCode, string ServerpartID)
        {
            string url = ConfigurationManager.AppSettings["WebAPIUrl"];
            // The JSON is URL-encoded into the query string, and the same query text is also sent
            // as the POST body. ProvinceCode and ServerpartID are inserted without encoding.
            string parameters = string.Format("/DataTransfer/SynchroCommodity?CommodityJson={0}&ProvinceCode={1}&ServerpartID={2}", WebUtility.UrlEncode(CommodityJson), ProvinceCode, ServerpartID);
            string contentType = "application/json;charset=UTF-8";
            // Sends no tenant header and uses the default timeout.
            return HttpUrlPost(parameters, url + parameters, "", contentType);
        }
        /// <summary>
        /// 同步数据以JSon格式上传
        /// </summary>
        /// <param name="ProvinceCode">省份编码</param>
        /// <param name="CommodityJson">上传的JSon字符串</param>
        /// <param name="ServerpartID">服务区ID【上传至基础平台转换成省级服务区ID】</param>
        /// <returns></returns>
        public static string PostCommodityToWebAPIIMP(string ProvinceCode, string CommodityJson, string ServerpartID)
        {
            // The base URL comes from a per-province key, WebAPIUrl_ plus ProvinceCode. The query
            // carries the same three values as the method above, in a different order.
            string url = ConfigurationManager.AppSettings["WebAPIUrl_" + ProvinceCode];
            string parameters = string.Format("/DataTransfer/SynchroCommodity?CommodityJson={0}&ServerpartID={1}&ProvinceCode={2}", WebUtility.UrlEncode(CommodityJson), ServerpartID, ProvinceCode);
            string contentType = "application/json;charset=UTF-8";
            return HttpUrlPost(parameters, url + parameters, "", contentType);
        }

        public static string PostCommandToSocketService(string ServerpartShopCodeS, string TableName, string OperateTime)
        {
            // Sends an empty SocketContent.
            return PostCommandToSocketService(ServerpartShopCodeS, TableName, OperateTime, "");
        }
        /// <summary>
        /// 手动指令 通知socket服务
        /// </summary>
        /// <param name="ServerpartShopCodeS"> 服务区、门店CODE【多个服务区、门店CODE通过逗号分隔，最后一个字符不能是分隔符】</param>
        /// <param name="TableName">所下发指令传输的数据表 ENUM值【指令代码见BaseGdywWeb.PostSocketMsg.cs】</param>
        /// <param name="OperateTime">数据下发的操作时间</param>
        /// <param name="SocketContent">传输内容</param>
        /// <returns></returns>
        public static string PostCommandToSocketService(string ServerpartShopCodeS, string TableName, string OperateTime, string SocketContent)
        {
            // Logs to a daily category, yyyyMMdd plus _Command, both before and after the call.
            LogUtil.WriteLog(null, "开始下发指令：服务区编码集合【" + ServerpartShopCodeS + "】，传输表枚举值【" + TableName + "】，数据下发时间【" + OperateTime + "】，数据传输内容【" + SocketContent + "】", DateTime.Now.ToString("yyyyMMdd") + "_Command");
            string operateContent = "";
            string url = ConfigurationManager.AppSettings["WebAPIUrl_Command"] + "/WebSocket/sendSocketMsg";
            JObject jParam = new JObject();
            jParam["ServerpartShopCodeS"] = ServerpartShopCodeS;
            jParam["TableName"] = TableName;
            jParam["OperateTime"] = OperateTime;
            jParam["SocketContent"] = SocketContent;
            // Unlike the other posts, the body here is the serialized JSON object and the URL has
            // no query string. The content type falls back to application/json.
            string parameters = JsonConvert.SerializeObject(jParam);
            operateContent = HttpUrlPost(parameters, url);
            // The logged result may be exception text, because HttpUrlPost returns it instead of
            // throwing.
            LogUtil.WriteLog(null, "返回结果：" + operateContent, DateTime.Now.ToString("yyyyMMdd") + "_Command");
            return operateContent;
        }

        /// <summary>
        /// 推送门店数量信息
        /// </summary>
        /// <param name="Serverpart_ID"></param>
        /// <param name="Statistics_Date"></param>
        /// <returns></returns>
        public static string RecordShopCount(string Serverpart_ID, string Statistics_Date)
        {
            string url = ConfigurationManager.AppSettings["CommercialApi"];
            // Values are placed into the query string without encoding, and the same text is also
            // sent as a form-urlencoded body.
            string parameters = string.Format("/BaseInfo/RecordShopCount?Serverpart_ID={0}&Statistics_Date={1}", Serverpart_ID, Statistics_Date);
            string contentType = "application/x-www-form-urlencoded";
            return HttpUrlPost(parameters, url + parameters, "", contentType);
        }

        /// <summary>
        /// SHA1加密（FileUtilityManagement单点登陆所需加密方式，需严格保持此方式）
        /// </summary>
        /// <param name="Source_String"></param>
        public static string SHA1_Encrypt(string Source_String)
        {
            // On .NET Framework, Encoding.Default is the system ANSI code page, so non-ASCII input
            // hashes differently from the UTF-8 used by the MD5 helpers. The output is 40
            // upper-case hex digits.
            byte[] StrRes = Encoding.Default.GetBytes(Source_String);
            HashAlgorithm iSHA = new SHA1CryptoServiceProvider();
            StrRes = iSHA.ComputeHash(StrRes);
            StringBuilder EnText = new StringBuilder();
            foreach (byte iByte in StrRes)
            {
                EnText.AppendFormat("{0:x2}", iByte);
            }
            return EnText.ToString().ToUpper();
        }

        /// <summary>
        /// 参数传递【如：URL="http://cache.amap.com/lbs/static/downLoad/AutoNaviCompany.txt"；NVS.Add("abc", "AbCd_")】
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="NVS"></param>
        /// <returns></returns>
        public static string SendPost(string URL, NameValueCollection NVS)
        {
            using (WebClient wc = new WebClient())
            {
                // UploadValues posts the collection as form fields, and the reply is read as
                // UTF-8. Errors are not caught, so a WebException reaches the caller.
                byte[] responseBytes = wc.UploadValues(URL, NVS);
                return Encoding.UTF8.GetString(responseBytes);
            }
        }

        /// <summary>
        /// 转utf-8编码
        /// </summary>
        /// <param name="unicodeString"></param>
        /// <returns></returns>
        public static string get_uft8(string unicodeString)
        {
            UTF8Encoding utf8 = new UTF8Encoding();
            Byte[] encodedBytes = utf8.GetBytes(unicodeString);
            // Decoding the same bytes back gives the input unchanged, except that unpaired
            // surrogates become replacement characters.
            String decodedString = utf8.GetString(encodedBytes);
            return decodedString;
        }

        public static string CreateInvoiceInfo(
            string taxNumber,              //010 检验单位税号，发票开具单位的税号
            string orderCode,             //20160419003 开发票的订单号
            DateTime orderDate,           //20160419125516 开发票的时间，即加油核销的时间
            decimal orderAmount,          //200.00 开发票的金额，加油的金额
            string serverpartCode,        //007 服务区编号
            string goodsName,             //92号汽油 油品名称 
            string invoiceDesc,           //发票抬头，总抬头项
            string desKey
            )
        {
            // Joins most fields with semicolons, but goods name and amount are joined by two
            // commas. The amount has two decimals (200 becomes 200.00) and the date is
            // yyyyMMddHHmmss. In the Base64 ciphertext, /, + and = are replaced by _a, _b and _c
            // so it fits in a URL. An encryption failure yields an empty string.
            return Encrypt3Des(taxNumber + ";" + orderCode
                    + ";" + orderDate.ToString("yyyyMMddHHmmss")
                    + ";" + serverpartCode + ";" + goodsName + ",," + orderAmount.ToString("F2")
                    + ";" + invoiceDesc, desKey).Replace("/", "_a").Replace("+", "_b").Replace("=", "_c");
        }

        /// <summary>
        /// 采用3DES(ECB)加密,密钥为deskey
        /// </summary>
        /// <param name="aStrString">需要加密的字符串</param>
        /// <param name="aStrKey">密钥</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt3Des(string aStrString, string aStrKey, CipherMode mode = CipherMode.ECB, string iv = "12345678")
        {
            try
            {
                TripleDESCryptoServiceProvider DES = new TripleDESCryptoServiceProvider();
                // The key is the UTF-8 bytes of aStrKey, so it must come to 16 or 24 bytes. Any
                // other length, or a weak key, throws, and the method then returns an empty
                // string.
                DES.Key = Encoding.UTF8.GetBytes(aStrKey);
                DES.Mode = mode;
                // The IV is set only for CBC, and then the iv text must encode to 8 UTF-8 bytes.
                // ECB uses no IV.
                if (mode == CipherMode.CBC)
                {
                    DES.IV = System.Text.Encoding.UTF8.GetBytes(iv);
                }
                ICryptoTransform DESEncrypt = DES.CreateEncryptor();
                Byte[] Buffer = Encoding.UTF8.GetBytes(aStrString);
                // TransformFinalBlock applies the provider's default PKCS7 padding before Base64
                // encoding.
                return Convert.ToBase64String(DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// post文件到文件服务器下
        /// </summary>
        /// <param name="fileDir"></param>
        /// <param name="filename"></param>
        /// <param name="fileType"></param>
        /// <param name="data"></param>
        /// <param name="postUrl"></param>
        /// <returns></returns>
        public static string PostFileToServer(string fileDir, string filename, string fileType, byte[] data, string postUrl)
        {
            String resultStr = "";
            var request = (HttpWebRequest)WebRequest.Create(postUrl);
            request.Method = "POST";
            request.ContentType = fileType;
            request.ContentLength = data.Length;
            // The file name and directory travel URL-encoded in custom headers, and the body is
            // the raw bytes. This needs HttpContext.Current.
            request.Headers.Add("FileName", HttpContext.Current.Server.UrlEncode(filename));
            request.Headers.Add("FileDir", HttpContext.Current.Server.UrlEncode(fileDir));
            request.Headers.Add("FileSize", data.Length.ToString());

            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
            }

            // There is no try/catch, so network errors and non-success responses throw to the
            // caller, unlike HttpUrlPost.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                resultStr = streamReader.ReadToEnd();
                streamReader.Close();
                response.Close();
            }
            return resultStr;
        }

        /// <summary>
        /// 从文件服务器删除文件
        /// </summary>
        /// <param name="fileDir"></param>
        /// <param name="filename"></param>
        /// <param name="postUrl"></param>
        /// <returns></returns>
        public static string DelFileFromServer(string fileDir, string filename, string postUrl)
        {

            String resultStr = "";
            var request = (HttpWebRequest)WebRequest.Create(postUrl);
            request.Method = "POST";
            request.Headers.Add("FileName", HttpContext.Current.Server.UrlEncode(filename));
            request.Headers.Add("FileDir", HttpContext.Current.Server.UrlEncode(fileDir));
            // Deletion is signalled by the FileDelete header set to 1. The name and directory are
            // sent the same way as for upload.
            request.Headers.Add("FileDelete", "1");
            // An empty body is written, so the POST carries zero content bytes.
            byte[] data = new byte[0];
            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, 0);
                stream.Close();
            }

            // As with upload, failures throw to the caller, and the result is the server's reply
            // read as UTF-8.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                resultStr = streamReader.ReadToEnd();
                streamReader.Close();
                response.Close();
            }
            return resultStr;
        }

    }
}
