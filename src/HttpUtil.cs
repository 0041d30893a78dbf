/*
 * Sends HTTP POST and GET requests through HttpWebRequest and returns the response body as a
 * string. HttpUrlPost builds the request, adds optional headers, cookies and a timeout given in
 * seconds, and writes either a JSON object or a URL-encoded form as the body. It then hands the
 * response to GetResponseString, which reads it as UTF-8. HttpUrlGet reads its own response, and
 * when the server answers with an error status it still returns that error body.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARNETO.Common
{
    /// <summary>
    /// Httputil
    /// </summary>
    public class HttpUtil
    {
        /// <summary>
        /// 通过Post访问指定Url指定的网页
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="parameters">Post提交的数据</param>
        /// <param name="userAgent">浏览器类型标志</param>
        /// <param name="cookies">与指定url关联的cookies（可无）</param>
        /// <returns>Http响应正文</returns>
        public static string HttpUrlPost(
            string url,
            IDictionary<string, string> parameters,
            string userAgent = null,
            System.Net.CookieCollection cookies = null,
            int timeout = 200,
            IDictionary<string, string> headParam = null,
            string contentType = "application/x-www-form-urlencoded")
        {
            var httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
            if (headParam != null && headParam.Count > 0)
            {
                foreach (var item in headParam.Keys)
                {
                    httpWebRequest.Headers.Add(item, headParam[item]);
                }
            }
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = contentType;// "application/x-www-form-urlencoded"; "application/json"
            httpWebRequest.UserAgent = userAgent;
            if (timeout > 0)
            {
                // timeout is in seconds, so the default 200 becomes 200000 milliseconds; zero or a
                // negative value leaves the request's own default timeout in place.
                httpWebRequest.Timeout = timeout * 1000;
            }
            if (cookies != null)
            {
                // A fresh container is built on each call, so cookies set by this response are not
                // carried into later calls.
                httpWebRequest.CookieContainer = new CookieContainer();
                httpWebRequest.CookieContainer.Add(cookies);
            }
            //如果需要POST数据  

            if (parameters != null && parameters.Count > 0)
            {
                // The body format follows contentType exactly; any value other than
                // "application/json" gets the form encoding below.
                if (contentType == "application/json")
                {
                    httpWebRequest.KeepAlive = false;
                    // Every value is stored as a JSON string, so a numeric-looking value is still
                    // sent quoted. ContentLength is set from the UTF-8 byte count before the
                    // stream is opened.
                    var jo = new JObject();
                    foreach (var item in parameters.Keys)
                    {
                        jo[item] = parameters[item];
                    }
                    var data = jo.ToString();
                    var bytes = Encoding.UTF8.GetBytes(data);

                    httpWebRequest.ContentLength = bytes.Length;
                    using (var st = httpWebRequest.GetRequestStream())
                    {
                        st.Write(bytes, 0, bytes.Length);
                    }

                }
                else
                {
                    var builder = new StringBuilder();
                    var num = 0;
                    foreach (var key in parameters.Keys)
                    {
                        // num only moves from 0 to 1, so the first pair is written bare and each
                        // later pair gets a leading &. For example, a=1 and b="x y" become
                        // a=1&b=x+y. Only the values are URL-encoded; keys are written as given.
                        if (num > 0)
                        {
                            builder.AppendFormat("&{0}={1}", key, WebUtility.UrlEncode(parameters[key]));
                        }
                        else
                        {
                            builder.AppendFormat("{0}={1}", key, WebUtility.UrlEncode(parameters[key]));
                            num++;
                        }
                    }
                    byte[] data = Encoding.ASCII.GetBytes(builder.ToString());
                    using (var stream = httpWebRequest.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            else
            {
                // With no parameters, the POST is sent with an explicit empty body.
                httpWebRequest.ContentLength = 0;
            }

            // GetResponse throws WebException for error status codes, so unlike HttpUrlGet this
            // method lets those errors propagate. "error" comes back only when the response is not
            // an HttpWebResponse.
            var response = httpWebRequest.GetResponse() as HttpWebResponse;
            if (response == null)
            {
                return "error";
            }

            return GetResponseString(response);
        }
        /// <summary>
        /// Reads the whole body as UTF-8 whatever charset the server declares, and disposes the
        /// response stream when done.
        /// </summary>
        public static string GetResponseString(HttpWebResponse webresponse)
        {
            using (var s = webresponse.GetResponseStream())
            {
                var sr = new StreamReader(s, Encoding.UTF8);
                return sr.ReadToEnd();
            }

        }
        //get方式访问url
        //Httpweb-Get
        public static string HttpUrlGet(string url, int timeout = 200)
        {
            System.Net.HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";
            request.UserAgent = null;
            request.Timeout = timeout * 1000;//连接时间为200秒

            System.Net.HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException wex)
            {
                // An error status still carries a response, so its body is read and returned like
                // a success. Only failures with no response at all, such as a failed connection,
                // are rethrown.
                response = (HttpWebResponse)wex.Response;
                if (response == null)
                {
                    throw;
                }

            }
            System.IO.Stream s = response.GetResponseStream();
            System.IO.StreamReader sr = new System.IO.StreamReader(s, Encoding.GetEncoding("utf-8"));
            string all = sr.ReadToEnd(); //读取网站的数据 
            sr.Close();
            s.Close();
            return all;
        }

    }
}
