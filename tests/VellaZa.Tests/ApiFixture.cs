using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace VellaZa.Tests
{
    /// <summary>Runs the built web API stand-in (stubs/PosApi) on a free loopback port and points CommonFunction.BASE_URL at it until disposed.</summary>
    public sealed class ApiFixture : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Captured by the field initializer, which runs before the constructor body changes
        /// BASE_URL, so Dispose can put back the value that was there before.
        /// </summary>
        private readonly string oldBaseUrl = CommonFunction.BASE_URL;
        public readonly string BaseUrl;

        public ApiFixture()
        {
            // First throws if the test assembly carries no "PosApiDll" metadata entry; the
            // relative value is made absolute against the current directory.
            string dll = Path.GetFullPath(typeof(ApiFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "PosApiDll").Value);
            // Binding port 0 lets the OS choose a free port, and stopping the listener at once
            // frees it for the child process to bind.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/WindowPOSApi/";
            // DOTNET_HOST_PATH is used when set, otherwise "dotnet" from the PATH. The DLL path is
            // quoted so spaces survive, and the working directory is the DLL's folder.
            process = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" --urls http://127.0.0.1:" + port)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Path.GetDirectoryName(dll)
            });
            // Redirected output must be drained; without these asynchronous readers a full pipe
            // could block the child.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Polls every 200 ms. The exception filter swallows failures only while i < 150 and
            // the child still runs, so at about 30 s, or once the process exits, the WebException
            // escapes and the constructor fails instead of hanging.
            for (int i = 0; ; i++)
            {
                try
                {
                    new WebClient().DownloadString(BaseUrl + "GetAppversion");
                    break;
                }
                catch (WebException) when (i < 150 && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
            // Set only after a successful GetAppversion call, so no test reaches a server that is
            // not yet listening.
            CommonFunction.BASE_URL = BaseUrl;
        }

        public void Dispose()
        {
            CommonFunction.BASE_URL = oldBaseUrl;
            // Kill throws InvalidOperationException when the process has already exited; that case
            // is ignored.
            try
            {
                process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
