// Stand-in for the game server: one table, the connecting client plus three bots, plain rules; not the real server.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    // Tile values: honours 1..7, suits 10..18, 21..29, 32..40. The laizi (wild) fills any tile.
    static class Rules
    {
        public const byte Wild = 43;    // a wildcard that no tile is: the laizi's face value stays

        public static readonly byte[] AllValues = Enumerable.Range(1, 40)
            .Where(v => v <= 7 || (v >= 10 && v <= 18) || (v >= 21 && v <= 29) || v >= 32)
            .Select(v => (byte)v).ToArray();

        // First value of a tile's suit, 0 for honours.
        public static int SuitStart(int v) => v >= 32 ? 32 : v >= 21 ? 21 : v >= 10 ? 10 : 0;

        // The value after v in its suit, wrapping (18 -> 10, 7 -> 1).
        public static byte Next(byte v)
        {
            int s = SuitStart(v);
            if (s == 0) return (byte)(v == 7 ? 1 : v + 1);
            return (byte)(v == s + 8 ? s : v + 1);
        }

        public static string Name(byte t) =>
            t >= 32 ? $"{t}({t - 31}筒)" : t >= 21 ? $"{t}({t - 20}条)" : t >= 10 ? $"{t}({t - 9}万)" : $"{t}(字{t})";

        // Hand code (1 plain, 2 one suit, 5 seven pairs, 6 one-suit seven pairs) of a winning hand,
        // 0 when the concealed tiles do not win. meldTiles: one value per peng or kong.
        public static int Classify(IList<byte> hand, IList<byte> meldTiles, byte laizi, out bool sevenPairs)
        {
            int[] c = new int[41];
            int wilds = 0;
            foreach (byte t in hand)
            {
                if (t == laizi) wilds++;
                else c[t]++;
            }
            sevenPairs = meldTiles.Count == 0 && hand.Count == 14 && SevenPairs(c, wilds);
            if (!sevenPairs && !Standard(c, wilds, hand.Count)) return 0;
            var suits = hand.Where(t => t != laizi).Concat(meldTiles).Select(t => SuitStart(t)).Distinct().ToList();
            bool oneSuit = suits.Count == 1 && suits[0] != 0;
            if (sevenPairs) return oneSuit ? 6 : 5;
            return oneSuit ? 2 : 1;
        }

        public static int Fan(int code) => code == 1 ? 1 : code == 6 ? 16 : 4;

        static bool SevenPairs(int[] c, int wilds)
        {
            int singles = c.Sum(n => n % 2);
            return singles <= wilds;
        }

        // Sets (triplets or runs within one suit) and one pair.
        static bool Standard(int[] c, int wilds, int total)
        {
            if (total % 3 != 2) return false;
            if (wilds >= 2 && Sets(c, wilds - 2)) return true;
            for (int v = 1; v <= 40; v++)
            {
                if (c[v] == 0) continue;
                int use = c[v] >= 2 ? 2 : 1;
                if (use == 1 && wilds == 0) continue;
                c[v] -= use;
                bool ok = Sets(c, wilds - (2 - use));
                c[v] += use;
                if (ok) return true;
            }
            return false;
        }

        // All tiles into sets of three, wilds filling the gaps.
        static bool Sets(int[] c, int wilds)
        {
            int v = 1;
            while (v <= 40 && c[v] == 0) v++;
            if (v > 40) return wilds % 3 == 0;

            int take = c[v] >= 3 ? 3 : c[v];
            if (wilds >= 3 - take)
            {
                c[v] -= take;
                bool ok = Sets(c, wilds - (3 - take));
                c[v] += take;
                if (ok) return true;
            }
            int s = SuitStart(v);
            if (s == 0) return false;
            // v is the lowest tile left, so it may be the first, second or third of a run.
            for (int start = v - 2; start <= v; start++)
            {
                if (start < s || start + 2 > s + 8) continue;
                bool[] had = new bool[3];
                int need = 0;
                for (int i = 0; i < 3; i++)
                {
                    had[i] = c[start + i] > 0;
                    if (had[i]) c[start + i]--;
                    else need++;
                }
                bool ok = need <= wilds && Sets(c, wilds - need);
                for (int i = 0; i < 3; i++)
                    if (had[i]) c[start + i]++;
                if (ok) return true;
            }
            return false;
        }
    }
}
