using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// The program's web services address (ServicesBaseUrl, which the tests' App.config points at
    /// this machine) served in the test process by the stand-ins of stubs/services that a test
    /// names, for as long as it keeps what Serve gives; at other times every request gets a 404,
    /// as from a server that is down.
    /// </summary>
    static class ServicesHost
    {
        static readonly object Lock = new object();
        static HttpListener listener;
        static object[] standIns = new object[0];

        public static IDisposable Serve(params object[] served)
        {
            lock (Lock)
            {
                if (listener == null)
                {
                    listener = new HttpListener();
                    listener.Prefixes.Add(new Uri(Dranefen.Global.MainApplication.ServicesBaseUrl).GetLeftPart(UriPartial.Authority) + "/");
                    listener.Start();
                    new Thread(Answer) { IsBackground = true }.Start();
                }
                standIns = served;
            }
            return new Served();
        }

        static void Answer()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                object[] current = standIns;
                // Each answer closes its connection, so that no client reuses one the listener has dropped.
                context.Response.KeepAlive = false;
                try
                {
                    if (!current.Any(s => (bool)s.GetType().GetMethod("Handle").Invoke(s, new object[] { context })))
                        context.Response.StatusCode = 404;
                }
                catch (TargetInvocationException)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        sealed class Served : IDisposable
        {
            public void Dispose()
            {
                standIns = new object[0];
            }
        }
    }
}
