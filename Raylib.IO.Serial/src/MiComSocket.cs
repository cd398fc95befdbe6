using System;
using System.IO.Ports;
using System.Threading;

namespace Raylib.IO.Serial
{
    /// <summary>
    /// The MI3 link over a serial port. ConnectStr is "port,baud"; 8 data bits, no parity, one stop
    /// bit. Mono's SerialPort raises no DataReceived, so the socket reads on its own thread.
    /// </summary>
    public class MiComSocket : MiSocket
    {
        private SerialPort port;

        protected override void Connect()
        {
            string[] parts = ConnectStr.Split(',');
            port = new SerialPort(parts[0], Convert.ToInt32(parts[1]), System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            port.ReadTimeout = 100;
            port.Open();
        }

        protected override void Disconnect()
        {
            if (port != null)
                port.Close();
            port = null;
        }

        protected override int Receive(byte[] buffer)
        {
            try
            {
                return port.Read(buffer, 0, buffer.Length);
            }
            catch (TimeoutException)
            {
                return 0;
            }
        }

        protected override void Transmit(byte[] data)
        {
            port.Write(data, 0, data.Length);
        }

        public override bool IsOpen()
        {
            return port != null && port.IsOpen;
        }

        /// <summary>
        /// Sends the burst-off command once at each rate of MiBaudrates, then returns to the rate
        /// of ConnectStr. Each command is given time to leave the port before the rate changes.
        /// </summary>
        public override void TerminateBurstAtAllBaudrates()
        {
            foreach (int rate in Enum.GetValues(typeof(MiBaudrates)))
            {
                port.BaudRate = rate;
                Send("V=P\r\n");
                Thread.Sleep(100);
            }
            port.BaudRate = Convert.ToInt32(ConnectStr.Split(',')[1]);
        }
    }
}
