/*
 * Tests request helpers that need a live HttpContext. It covers reading a value from the form, the
 * query or a default, filling the session from a user row in the database, and posting and
 * deleting files on a file server. Each test builds a PageRequest first so HttpContext.Current is
 * set. The session test attaches in-process session state and works inside a Transaction. The file
 * test runs a local listener that echoes the request body.
 */
using System;
using System.Web;
using System.Web.SessionState;
using GARNETO.Common.Common;
using SuperMap.RealEstate.FrameWork.Business;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Web.Tests
{
    public class RequestTests
    {
        [Fact]
        public void RequestValueComesFromFormThenQueryThenDefault()
        {
            // k comes in both form and query and the form value wins; q exists only in the query.
            new PageRequest("k=query&q=2", "k=form");
            Assert.Equal("form", Pub.Request("k"));
            Assert.Equal("2", Pub.Request("q"));
            Assert.Equal("d", Pub.Request("none", "d"));
            // A missing key with no default gives an empty string.
            Assert.Equal("", Pub.Request("none"));
        }

        [Fact]
        public void PassportSessionIsFilledFromTheUserRow()
        {
            HttpContext context = new PageRequest().Context;
            // Session state is attached by hand because PageRequest creates none, giving the
            // helper a session to write to.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            using (var transaction = new Transaction(PageRequest.ConnectionString))
            {
                // Deletes, then inserts, user 1601, so the row's values are known whatever ran
                // before.
                new User(transaction).ExecuteNonQuery(@"DELETE FROM T_USER WHERE USER_ID = 1601;
                    INSERT INTO T_USER (USER_ID, USER_PASSPORT, USER_NAME, USER_CITYAUTHORITY, USER_ENABLEDCITYAUTHORITY, USER_ENABLEDLICENSE, USER_LICENSE, USER_MOBILEPHONE, USER_PROVINCE, PROVINCE_UNIT)
                    VALUES (1601, 'zhang', '张三', '3301', 0, 1, 'L1', '13800000000', '33', '浙江公司')");

                // A blank id, a non-numeric id and an id with no row all leave the session empty.
                foreach (string userId in new[] { " ", "16x", "1699" })
                {
                    BusinessHelper.GetPassportInfoSession(transaction, context, userId);
                    Assert.Empty(context.Session);
                }

                // The padded id still finds user 1601, so the id is trimmed before the lookup.
                BusinessHelper.GetPassportInfoSession(transaction, context, " 1601 ");
            }
            // Each value comes from the row, except User_Authenticated, which is True; the enabled
            // flags keep their stored 0 and 1.
            Assert.Equal("zhang|1601|张三|True|0|3301|1|L1|13800000000|33|浙江公司", string.Join("|", context.Session["Passport_UserName"], context.Session["User_ID"],
                context.Session["User_Name"], context.Session["User_Authenticated"], context.Session["User_EnabledCityAuthority"], context.Session["User_CityAuthority"], context.Session["User_EnabledLicense"],
                context.Session["User_License"], context.Session["User_UserMobilephone"], context.Session["User_ProvinceCode"], context.Session["User_ProvinceUnit"]));
            // Passport_Guid holds a string that parses as a GUID; no column of the row supplies
            // it.
            Assert.True(Guid.TryParse((string)context.Session["Passport_Guid"], out _));
        }

        [Fact]
        public void FilesArePostedAndDeletedWithUrlEncodedHeaders()
        {
            const string url = "http://127.0.0.1:18932/";
            // The listener answers each request with "saved " plus its body and keeps the last
            // request it received.
            using (var listener = new global::GARNETO.Common.Tests.Listener(request => "saved " + request.Body, 200, url))
            {
                new PageRequest();
                // The four bytes are posted as the body and echoed back in the reply.
                Assert.Equal("saved data", CommonHelper.PostFileToServer("图片/2024", "a b.png", "image/png", new byte[] { 100, 97, 116, 97 }, url + "upload"));
                var received = listener.Last;
                Assert.Equal("POST /upload image/png", received.Method + " " + received.RawUrl + " " + received.ContentType);
                // File name and directory travel URL-encoded in custom headers, and FileSize is
                // the byte count, 4.
                Assert.Equal(HttpUtility.UrlEncode("a b.png") + "|" + HttpUtility.UrlEncode("图片/2024") + "|4", received.Headers["FileName"] + "|" + received.Headers["FileDir"] + "|" + received.Headers["FileSize"]);

                // The delete sends no body, so the echo is just "saved "; FileDelete is 1 and
                // FileSize is empty.
                Assert.Equal("saved ", CommonHelper.DelFileFromServer("图片", "a.png", url + "delete"));
                Assert.Equal("a.png|1|", listener.Last.Headers["FileName"] + "|" + listener.Last.Headers["FileDelete"] + "|" + listener.Last.Headers["FileSize"]);
            }
        }
    }
}
