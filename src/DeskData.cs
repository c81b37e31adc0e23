/*
 * Holds one desk's round state: laizi and gang values, saizi, current player, seat and operation,
 * zhuang index, arrays with one entry for each of four players, and scoring settings. Init puts
 * each field except rec4_100Cmd back to its start value and sets the game state to GAME_DINGQUE.
 */
using System.Collections.Generic;

/// <summary>
/// 桌子上的数据,区分房间
/// </summary>
public class DeskData
{
    /// <summary>
    /// 癞子牌的值
    /// </summary>
    public byte LaiziPi;

    /// <summary>
    /// 色子堆牌的塞子数值
    /// </summary>
    public byte[] SaiziArr;

    /// <summary>
    /// Init clears these lists in place, so references to them kept elsewhere stay valid across
    /// rounds.
    /// </summary>
    public List<byte> LaiziArr = new List<byte> ();
	public List<byte> GangArr = new List<byte> ();
    /// <summary>
    /// Init replaces the four-entry arrays with new ones, so a reference taken before Init keeps
    /// the old values.
    /// </summary>
    public bool[] isTingpai = new bool[4] { false, false, false, false };
    public bool[] isHaveGang = new bool[4] { false, false, false, false };
    

    public byte rec4_100Cmd;

    /// <summary>
    /// 上打的牌值
    /// </summary>
    public byte CurrPaiVal;

    /// <summary>
    /// 财富值倍率
    /// </summary>
    public int CaifuPower = 1;

    /// <summary>
    /// 本桌筹码值
    /// </summary>
    public int DeskDijin = 1;

    /// <summary>
    /// 桌牌剩余数量
    /// </summary>
    public int DeskLeftPai = 0;

    /// <summary>
    /// 当前拥有操作权限的玩家的序号
    /// </summary>
    public byte CurrPlayerIndex = 255;

    /// <summary>
    /// 当前拥有操作权限的玩家的座位
    /// </summary>
    public byte CurrPlayerSeat = 255;


    /// <summary>
    /// 当前正在进行的命令
    /// </summary>
    public PaiOper CurrOper = PaiOper.OPER_NULL;

    /// <summary>
    /// 局结束后，玩家不点击继续游戏就退出，下局不带币，先做标记
    /// </summary>
    public bool FlgNeedGuoZhuang = false;

    /// <summary>
    /// 当前庄家序
    /// </summary>
    public byte CurrZhuangIndex = 255;

    /// <summary>
    /// 玩家定缺花色
    /// </summary>
    public byte[] DingQueArr = new byte[4] { 0, 0, 0, 0 };

    /// <summary>
    /// 玩家加倍值
    /// </summary>
    public int[] JiaBeiVal = new int[4] { 1, 1, 1, 1 };

    /// <summary>
    /// 玩家封顶值
    /// </summary>
    public int[] JinYan = new int[] { 0, 0, 0, 0 };

    /// <summary>
    /// 最近一次胡牌玩家胡牌的番数
    /// </summary>
    public int LastHuFanShu = 0;

    public byte[] HaveHupai = new byte[4] { 0, 0, 0, 0 };


    public List<byte> BugangPaiNoFen = new List<byte>();

    public int CurrGameState;

    public void Init()
    {
        CaifuPower = 1;
        DeskDijin = 1;
        DeskLeftPai = 0;

        LaiziPi = 0;
        SaiziArr = null;
        LaiziArr.Clear();
		GangArr.Clear();

        // 255 is the reset value for player, seat and zhuang, outside the four entries of the
        // per-player arrays.
        CurrPlayerIndex = 255;
        CurrPlayerSeat = 255;
        CurrOper = PaiOper.OPER_NULL;
        CurrPaiVal = 0;
        CurrZhuangIndex = 255;
        DingQueArr = new byte[4] { 0, 0, 0, 0 };
        JiaBeiVal = new int[4] { 1, 1, 1, 1 };
        JinYan = new int[] { 0, 0, 0, 0 };
        isTingpai = new bool[4] { false, false, false, false };
        isHaveGang = new bool[4] { false, false, false, false };

        FlgNeedGuoZhuang = false;

        LastHuFanShu = 0;

        BugangPaiNoFen.Clear();

        // The state is stored as an int, so the GameState value is cast.
        CurrGameState = (int)GameState.GAME_DINGQUE;

        HaveHupai = new byte[4] { 0, 0, 0, 0 };
    }
}
