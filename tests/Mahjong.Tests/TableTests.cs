using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the start's scene against the game-server stand-in.</summary>
[Collection("table")]
public class TableTests
{
    private readonly TableFixture t;

    public TableTests(TableFixture fixture)
    {
        t = fixture;
    }

    static List<Majiang> Tiles(string point)
    {
        return Object.FindObjectsOfType<Majiang>().Where(m => m.transform.parent != null && m.transform.parent.name == point).ToList();
    }

    [Fact]
    public void OpenTable_SeatsMapFromTheClientsSite()
    {
        // the client sits at site 2: local seat 1 is site 3, seat 2 site 0, seat 3 site 1
        Assert.Equal(2, Desk.GetMySiteID());
        Assert.Equal(new[] { 10003, 10004, 10001, 10002 }, Desk.Players.Select(p => p.Uid));
        Assert.Equal("玩家", Desk.Players[0].Nick);
        Assert.Equal(1, Desk.DeskType);
        Assert.Equal(100, Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[0].limitMin);
    }

    [Fact]
    public void Start_DealsTheHandAndRevealsTheWildTile()
    {
        byte[] hand = { 10, 11, 12, 16, 17, 18, 21, 22, 23, 27, 28, 29, 33, TableFixture.Laizi };
        t.Round(hand);
        Assert.Equal(hand.OrderBy(v => v), t.Hand().OrderBy(v => v));
        Assert.Equal(TableFixture.Pizi, GameRun.Self.currDeskData.LaiziPi);
        Assert.Equal(new byte[] { TableFixture.Laizi }, GameRun.Self.currDeskData.LaiziArr);
        Assert.All(t.Scene.Hand(), m => Assert.Equal(m.PaiVal == TableFixture.Laizi, m.IsLaizi));
        t.Finish();
    }

    [Fact]
    public void ClickDiscards_ThenEachSeatDraws()
    {
        t.Round(TableFixture.Plain, null, 5, 6, 7, 34, 32);
        t.Scene.Command("tile 1");
        Assert.Equal(13, t.Hand().Count);
        Assert.Equal(33, PaiArr.CurrDachuPai.PaiVal);
        Assert.Equal(0, PaiArr.CurrDachuPai.Owner);
        // the three bots draw and discard, then the client draws 34, set apart at the right
        Assert.True(t.StepUntil(() => t.Hand().Count == 14));
        Assert.Equal(34, t.Hand().Last());
        Assert.Equal(78, GameRun.Self.currDeskData.DeskLeftPai);
        Assert.Equal(3, Tiles("DiscardPoint1").Count + Tiles("DiscardPoint2").Count + Tiles("DiscardPoint3").Count);
        t.Finish();
    }

    [Fact]
    public void PengOnABotsDiscard_AndPass()
    {
        byte[] hand = { 17, 17, 28, 28, 10, 11, 12, 21, 22, 23, 27, 33, 34, 36 };
        t.Round(hand, null, 17, 28, 5, 6, 7, 32);
        t.Click("tile", 33);
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        t.Scene.Command("op " + t.OperIndex(PaiOper.OPER_PENG));
        Assert.True(t.StepUntil(() => GameRun.Self.CanChupai));
        Assert.Equal(new byte[] { 17, 17, 17 }, t.Tiles0Meld());
        Assert.Equal(11, t.Hand().Count);
        t.Click("tile", 36);
        // site 3 draws and lets 28 go: pass
        Assert.True(t.StepUntil(() => t.OperIndex(PaiOper.OPER_PENG) > 0));
        t.Scene.Command("pass");
        Assert.True(uiGameOper.Self.pengClick);
        Assert.Empty(uiGameOper.Self.Opers);
        Assert.True(t.StepUntil(() => t.Hand().Count == 11));
        Assert.Equal(new byte[] { 17, 17, 17 }, t.Tiles0Meld());
        t.Finish();
    }
}

static class SceneExtensions
{
    public static List<byte> Tiles0Meld(this TableFixture t)
    {
        return GameRun.Self.GetComponent<CpgPai>().GetPlayerPai(0);
    }
}
