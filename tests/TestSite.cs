using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cactus.Tests
{
    /// <summary>
    /// A site on localhost: each request is recorded and answered by the test's handler.
    /// </summary>
    sealed class TestSite : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Requests = new List<string>();
        public string Address { get; }

        public TestSite(Action<HttpListenerContext> answer)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Address = $"http://localhost:{((IPEndPoint)free.LocalEndpoint).Port}";
            free.Stop();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
                    answer(context);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static void Write(HttpListenerContext context, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static TestSite()
        {
            new Thread(() => { foreach (var work in uiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Mono's WinForms posts every continuation to the thread that first used it, so each
        /// window test runs on this one thread.
        /// </summary>
        public static void OnUiThread(Action test)
        {
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                uiWork.Add(() => { try { test(); } catch (Exception e) { failure = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// Calls a protected handler such as OnClick, as the window system would.
        /// </summary>
        public static void Call(object owner, Type type, string method, object argument)
        {
            type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new[] { argument });
        }

        /// <summary>
        /// Pumps the UI thread's messages until the condition holds or five seconds pass.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (var end = DateTime.Now.AddSeconds(5); !condition() && DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
            Assert.True(condition());
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
