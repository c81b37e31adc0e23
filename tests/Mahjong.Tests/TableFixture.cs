using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("table")]
public class TableCollection : ICollectionFixture<TableFixture>
{
}

/// <summary>
/// The one table every scene test shares (the game's singletons keep their first instance),
/// with the game-server stand-in and a loopback web server for the advert. Each test deals its
/// own round from a rigged wall: the client (site 2, local seat 0) is the banker, sites 0 and 1
/// hold hands that never claim or win, and site 3 (local seat 1) waits on 32 (or the wild 40)
/// to end the round.
/// </summary>
public class TableFixture : IDisposable
{
    public static readonly byte[] Far0 = { 1, 2, 3, 4, 5, 6, 7, 10, 13, 16, 21, 24, 27 };
    public static readonly byte[] Far1 = { 1, 2, 3, 4, 5, 6, 7, 12, 15, 18, 23, 26, 29 };
    public static readonly byte[] Far3 = { 1, 2, 3, 4, 5, 6, 7, 11, 14, 17, 22, 25, 28 };
    public static readonly byte[] Ender = { 10, 11, 12, 13, 14, 15, 21, 22, 23, 24, 25, 26, 32 };
    // tile 1 (the leftmost) is 33; discarding 36 or 33 leaves it ready
    public static readonly byte[] Plain = { 10, 11, 12, 16, 17, 18, 21, 22, 23, 27, 28, 29, 33, 36 };
    public const byte Pizi = 39, Laizi = 40;
    public static readonly byte[] AdImage = { 137, 80, 78, 71, 1, 2, 3 };

    public readonly TableServer Server = new TableServer();
    public readonly TableScene Scene;
    public readonly string ImgDir = Path.Combine(Path.GetTempPath(), "mj-test-" + Guid.NewGuid().ToString("N")) + "/";
    private readonly HttpListener web = new HttpListener();

    public TableFixture()
    {
        Server.BotDelay = 0.02;
        Server.ClaimTimeout = 2;
        Server.NextRoundDelay = 2;
        Server.Start();
        int webPort = FreePort();
        web.Prefixes.Add("http://127.0.0.1:" + webPort + "/");
        web.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = web.GetContext();
                    ctx.Response.OutputStream.Write(AdImage, 0, AdImage.Length);
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
        }) { IsBackground = true }.Start();
        GameConfig.URL_GameAdPic = "http://127.0.0.1:" + webPort + "/ad/{0}_{1}.png";
        GameConfig.ImgDataPath = ImgDir;
        Screen.width = 747;
        Scene = new TableScene();
        Scene.Connect(Server.Port);
        Assert.True(StepUntil(() => uiMainOper.Self != null && uiMainOper.Self.ShowType == 1));
    }

    public void Dispose()
    {
        Server.Stop();
        web.Close();
    }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Steps the engine fast (20 frames a game second) until done, up to that much game time.</summary>
    public bool StepUntil(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            Scene.Step(0.05f);
            if (done())
                return true;
            Thread.Sleep(1);
        }
        return false;
    }

    public List<byte> Hand()
    {
        return Scene.Hand().Select(m => m.PaiVal).ToList();
    }

    /// <summary>
    /// The next round's wall. draws: the wall's draws in order (site 3, 0, 1, the client, ...),
    /// by default 32 ending the round at site 3's first draw.
    /// </summary>
    public void Rig(byte[] client, byte[] site3, byte[] draws)
    {
        Server.Banker = 2;
        Server.Hands = new[] { Far0, Far1, client, site3 ?? Ender };
        if (draws.Length == 0)
            draws = new byte[] { 32 };
        List<byte> rest = new List<byte>();
        for (byte v = 1; v <= 40; v++)
        {
            if (v == 8 || v == 9 || v == 19 || v == 20 || v == 30 || v == 31)
                continue;
            int n = 4 - Server.Hands.Sum(h => h.Count(t => t == v)) - draws.Count(t => t == v) - (v == Pizi ? 1 : 0);
            Assert.True(n >= 0, "more than four of " + v);
            rest.AddRange(Enumerable.Repeat(v, n));
        }
        // the tiles that end the round go to the tail
        Server.Wall = new[] { Pizi }.Concat(draws).Concat(rest.OrderBy(t => t == 32 || t == Laizi).ThenBy(t => t)).ToList();
    }

    /// <summary>Starts a round as the player does (start, or next once the server asks) and waits for its first turn.</summary>
    public void Round(byte[] client, byte[] site3 = null, params byte[] draws)
    {
        Rig(client, site3, draws);
        if (uiMainOper.Self.ShowType == 0)
            Finish();
        Scene.Command(uiMainOper.Self.ShowType == 2 ? "next" : "start");
        Assert.True(StepUntil(() => Hand().Count == client.Length && uiDaojishi.Self.TimeLeft > 0), "no first turn");
    }

    /// <summary>Plays on (the countdown discards for the player) until the round is over and the start (or next) button is back.</summary>
    public void Finish()
    {
        Assert.True(StepUntil(() => uiSuanfen.Self.SuanfenLines.Count > 0 || uiMainOper.Self.ShowType > 0, 300), "round did not end");
        Scene.Command("continue");
        Assert.True(StepUntil(() => uiMainOper.Self.ShowType > 0), "no start button after the round");
    }

    /// <summary>
    /// Joins the table again. Once a settlement is over, joining readies the client by itself
    /// (GameRun's desk init), as does a matched desk: that round is played out.
    /// </summary>
    public void Rejoin()
    {
        bool ready = MessageLogic.G_SuanFenOverState == 8 || Server.DeskType == 0;
        Scene.Connect(Server.Port);
        if (ready)
        {
            Assert.True(StepUntil(() => Hand().Count == 14 && uiDaojishi.Self.TimeLeft > 0 && uiMainOper.Self.ShowType == 0), "no round on joining");
            Finish();
        }
        Assert.True(StepUntil(() => Desk.DeskType == Server.DeskType && uiMainOper.Self.ShowType > 0), "no start button on joining");
    }

    /// <summary>Waits until the player may discard and the hand takes clicks.</summary>
    public void WaitTurn()
    {
        Assert.True(StepUntil(() => GameRun.Self.CanChupai && Scene.Hand().All(m => m.EventsEnable)), "not the player's turn");
    }

    /// <summary>Clicks the hand's first tile of that value.</summary>
    public void Click(string action, byte val)
    {
        Scene.Command(action + " " + (Hand().IndexOf(val) + 1));
    }

    public int OperIndex(PaiOper oper)
    {
        return uiGameOper.Self.Opers.FindIndex(o => o.Oper == oper) + 1;
    }
}
