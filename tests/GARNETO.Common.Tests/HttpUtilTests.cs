/*
 * Drives the HTTP helper against the local Listener to check what arrives on the wire and what
 * comes back: form posts with URL encoding and a user agent, an empty post, JSON bodies with extra
 * headers and cookies, and GET calls that return the body on success, on an error status and on a
 * slow reply. The Listener collection stops these tests from running alongside others that bind
 * the same port.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARNETO.Common.Tests
{
    [Collection("Listener")]
    public class HttpUtilTests
    {
        [Fact]
        public void FormPostArrivesAndTheAnswerIsReturned()
        {
            using (var listener = new Listener(request => "form ok"))
            {
                // The second value holds a space, &, = and a non-ASCII character: the space
                // becomes +, the others are percent-encoded, and the Chinese character as its
                // UTF-8 bytes.
                var form = new Dictionary<string, string> { { "a", "1" }, { "b", "x y&c=中" } };
                Assert.Equal("form ok", HttpUtil.HttpUrlPost(Listener.Url + "form", form, "GarnetoAgent"));

                Assert.Equal("POST /form application/x-www-form-urlencoded a=1&b=x+y%26c%3D%E4%B8%AD", string.Join(" ", listener.Last.Method, listener.Last.RawUrl, listener.Last.ContentType, listener.Last.Body));
                Assert.Equal("GarnetoAgent", listener.Last.Headers["User-Agent"]);

                // A null form still sends a POST, with Content-Length 0.
                Assert.Equal("form ok", HttpUtil.HttpUrlPost(Listener.Url + "empty", null));
                Assert.Equal("POST /empty 0", string.Join(" ", listener.Last.Method, listener.Last.RawUrl, listener.Last.Headers["Content-Length"]));
            }
        }

        [Fact]
        public void JsonBodyHeadersAndCookiesArrive()
        {
            using (var listener = new Listener(request => "json ok"))
            {
                var cookies = new CookieCollection { new Cookie("session", "s1", "/", "127.0.0.1") };
                var headers = new Dictionary<string, string> { { "X-Token", "t1" } };
                // With the JSON content type the dictionary is sent as a JSON object, and the
                // extra header and the cookie reach the server.
                Assert.Equal("json ok", HttpUtil.HttpUrlPost(Listener.Url + "json", new Dictionary<string, string> { { "name", "张三" } }, null, cookies, 10, headers, "application/json"));

                Assert.Equal("张三", (string)JObject.Parse(listener.Last.Body)["name"]);
                Assert.Equal("application/json", listener.Last.ContentType);
                Assert.Equal("t1", listener.Last.Headers["X-Token"]);
                // Only name=value goes in the Cookie header; path and domain stay with the client.
                Assert.Equal("session=s1", listener.Last.Headers["Cookie"]);
            }
        }

        [Fact]
        public void GetReturnsTheBodyForSuccessAndForAnErrorStatus()
        {
            using (var listener = new Listener(request => "page " + request.RawUrl))
            {
                // Path and query reach the server intact, and the answer echoes them back.
                Assert.Equal("page /a?x=1", HttpUtil.HttpUrlGet(Listener.Url + "a?x=1", 5));
                Assert.Equal("GET", listener.Last.Method);
            }
            // The listener answers 404, yet the helper returns the body rather than throwing.
            using (new Listener(request => "missing", 404))
            {
                Assert.Equal("missing", HttpUtil.HttpUrlGet(Listener.Url + "b", 5));
            }
            // The default timeout is 200 seconds, and a failure with no answer throws the WebException.
            using (new Listener(request => { Thread.Sleep(500); return "slow"; }))
            {
                Assert.Equal("slow", HttpUtil.HttpUrlGet(Listener.Url + "c"));
            }
            // No listener is open any more, so the connection gets no answer at all.
            Assert.Throws<WebException>(() => HttpUtil.HttpUrlGet(Listener.Url + "d", 5));
        }
    }
}
