using System.Collections.Generic;

/// <summary>
/// 牌操作, wire values of the oper byte
/// </summary>
public enum PaiOper
{
    /// <summary>
    /// SoundHelper.operName is indexed by these values. Adding or reordering entries needs that
    /// table changed too.
    /// </summary>
    OPER_NULL = 0,
    OPER_CHUPAI = 1,
    OPER_CHI_L = 2,
    OPER_CHI_M = 3,
    OPER_CHI_R = 4,
    OPER_PENG = 5,
    OPER_MGANG = 6,
    OPER_BGANG = 7,
    OPER_AGANG = 8,
    OPER_PIZI = 9,
    OPER_LAIZIG = 10,
    OPER_BUHUA = 11,
    OPER_TING = 12,
    OPER_JIABEI = 13,
    OPER_HU = 14,
    OPER_ZHAHU = 15,
    OPER_HAIDILAO = 16,//摸最后一张
    OPER_DAOPAI = 17,//摸牌
    OPER_GUO = 18,//过
}

/// <summary>
/// 2/5/8 tiles: wan 10..18, tiao 21..29, tong 32..40
/// </summary>
public enum MajiangVal
{
    /// <summary>
    /// Each suit is nine consecutive values, so 2, 5 and 8 sit at offsets 1, 4 and 7 from the suit
    /// start (wan 10: 11, 14, 17).
    /// </summary>
    ERWAN_MAJIANG = 11,
    WUWAN_MAJIANG = 14,
    BAWAN_MAJIANG = 17,
    ERTIAO_MAJIANG = 22,
    WUTIAO_MAJIANG = 25,
    BATIAO_MAJIANG = 28,
    ERTONG_MAJIANG = 33,
    WUTONG_MAJIANG = 36,
    BATONG_MAJIANG = 39,
}

/// <summary>
/// way 0 click, 1 mouse enter, 2 mouse exit
/// </summary>
public delegate void MjClick(Majiang val, int way);

public enum MjAni
{
    mjNextAni,
    mjTurnOverAni,
    mjStandBigAni,
    mjStandAni,
    mjStandAni1,
    mjMoveBeg,
    mjMoveEnd,
    mjDaopai,
}

public enum MjColor
{
    normal,
    select,
    unclick,
    active,
}

public enum EffectNameIndex
{
    None = -1,
    Chi,
    Peng,
    Gang,
    Ting,
    Hu,
    CurrPai,
    Huang,
    Fangpao,
    Zimo,
    EffectMax,
}

public enum GameState
{
    // 0 idle, 1 continuation, 2 playing, 3 settlement: GameRun's own values
    GAME_DINGQUE = 4,
}

public static class PlayerID
{
    public const byte Player2 = 1;
}

public class PlayerOper
{
    public PaiOper Oper;
    public byte Pai;
    public Dictionary<byte, List<byte>> tingPaiDic;

    /// <summary>
    /// tingPaiDic stays null here. uiGameOper.OperClick iterates it for OPER_TING, so a ting oper
    /// must have it set.
    /// </summary>
    public PlayerOper(byte player, PaiOper oper, byte pai)
    {
        Oper = oper;
        Pai = pai;
    }
}
