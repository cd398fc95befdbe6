using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Raylib.IO.Serial
{
    /// <summary>
    /// What MI3IpSocket and MiComSocket share: a thread of the socket's own reads what arrives and
    /// hands the text to DataReceived, or, while ReceiveWithoutEvent is set, keeps it for ReadLine,
    /// BytesToRead and ReadChar. Text goes out and comes in one byte per character.
    /// </summary>
    public abstract class MiSocket : ImiSocket
    {
        public LogFile lf;

        private static readonly Encoding latin1 = Encoding.GetEncoding(28591);
        private readonly StringBuilder received = new StringBuilder();
        private object session;

        public string ConnectStr { get; set; }
        public bool ReceiveWithoutEvent { get; set; }
        public int ReadTimeout { get; set; } = Timeout.Infinite;
        public bool ShowMsgBoxExceptions { get; set; } = true;
        public virtual bool DisableNagle { get; set; }

        public event MiStringEventHandler DataReceived;

        /// <summary>
        /// Opens the link that ConnectStr names.
        /// </summary>
        protected abstract void Connect();
        protected abstract void Disconnect();
        /// <summary>
        /// Waits a while for bytes; returns how many came, 0 for none yet, and throws once the link
        /// is gone.
        /// </summary>
        protected abstract int Receive(byte[] buffer);
        protected abstract void Transmit(byte[] data);
        public abstract bool IsOpen();
        public abstract void TerminateBurstAtAllBaudrates();

        /// <summary>
        /// Closes a link that is still open first. A failed open is shown in a message box when
        /// ShowMsgBoxExceptions is set, and thrown otherwise.
        /// </summary>
        public void OpenConnection()
        {
            CloseConnection();
            try
            {
                Connect();
            }
            catch (Exception ex)
            {
                Log("Open " + ConnectStr + " failed: " + ex.Message);
                if (!ShowMsgBoxExceptions)
                    throw;
                MessageBox.Show(ex.Message, ConnectStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            lock (received)
                received.Length = 0;
            object current = new object();
            session = current;
            Thread receiver = new Thread(() => ReceiveLoop(current));
            receiver.IsBackground = true;
            receiver.Start();
        }

        /// <summary>
        /// Harmless when nothing is open. The receive thread ends when its link is closed.
        /// </summary>
        public void CloseConnection()
        {
            session = null;
            Disconnect();
        }

        public void Send(string s)
        {
            Log("Tx: " + s);
            Transmit(latin1.GetBytes(s));
        }

        public void Send(char c)
        {
            Send(c.ToString());
        }

        public int BytesToRead()
        {
            lock (received)
                return received.Length;
        }

        /// <summary>
        /// Throws TimeoutException when nothing arrives within ReadTimeout ms.
        /// </summary>
        public char ReadChar()
        {
            lock (received)
            {
                WaitFor(() => received.Length > 0);
                char c = received[0];
                received.Remove(0, 1);
                return c;
            }
        }

        /// <summary>
        /// Returns one line without its CR LF. Throws TimeoutException when ReadTimeout ms pass
        /// without a whole line.
        /// </summary>
        public string ReadLine()
        {
            lock (received)
            {
                WaitFor(() => received.ToString().IndexOf('\n') >= 0);
                int end = received.ToString().IndexOf('\n');
                string line = received.ToString(0, end).TrimEnd('\r');
                received.Remove(0, end + 1);
                return line;
            }
        }

        private void WaitFor(Func<bool> ready)
        {
            DateTime until = DateTime.Now.AddMilliseconds(ReadTimeout);
            while (!ready())
            {
                int left = ReadTimeout < 0 ? Timeout.Infinite : (int)(until - DateTime.Now).TotalMilliseconds;
                if ((ReadTimeout >= 0 && left <= 0) || !Monitor.Wait(received, left))
                    throw new TimeoutException("No answer within " + ReadTimeout + " ms");
            }
        }

        private void ReceiveLoop(object current)
        {
            byte[] buffer = new byte[1024];
            while (session == current)
            {
                int n;
                try
                {
                    n = Receive(buffer);
                }
                catch (Exception ex)
                {
                    if (session == current)
                        Log("Receive ended: " + ex.Message);
                    return;
                }
                if (n <= 0)
                    continue;
                string text = latin1.GetString(buffer, 0, n);
                Log("Rx: " + text);
                if (ReceiveWithoutEvent)
                {
                    lock (received)
                    {
                        received.Append(text);
                        Monitor.PulseAll(received);
                    }
                }
                else if (DataReceived != null)
                    DataReceived(this, new MiStringEventArgs(text));
            }
        }

        private void Log(string s)
        {
            if (lf != null)
                lf.Log(s);
        }
    }
}
