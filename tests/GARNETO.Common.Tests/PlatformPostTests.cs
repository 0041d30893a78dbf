/*
 * Checks the platform posting helpers against the local Listener: a service post that adds a
 * tenant header for one province code, an error text plus a log line for an unreachable address,
 * and the commodity, command and shop-count posts whose base addresses resolve to the listener.
 * Each post's path, content type and body are read back from the captured request.
 */
using System;
using System.Collections.Specialized;
using GARNETO.Common.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARNETO.Common.Tests
{
    [Collection("Listener")]
    public class PlatformPostTests
    {
        private static string Describe(Listener.Received request)
        {
            return string.Join(" ", request.Method, request.RawUrl, request.ContentType, request.Body);
        }

        [Fact]
        public void PostServiceSendsTheTenantHeaderAndBody()
        {
            using (var listener = new Listener(request => "accepted"))
            {
                // The second argument is both appended to the URL and sent as the body; province
                // 33 adds tenantDB TENANT33, and the content type defaults to JSON.
                Assert.Equal("accepted", CommonHelper.PostService(Listener.Url + "gdyw", "?id=5", "33"));
                Assert.Equal("POST /gdyw?id=5 application/json ?id=5", Describe(listener.Last));
                Assert.Equal("TENANT33", listener.Last.Headers["tenantDB"]);

                // Province 99 gets no tenant header, and the explicit content type replaces the
                // default.
                CommonHelper.PostService(Listener.Url + "gdyw", "?id=6", "99", "text/plain", 5);
                Assert.Null(listener.Last.Headers["tenantDB"]);
                Assert.Equal("text/plain", listener.Last.ContentType);
            }
        }

        [Fact]
        public void UnreachableUrlGivesTheErrorTextAndALogLine()
        {
            string stamp = Guid.NewGuid().ToString("N");
            // Port 1 on loopback refuses the connection; the helper returns the exception text
            // instead of throwing and logs the body and URL in the daily log.
            string result = CommonHelper.HttpUrlPost("body-" + stamp, "http://127.0.0.1:1/closed");

            Assert.Contains("WebException", result);
            string log = LogUtilTests.ReadDefaultLog();
            Assert.Contains("Post请求：body-" + stamp + "，http://127.0.0.1:1/closed", log);
        }

        [Fact]
        public void CommodityCommandAndShopCountPostsReachTheirSettings()
        {
            using (var listener = new Listener(request => "done " + request.RawUrl))
            {
                // The commodity JSON is URL-encoded, so [1] becomes %5B1%5D.
                const string commodity = "/DataTransfer/SynchroCommodity?CommodityJson=%5B1%5D&ProvinceCode=33&ServerpartID=7";
                Assert.Equal("done /webapi" + commodity, CommonHelper.PostCommodityToWebAPI("[1]", "33", "7"));
                // The path with its query is also the body, and the content type carries a UTF-8
                // charset.
                Assert.Equal("POST /webapi" + commodity + " application/json;charset=UTF-8 " + commodity, Describe(listener.Last));

                // This variant takes the province first, puts ServerpartID before ProvinceCode and
                // posts to a province-specific base address.
                Assert.Equal("done /province33/DataTransfer/SynchroCommodity?CommodityJson=%5B2%5D&ServerpartID=8&ProvinceCode=33", CommonHelper.PostCommodityToWebAPIIMP("33", "[2]", "8"));
                Assert.Equal("/DataTransfer/SynchroCommodity?CommodityJson=%5B2%5D&ServerpartID=8&ProvinceCode=33", listener.Last.Body);

                // The command is sent as a JSON object with the shop codes, table name and time
                // and an empty SocketContent, and the reply is written to the _Command log.
                Assert.Equal("done /command/WebSocket/sendSocketMsg", CommonHelper.PostCommandToSocketService("SP01,SP02", "5", "2024-03-15"));
                JObject command = JObject.Parse(listener.Last.Body);
                Assert.Equal("SP01,SP02|5|2024-03-15|", string.Join("|", command["ServerpartShopCodeS"], command["TableName"], command["OperateTime"], command["SocketContent"]));
                string commandLog = LogUtilTests.ReadDefaultLog("_Command");
                Assert.Contains("返回结果：done /command/WebSocket/sendSocketMsg", commandLog);

                // The shop-count post uses form encoding instead of JSON.
                Assert.Equal("done /commercial/BaseInfo/RecordShopCount?Serverpart_ID=7&Statistics_Date=20240315", CommonHelper.RecordShopCount("7", "20240315"));
                Assert.Equal("application/x-www-form-urlencoded", listener.Last.ContentType);

                // Mixed case and the underscore pass through into the body unchanged.
                Assert.Equal("done /send", CommonHelper.SendPost(Listener.Url + "send", new NameValueCollection { { "abc", "AbCd_" } }));
                Assert.Equal("abc=AbCd_", listener.Last.Body);
            }
        }
    }
}
