// Stand-in for agsXMPP (the XMPP client library 008 uses, not served here): the SOCKS5
// bytestream socket of XEP-0065. SyncConnect() connects to the stream host, does the SOCKS5
// greeting and CONNECT with the address SHA1(SID + initiator JID + target JID), then raises
// OnConnect, OnReceive for each block read and OnDisconnect at the end of the stream.
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace agsXMPP.Net
{
    public class BaseSocket
    {
        public delegate void OnSocketDataHandler(object sender, byte[] data, int count);

        public event ObjectHandler OnConnect;
        public event ObjectHandler OnDisconnect;
        public event OnSocketDataHandler OnReceive;

        public string Address;
        public int Port;
        public int ConnectTimeout = 10000;

        protected void FireOnConnect() => OnConnect?.Invoke(this);
        protected void FireOnDisconnect() => OnDisconnect?.Invoke(this);
        protected void FireOnReceive(byte[] data, int count) => OnReceive?.Invoke(this, data, count);
    }

    public class JEP65Socket : BaseSocket
    {
        public Jid Target;
        public Jid Initiator;
        public string SID;
        public bool Connected { get; private set; }

        TcpClient tcp;

        public void SyncConnect()
        {
            try
            {
                tcp = new TcpClient();
                IAsyncResult ar = tcp.BeginConnect(Address, Port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(ConnectTimeout)) { tcp.Close(); return; }
                tcp.EndConnect(ar);
                NetworkStream s = tcp.GetStream();
                s.Write(new byte[] { 5, 1, 0 }, 0, 3);
                byte[] reply = ReadExactly(s, 2);
                if (reply[0] != 5 || reply[1] != 0) { tcp.Close(); return; }
                byte[] host;
                using (var sha = SHA1.Create())
                    host = Encoding.ASCII.GetBytes(BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(SID + Initiator + Target))).Replace("-", "").ToLowerInvariant());
                var req = new byte[7 + host.Length];
                req[0] = 5; req[1] = 1; req[2] = 0; req[3] = 3; req[4] = (byte)host.Length;
                Buffer.BlockCopy(host, 0, req, 5, host.Length);
                s.Write(req, 0, req.Length);
                byte[] head = ReadExactly(s, 5);
                if (head[1] != 0) { tcp.Close(); return; }
                ReadExactly(s, (head[3] == 3 ? head[4] : head[3] == 4 ? 15 : 3) + 2);
                Connected = true;
                FireOnConnect();
                new Thread(() => Receive(s)) { IsBackground = true, Name = "JEP65Socket" }.Start();
            }
            catch (Exception)
            {
                try { tcp.Close(); } catch (Exception) { }
            }
        }

        void Receive(NetworkStream s)
        {
            var buf = new byte[8192];
            try
            {
                int n;
                while ((n = s.Read(buf, 0, buf.Length)) > 0) FireOnReceive(buf, n);
            }
            catch (Exception) { }
            Connected = false;
            try { tcp.Close(); } catch (Exception) { }
            FireOnDisconnect();
        }

        static byte[] ReadExactly(NetworkStream s, int count)
        {
            var b = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = s.Read(b, got, count - got)) <= 0) throw new SocketException((int)SocketError.ConnectionReset);
            return b;
        }
    }
}
