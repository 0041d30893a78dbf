/*
 * Serves HTTP requests on a background thread until disposed: each request is captured into a
 * Received record, stored in a lock-guarded list and answered with the caller's text and a fixed
 * status. Tests read the latest capture through Last once the client call has returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GARNETO.Common.Tests
{
    /// <summary>
    /// A remote service stood in for by an HTTP listener on 127.0.0.1 (by default the port of the test settings),
    /// keeping each request and answering with the test's own text.
    /// </summary>
    sealed class Listener : IDisposable
    {
        /// <summary>
        /// HttpListener prefixes must end in a slash; callers append relative paths to this one.
        /// </summary>
        public const string Url = "http://127.0.0.1:18931/";

        public sealed class Received
        {
            public string Method, RawUrl, ContentType, Body;
            public NameValueCollection Headers;
        }

        private readonly HttpListener _Listener = new HttpListener();
        private readonly Thread _Thread;
        /// <summary>
        /// Written by the server thread and read by the tests, so every access locks the list
        /// itself.
        /// </summary>
        public readonly List<Received> Requests = new List<Received>();

        public Listener(Func<Received, string> answer, int status = 200, string url = Url)
        {
            _Listener.Prefixes.Add(url);
            // Start binds the prefix, so a second Listener on the same address can't start while
            // one is open.
            _Listener.Start();
            _Thread = new Thread(() =>
            {
                while (_Listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, which ends the loop and the
                    // thread.
                    try { context = _Listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    // The body is read as UTF-8 whatever charset the request declares.
                    var received = new Received
                    {
                        Method = context.Request.HttpMethod, RawUrl = context.Request.RawUrl, ContentType = context.Request.ContentType,
                        Headers = context.Request.Headers, Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()
                    };
                    // The request is recorded before the answer is sent, so by the time the client
                    // has its response, Last already holds it.
                    lock (Requests) Requests.Add(received);
                    byte[] data = Encoding.UTF8.GetBytes(answer(received));
                    // The status has to be set before any body bytes are written; closing the
                    // response sends it.
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            _Thread.Start();
        }

        public Received Last
        {
            // Throws if no request has arrived yet, since the index would be -1.
            get { lock (Requests) return Requests[Requests.Count - 1]; }
        }

        public void Dispose()
        {
            // Closing stops listening and frees the port for the next test's Listener.
            _Listener.Close();
        }
    }
}
