using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace GARNETO.Common.Web.Tests
{
    /// <summary>
    /// One request to a page: builds the HttpContext (set as HttpContext.Current) and keeps what the
    /// response sends. A form, when given, is posted as the request body.
    /// </summary>
    sealed class PageRequest : SimpleWorkerRequest
    {
        /// <summary>
        /// Settings are read before any HttpContext exists: once one does, Mono's System.Web hides the
        /// test settings and cannot map the configuration that WebRequest reads at its first use.
        /// </summary>
        public static readonly string ConnectionString;

        private readonly byte[] _Form;
        private readonly MemoryStream _Body = new MemoryStream();
        public readonly NameValueCollection Headers = new NameValueCollection();
        public readonly HttpContext Context;

        static PageRequest()
        {
            ConnectionString = ConfigurationManager.ConnectionStrings["PLATFORM_FRAMEWORK"].ConnectionString;
            System.Net.WebRequest.Create("http://localhost/");
            System.Net.ServicePointManager.DefaultConnectionLimit.ToString();
        }

        public PageRequest(string query = "", string form = null)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, "page.aspx", query, new StringWriter())
        {
            _Form = form == null ? null : Encoding.UTF8.GetBytes(form);
            Context = new HttpContext(this);
            HttpContext.Current = Context;
        }

        public override string GetHttpVerbName()
        {
            return _Form == null ? "GET" : "POST";
        }

        public override string GetKnownRequestHeader(int index)
        {
            if (_Form != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
            if (_Form != null && index == HeaderContentLength) return _Form.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return _Form;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return _Form != null;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            _Body.Write(data, 0, length);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Headers[name] = value;
        }

        /// <summary>
        /// The bytes the page wrote.
        /// </summary>
        public byte[] Sent()
        {
            Context.Response.Flush();
            return _Body.ToArray();
        }
    }
}
