/*
 * Runs CommonHelper's data version calls against a local listener that answers like an ASMX
 * service. It checks the WSDL fetch, the SOAPAction, the content type, the body elements and the
 * default and explicit URLs. It also checks that an error value of "1" gives true and any other
 * value gives false and a log line.
 */
using System;
using GARNETO.Common.Common;
using Xunit;

namespace GARNETO.Common.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection don't run in parallel, so these tests never share the
    /// listener at the same time.
    /// </summary>
    [Collection("Listener")]
    public class DataVersionSyncTests
    {
        /// <summary>
        /// Answers like an ASMX service: the WSDL for GET ?WSDL, else the method's result element.
        /// </summary>
        private static Listener Service(string json)
        {
            return new Listener(request =>
            {
                if (request.Method == "GET")
                {
                    return "<definitions xmlns=\"http://schemas.xmlsoap.org/wsdl/\" targetNamespace=\"http://tempuri.org/\" />";
                }
                string method = request.Headers["SOAPAction"].Trim('"').Substring("http://tempuri.org/".Length);
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<" + method + "Response xmlns=\"http://tempuri.org/\"><" + method + "Result>" + json + "</" + method + "Result></" + method + "Response></soap:Body></soap:Envelope>";
            });
        }

        [Fact]
        public void DataVersionIsSentAsSoapCallAndErrorOneIsSuccess()
        {
            using (Listener service = Service("{\"error\":\"1\",\"msg\":\"ok\"}"))
            {
                Assert.True(CommonHelper.SynchroDataVersion("T_COMMODITY", "20240315", "SP01", "SH02", "M03", "1"));
                // The first request is the WSDL fetch, so with no URL given the default path is
                // /sync.asmx.
                Assert.Equal("GET /sync.asmx?WSDL", service.Requests[0].Method + " " + service.Requests[0].RawUrl);
                Assert.Equal("\"http://tempuri.org/SetNewDataVersion\"", service.Last.Headers["SOAPAction"]);
                Assert.StartsWith("text/xml", service.Last.ContentType);
                foreach (string element in new[] { "<TableName>T_COMMODITY</TableName>", "<DataVersion>20240315</DataVersion>", "<ServerpartCode>SP01</ServerpartCode>",
                    "<ShopCode>SH02</ShopCode>", "<MachineCode>M03</MachineCode>", "<BusinessType>1</BusinessType>" })
                {
                    Assert.Contains(element, service.Last.Body);
                }

                // This form sends ProvinceCode empty, and both empty-element spellings are
                // accepted.
                Assert.Matches("<ProvinceCode( />|></ProvinceCode>)", service.Last.Body);

                Assert.True(CommonHelper.SynchroUniformDataVersion("T_PRICE", "2", "33", "4"));
                Assert.Contains("<ProvinceCode>33</ProvinceCode>", service.Last.Body);
                // A URL passed as the first argument replaces the default.
                Assert.True(CommonHelper.SynchroDataVersion(Listener.Url + "other.asmx", "T_SHOP", "3", "", "", "", "", ""));
                Assert.Equal("/other.asmx", service.Last.RawUrl);

                // The upload form uses /upload.asmx and the PostNewDataVersion method.
                Assert.True(CommonHelper.SynchroUploadDataVersion("{\"a\":1}", "SELLDATA"));
                Assert.Equal("/upload.asmx", service.Last.RawUrl);
                Assert.Equal("\"http://tempuri.org/PostNewDataVersion\"", service.Last.Headers["SOAPAction"]);
                Assert.Contains("<JsonString>{\"a\":1}</JsonString>", service.Last.Body);
                Assert.Contains("<PostDataType>SELLDATA</PostDataType>", service.Last.Body);
            }
        }

        [Fact]
        public void OtherErrorValuesGiveFalseAndALogLine()
        {
            string stamp = Guid.NewGuid().ToString("N");
            using (Service("{\"error\":\"0\",\"msg\":\"" + stamp + "\"}"))
            {
                Assert.False(CommonHelper.SynchroDataVersion("T_FAIL", "1", "SP01"));
                Assert.False(CommonHelper.SynchroUploadDataVersion("{}", "UPLOAD_FAIL", Listener.Url + "upload.asmx"));
            }
            // Each failure is logged as "[name]数据版本同步异常：msg". For the upload the bracketed name is
            // the PostDataType.
            string log = LogUtilTests.ReadDefaultLog();
            Assert.Contains("[T_FAIL]数据版本同步异常：" + stamp, log);
            Assert.Contains("[UPLOAD_FAIL]数据版本同步异常：" + stamp, log);
        }
    }
}
