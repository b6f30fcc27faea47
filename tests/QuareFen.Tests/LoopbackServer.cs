using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace QuareFen.Tests
{
    /// <summary>
    /// An HttpListener on a free port of 127.0.0.1, standing in for a remote host: the handler
    /// answers each request, which is then closed.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LoopbackServer(Func<HttpListenerContext, Task> handle)
        {
            // Port 0 lets the operating system pick an unused port; the TcpListener is stopped at
            // once so the HttpListener can bind that port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            listener.Prefixes.Add(Host + "/");
            listener.Start();
            // The serving loop is deliberately not awaited; it runs until the listener is closed.
            _ = ServeAsync(handle);
        }

        public int Port { get; }

        public string Host => $"http://127.0.0.1:{Port}";

        public void Dispose()
        {
            listener.Close();
        }

        private async Task ServeAsync(Func<HttpListenerContext, Task> handle)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // After Dispose closes the listener, GetContextAsync throws, and returning
                    // here ends the loop.
                    return;
                }

                await handle(context);
                // Closing the response completes it, so the client sees the end of the body.
                context.Response.Close();
            }
        }
    }
}
