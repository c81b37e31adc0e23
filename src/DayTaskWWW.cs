using UnityEngine;

/// <summary>
/// 每日任务: 对局, 碰, 杠, 胡的次数
/// </summary>
public class DayTaskWWW : MonoBehaviour
{
    private static DayTaskWWW self = null;
    public static DayTaskWWW Self
    {
        get { return self; }
    }

    public int Rounds;
    public int Pengs;
    public int Gangs;
    public int Wins;

    void Awake()
    {
        if (self == null) self = this;
    }

    //开始一局
    public void Begin()
    {
        Rounds++;
        log();
    }

    //自己 (序号 0) 的碰和杠
    public void Oper(byte playerIndex, PaiOper oper, byte pai)
    {
        if (playerIndex != 0) return;
        if (oper == PaiOper.OPER_PENG)
            Pengs++;
        else if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG)
            Gangs++;
        else
            return;
        log();
    }

    //自己胡牌
    public void Suanfen(SuanfenRet sf)
    {
        if (sf.isHuangzhuang || sf.WinnerIndex != 0) return;
        Wins++;
        log();
    }

    private void log()
    {
        Debug.Log("今日任务: 对局 " + Rounds + " 碰 " + Pengs + " 杠 " + Gangs + " 胡 " + Wins);
    }
}
