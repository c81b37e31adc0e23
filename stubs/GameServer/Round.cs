// Stand-in for the game server: one table, the connecting client plus three bots, plain rules; not the real server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class TableServer
    {
        const byte Discard = 1, Peng = 5, MGang = 6, BGang = 7, AGang = 8, Ting = 12, Hu = 14,
            Haidilao = 16, Daopai = 17, Guo = 18;

        enum Phase { Deal, Reveal, Turn, Claim }
        enum Kind { First, Draw, Meld }     // how the seat whose turn it is got there

        sealed class Seat
        {
            public List<byte> Hand = new List<byte>();
            public List<byte> MeldTiles = new List<byte>();   // one value per peng or kong
            public List<byte> Pengs = new List<byte>();       // pengs not yet made into kongs
            public List<byte> Concealed = new List<byte>();   // concealed kongs
            public bool Ting;
            public byte LastDraw;
            public int Count(byte t) => Hand.Count(x => x == t);
        }

        readonly Random rng = new Random();
        bool running;
        Phase phase;
        byte banker = Me, pizi, laizi;
        byte[] dice;
        int[] kongs = new int[4];       // each seat's kong score this round, in base x power
        int[] doubles = { 1, 1, 1, 1 }; // from the items used this round (2_21 sends them)
        int[] muted = new int[4];
        bool[] empty = new bool[4];     // a bot left: the seat is taken again before the next deal
        double nextRoundAt = -1;        // when 4_100 asks for the next round, -1 = not pending
        byte pengPassed;                // the value the client let go a peng on, as MJHelper.checkPeng
        List<byte> wall;
        Seat[] seats;
        readonly List<byte[]> records = new List<byte[]>();   // 4_60 records [oper, site, tile, 0]

        int cur;            // whose turn (Phase.Turn)
        Kind kind;
        double actAt;       // when a bot acts on its turn

        byte claimTile;     // the discard waiting for claims (Phase.Claim)
        int claimFrom;
        List<byte> clientOpts;
        int clientAnswer;   // -1 while the client may still answer
        double botAt, deadline;

        void OnMessage(byte cmd, byte scmd, byte[] body)
        {
            byte B(int i) => i < body.Length ? body[i] : (byte)0;
            if (cmd != 4) { Log($"ignored message {cmd}_{scmd}"); return; }
            switch (scmd)
            {
                case 1:
                    if (B(0) != 20) Log("client is not ready");
                    else if (running) Log("ready ignored: a round is running");
                    else StartRound();
                    break;
                case 100:
                    if (running) Log("next round ignored: a round is running");
                    else StartRound();
                    break;
                case 10:
                    if (running && phase == Phase.Deal)
                    {
                        phase = Phase.Reveal;
                        Log($"pizi {Rules.Name(pizi)}, laizi {Rules.Name(laizi)}");
                        Send(new Msg(4, 11).U8(0).U8(pizi).U8(1).U8(laizi).U8(1).U8(pizi));
                    }
                    break;
                case 11:
                    if (running && phase == Phase.Reveal) FirstTurn();
                    break;
                case 21:
                    ClientOper(B(1), B(2));
                    break;
                case 22:
                    AnswerHu();
                    break;
                default:
                    Log($"ignored message 4_{scmd}");
                    break;
            }
        }

        void StartRound()
        {
            banker = Banker ?? banker;
            nextRoundAt = -1;
            kongs = new int[4];
            doubles = new[] { 1, 1, 1, 1 };
            muted = new int[4];
            for (int s = 0; s < 4; s++)
            {
                if (!empty[s]) continue;
                empty[s] = false;
                Log($"{Nick(s)} takes seat {s}");
                Send(PlayerMsg(20, s, 0));
            }
            dice = Enumerable.Range(0, 4).Select(_ => (byte)rng.Next(1, 7)).ToArray();

            // The full set less the given tiles, shuffled; it fills hands and the wall.
            var pool = Rules.AllValues.SelectMany(v => Enumerable.Repeat(v, 4)).ToList();
            var given = (Hands ?? new byte[0][]).Where(h => h != null).SelectMany(h => h).Concat(Wall ?? new List<byte>());
            foreach (byte t in given)
                if (!pool.Remove(t)) Log($"more than 4 copies of {Rules.Name(t)} given");
            for (int i = pool.Count - 1; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                (pool[i], pool[j]) = (pool[j], pool[i]);
            }
            seats = new Seat[4];
            for (int s = 0; s < 4; s++)
            {
                seats[s] = new Seat();
                if (Hands != null && s < Hands.Length && Hands[s] != null) seats[s].Hand.AddRange(Hands[s]);
                while (seats[s].Hand.Count < (s == banker ? 14 : 13) && pool.Count > 0)
                {
                    seats[s].Hand.Add(pool[0]);
                    pool.RemoveAt(0);
                }
            }
            seats[banker].LastDraw = seats[banker].Hand[^1];
            wall = new List<byte>(Wall ?? new List<byte>());
            wall.AddRange(pool);
            pizi = wall[0];
            wall.RemoveAt(0);
            laizi = Rules.Next(pizi);
            records.Clear();
            running = true;
            phase = Phase.Deal;

            Log($"round starts: banker seat {banker}, dice {string.Join(",", dice)}, client seat {Me}, wall {wall.Count}");
            for (int s = 0; s < 4; s++)
                Send(new Msg(4, 1).U8(s).U8(20));
            Send(new Msg(4, 12).I32(Power).I32(Base).I32(0).I32(0));
            var deal = new Msg(4, 10).U8(Me).U8(banker).U8(dice[0]).U8(dice[1]).U8(dice[2]).U8(dice[3])
                .U8(0).U8(seats[Me].Hand.Count);
            foreach (byte t in seats[Me].Hand) deal.U8(t);
            Send(deal);
            Log($"client hand: {HandText(Me)}");
        }

        void FirstTurn()
        {
            Log($"{Nick(banker)} (seat {banker}) starts");
            StartTurn(banker, Kind.First);
            Send(new Msg(4, 20).U8(banker).I32(Daopai).U8(0).I32(wall.Count + 1));
        }

        void StartTurn(int s, Kind k)
        {
            phase = Phase.Turn;
            if (s == Me) pengPassed = 0;
            cur = s;
            kind = k;
            actAt = Now + BotDelay;
        }

        void Draw(int s)
        {
            if (wall.Count == 0) { DrawnGame(); return; }
            int count = wall.Count;
            byte t = wall[0];
            wall.RemoveAt(0);
            seats[s].Hand.Add(t);
            seats[s].LastDraw = t;
            StartTurn(s, Kind.Draw);
            Log($"{Nick(s)} draws {Rules.Name(t)}, wall {wall.Count}");
            Send(new Msg(4, 20).U8(s).I32(wall.Count == 0 ? Haidilao : Daopai).U8(t).I32(count));
        }

        // A kong's replacement, from the tail.
        void Replace(int s, byte oper)
        {
            int count = wall.Count;
            byte t = wall[^1];
            wall.RemoveAt(wall.Count - 1);
            seats[s].Hand.Add(t);
            seats[s].LastDraw = t;
            StartTurn(s, Kind.Draw);
            Log($"{Nick(s)} takes replacement {Rules.Name(t)}, wall {wall.Count}");
            Send(new Msg(4, 20).U8(s).I32(oper).U8(t).I32(count));
        }

        void Echo(int s, byte oper, byte t) => Send(new Msg(4, 21).U8(s).U8(oper).U8(t).U8(0));

        void AddRecords(byte oper, int s, byte t, int n)
        {
            for (int i = 0; i < n; i++) records.Add(new byte[] { oper, (byte)s, t, 0 });
        }

        void DoDiscard(int s, byte t, bool ting)
        {
            seats[s].Hand.Remove(t);
            if (ting) seats[s].Ting = true;
            byte oper = ting ? Ting : Discard;
            AddRecords(oper, s, t, 1);
            Log($"{Nick(s)} {(ting ? "declares ting, discards" : "discards")} {Rules.Name(t)}");
            Echo(s, oper, t);

            claimTile = t;
            claimFrom = s;
            clientAnswer = -1;
            clientOpts = new List<byte>();
            if (s != Me)
            {
                // Only what the client's MJHelper offers: no peng again on the value it let go,
                // a kong in ting only when the hand stays ready, no hu on 10-14, 21-25, 32-36.
                Seat c = seats[Me];
                if (t != pengPassed) pengPassed = 0;
                if (!c.Ting && c.Count(t) >= 2 && pengPassed == 0) clientOpts.Add(Peng);
                if (c.Count(t) >= 3 && wall.Count > 0 && (!c.Ting || ReadyWithout(c, t))) clientOpts.Add(MGang);
                bool noHu = t >= 10 && t <= 14 || t >= 21 && t <= 25 || t >= 32 && t <= 36;
                if (c.Ting && !noHu && Wins(Me, t, out _, out _)) clientOpts.Add(Hu);
            }
            // Every discard stays on the table a bot delay (the client checks it too) before play goes on.
            phase = Phase.Claim;
            botAt = Now + BotDelay;
            deadline = Now + ClaimTimeout;
            if (clientOpts.Count > 0) Log($"waiting for the client's claim ({string.Join(", ", clientOpts.Select(o => OpName(o)))}) up to {ClaimTimeout}s");
        }

        // MJHelper.checkMgang in ting: three t out, one wild in, the laizi at face value.
        bool ReadyWithout(Seat c, byte t)
        {
            var hand = new List<byte>(c.Hand);
            for (int i = 0; i < 3; i++) hand.Remove(t);
            hand.Add(Rules.Wild);
            return Rules.Classify(hand, c.MeldTiles, Rules.Wild, out _) != 0;
        }

        byte BotClaim(int s)
        {
            if (Wins(s, claimTile, out _, out _)) return Hu;
            int n = seats[s].Count(claimTile);
            if (n >= 3 && wall.Count > 0) return MGang;
            return n >= 2 ? Peng : (byte)0;
        }

        static string OpName(int o) => o switch
        {
            Discard => "discard", Peng => "peng", MGang => "kong", BGang => "added kong", AGang => "concealed kong",
            Ting => "ting", Hu => "hu", Guo => "pass", _ => o.ToString()
        };

        static int Rank(int oper) => oper == Hu ? 3 : oper == MGang ? 2 : oper == Peng ? 1 : 0;

        void Tick()
        {
            if (nextRoundAt >= 0 && Now >= nextRoundAt)
            {
                nextRoundAt = -1;
                Send(new Msg(4, 100).U8(2));
            }
            if (!running) return;
            if (phase == Phase.Turn && cur != Me && Now >= actAt)
                BotTurn();
            else if (phase == Phase.Claim && Now >= botAt)
            {
                bool waiting = clientOpts.Count > 0 && clientAnswer < 0;
                if (waiting && Now < deadline) return;
                if (waiting) Log("the client's claim timed out: pass");
                ResolveClaims();
            }
        }

        // First claim in seat order after the discarder; hu beats kong beats peng.
        void ResolveClaims()
        {
            int best = -1, bestOper = 0;
            for (int k = 1; k <= 3; k++)
            {
                int s = (claimFrom + k) % 4;
                int op = s == Me ? (clientAnswer == Guo ? 0 : Math.Max(clientAnswer, 0)) : BotClaim(s);
                if (Rank(op) > Rank(bestOper)) { best = s; bestOper = op; }
            }
            if (best < 0) { Draw((claimFrom + 1) % 4); return; }
            if (bestOper == Hu) { Win(best, claimTile, claimFrom); return; }

            Seat seat = seats[best];
            int take = bestOper == Peng ? 2 : 3;
            for (int i = 0; i < take; i++) seat.Hand.Remove(claimTile);
            seat.MeldTiles.Add(claimTile);
            if (bestOper == Peng) seat.Pengs.Add(claimTile);
            records.RemoveAt(records.Count - 1);    // the claimed discard
            AddRecords((byte)bestOper, best, claimTile, take + 1);
            Log($"{Nick(best)} {(bestOper == Peng ? "pengs" : "kongs")} {Rules.Name(claimTile)} from {Nick(claimFrom)}");
            Echo(best, (byte)bestOper, claimTile);
            if (bestOper == MGang)
            {
                KongPay(best, claimFrom, 1);
                Replace(best, MGang);
            }
            else StartTurn(best, Kind.Meld);
        }

        void BotTurn()
        {
            Seat seat = seats[cur];
            if (kind != Kind.Meld)
            {
                if (Wins(cur, 0, out _, out _)) { Win(cur, seat.LastDraw, cur); return; }
                byte four = seat.Hand.Distinct().FirstOrDefault(t => seat.Count(t) == 4);
                if (four != 0 && wall.Count > 0) { ConcealedKong(cur, four); return; }
            }
            byte d = kind == Kind.Draw && seat.Hand.Contains(seat.LastDraw) ? seat.LastDraw : LeastUseful(seat.Hand);
            DoDiscard(cur, d, false);
        }

        // The tile with the fewest partners (same value or near in its suit); laizi last.
        byte LeastUseful(List<byte> hand)
        {
            int Score(byte t)
            {
                if (t == laizi) return 1000;
                int sc = (hand.Count(x => x == t) - 1) * 3;
                if (Rules.SuitStart(t) != 0)
                    foreach (byte x in hand.Distinct())
                        if (x != t && Rules.SuitStart(x) == Rules.SuitStart(t) && Math.Abs(x - t) <= 2)
                            sc += 3 - Math.Abs(x - t);
                return sc;
            }
            return hand.OrderBy(Score).ThenBy(t => t).First();
        }

        void ConcealedKong(int s, byte t)
        {
            seats[s].Hand.RemoveAll(x => x == t);
            seats[s].MeldTiles.Add(t);
            seats[s].Concealed.Add(t);
            AddRecords(AGang, s, t, 4);
            Log($"{Nick(s)} makes a concealed kong of {Rules.Name(t)}");
            Echo(s, AGang, t);
            KongPay(s, -1, 2);
            Replace(s, AGang);
        }

        // Kongs are paid at a win's settlement, in base x power: an exposed kong 1 from the
        // discarder, an added kong 1 and a concealed kong 2 from each other seat. A drawn game pays none.
        void KongPay(int s, int from, int each)
        {
            for (int x = 0; x < 4; x++)
            {
                if (x == s || from >= 0 && x != from) continue;
                kongs[x] -= each;
                kongs[s] += each;
            }
        }

        void ClientOper(byte oper, byte t)
        {
            Seat c = seats?[Me];
            if (running && phase == Phase.Turn && cur == Me)
            {
                if (oper == Discard || oper == Ting)
                {
                    if (c.Hand.Contains(t)) { DoDiscard(Me, t, oper == Ting); return; }
                }
                else if (oper == AGang)
                {
                    if (c.Count(t) == 4 && wall.Count > 0) { ConcealedKong(Me, t); return; }
                }
                else if (oper == BGang)
                {
                    if (c.Pengs.Contains(t) && c.Hand.Contains(t) && wall.Count > 0)
                    {
                        c.Hand.Remove(t);
                        c.Pengs.Remove(t);
                        AddRecords(BGang, Me, t, 1);
                        Log($"{Nick(Me)} adds {Rules.Name(t)} to its peng");
                        Echo(Me, BGang, t);
                        KongPay(Me, -1, 1);
                        Replace(Me, BGang);
                        return;
                    }
                }
                else if (oper == Hu)
                {
                    if (Wins(Me, 0, out _, out _)) { Win(Me, c.Hand.Contains(t) ? t : c.LastDraw, Me); return; }
                }
                else if (oper == Guo)
                {
                    Log("pass on the client's own turn ignored");
                    return;
                }
            }
            else if (running && phase == Phase.Claim && clientAnswer < 0 && clientOpts.Count > 0)
            {
                if (oper == Guo)
                {
                    Log("client passes");
                    clientAnswer = Guo;
                    if (clientOpts.Contains(Peng)) pengPassed = claimTile;
                    return;
                }
                if (clientOpts.Contains(oper) && t == claimTile)
                {
                    Log($"client claims {OpName(oper)} on {Rules.Name(t)}");
                    clientAnswer = oper;
                    return;
                }
            }
            else if (oper == Guo)
            {
                Log("pass with nothing pending ignored");
                return;
            }
            Log($"refused client operation {OpName(oper)} on {t}");
        }

        // 4_22: may the client win now (its 14 on its turn, or its 13 plus the pending discard)?
        void AnswerHu()
        {
            bool selfDraw = running && phase == Phase.Turn && cur == Me;
            bool onDiscard = running && phase == Phase.Claim && claimFrom != Me;
            long h0 = 0, h1 = 0;
            bool yes = (selfDraw || onDiscard) && Wins(Me, selfDraw ? (byte)0 : claimTile, out h0, out h1);
            if (!yes) h0 = h1 = 0;
            Log($"client asks to win: {(yes ? "yes" : "no")}");
            Send(new Msg(4, 22).U8(Me).U8(yes ? 0 : 1).I64(h0).I64(h1).I64(0));
        }

        // Does seat s win with its hand (plus t when t != 0)? h0/h1 are the win words.
        bool Wins(int s, byte t, out long h0, out long h1)
        {
            int code = Classify(s, t, out bool seven);
            h0 = seven ? 0x80 : 0x8000;
            h1 = (t == 0 ? 0x40000000L : 0x20000000L) | (code == 2 || code == 6 ? 1L : 0L);
            return code != 0;
        }

        int Classify(int s, byte t, out bool seven)
        {
            var hand = new List<byte>(seats[s].Hand);
            if (t != 0) hand.Add(t);
            return Rules.Classify(hand, seats[s].MeldTiles, laizi, out seven);
        }

        void Win(int s, byte tile, int from)
        {
            bool selfDraw = s == from;
            int code = Classify(s, selfDraw ? (byte)0 : tile, out _);
            Wins(s, selfDraw ? (byte)0 : tile, out long h0, out long h1);
            int fan = Rules.Fan(code);
            var losers = selfDraw ? Enumerable.Range(0, 4).Where(x => x != s).ToList() : new List<int> { from };
            long each = (long)Base * Power * fan;
            var change = new long[4];
            foreach (int l in losers) { change[l] = -each; change[s] += each; }
            for (int x = 0; x < 4; x++) change[x] += (long)kongs[x] * Base * Power;
            Log($"{Nick(s)} wins on {Rules.Name(tile)} {(selfDraw ? "by self-draw" : "from " + Nick(from))}: code {code}, fan {fan}, +{change[s]}");

            Echo(s, Hu, tile);
            var m48 = new Msg(4, 48).U8(s);
            if (s == Me)
            {
                m48.I32(Base).I32(Power).I32(0).U8(0).U8(0).U8(0).I64(h0).I64(h1).I64(0).I32(fan).U8(losers.Count);
                foreach (int l in losers) m48.U8(l);
            }
            Send(m48);
            var hand = new List<byte>(seats[s].Hand);
            if (!selfDraw) hand.Add(tile);
            Send(ShowHands(s, hand, tile));
            var m50 = new Msg(4, 50).U8(1).U8(0).I32(Base * Power).I32(Base).I32(Power).I32(0)
                .U8(0).U8(0).U8(0).U8(s).U8(from).U8(0xFF).U8(0).I64(code).I64(0).I64(0).U8(4);
            for (int x = 0; x < 4; x++)
                m50.U8(x).I32(x == s ? fan : 0).I32(x == s ? fan : 0).I32(kongs[x]).I64(change[x]).I64(0);
            Send(m50);
            EndRound();
            banker = (byte)s;
            for (int x = 0; x < 4; x++)
            {
                Coins[x] += change[x];
                Send(PlayerMsg(0, x, 0));
            }
            Log($"coins: {string.Join(", ", Coins)}");
        }

        void DrawnGame()
        {
            Log("the wall is empty: drawn game");
            Send(ShowHands(-1, null, 0));
            Send(new Msg(4, 50).U8(2));
            EndRound();
        }

        // The next-round question comes a while after the settlement, unless a round starts first.
        void EndRound()
        {
            running = false;
            nextRoundAt = Now + NextRoundDelay;
        }

        // 4_49: every hand, the rest of the wall, the concealed kongs, the winning tile per site.
        Msg ShowHands(int winner, List<byte> winHand, byte tile)
        {
            var m = new Msg(4, 49).U8(4);
            for (int s = 0; s < 4; s++)
            {
                var hand = s == winner ? winHand : seats[s].Hand;
                m.U8(s).U8(hand.Count);
                foreach (var g in hand.GroupBy(x => x).OrderBy(g => g.Key)) m.U8(g.Key).U8(g.Count());
            }
            m.U8(wall.Count);
            foreach (byte t in wall) m.U8(t);
            m.U8(4);
            for (int s = 0; s < 4; s++)
            {
                m.U8(s).U8(seats[s].Concealed.Count);
                foreach (byte t in seats[s].Concealed) m.U8(t);
            }
            m.U8(4);
            for (int s = 0; s < 4; s++) m.U8(s == winner ? tile : 0);
            return m;
        }

        // 4_60: the table, for a client that comes back during the round.
        Msg TableMsg()
        {
            var m = new Msg(4, 60).U8(banker);
            for (int s = 0; s < 4; s++) m.U8(seats[s].Ting ? 1 : 0);
            for (int s = 0; s < 4; s++) m.U8(seats[s].Hand.Count);
            foreach (var g in seats[Me].Hand.GroupBy(x => x).OrderBy(g => g.Key)) m.U8(g.Key).U8(g.Count());
            foreach (byte d in dice) m.U8(d);
            m.U8(pizi).U8(1).U8(laizi).U8(1).U8(pizi).U8(records.Count);
            foreach (byte[] r in records) m.U8(r[0]).U8(r[1]).U8(r[2]).U8(r[3]);
            int waitfor = phase == Phase.Turn && cur == Me && kind != Kind.Meld ? 1
                : phase == Phase.Claim && clientOpts.Count > 0 && clientAnswer < 0 ? 2 : 0;
            Log($"table sent: waitfor {waitfor}, wall {wall.Count}, {records.Count} records");
            return m.U8(waitfor).U8(wall.Count).U8(banker).I32(Power).I32(Base);
        }

        string HandText(int s) => string.Join(" ", seats[s].Hand.OrderBy(x => x).Select(Rules.Name));
    }
}
