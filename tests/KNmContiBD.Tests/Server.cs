/*
 * Port is chosen once in the constructor and kept across restarts, while each Start launches a
 * fresh process on that port with the providers Clientes and Pedidos and blocks until it is
 * listening. Output lines arrive on another thread into a concurrent queue, which AssertPrinted
 * polls and Restart empties.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KNmContiBD.Tests
{
    // Runs the stand-in server from stubs/ with mono on a free port of localhost and keeps what it prints.
    public sealed class Server : IDisposable
    {
        public readonly int Port;
        readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        Process process;

        public Server()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server process can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
        }

        void Start()
        {
            // For a base directory such as bin/Debug/<framework>/ the parent's name is the
            // configuration, Debug, and the relative path climbs five levels to the repository
            // root.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/KNmContiWCFServer/bin", configuration, "net48/KNmContiWCFServer.exe");
            ManualResetEventSlim listening = new ManualResetEventSlim();
            process = new Process { StartInfo = new ProcessStartInfo("mono", new[] { exe, Port.ToString(), "Clientes", "Pedidos" }) { RedirectStandardOutput = true } };
            process.OutputDataReceived += (sender, e) =>
            {
                // Null Data marks the end of the output stream.
                if (e.Data == null) return;
                lines.Enqueue(e.Data);
                // Main prints "listening" only after host.Open, so the endpoint accepts
                // connections once this is set.
                if (e.Data == "listening") listening.Set();
            };
            process.Start();
            process.BeginOutputReadLine();
            // Fails the test if the server has not announced itself within 30 seconds.
            Assert.True(listening.Wait(30000), "the stand-in server did not start");
        }

        // A new server on the same port: the sessions of the old one are lost.
        public void Restart()
        {
            Dispose();
            lines.Clear();
            Start();
        }

        public void AssertPrinted(string line)
        {
            // Output is read asynchronously, so the line is polled for up to 5 seconds, and a
            // failure lists everything printed so far.
            Assert.True(SpinWait.SpinUntil(() => lines.Contains(line), 5000), "not printed: " + line + "\n" + string.Join("\n", lines));
        }

        public void Dispose()
        {
            process.Kill();
            // Waiting for exit makes sure the old process has ended before Restart launches
            // another on the same port.
            process.WaitForExit();
        }
    }
}
