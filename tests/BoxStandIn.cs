/*
 * Runs Mi3Box.exe from the test output directory as a child process for one test. It listens
 * either on a free loopback TCP port or on one end of a socat pseudo-terminal pair, using a
 * per-test copy of mi3box.state edited by the given lines. Thermometer builds an Mi3Thermometer
 * pointed at whichever link was started. PumpUntil runs the UI message loop while a test waits for
 * a condition. Dispose kills both processes and deletes the per-test temporary directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Raylib.Tests
{
    /// <summary>
    /// Starts the MI3 box stand-in of stubs/ for one test, over TCP on 127.0.0.1 or over a serial
    /// link of two pseudo-terminals joined by socat, from its state file changed by the given lines.
    /// </summary>
    sealed class BoxStandIn : IDisposable
    {
        /// <summary>
        /// A fresh GUID-named directory per instance keeps the state files, pty links and logs of
        /// different tests apart.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "raylib_box_" + Guid.NewGuid().ToString("N"));
        public string Port;
        public string PortName;
        private Process box;
        private Process socat;

        private BoxStandIn()
        {
            Directory.CreateDirectory(Dir);
        }

        public static BoxStandIn Tcp(params string[] state)
        {
            BoxStandIn s = new BoxStandIn();
            s.Port = FreePort().ToString();
            s.Start("--tcp " + s.Port, state);
            return s;
        }

        public static BoxStandIn Serial(params string[] state)
        {
            BoxStandIn s = new BoxStandIn();
            s.PortName = Path.Combine(s.Dir, "A");
            string peer = Path.Combine(s.Dir, "B");
            s.socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + s.PortName + " pty,raw,echo=0,link=" + peer) { UseShellExecute = false });
            // Polls up to 100 times at 50 ms, about 5 s in all, for socat to create both link
            // files. The box is started after that even if the files have not appeared.
            for (int i = 0; i < 100 && !(File.Exists(s.PortName) && File.Exists(peer)); i++)
                Thread.Sleep(50);
            // The box opens end B and checks the line speed of end A, the end the thermometer
            // uses. It therefore answers only while A runs at the baud rate in its BR setting.
            s.Start("--serial " + peer + " --peer " + s.PortName, state);
            return s;
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Start(string args, string[] extra)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string state = Path.Combine(Dir, "box.state");
            // A line KEY=VALUE adds or overrides a key, a bare KEY removes it.
            List<string> lines = new List<string>(File.ReadAllLines(Path.Combine(bin, "mi3box.state")));
            // An extra such as "BR=19200" is appended after the copied lines. Mi3Box lets later
            // lines overwrite earlier ones, so it overrides the copied value. A bare "BS" removes
            // every line that starts with "BS=".
            foreach (string line in extra)
                if (line.Contains("="))
                    lines.Add(line);
                else
                    lines.RemoveAll(l => l.StartsWith(line + "="));
            File.WriteAllLines(state, lines);
            box = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Mi3Box.exe") + "\" " + args + " --state \"" + state + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Mi3Box prints its first line only after binding its TCP port or opening its device,
            // so waiting for that line keeps the thermometer from connecting too early.
            box.StandardOutput.ReadLine();
        }

        public Mi3Thermometer Thermometer()
        {
            // The TCP port is set only by Tcp, so a non-null Port is what marks an Ethernet
            // instance.
            Mi3Thermometer mi = new Mi3Thermometer(Path.Combine(Dir, "mi.log"), Port != null ? Mi3Thermometer.MI3InterfaceKind.Ethernet : Mi3Thermometer.MI3InterfaceKind.SerialPort);
            mi.ShowMsgBoxExceptions = false;
            mi.TCPTimeoutTime = 5000;
            if (Port != null)
            {
                mi.IPAddress = "127.0.0.1";
                mi.Port = Port;
            }
            else
                mi.PortName = PortName;
            return mi;
        }

        /// <summary>
        /// Pumps the UI thread until the condition holds, for answers and bursts that come through
        /// owner.Invoke.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // The loop gives up after about 5 s. Returning the condition's final value means false
            // tells the caller the condition never held.
            while (!condition() && sw.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        public void Dispose()
        {
            // Either process may be null (socat in a TCP run) or may already have exited, and both
            // cases are skipped.
            foreach (Process p in new[] { box, socat })
                if (p != null && !p.HasExited)
                    p.Kill();
            Directory.Delete(Dir, true);
        }
    }
}
