/*
 * Drives the thermometer class and its TCP and COM socket classes, either against a BoxStandIn or
 * against TcpListener threads that play the box side of the line. The tests cover opening and
 * identifying the box, reading and setting head and box values, baud rate scanning, events versus
 * polling, error answers, timeouts with retries and multidrop addressing. They also cover
 * temperature and ADC bursts, answer decoding in MiParameter and the parameter file. Where events
 * must reach handlers, an owner form with a created handle is set, and waits run through
 * BoxStandIn.PumpUntil so messages keep being processed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Raylib.IO.Serial;
using Xunit;

namespace Raylib.Tests
{
    public class SerialTests
    {
        [Fact]
        public void EthernetOpenIdentifyPropertiesAndHeads()
        {
            using (BoxStandIn box = BoxStandIn.Tcp())
            using (Mi3Thermometer mi = box.Thermometer())
            {
                // Opening connects; each property read below sends a query such as ?XU and parses
                // the answer.
                mi.Open = true;
                Assert.True(mi.Open);
                Assert.Equal("MI3", mi.UnitIdentifier);
                Assert.Equal("1030001", mi.BoxSerialNumber);
                Assert.Equal(2.03, mi.BoxFirmwareRevision);
                // GetHeadCount fills Parms.heads. GetTobj, GetTint and the emissivity calls take a
                // position in that list, not an address: index 1 is the head with address 2, whose
                // object temperature is 600.5.
                mi.GetHeadCount();
                Assert.Equal(new[] { 1, 2 }, mi.Parms.heads.ConvertAll(h => h.addr).ToArray());
                Assert.Equal(600.5, mi.GetTobj(1));
                Assert.Equal(26.9, mi.GetTint(0));
                Assert.Equal(0.97, mi.GetEmissivity(1));
                // SetEmissivity sends a set command, and the next get reads the new value back
                // from the box.
                mi.SetEmissivity(1, 0.8);
                Assert.Equal(0.8, mi.GetEmissivity(1));
                mi.TempUnit = MiTempUnits.degreeF;
                Assert.Equal(MiTempUnits.degreeF, mi.TempUnit);
                mi.UnitIdentifier = "Oven";
                Assert.Equal("Oven", mi.UnitIdentifier);
                // burstTimer comes back as 0x64, that is 100, matching the W64 decode in
                // MiParameterDecodesAnswersAndBursts.
                Assert.Equal(111, mi.burstcounter());
                Assert.Equal(0x64, mi.burstTimer());
                Assert.Contains("Tx: ?XU", File.ReadAllText(Path.Combine(box.Dir, "mi.log")));

                // A fractional log interval goes out and comes back with a point under a comma culture.
                mi.ReceiveWithoutEvent = true;
                // The culture is switched to German, which uses a comma as decimal separator, and
                // restored in finally so other tests keep their culture.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    mi.LogInterval = 0.5;
                    Assert.Equal(0.5, mi.LogInterval);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // The log shows the command went out with a point, not a comma.
                Assert.Contains("Tx: DLI=0.5", File.ReadAllText(Path.Combine(box.Dir, "mi.log")));
                mi.Open = false;
                Assert.False(mi.Open);
            }
        }

        [Fact]
        public void SerialOpenScanAndDeviceBaudRate()
        {
            using (BoxStandIn box = BoxStandIn.Serial())
            using (Mi3Thermometer mi = box.Thermometer())
            {
                // OpenWithScanBaudrate returns the unit identifier and leaves BaudRate at the rate
                // the box answered on, 19200 here.
                Assert.Equal("MI3", mi.OpenWithScanBaudrate());
                Assert.Equal(19200, mi.BaudRate);
                Assert.Equal(19200, mi.DeviceBaudRate);
                // Setting DeviceBaudRate changes the box's rate and moves the port with it, so
                // BaudRate follows to 38400 and the next query is still answered.
                mi.DeviceBaudRate = 38400;
                Assert.Equal(38400, mi.BaudRate);
                Assert.Equal("1030001", mi.BoxSerialNumber);

                mi.Open = false;
                // Reopened at 9600 while the box stays at 38400, the query gets no usable answer
                // and times out after 300 ms.
                mi.BaudRate = 9600;
                mi.Open = true;
                mi.TimeoutTime = 300;
                Assert.Throws<MiTimeoutException>(() => mi.UnitIdentifier);
                mi.BaudRate = 38400;
                mi.Open = true;
                Assert.Equal("MI3", mi.UnitIdentifier);
                mi.Open = false;
            }
        }

        [Fact]
        public void EventModeThroughOwnerAndPollingMode()
        {
            using (BoxStandIn box = BoxStandIn.Tcp())
            using (Mi3Thermometer mi = box.Thermometer())
            using (Form form = new Form())
            {
                // Reading Handle creates the form's window before it is set as owner, the form
                // through which answer events reach the handler.
                IntPtr handle = form.Handle;
                mi.owner = form;
                List<string> answers = new List<string>();
                mi.NewAnswer += (s, e) => answers.Add(e.Text);
                mi.Open = true;
                Assert.Equal("MI3", mi.UnitIdentifier);
                // In event mode the NewAnswer handler receives the raw answer line exactly once.
                Assert.Equal(new[] { "!XUMI3" }, answers);

                mi.ReceiveWithoutEvent = true;
                string answer = null;
                // In polling mode SendCmd returns the raw answer through the ref parameter and
                // still updates Parms.
                mi.SendCmd("?XV", ref answer);
                Assert.Equal("!XV1030001", answer);
                Assert.Equal("1030001", mi.Parms.box.serialNumber);
                mi.Open = false;
            }
        }

        [Fact]
        public void ErrorAnswersAndUnknownAnswersThrow()
        {
            using (BoxStandIn box = BoxStandIn.Tcp())
            using (Mi3Thermometer mi = box.Thermometer())
            {
                mi.Open = true;
                // An error answer raises MiErrorException; an unrecognised command raises
                // MiCmdNotImplementedException. The same error check holds in polling mode, and
                // the connection still answers afterwards.
                Assert.Throws<MiErrorException>(() => mi.SendCmd("?NOPE"));
                Assert.Throws<MiCmdNotImplementedException>(() => mi.SendCmd("YY=1"));
                mi.ReceiveWithoutEvent = true;
                Assert.Throws<MiErrorException>(() => mi.SendCmd("?NOPE"));
                Assert.Equal("MI3", mi.UnitIdentifier);
                mi.Open = false;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SilentBoxTimesOutAfterRetryCountSends(bool polling)
        {
            // Port 0 lets the system pick a free port. The thread only records the lines it
            // receives and never answers.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            List<string> received = new List<string>();
            Thread listen = new Thread(() =>
            {
                using (TcpClient c = silent.AcceptTcpClient())
                using (StreamReader r = new StreamReader(c.GetStream()))
                {
                    string line;
                    while ((line = r.ReadLine()) != null)
                        lock (received) received.Add(line);
                }
            });
            // A background thread cannot keep the test process alive if AcceptTcpClient never
            // returns.
            listen.IsBackground = true;
            listen.Start();
            string log = Path.GetTempFileName();
            using (Mi3Thermometer mi = OnListener(silent, log))
            {
                mi.ReceiveWithoutEvent = polling;
                // With RetryCount 2 the command is sent twice before MiTimeoutException. The
                // theory runs this once with events and once with polling.
                mi.RetryCount = 2;
                mi.Open = true;
                mi.TimeoutTime = 200;
                Assert.Throws<MiTimeoutException>(() => mi.UnitIdentifier);
                mi.Open = false;
            }
            // Once the thermometer has closed, ReadLine on the listener thread returns null.
            // PumpUntil waits until both sends are recorded before the comparison.
            silent.Stop();
            File.Delete(log);
            Assert.True(BoxStandIn.PumpUntil(() => { lock (received) return received.Count >= 2; }));
            // Both lines are the bare command with no address prefix, since Address was never set.
            Assert.Equal(new[] { "?XU", "?XU" }, received);
        }

        /// <summary>
        /// A thermometer over TCP to a test's own listener instead of the stand-in.
        /// </summary>
        private static Mi3Thermometer OnListener(TcpListener listener, string log)
        {
            // With ShowMsgBoxExceptions off, errors surface as exceptions rather than modal boxes
            // that would stop the test.
            Mi3Thermometer mi = new Mi3Thermometer(log, Mi3Thermometer.MI3InterfaceKind.Ethernet);
            mi.ShowMsgBoxExceptions = false;
            mi.IPAddress = "127.0.0.1";
            mi.Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            return mi;
        }

        [Fact]
        public void MultidropAnswerOfAnotherAddressIsDropped()
        {
            TcpListener bus = new TcpListener(IPAddress.Loopback, 0);
            bus.Start();
            Thread boxes = new Thread(() =>
            {
                using (TcpClient c = bus.AcceptTcpClient())
                using (StreamReader r = new StreamReader(c.GetStream()))
                using (StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true })
                {
                    // Box 2 answers first on the shared line, then box 1.
                    if (r.ReadLine() == "001?XU")
                        w.Write("002!XUOVEN\r\n001!XUMI3\r\n");
                    // The second ReadLine keeps the connection open until the thermometer closes
                    // it, so both answers are delivered.
                    r.ReadLine();
                }
            });
            boxes.IsBackground = true;
            boxes.Start();
            string log = Path.GetTempFileName();
            using (Mi3Thermometer mi = OnListener(bus, log))
            {
                // Address 1 prefixes commands with 001. The answer tagged 002 is dropped, and the
                // one tagged 001 supplies the identifier.
                mi.Address = 1;
                mi.Open = true;
                Assert.Equal("MI3", mi.UnitIdentifier);
                mi.Open = false;
            }
            bus.Stop();
            File.Delete(log);
        }

        [Fact]
        public void TemperatureAndAdcBurstsAndBurstStringContents()
        {
            using (BoxStandIn box = BoxStandIn.Tcp("BS=20000"))
            using (Mi3Thermometer mi = box.Thermometer())
            using (Form form = new Form())
            {
                IntPtr handle = form.Handle;
                mi.owner = form;
                int temps = 0, adcs = 0;
                mi.NewTemp += (s, e) => temps++;
                mi.NewAdc += (s, e) => adcs++;
                mi.Open = true;
                mi.GetHeadCount();

                mi.BurstMode = MiBurstModes.Temperature;
                mi.Burst = true;
                // PumpUntil keeps the message loop running until two NewTemp events have arrived
                // through the owner form.
                Assert.True(BoxStandIn.PumpUntil(() => temps >= 2));
                mi.Burst = false;
                // Burst lines fill the same Parms fields as single queries: head 2's object
                // temperature, head 1's internal temperature and the temperature unit.
                Assert.Equal(600.5, mi.Parms.heads[1].tobj);
                Assert.Equal(26.9, mi.Parms.heads[0].tint);
                Assert.Equal(MiTempUnits.degreeC, mi.Parms.box.tempUnit);

                mi.BurstMode = MiBurstModes.ADC;
                mi.Burst = true;
                // ADC mode raises NewAdc instead, and AdcValues keeps the last raw readings.
                Assert.True(BoxStandIn.PumpUntil(() => adcs >= 2));
                // An ADC line completes the pending command, so V=P's own answer may come later.
                mi.Burst = false;
                Assert.True(BoxStandIn.PumpUntil(() => !mi.Parms.box.burst));
                Assert.Equal(new[] { 1234, 5678 }, mi.AdcValues);

                // The format 2T1I asks for head 2's object temperature and head 1's internal
                // temperature. Zeroing both tobj values shows that GetBurstStringContents refills
                // only head 2's.
                mi.BurstStringFormat = "2T1I";
                mi.Parms.heads[0].tobj = 0;
                mi.Parms.heads[1].tobj = 0;
                mi.GetBurstStringContents();
                Assert.Equal(600.5, mi.Parms.heads[1].tobj);
                Assert.Equal(0, mi.Parms.heads[0].tobj);
                mi.Open = false;
            }
        }

        [Fact]
        public void MiParameterDecodesAnswersAndBursts()
        {
            MiParameter p = new MiParameter();
            // ProcessAnswer takes an answer without its leading '!' and returns true when it
            // recognised the command. An HC answer lists head addresses separated by one or more
            // spaces.
            Assert.True(p.ProcessAnswer("XUMIG"));
            Assert.Equal("MIG", p.box.unitIdentifier);
            Assert.True(p.ProcessAnswer("HC1 2  12"));
            Assert.Equal(new[] { 1, 2, 12 }, p.heads.ConvertAll(h => h.addr).ToArray());
            // A burst line starts with '~' and holds tokens of address, letter and value. Address
            // 12 maps to the third head, ">>>>>>" is stored as 9999, and the trailing UF sets
            // Fahrenheit.
            p.ProcessTempBurst("~1T0539.5 12I026.9  2T>>>>>> UF");
            Assert.Equal(539.5, p.heads[0].tobj);
            Assert.Equal(26.9, p.heads[2].tint);
            Assert.Equal(9999, p.heads[1].tobj);
            Assert.Equal(MiTempUnits.degreeF, p.box.tempUnit);
            // An answer to ?X$ in temperature burst mode: each token after the command goes to its head.
            Assert.True(p.ProcessAnswer("%BT"));
            Assert.True(p.ProcessAnswer("X$1T0540.5 2I024.7"));
            Assert.Equal(540.5, p.heads[0].tobj);
            Assert.Equal(24.7, p.heads[1].tint);
            Assert.True(p.ProcessAnswer("2E0.954"));
            Assert.Equal(0.954, p.heads[1].emissivity);
            Assert.True(p.ProcessAnswer("Z111"));
            Assert.True(p.ProcessAnswer("W64"));
            Assert.Equal(111, p.box.burstcounter);
            Assert.Equal(100, p.box.bursttimer);
            // An unknown command returns false; a known command with an unparsable value throws
            // MiAnswerErrorException.
            Assert.False(p.ProcessAnswer("YY1"));
            Assert.Throws<MiAnswerErrorException>(() => p.ProcessAnswer("1Tabc"));
            // Each CommandDescription entry holds the letter, a hex code and a name, then an
            // example query and answer after '|'.
            Assert.Contains("T - 0x0000 - Target Temperature|?1T   !1T0546.5", p.CommandDescription.ToArray());
        }

        [Fact]
        public void MiParameterFileWritesAndReadsBack()
        {
            string file = Path.GetTempFileName();
            try
            {
                MiParameterFile pf = new MiParameterFile(file);
                // Enum values are written as device codes, degreeF as F and V_0to10 as 10, and
                // read back into the enum.
                pf.Write("Unit", MiTempUnits.degreeF);
                pf.Write("Mode", MiAnalogOutputMode.V_0to10);
                pf.Write("Relay", MiRelayMode.NC);
                pf.Write("Emissivity", 0.95);
                pf.Write("Count", 2);
                pf.Write("Name", "MI3");
                pf.Write("Empty", "");
                Assert.Contains("Unit=F", File.ReadAllLines(file));
                Assert.Contains("Mode=10", File.ReadAllLines(file));

                MiTempUnits unit = MiTempUnits.degreeC;
                pf.Read("Unit", ref unit, MiTempUnits.degreeC);
                Assert.Equal(MiTempUnits.degreeF, unit);
                MiAnalogOutputMode mode = MiAnalogOutputMode.mA_0to20;
                pf.Read("Mode", ref mode, MiAnalogOutputMode.mA_0to20);
                Assert.Equal(MiAnalogOutputMode.V_0to10, mode);
                MiRelayMode relay = MiRelayMode.Off;
                pf.Read("Relay", ref relay, MiRelayMode.Off);
                Assert.Equal(MiRelayMode.NC, relay);
                double e = 0; int n = 0; string s = null;
                pf.Read("Emissivity", ref e, 0);
                pf.Read("Count", ref n, 0);
                pf.Read("Name", ref s, "");
                Assert.Equal(new object[] { 0.95, 2, "MI3" }, new object[] { e, n, s });

                MiPanelLock panel = MiPanelLock.Unlock;
                // A missing key gives the default. An empty string value, however, comes back as
                // "" rather than the default.
                pf.Read("Missing", ref panel, MiPanelLock.Lock);
                Assert.Equal(MiPanelLock.Lock, panel);
                pf.Read("Empty", ref s, "def");
                Assert.Equal("", s);
                // Reading the empty value as an enum throws IndexOutOfRangeException instead of
                // falling back to the default.
                Assert.Throws<IndexOutOfRangeException>(() => pf.Read("Empty", ref unit, MiTempUnits.degreeC));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void IpSocketOnItsOwn()
        {
            using (BoxStandIn box = BoxStandIn.Tcp())
            {
                MI3IpSocket socket = new MI3IpSocket();
                // The socket is used without a thermometer; closing a socket that was never opened
                // must not throw.
                socket.CloseConnection();
                // For TCP, ConnectStr is the address and the port separated by a space.
                socket.ConnectStr = "127.0.0.1 " + box.Port;
                socket.ReceiveWithoutEvent = true;
                socket.DisableNagle = true;
                socket.OpenConnection();
                Assert.True(socket.IsOpen());
                socket.ReadTimeout = 2000;
                socket.Send("?XU\r\n");
                Assert.Equal("!XUMI3", socket.ReadLine());
                // A command sent in pieces, a string and then single characters, is answered once
                // the line is complete. The five bytes of the answer line must be waiting before
                // they are read.
                socket.Send("?U");
                socket.Send('\r');
                socket.Send('\n');
                Assert.True(BoxStandIn.PumpUntil(() => socket.BytesToRead() == 5));
                Assert.Equal('!', socket.ReadChar());
                Assert.Equal("UC", socket.ReadLine());
                socket.ReadTimeout = 200;
                // With nothing left to read, ReadLine throws TimeoutException after 200 ms.
                Assert.Throws<TimeoutException>(() => socket.ReadLine());

                List<string> texts = new List<string>();
                socket.ReceiveWithoutEvent = false;
                // The list is locked on both sides because the handler can add text while
                // PumpUntil reads it.
                socket.DataReceived += (s, e) => { lock (texts) texts.Add(e.Text); };
                socket.Send("V=B\r\n");
                Assert.True(BoxStandIn.PumpUntil(() => { lock (texts) return string.Concat(texts).Contains("~1T0539.5"); }));
                // After the stop, 300 ms let lines already in flight arrive and be cleared. A
                // further 300 ms with no new text shows the burst has really ended.
                socket.TerminateBurstAtAllBaudrates();
                Thread.Sleep(300);
                lock (texts) texts.Clear();
                Thread.Sleep(300);
                Assert.Empty(texts);
                socket.CloseConnection();
                Assert.False(socket.IsOpen());

                // A free port with no listener makes OpenConnection fail. With
                // ShowMsgBoxExceptions off it throws SocketException; with it on it shows one
                // message box and leaves the socket closed.
                socket.ConnectStr = "127.0.0.1 " + BoxStandIn.FreePort();
                socket.ShowMsgBoxExceptions = false;
                Assert.Throws<SocketException>(() => socket.OpenConnection());
                socket.ShowMsgBoxExceptions = true;
                Assert.Equal(1, Dialogs.CloseWhileRunning(() => socket.OpenConnection()));
                Assert.False(socket.IsOpen());
            }
        }

        [Fact]
        public void ComSocketOnItsOwnTerminatesBurstsAtAllRates()
        {
            using (BoxStandIn box = BoxStandIn.Serial())
            {
                MiComSocket socket = new MiComSocket();
                socket.ShowMsgBoxExceptions = false;
                // For COM, ConnectStr is the port name and the baud rate separated by a comma.
                socket.ConnectStr = box.PortName + ",19200";
                socket.ReceiveWithoutEvent = true;
                socket.ReadTimeout = 2000;
                socket.OpenConnection();
                Assert.True(socket.IsOpen());
                socket.Send("V=B\r\n");
                // The box acknowledges V=B with !VB before the burst lines start.
                Assert.Equal("!VB", socket.ReadLine());
                Assert.StartsWith("~1T0539.5", socket.ReadLine());
                socket.TerminateBurstAtAllBaudrates();
                Thread.Sleep(300);
                // Leftover burst bytes are drained so the next ReadLine sees the answer to ?V,
                // which shows the box is back in polling mode.
                while (socket.BytesToRead() > 0)
                    socket.ReadChar();
                socket.Send("?V\r\n");
                Assert.Equal("!VP", socket.ReadLine());
                socket.CloseConnection();
                Assert.False(socket.IsOpen());
            }
        }
    }
}
