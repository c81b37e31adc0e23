/*
 * Shows a low-coin payment prompt, built from the player's coins and the room's minimum.
 */
using UnityEngine;

/// <summary>
/// 充值提示: 金币低于房间下限
/// </summary>
public class UIFrmPayOne : UIFrmBase
{
    public string Text;

    public void Show(Player player, int type, RoomType room)
    {
        IsShow = true;
        // type picks the LimitCoin entry, so it must be a valid index into that array.
        Text = "金币不足: 你有 " + player.m_Coin0 + " 金币, 本房间至少要 " + room.LimitCoin[type].limitMin + " 金币, 请充值";
        Debug.Log(Text);
    }

    //点击关闭
    public void Hide()
    {
        if (IsShow)
            Debug.Log("充值提示 已关闭");
        IsShow = false;
        Text = null;
    }
}
