/*
 * Plays whole rounds through the shared TableFixture. Each test rigs the wall and deals with
 * Round, drives the player with text commands to Scene.Command, steps the engine with StepUntil
 * until a condition holds, and asserts on the game's static singletons such as GameRun.Self and
 * uiMainOper.Self. The fixture and those singletons outlive each test, so most tests end with
 * Finish to leave the start or next button for the next test. A test that changes the server's
 * coins, claim timeout or desk type sets the value back in a finally block. The reconnect test
 * runs a second copy of the game as a process and reads its console.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the start's scene against the game-server stand-in.</summary>
[Collection("table")]
public class TableTests
{
    /// <summary>
    /// xUnit builds a new TableTests for each test but hands every one the same fixture, so the
    /// round state one test leaves behind is what the next test starts from.
    /// </summary>
    private readonly TableFixture t;

    public TableTests(TableFixture fixture)
    {
        t = fixture;
    }

    /// <summary>
    /// FindObjectsOfType returns only components on active objects, and only the direct parent's
    /// name is matched, so point must name the holder itself, such as DiscardPoint1 or MeldPoint0.
    /// </summary>
    static List<Majiang> Tiles(string point)
    {
        return Object.FindObjectsOfType<Majiang>().Where(m => m.transform.parent != null && m.transform.parent.name == point).ToList();
    }

    [Fact]
    public void OpenTable_ShowsTheSeatsThePrivateDeskTipAndTheStartButton()
    {
        // a client that has played no round yet opens the private desk
        MessageLogic.G_SuanFenOverState = 0;
        // With the state at 0, Rejoin readies the client only when the server's desk type is 0;
        // otherwise it reconnects and waits for the start button.
        t.Rejoin();
        Assert.True(t.StepUntil(() => UIManage.Self.GetFrm<UIFrmTips>().IsShow));
        // the client sits at site 2: local seat 1 is site 3, seat 2 site 0, seat 3 site 1
        Assert.Equal(new[] { "玩家", "电脑3", "电脑1", "电脑2" }, uiUserinfo.Self.SeatText.Select(x => x.Split(' ')[0]));
        Assert.Contains("8888", UIManage.Self.GetFrm<UIFrmTips>().Text);
        Assert.Equal(1, uiMainOper.Self.ShowType);
    }

    [Fact]
    public void Start_DealsTheHandAndRevealsTheWildTile()
    {
        byte[] hand = { 10, 11, 12, 16, 17, 18, 21, 22, 23, 27, 28, 29, 33, TableFixture.Laizi };
        // No site-3 hand or draws are given, so site 3 holds Ender and draws 32 first, and Finish
        // ends the round once the countdown has discarded for the banker.
        t.Round(hand);
        Assert.Equal(hand.OrderBy(v => v), t.Hand().OrderBy(v => v));
        // Rig puts Pizi at the head of the wall.
        Assert.Equal(TableFixture.Pizi, GameRun.Self.currDeskData.LaiziPi);
        Assert.Equal(new byte[] { TableFixture.Laizi }, GameRun.Self.currDeskData.LaiziArr);
        Assert.All(t.Scene.Hand(), m => Assert.Equal(m.PaiVal == TableFixture.Laizi, m.IsLaizi));
        t.Finish();
    }

    [Fact]
    public void ClickDiscards_ThenEachSeatDraws()
    {
        // The draws go in order: 5, 6 and 7 to sites 3, 0 and 1, then 34 to the client, then 32 to
        // site 3, which wins.
        t.Round(TableFixture.Plain, null, 5, 6, 7, 34, 32);
        // Tile 1 is the leftmost tile, which is 33 in Plain.
        t.Scene.Command("tile 1");
        Assert.Equal(13, t.Hand().Count);
        Assert.Equal(33, PaiArr.CurrDachuPai.PaiVal);
        // Owner counts local seats, so 0 is the client.
        Assert.Equal(0, PaiArr.CurrDachuPai.Owner);
        // the three bots draw and discard, then the client draws 34, set apart at the right
        Assert.True(t.StepUntil(() => t.Hand().Count == 14));
        Assert.Equal(34, t.Hand().Last());
        // The rigged wall holds 136 - (13 + 13 + 14 + 13) = 83 tiles; removing the revealed 39 and
        // the four draws leaves 78.
        Assert.Equal(78, GameRun.Self.currDeskData.DeskLeftPai);
        // Discard points are named by local seat, and each bot has discarded once.
        Assert.Equal(3, Tiles("DiscardPoint1").Count + Tiles("DiscardPoint2").Count + Tiles("DiscardPoint3").Count);
        t.Finish();
    }

    [Fact]
    public void PengOnABotsDiscard_AndPass()
    {
        // Site 3 draws 17 and lets it go for the peng. After the client's discard, site 3 draws 28
        // and lets that go too. Then 5 and 6 go to sites 0 and 1, 7 to the client and 32 to site
        // 3.
        byte[] hand = { 17, 17, 28, 28, 10, 11, 12, 21, 22, 23, 27, 33, 34, 36 };
        t.Round(hand, null, 17, 28, 5, 6, 7, 32);
        int pengs = DayTaskWWW.Self.Pengs;
        t.Click("tile", 33);
        // OperIndex gives the 1-based position of the offered operation, or 0 when it is not
        // offered, so the wait ends once a peng button appears.
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_PENG));
        t.WaitTurn();
        Assert.Equal(new byte[] { 17, 17, 17 }, t.Tiles0Meld());
        // 14 less the discarded 33 and the two 17s laid down leaves 11 before the next discard.
        Assert.Equal(11, t.Hand().Count);
        Assert.Equal(pengs + 1, DayTaskWWW.Self.Pengs);
        t.Click("tile", 36);
        // site 3 draws and lets 28 go: pass
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        t.Scene.Command("pass");
        Assert.True(uiGameOper.Self.pengClick);
        Assert.Empty(uiGameOper.Self.Opers);
        // After 36 goes the hand holds 10, and drawing 7 brings it back to 11.
        Assert.True(t.StepUntil(() => t.Hand().Count == 11));
        Assert.Equal(new byte[] { 17, 17, 17 }, t.Tiles0Meld());
        t.Finish();
    }

    [Fact]
    public void OwnTurnKongs_ConcealedFaceDownUntilTheEnd_AddedKongCompletesItsPeng()
    {
        // The hand count runs 14; 11 after the concealed kong of 35 and its replacement; 10 after
        // discarding 33; 8 after the peng of 17; 7 after discarding 36; 8 after drawing 17; and 8
        // again after the added kong and its replacement.
        byte[] hand = { 35, 35, 35, 35, 17, 17, 10, 11, 12, 21, 22, 23, 33, 36 };
        // Site 3 draws 17 and, on its next turn, 5; sites 0 and 1 draw 6 and 7; the client draws
        // 17 for the added kong; site 3 draws 32.
        t.Round(hand, null, 17, 5, 6, 7, 17, 32);
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_AGANG));
        // the replacement comes from the tail: the wild 40
        Assert.True(t.StepUntil(() => t.Hand().Count == 11));
        t.WaitTurn();
        Assert.Contains(TableFixture.Laizi, t.Hand());
        List<Majiang> kong = Tiles("MeldPoint0").Where(m => m.PaiVal == 35).ToList();
        Assert.Equal(4, kong.Count);
        // TurnRound marks a face-down tile, and the concealed kong stays hidden while the round
        // runs.
        Assert.All(kong, m => Assert.True(m.TurnRound));
        t.Click("tile", 33);
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_PENG));
        t.WaitTurn();
        t.Click("tile", 36);
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_BGANG) > 0));
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_BGANG));
        Assert.True(t.StepUntil(() => t.Tiles0Meld().Count == 8 && t.Hand().Count == 8));
        t.WaitTurn();
        Assert.Equal(new byte[] { 17, 17, 17, 17, 35, 35, 35, 35 }, t.Tiles0Meld().OrderBy(v => v));
        // The added kong's four 17s lie face up.
        Assert.Equal(4, Tiles("MeldPoint0").Count(m => m.PaiVal == 17 && !m.TurnRound));
        t.Finish();
        // The settlement turns the concealed kong face up.
        Assert.All(kong, m => Assert.False(m.TurnRound));
    }

    [Fact]
    public void Ting_DimsTheOtherTiles_ThenPlaysByItself()
    {
        // The client discards first, sites 3, 0 and 1 draw 5, 6 and 7, the client draws 1, and
        // site 3 draws 32 and wins.
        t.Round(TableFixture.Plain, null, 5, 6, 7, 1, 32);
        // Ting is the only operation offered on the deal, so it is the first button.
        Assert.Equal(1, t.OperIndex(PaiOper.OPER_TING));
        t.Scene.Command("op 1");
        // only the discards that leave the hand ready keep their colour, even after a hover-out
        t.Scene.Command("hover 3");
        t.Scene.Command("out 3");
        // In Plain only discarding 33 or 36 leaves the hand ready, so those two stay lit and the
        // rest are dimmed.
        Assert.All(t.Scene.Hand(), m => Assert.Equal(m.PaiVal == 33 || m.PaiVal == 36, m.Color != MjColor.unclick));
        t.Click("tile", 36);
        Assert.True(t.StepUntil(() => GameRun.Self.currDeskData.isTingpai[0]));
        Assert.All(t.Scene.Hand(), m => Assert.Equal(MjColor.unclick, m.Color));
        // the client draws 1 and lets it go without a click
        Assert.True(t.StepUntil(() => PaiArr.CurrDachuPai != null && PaiArr.CurrDachuPai.Owner == 0 && PaiArr.CurrDachuPai.PaiVal == 1, 20));
        t.Finish();
        // the settlement lifts the dim
        Assert.All(t.Scene.Hand(), m => Assert.Equal(MjColor.normal, m.Color));
    }

    [Fact]
    public void Hu_AskedOfTheServer_ThenWinPanelSettlementAndTheStartButton()
    {
        // Ting and then discarding 35 leaves 10 to 15, 21 to 26 and a lone 34, ready on 34. The
        // bots draw 5, 6 and 7, and the client draws the 34 itself.
        byte[] hand = { 10, 11, 12, 13, 14, 15, 21, 22, 23, 24, 25, 26, 34, 35 };
        t.Round(hand, null, 5, 6, 7, 34);
        int wins = DayTaskWWW.Self.Wins;
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_TING));
        t.Click("tile", 35);
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_HU) > 0));
        // No hu request is pending while the button waits for its click.
        Assert.False(GameRun.Self.mjHelper.IsAskingHu);
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_HU));
        Assert.True(t.StepUntil(() => uiSuanfen.Self.SuanfenLines.Count > 0));
        Assert.Contains("屁胡", uiSuanfen.Self.HupaiText);
        Assert.Contains("自摸", uiSuanfen.Self.HupaiText);
        // 10 base x 1 power x 1 fan from each of the three others
        Assert.Contains("得分 30", uiSuanfen.Self.SuanfenLines[0]);
        // Each of the other seats pays 10, so the second line shows -10 against the winner's 30.
        Assert.Contains("得分 -10", uiSuanfen.Self.SuanfenLines[1]);
        Assert.Equal(wins + 1, DayTaskWWW.Self.Wins);
        t.Scene.Command("continue");
        Assert.True(t.StepUntil(() => uiMainOper.Self.ShowType == 1));
        // the server asks for the next round: next starts it with the desk data reset
        Assert.True(t.StepUntil(() => uiMainOper.Self.ShowType == 2, 300));
        // ShowType is 2 here, so Round sends next rather than start.
        t.Round(TableFixture.Plain);
        // The ready flag from the last round has been cleared.
        Assert.False(GameRun.Self.currDeskData.isTingpai[0]);
        t.Finish();
    }

    [Fact]
    public void EmptyWall_IsADrawnGame()
    {
        // The client's hand is scattered tiles and site 3 holds Far3 instead of Ender, so none of
        // the fixture's hands wins. The wall plays to its end, and the single draw 2 replaces the
        // default 32.
        byte[] hand = { 1, 10, 12, 14, 16, 18, 21, 23, 25, 27, 29, 33, 35, 37 };
        t.Round(hand, TableFixture.Far3, 2);
        // The test allows up to 600 game seconds for the whole wall and waits for the start button
        // itself instead of calling Finish.
        Assert.True(t.StepUntil(() => uiMainOper.Self.ShowType == 1, 600));
        Assert.Equal(0, GameRun.Self.currDeskData.DeskLeftPai);
        // A drawn game shows no settlement lines.
        Assert.Empty(uiSuanfen.Self.SuanfenLines);
        Assert.Equal(0, GameRun.Self.currDeskData.CurrGameState);
    }

    [Fact]
    public void Countdown_DiscardsTheTileSetApart()
    {
        t.Round(TableFixture.Plain);
        // The last tile is the one set apart, the 14th tile of the banker's hand.
        byte apart = t.Hand().Last();
        // No click is sent, so only the countdown can discard, within 10 game seconds.
        Assert.True(t.StepUntil(() => t.Hand().Count == 13, 10));
        Assert.Equal(apart, PaiArr.CurrDachuPai.PaiVal);
        t.Finish();
    }

    [Fact]
    public void Hover_HighlightsTheSameTileOnTheTable()
    {
        // Site 3 draws 5 and discards it into DiscardPoint1, sites 0 and 1 draw 6 and 7, and the
        // client draws the other 5.
        t.Round(TableFixture.Plain, null, 5, 6, 7, 5, 32);
        t.Scene.Command("tile 1");
        Assert.True(t.StepUntil(() => t.Hand().Count == 14));
        Majiang discard = Tiles("DiscardPoint1").Single();
        t.Click("hover", 5);
        // Hovering over the hand's 5 lights the same value on the table, and moving out restores
        // its colour.
        Assert.Equal(MjColor.select, discard.Color);
        t.Click("out", 5);
        Assert.Equal(MjColor.normal, discard.Color);
        t.Finish();
    }

    [Fact]
    public void PublicCalls_UnseenCount3DCameraLookAtAndTableHide()
    {
        t.Round(TableFixture.Plain);
        // Plain holds one 33 and the table shows none yet, leaving 3 of the four unseen.
        Assert.Equal(3, GameRun.Self.GetDeskNoShow(33));
        // Seat 0's look-at target is a tile under the client's hand point.
        Assert.Equal("HandPoint0", GameRun.Self.GetHupaiLookAt(0).transform.parent.name);
        CameraAni cam = Object.FindObjectsOfType<CameraAni>().Single();
        GameRun.Self.G_Open3DAni(true);
        Assert.True(cam.Is3D);
        GameRun.Self.G_Open3DAni(false);
        Assert.False(cam.Is3D);
        // Hide and Show switch the whole table object on and off.
        GameRun.Self.Hide();
        Assert.False(t.Scene.Table.activeSelf);
        GameRun.Self.Show();
        Assert.True(t.Scene.Table.activeSelf);
        t.Finish();
    }

    [Fact]
    public void TopUpPrompt_WhenCoinsFallUnderTheRoomLimit()
    {
        // Site 3's self-drawn win takes 10 from each seat, so 105 drops to 95.
        t.Server.Coins[2] = 105;
        try
        {
            t.Round(TableFixture.Plain);
            t.Scene.Command("tile 1");
            t.Finish();
            Assert.Equal(95, Desk.Players[0].m_Coin0);
            Assert.Contains("95", uiUserinfo.Self.SeatText[0]);
            Assert.True(UIManage.Self.GetFrm<UIFrmPayOne>().IsShow);
            t.Scene.Command("ok");
            Assert.False(UIManage.Self.GetFrm<UIFrmPayOne>().IsShow);
        }
        finally
        {
            // Set back because later tests share the server.
            t.Server.Coins[2] = 5000;
        }
    }

    [Fact]
    public void Items_DoubleMuteAndEgg()
    {
        t.Server.UseItem(3, 3, 2, 2, 0);
        t.Server.UseItem(4, 3, 2, 1, 0);
        t.Server.UseItem(5, 0, 2, 1, 50);
        Assert.True(t.StepUntil(() => uiEffObj.Self.LastEff.Contains("50")));
        Assert.Equal(2, GameRun.Self.currDeskData.JiaBeiVal[1]);
        Assert.True(UIFrmGameChat.Self.IsMuted);
    }

    [Fact]
    public void DeskEvents_ALeaveShowsTheStartButton_SentAwayWithTheTip_ThenJoin()
    {
        t.Round(TableFixture.Plain);
        t.Finish();
        // Waits for the server's next-round prompt before a bot leaves.
        Assert.True(t.StepUntil(() => uiMainOper.Self.ShowType == 2, 300));
        t.Server.BotLeave(0);
        // Site 0 is local seat 2, and its seat text empties when it leaves.
        Assert.True(t.StepUntil(() => uiUserinfo.Self.SeatText[2] == ""));
        Assert.Equal(1, uiMainOper.Self.ShowType);
        // EnterRoomRet is set before the server sends the client away, and the tip shown then is
        // strmenkan.
        GameRun.Self.EnterRoomRet = 2;
        t.Server.SendAway();
        UIFrmGirlTips tips = UIManage.Self.GetFrm<UIFrmGirlTips>();
        Assert.True(t.StepUntil(() => tips.IsShow));
        Assert.Equal(ConstString.Constring.strmenkan, tips.Text);
        Assert.True(t.Scene.Table.activeSelf);
        t.Scene.Command("ok");
        // Confirming the tip hides the table.
        Assert.False(t.Scene.Table.activeSelf);
        // back at the table: the players join again
        GameRun.Self.EnterRoomRet = 0;
        // The table is shown again before rejoining; Rejoin then waits for the start button and
        // the server's desk type.
        GameRun.Self.Show();
        t.Rejoin();
        Assert.Equal("电脑1", Desk.Players[2].Nick);
        Assert.Contains("电脑1", uiUserinfo.Self.SeatText[2]);
        Assert.Equal(0, Room.currRoomInfo.roomIndex);
    }

    [Fact]
    public void Advert_DownloadedIntoTheCacheAndShown()
    {
        // The advert's renderer is the only Renderer in the scene, and Single fails otherwise.
        Renderer ad = Object.FindObjectsOfType<Renderer>().Single();
        Assert.True(ad.gameObject.activeSelf);
        Assert.NotNull(ad.material.mainTexture);
        // The fixture's web server answers every path with AdImage, and the cached copy under
        // ImgDir is named 1.
        Assert.Equal(TableFixture.AdImage, File.ReadAllBytes(t.ImgDir + "1"));
    }

    [Fact]
    public void CameraFitsTheScreen()
    {
        // 747 wide by 480 lies halfway between 854 and 640
        Camera cam = Object.FindObjectsOfType<Camera>().Single();
        Assert.Equal(1.745f, cam.transform.localPosition.y, 3);
        Assert.Equal(1.5f, cam.orthographicSize, 3);
        // InitByScreenSize is left disabled once the camera is fitted.
        Assert.False(cam.GetComponent<InitByScreenSize>().enabled);
    }

    [Fact]
    public void FpsLabel()
    {
        // Stepping by 0.05 seconds gives 20 frames a game second, so the label reads 20.00.
        t.StepUntil(() => false, 1);
        Assert.Contains("20.00", GUI.Labels);
    }

    [Fact]
    public void HuWords_NameTheHandAndItsFans()
    {
        GameHuRet ret = new GameHuRet();
        // one-suit seven pairs by self-draw
        ret.Init(0x80, 0x40000001, 0);
        Assert.Equal("清七对 自摸", ret.GetHuName());
        Assert.Equal(16, ret.zongfanshu);
        // seven pairs with terminals on a discard, on the same object: the total starts again
        ret.Init(0x80, 0x20800000, 0);
        Assert.Equal("幺九七对", ret.GetHuName());
        Assert.Equal(128, ret.zongfanshu);
        SuanfenRet sf = new SuanfenRet();
        sf.SetHutype(6, 0, 0);
        Assert.Equal(GameString.cnString.Hu_QingQiDui, sf.HuName);
    }

    [Fact]
    public void Reconnect_ASecondStartRebuildsTheTableDuringAClaim_ThenTheFirstOnItsTurn()
    {
        byte[] hand = { 10, 11, 12, 16, 17, 18, 21, 22, 23, 27, 28, 29, 34, 34 };
        // The client discards 10. Site 3 draws 5, site 0 draws 6, and site 1 draws 34 and lets it
        // go, which offers the client a peng. 7 is the client's next draw and 32 is site 3's.
        t.Round(hand, null, 5, 6, 34, 7, 32);
        // The long claim wait holds the server on the peng offer while the second process
        // connects.
        t.Server.ClaimTimeout = 60;
        t.Click("tile", 10);
        // site 1 lets 34 go: the server waits for the player's claim
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        List<byte> held = t.Hand().OrderBy(v => v).ToList();
        // Runs the game's assembly again as a separate process on the server's port and talks to
        // it through its console.
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(TableScene).Assembly.Location + "\" " + t.Server.Port);
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.StandardOutputEncoding = Encoding.UTF8;
        using (Process second = Process.Start(info))
        {
            try
            {
                // A hand line splits into the label and 13 tiles, which makes 14 fields.
                List<byte> shown = Values(ReadUntil(second, l => l.StartsWith("手牌: ") && l.Split(' ').Length == 14));
                Assert.Equal(held, shown.OrderBy(v => v));
                // it passes and draws 7 (set apart); the pending 34 lies in site 1's discards: a hover on 34 lights it
                ReadUntil(second, l => l.StartsWith("倒计时"));
                second.StandardInput.WriteLine("wait 1");
                second.StandardInput.WriteLine("hover " + (shown.IndexOf(34) + 1));
                ReadUntil(second, l => l == "桌上高亮: 34");
                second.StandardInput.WriteLine("quit");
                // quit must end the process within 10 seconds.
                Assert.True(second.WaitForExit(10000));
            }
            finally
            {
                // Sets the short claim wait back, and kills the second process if it is still
                // running so that a failed assert leaves no process behind.
                t.Server.ClaimTimeout = 2;
                if (!second.HasExited)
                    second.Kill();
            }
        }
        // back on the player's turn: the hand with the drawn 7, then site 3 wins
        t.Scene.Connect(t.Server.Port);
        Assert.True(t.StepUntil(() => t.Hand().Contains(7) && uiDaojishi.Self.TimeLeft > 0));
        Assert.Equal(held.Append((byte)7).OrderBy(v => v), t.Hand().OrderBy(v => v));
        t.Finish();
    }

    [Fact]
    public void Claims_TheServerWaitsOnlyForWhatThePlayerIsOffered()
    {
        // With 60 seconds, a server waiting on a claim the player is not offered would outlast the
        // 20-second waits below.
        t.Server.ClaimTimeout = 60;
        try
        {
            byte[] hand = { 10, 11, 16, 17, 18, 21, 22, 23, 27, 28, 29, 33, 33, 36 };
            // The client discards 36. Site 3 draws 33 and lets it go, and the peng is passed; site
            // 0 draws the other 33; site 1 draws 5; the client draws 7. After ting and discarding
            // 7, site 3 draws 12 and site 0 draws 6.
            t.Round(hand, null, 33, 33, 5, 7, 12, 6, 32);
            t.Click("tile", 36);
            Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
            t.Scene.Command("pass");
            // site 0 lets the other 33 go: no peng again on the value just passed
            Assert.True(t.StepUntil(() => t.Hand().Contains(7), 20), "the server waited on a peng");
            t.WaitTurn();
            t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_TING));
            // Discarding 7 leaves 10 and 11 open, and 9 is not a tile value, so the hand is ready
            // only on 12.
            t.Click("tile", 7);
            // ready on 12, which the player's rules never win on a discard: site 0 plays on
            Assert.True(t.StepUntil(() => PaiArr.CurrDachuPai != null && PaiArr.CurrDachuPai.Owner == 2 && PaiArr.CurrDachuPai.PaiVal == 6, 20), "the server waited on a hu");
            t.Finish();
        }
        finally
        {
            t.Server.ClaimTimeout = 2;
        }
    }

    [Fact]
    public void Banker_TheWinnerDealsTheNextRound()
    {
        // Plain's tile 1 is 33, and after it site 3 draws 32 and wins.
        t.Round(TableFixture.Plain);
        t.Scene.Command("tile 1");
        t.Finish();
        // site 3 won: it deals 14, the player 13, and site 3 lets 7 go first
        byte[] hand = { 10, 11, 12, 16, 17, 18, 21, 22, 23, 27, 28, 29, 33 };
        // Site 3 gets 14 tiles, the Ender hand plus 7, and the client gets 13.
        t.Rig(hand, TableFixture.Ender.Append((byte)7).ToArray(), new byte[] { 5, 6, 34, 32 });
        // No banker is forced, so the server picks one, and the test expects the last winner.
        t.Server.Banker = null;
        t.Scene.Command(uiMainOper.Self.ShowType == 2 ? "next" : "start");
        // Owner 1 is site 3, so a first discard of 7 shows that site 3 dealt.
        Assert.True(t.StepUntil(() => PaiArr.CurrDachuPai != null && PaiArr.CurrDachuPai.Owner == 1 && PaiArr.CurrDachuPai.PaiVal == 7));
        Assert.Equal(hand, t.Hand().OrderBy(v => v));
        t.Finish();
    }

    [Fact]
    public void MatchedDesk_PlayOnCheckReadiesTheClientItself()
    {
        // Empty draws mean the default 32.
        t.Rig(TableFixture.Plain, null, new byte[0]);
        // no settlement ended yet: only the desk check (2_20 type 2) can ready the client
        MessageLogic.G_SuanFenOverState = 0;
        // Desk type 0 makes Rejoin expect a round played on joining; finally sets it back to 1.
        t.Server.DeskType = 0;
        int rounds = DayTaskWWW.Self.Rounds;
        try
        {
            t.Rejoin();
        }
        finally
        {
            t.Server.DeskType = 1;
        }
        Assert.Equal(0, Desk.DeskType);
        // The round played on joining was counted.
        Assert.True(DayTaskWWW.Self.Rounds > rounds);
        // Rejoining with desk type 1 brings the client's desk type back for later tests.
        t.Rejoin();
    }

    static List<byte> Values(string hand)
    {
        // Skips the label, keeps the text after ')' in each field and strips the trailing markers
        // *, + and -, so a field like 3)34* gives 34.
        return hand.Split(' ').Skip(1).Select(x => byte.Parse(x.Split(')')[1].TrimEnd('*', '+', '-'))).ToList();
    }

    static string ReadUntil(Process p, System.Func<string, bool> match)
    {
        Task<string> read = Task.Run(() =>
        {
            string line;
            // Reads on a task so the 30-second wait bounds a silent process; end of output returns
            // null, which fails the NotNull check.
            while ((line = p.StandardOutput.ReadLine()) != null && !match(line))
            {
            }
            return line;
        });
        Assert.True(read.Wait(30000), "the second start printed no such line");
        Assert.NotNull(read.Result);
        return read.Result;
    }
}

static class SceneExtensions
{
    public static List<byte> Tiles0Meld(this TableFixture t)
    {
        // Seat 0's laid-down tiles, read from the CpgPai component on the GameRun object.
        return GameRun.Self.GetComponent<CpgPai>().GetPlayerPai(0);
    }
}
