// Stand-in for an MI3 box, a device these machines lack. It answers the ASCII protocol of the
// box from a state of KEY=VALUE pairs, over TCP on 127.0.0.1 or over a serial device:
//   mono Mi3Box.exe --tcp PORT [--state FILE]
//   mono Mi3Box.exe --serial DEVICE [--peer PEERDEVICE] [--state FILE]
// "?KEY" answers "!KEY" and the stored value, "KEY=VALUE" stores and answers "!KEY" and the value,
// a query of a key it does not hold answers "*", any other command is acknowledged with "!" and
// the command. A three-digit address before a command is put back before the answer; the
// broadcast address 000 gets no answer. "?X$" answers "!" and the burst string contents built from
// the burst string format $. "V=B" starts bursts and "V=P" ends them: in temperature burst mode
// (%BT) "~" and the burst string contents, in ADC burst mode (%BA) "!~" and the ADC values of head
// 1 (1%ADT and 1%ADA), every BS/1000 ms. With --peer (the other end of a socat link) a line is
// answered only when the peer's line speed equals the box's baud rate BR, as a real serial line
// would garble it otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

class Mi3Box
{
    static readonly Dictionary<string, string> state = new Dictionary<string, string>();
    static readonly Encoding latin1 = Encoding.GetEncoding(28591);
    static string peer;

    static int Main(string[] args)
    {
        string tcp = null, serial = null;
        string stateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mi3box.state");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--tcp": tcp = args[i + 1]; break;
                case "--serial": serial = args[i + 1]; break;
                case "--peer": peer = args[i + 1]; break;
                case "--state": stateFile = args[i + 1]; break;
            }
        }
        if ((tcp == null) == (serial == null))
        {
            Console.Error.WriteLine("usage: Mi3Box.exe (--tcp PORT | --serial DEVICE [--peer DEVICE]) [--state FILE]");
            return 2;
        }
        foreach (string line in File.ReadAllLines(stateFile))
        {
            int eq = line.IndexOf('=');
            if (eq > 0 && !line.StartsWith("#"))
                state[line.Substring(0, eq)] = line.Substring(eq + 1);
        }
        if (serial != null)
        {
            using (FileStream device = new FileStream(serial, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                Console.WriteLine("MI3 box stand-in on " + serial);
                Serve(device);
            }
            return 0;
        }
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(tcp));
        listener.Start();
        Console.WriteLine("MI3 box stand-in on 127.0.0.1:" + tcp);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => { using (client) Serve(client.GetStream()); }) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// Answers the lines of one link until it closes, and sends its bursts.
    /// </summary>
    static void Serve(Stream link)
    {
        object writeLock = new object();
        bool open = true;
        Action<string> send = s =>
        {
            byte[] b = latin1.GetBytes(s + "\r\n");
            lock (writeLock) link.Write(b, 0, b.Length);
        };
        Thread bursts = new Thread(() =>
        {
            while (open)
            {
                string speed = Get("BS");
                Thread.Sleep(Math.Max(10, (speed == null ? 100000 : int.Parse(speed)) / 1000));
                try
                {
                    if (Get("V") == "B")
                        send(Get("%B") == "A" ? "!~" + Get("1%ADT") + " " + Get("1%ADA") : "~" + BurstContents());
                }
                catch (IOException) { open = false; }
                catch (ObjectDisposedException) { open = false; }
            }
        });
        bursts.IsBackground = true;
        bursts.Start();

        StringBuilder line = new StringBuilder();
        byte[] buffer = new byte[256];
        int n;
        try
        {
            while ((n = link.Read(buffer, 0, buffer.Length)) > 0)
            {
                foreach (char c in latin1.GetString(buffer, 0, n))
                {
                    if (c == '\r' || c == '\n')
                    {
                        string answer = line.Length > 0 && RateMatches() ? Answer(line.ToString()) : null;
                        line.Length = 0;
                        if (answer != null)
                            send(answer);
                    }
                    else
                        line.Append(c);
                }
            }
        }
        catch (IOException) { }
        open = false;
    }

    static string Get(string key)
    {
        lock (state)
            return state.ContainsKey(key) ? state[key] : null;
    }

    /// <summary>
    /// The answer line to one command line, or null for none.
    /// </summary>
    static string Answer(string cmd)
    {
        string address = "";
        if (Regex.IsMatch(cmd, "^[0-9]{3}[^0-9]"))
        {
            address = cmd.Substring(0, 3);
            cmd = cmd.Substring(3);
        }
        string answer;
        int eq = cmd.IndexOf('=');
        if (cmd == "?X$")
            answer = "!" + BurstContents();
        else if (cmd.StartsWith("?"))
        {
            string value = Get(cmd.Substring(1));
            answer = value == null ? "*" : "!" + cmd.Substring(1) + value;
        }
        else if (eq > 0)
        {
            lock (state)
                state[cmd.Substring(0, eq)] = cmd.Substring(eq + 1);
            answer = "!" + cmd.Substring(0, eq) + cmd.Substring(eq + 1);
        }
        else
        {
            // A plain command: %BT and %BA choose the burst mode, the others are acknowledged.
            if (cmd == "%BT" || cmd == "%BA")
                lock (state)
                    state["%B"] = cmd.Substring(2);
            answer = "!" + cmd;
        }
        return address == "000" ? null : address + answer;
    }

    /// <summary>
    /// "1T1I2T2IU" gives "1T0539.5 1I026.9 2T0600.5 2I024.7 UC" from the stored values.
    /// </summary>
    static string BurstContents()
    {
        List<string> items = new List<string>();
        foreach (Match m in Regex.Matches(Get("$") ?? "", "[0-9]*[A-Za-z]"))
            items.Add(m.Value + Get(m.Value));
        return string.Join(" ", items.ToArray());
    }

    [DllImport("libc", SetLastError = true)]
    static extern int open(string path, int flags);
    [DllImport("libc")]
    static extern int close(int fd);
    [DllImport("libc")]
    static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")]
    static extern uint cfgetospeed(byte[] termios);

    /// <summary>
    /// Without a peer every line is taken. With one, the peer's output speed must be the box's
    /// baud rate BR.
    /// </summary>
    static bool RateMatches()
    {
        if (peer == null)
            return true;
        const int O_RDONLY_NOCTTY_NONBLOCK = 0x100 | 0x800;
        byte[] termios = new byte[128];
        int fd = open(peer, O_RDONLY_NOCTTY_NONBLOCK);
        if (fd < 0)
            return false;
        int result = tcgetattr(fd, termios);
        close(fd);
        if (result != 0)
            return false;
        Dictionary<uint, string> speeds = new Dictionary<uint, string>
        {
            { 13, "9600" }, { 14, "19200" }, { 15, "38400" }, { 4097, "57600" }, { 4098, "115200" }
        };
        uint speed = cfgetospeed(termios);
        return speeds.ContainsKey(speed) && speeds[speed] == Get("BR");
    }
}
