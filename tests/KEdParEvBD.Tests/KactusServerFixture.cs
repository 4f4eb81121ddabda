/*
 * Runs the KactusServer executable under mono on a free loopback port and keeps every line it
 * prints, so that tests can check its output and restart it on the same address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KEdParEvBD.Tests
{
    // Runs the stand-in Kactus server under mono on a loopback port and keeps what it prints.
    public class KactusServerFixture : IDisposable
    {
        private readonly StringBuilder output = new StringBuilder();
        private readonly int port;
        private Process process;

        public KactusServerFixture()
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the server to use.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
        }

        public string Server
        {
            get { return "127.0.0.1:" + port; }
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public void Start()
        {
            string root = AppContext.BaseDirectory;
            // Walks up from the test output folder until it reaches the folder that holds stubs.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            string exe = Path.Combine(root, "stubs", "KactusServer", "bin", "Debug", "net48", "KactusServer.exe");
            // Output accumulates across restarts, so start-up shows as one more "escuchando" line
            // than were counted before this start.
            int listening = Count("escuchando");
            process = new Process { StartInfo = new ProcessStartInfo("mono", exe + " " + port) { RedirectStandardOutput = true } };
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            // Polls at most 300 times at 100 ms, about 30 seconds.
            for (int i = 0; i < 300 && Count("escuchando") == listening; i++)
                Thread.Sleep(100);
            if (Count("escuchando") == listening)
                throw new InvalidOperationException("KactusServer no inicio: " + Output);
        }

        public int Count(string line)
        {
            // Splitting on the text gives one more piece than there are matches; two matches give
            // three pieces.
            return Output.Split(line).Length - 1;
        }

        public void Stop()
        {
            process.Kill();
            // Waits until the process has exited, so that a following Start can bind the same
            // port.
            process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
