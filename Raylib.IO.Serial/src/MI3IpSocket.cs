/*
 * Carries the MI3 text link over a TCP connection for the MiSocket base class. Connect splits
 * ConnectStr at a space into host and port, opens a TcpClient and keeps its NetworkStream. Receive
 * and Transmit then use that stream until Disconnect closes the client and drops both references.
 * The DisableNagle value is copied into each new client, and a change is pushed to a client that
 * is already connected.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace Raylib.IO.Serial
{
    /// <summary>
    /// The MI3 link over TCP. ConnectStr is "address port".
    /// </summary>
    public class MI3IpSocket : MiSocket
    {
        private TcpClient client;
        private NetworkStream stream;

        public override bool DisableNagle
        {
            get { return base.DisableNagle; }
            set
            {
                base.DisableNagle = value;
                // The null check lets the property be set before Connect, which later copies the
                // stored value into the new client.
                if (client != null)
                    client.NoDelay = value;
            }
        }

        protected override void Connect()
        {
            string[] parts = ConnectStr.Split(' ');
            client = new TcpClient();
            client.NoDelay = DisableNagle;
            // parts[1] must parse as a decimal integer. A ConnectStr without a space throws
            // IndexOutOfRangeException here, and OpenConnection catches it like any failed open.
            client.Connect(parts[0], Convert.ToInt32(parts[1]));
            stream = client.GetStream();
        }

        protected override void Disconnect()
        {
            if (client != null)
                client.Close();
            client = null;
            stream = null;
        }

        protected override int Receive(byte[] buffer)
        {
            int n = stream.Read(buffer, 0, buffer.Length);
            // Read returns 0 only when the peer has closed the connection. Throwing here ends the
            // base class's receive loop instead of letting it spin on empty reads.
            if (n == 0)
                throw new IOException("Connection closed by the box");
            return n;
        }

        protected override void Transmit(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public override bool IsOpen()
        {
            return client != null && client.Connected;
        }

        /// <summary>
        /// TCP has no baud rate, so the burst-off command goes out once.
        /// </summary>
        public override void TerminateBurstAtAllBaudrates()
        {
            Send("V=P\r\n");
        }
    }
}
