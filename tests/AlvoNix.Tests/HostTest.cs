using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AlvoNix.Host;
using AlvoNix.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlvoNix.Tests
{
    /// <summary>
    /// Runs App in the phone stand-in against the back-end stand-in, started once in-process on a
    /// free 127.0.0.1 port. Each test gets a new phone data folder, a fresh install.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected static readonly string ServerUrl;
        protected static readonly BackEnd BackEnd;
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "alvonix-test-" + Guid.NewGuid().ToString("N"));
        Phone phone;

        static HostTest()
        {
            var app = BackEnd.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            ServerUrl = app.Urls.First() + "/";
            BackEnd = app.Services.GetRequiredService<BackEnd>();
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", ServerUrl);
        }

        /// <summary>
        /// Starts the app; a second call restarts it on the same phone.
        /// </summary>
        protected Phone Start(string platform = "Android")
        {
            phone?.Dispose();
            phone = new Phone(DataFolder, platform);
            return phone;
        }

        /// <summary>
        /// A first run through language selection (English) and the terms to the main page.
        /// </summary>
        protected Phone Ready(string platform = "Android")
        {
            var started = Start(platform);
            started.Run("tap English");
            started.Run("tap save.png");
            started.Run("tap save.png");
            return started;
        }

        /// <summary>
        /// A 127.0.0.1 address where nothing listens: the back end is down.
        /// </summary>
        protected static string NothingListening()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            phone?.Dispose();
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", ServerUrl);
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }
    }
}
