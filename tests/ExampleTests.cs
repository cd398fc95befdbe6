/*
 * Runs the built Example.exe under mono as a child process against a BoxStandIn, reached over TCP
 * or over a serial port. It then checks the exit code, the printed report, the ini file written
 * into the box's folder and the command log. A second test sends an error answer and expects exit
 * code 1 with exactly one line on standard error.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Raylib.Tests
{
    public class ExampleTests
    {
        private static int RunExample(string dir, string args, out string output, out string error)
        {
            // The executable path is quoted so a base directory containing spaces stays one
            // argument. The working directory is the box's folder, which is where the test later
            // looks for mi3box.ini.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe") + "\" " + args)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
            using (Process p = Process.Start(psi))
            {
                // Both streams are read to the end before WaitForExit, so the exit code is taken
                // only after the process has finished writing.
                output = p.StandardOutput.ReadToEnd();
                error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void ExampleReadsTheBoxOverTcpAndSerial()
        {
            foreach (Func<BoxStandIn> start in new Func<BoxStandIn>[] { () => BoxStandIn.Tcp(), () => BoxStandIn.Serial() })
                using (BoxStandIn box = start())
                {
                    string log = Path.Combine(box.Dir, "example.log");
                    // Port is non-null only for the TCP variant. The serial variant passes the
                    // port name and 19200 baud instead.
                    string args = box.Port != null ? "--tcp 127.0.0.1 " + box.Port : "--serial " + box.PortName + " 19200";
                    string output, error;
                    Assert.Equal(0, RunExample(box.Dir, args + " --log " + log, out output, out error));
                    Assert.Contains("Unit identifier: MI3", output);
                    Assert.Contains("Heads:           1 2", output);
                    Assert.Contains("Head 2: min 600.5 max 600.5 avg 600.50 std dev 0.000", output);
                    Assert.Contains("Emissivity2=0.97", File.ReadAllLines(Path.Combine(box.Dir, "mi3box.ini")));
                    Assert.Contains("Tx: ?XU", File.ReadAllText(log));
                }
        }

        [Fact]
        public void ExampleEndsWithOneLineOnAnErrorAnswer()
        {
            using (BoxStandIn box = BoxStandIn.Tcp("XU"))
            {
                string output, error;
                Assert.Equal(1, RunExample(box.Dir, "--tcp 127.0.0.1 " + box.Port + " --log " + Path.Combine(box.Dir, "example.log"), out output, out error));
                Assert.Equal("MI3 box: Error @ cmd:?XU", error.Trim());
            }
        }
    }
}
