/*
 * Turns an item effect into a line of text naming the user, the target and the item, which is kept
 * in LastEff and logged.
 */
using UnityEngine;

/// <summary>
/// 道具效果: 3 加倍, 4 禁言卡, 5 砸蛋, 6 炸弹
/// </summary>
public class uiEffObj : MonoBehaviour
{
    private static uiEffObj self = null;
    public static uiEffObj Self
    {
        get { return self; }
    }

    // 最后一次的效果, 空 = 没有
    public string LastEff;

    void Awake()
    {
        if (self == null) self = this;
        LastEff = string.Empty;
    }

    public void ShowEff(int from, int to, int itemid, int coin)
    {
        string item;
        switch (itemid)
        {
            case 3: item = "加倍"; break;
            case 4: item = "禁言卡"; break;
            case 5: item = "砸蛋"; break;
            case 6: item = "炸弹"; break;
            default: item = "道具" + itemid; break;
        }
        LastEff = seatName(from) + " 对 " + seatName(to) + " 使用 " + item;
        // A coin change of 0 is left out.
        if (coin != 0) LastEff += ", 金币 " + coin;
        Debug.Log(LastEff);
    }

    // -1 = 不在桌上
    private static string seatName(int index)
    {
        // Any index outside 0..3 counts as off the table; an empty nick falls back to the seat
        // number.
        if (index < 0 || index > 3) return "桌外玩家";
        string nick = Desk.Players[index].Nick;
        return string.IsNullOrEmpty(nick) ? "座位 " + index : nick;
    }
}
