// Stand-in for the game server: one table, the connecting client plus three bots, plain rules; not the real server.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public partial class TableServer
    {
        const byte Me = 2;             // the client's site
        const long RoomLimit = 100;
        const int Base = 10, Power = 1;

        public byte DeskType = 1;
        public double BotDelay = 1.0;
        public double ClaimTimeout = 10.0;
        public double NextRoundDelay = 15.0;    // from the settlement to the next-round question (4_100)
        public byte[][] Hands;
        public List<byte> Wall;
        public byte? Banker;                    // the next round's banker; by default the last winner's seat
        public long[] Coins = { 5000, 5000, 5000, 5000 };

        public int Port { get; private set; }

        readonly int requestedPort;
        readonly object gate = new object();    // guards the table state and every send
        readonly Stopwatch clock = Stopwatch.StartNew();
        TcpListener listener;
        TcpClient client;
        volatile bool stopping;

        public TableServer(int port = 0)
        {
            requestedPort = port;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Log($"listening on 127.0.0.1:{Port}");
            new Thread(AcceptLoop) { IsBackground = true, Name = "server-accept" }.Start();
            new Thread(TimerLoop) { IsBackground = true, Name = "server-timer" }.Start();
        }

        public void Stop()
        {
            stopping = true;
            listener?.Stop();
            lock (gate)
            {
                client?.Close();
                client = null;
            }
            Log("stopped");
        }

        public void DropClient()
        {
            lock (gate)
            {
                if (client == null) { Log("drop: no client"); return; }
                Log("dropping the client's connection");
                client.Close();
                client = null;
            }
        }

        public void BotLeave(byte site)
        {
            lock (gate)
            {
                if (site > 3 || site == Me) { Log($"leave refused: seat {site} is not a bot"); return; }
                Log($"{Nick(site)} (seat {site}) leaves the table");
                Send(new Msg(2, 20).U8(4));
                Send(PlayerMsg(21, site, 0));
                empty[site] = true;
            }
        }

        public void UseItem(int item, byte fromSite, byte toSite, int num, int coinVal)
        {
            lock (gate)
            {
                string[] names = { "道具", "理牌", "放水", "加倍", "禁言卡", "砸蛋", "炸弹" };
                string desc = $"{Nick(fromSite)}对{Nick(toSite)}使用了{names[item >= 0 && item < names.Length ? item : 0]}";
                Log($"item {item} from seat {fromSite} to seat {toSite}: {desc}");
                // Kept for the round: a double counts for its user, a mute card for its target.
                if (item == 3) doubles[fromSite] = num;
                if (item == 4) muted[toSite] = 1;
                Send(new Msg(2, 75).I32(item).I32(num).I32(0).I32(Uid(fromSite)).I32(Uid(toSite))
                    .I32(0).I32(coinVal).Str(desc));
            }
        }

        public void SendAway()
        {
            lock (gate)
            {
                Log("sending the client away");
                Send(new Msg(2, 11).U8(1).U8(2).I32(-1).U8(0).Str("离开房间"));
            }
        }

        static int Uid(int site) => 10001 + site;
        string Nick(int site) => site == Me ? "玩家" : "电脑" + (site < Me ? site + 1 : site);
        double Now => clock.Elapsed.TotalSeconds;
        static void Log(string line) => Console.WriteLine("[server] " + line);

        Msg PlayerMsg(byte type, int site, byte reconnecting) =>
            new Msg(2, 21).U8(type).U8(site).I32(Uid(site)).Str(Nick(site)).I64(Coins[site])
                .U8(0).I32(doubles[site]).I32(muted[site]).U8(reconnecting);

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                c.NoDelay = true;
                lock (gate)
                {
                    if (client != null)
                    {
                        Log("a new connection replaces the old one");
                        client.Close();
                    }
                    client = c;
                    OnConnect();
                }
                new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "server-read" }.Start();
            }
        }

        void OnConnect()
        {
            bool back = running;
            Log(back ? "client reconnected during the round" : "client connected");
            Send(new Msg(2, 12).U8(1).I32(0).I32(0).U8(1).I64(RoomLimit));
            Send(new Msg(2, 11).U8(1).U8(1).I32(0).U8(0).Str("进入房间"));
            for (int s = 0; s < 4; s++)
                Send(PlayerMsg(20, s, (byte)(back && s == Me ? 1 : 0)));
            Send(new Msg(2, 20).U8(1).I32(1).U8(DeskType).I32(8888).U8(Me));
            if (back)
            {
                Send(new Msg(2, 20).U8(5));
                Send(TableMsg());
                // The deal or the reveal was never confirmed: play on from the first turn.
                if (phase == Phase.Deal || phase == Phase.Reveal)
                    FirstTurn();
            }
            else if (DeskType == 0)
            {
                Send(new Msg(2, 20).U8(2));
            }
        }

        void ReadLoop(TcpClient c)
        {
            try
            {
                Stream s = c.GetStream();
                while (true)
                {
                    byte[] head = ReadExact(s, 2);
                    if (head == null) break;
                    byte[] data = ReadExact(s, BinaryPrimitives.ReadUInt16LittleEndian(head));
                    if (data == null || data.Length < 2) break;
                    lock (gate)
                    {
                        if (client != c) break;
                        OnMessage(data[0], data[1], data.AsSpan(2).ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException || e is InvalidOperationException))
                    Log("error: " + e);
            }
            lock (gate)
            {
                if (client == c)
                {
                    Log("client disconnected");
                    client = null;
                }
            }
            c.Close();
        }

        static byte[] ReadExact(Stream s, int n)
        {
            byte[] buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int k = s.Read(buf, got, n - got);
                if (k <= 0) return null;
                got += k;
            }
            return buf;
        }

        void TimerLoop()
        {
            while (!stopping)
            {
                Thread.Sleep(10);
                try
                {
                    lock (gate) Tick();
                }
                catch (Exception e)
                {
                    Log("error: " + e);
                }
            }
        }

        // Called under the gate; a message for a missing client is dropped (the round goes on).
        void Send(Msg m)
        {
            if (client == null) return;
            try { client.GetStream().Write(m.Frame()); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }

    // One message: cmd, scmd and a little-endian body.
    sealed class Msg
    {
        readonly List<byte> body = new List<byte>();
        readonly byte cmd, scmd;

        public Msg(byte cmd, byte scmd)
        {
            this.cmd = cmd;
            this.scmd = scmd;
        }

        public Msg U8(int v) { body.Add((byte)v); return this; }

        public Msg I32(int v)
        {
            byte[] b = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(b, v);
            body.AddRange(b);
            return this;
        }

        public Msg I64(long v)
        {
            byte[] b = new byte[8];
            BinaryPrimitives.WriteInt64LittleEndian(b, v);
            body.AddRange(b);
            return this;
        }

        public Msg Str(string s)
        {
            byte[] u = Encoding.UTF8.GetBytes(s);
            body.Add((byte)u.Length);
            body.Add((byte)(u.Length >> 8));
            body.AddRange(u);
            return this;
        }

        public byte[] Frame()
        {
            int n = body.Count + 2;
            var f = new byte[n + 2];
            f[0] = (byte)n;
            f[1] = (byte)(n >> 8);
            f[2] = cmd;
            f[3] = scmd;
            body.CopyTo(f, 4);
            return f;
        }
    }
}
