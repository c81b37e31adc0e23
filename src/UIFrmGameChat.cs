/*
 * Keeps the table-chat mute flag and logs its changes; NoChat sets the flag from a mute item's
 * message.
 */
using UnityEngine;

/// <summary>
/// 牌桌聊天, 被禁言时不能发言
/// </summary>
public class UIFrmGameChat : UIFrmBase
{
    private static UIFrmGameChat self = null;
    public static UIFrmGameChat Self
    {
        get { return self; }
    }

    public bool IsMuted;

    void Awake()
    {
        if (self == null) self = this;
    }

    //type: 1 禁言, 0 解除; player 是使用禁言卡的人, 可能为空
    public void NoChat(int type, Player player)
    {
        bool muted = type == 1;
        if (muted)
            Debug.Log(player != null && !string.IsNullOrEmpty(player.Nick) ? "你被 " + player.Nick + " 禁言了" : "你被禁言了");
        else if (IsMuted)
            Debug.Log("禁言解除, 可以聊天了");
        // The unmute line is logged only when the flag was set, but the flag itself is overwritten
        // every time.
        IsMuted = muted;
    }
}
