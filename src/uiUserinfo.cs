/*
 * Builds each seat's text from Desk.Players and that seat's doubling. The public calls update
 * seats through show, which stores the text and logs only when it changes.
 */
using UnityEngine;

/// <summary>
/// 四个座位的玩家信息: 昵称, 金币, 加倍
/// </summary>
public class uiUserinfo : MonoBehaviour
{
    private static uiUserinfo self = null;
    public static uiUserinfo Self
    {
        get { return self; }
    }

    // 按本地序号 0..3, 隐藏的座位为空
    public string[] SeatText;
    /// <summary>
    /// Doubling per seat, 1 by default; only values above 1 appear in the text.
    /// </summary>
    public int[] Bei;

    void Awake()
    {
        if (self == null) self = this;
        SeatText = new string[] { "", "", "", "" };
        Bei = new int[] { 1, 1, 1, 1 };
    }

    public void Init()
    {
        for (byte i = 0; i < 4; i++) show(i, true);
    }

    public void SetUserInfo(byte playerIndex)
    {
        show(playerIndex, true);
    }

    //val: false 隐藏
    public void HideUser(byte playerIndex, bool val)
    {
        show(playerIndex, val);
    }

    public void ShowUserInfo(byte playerIndex)
    {
        show(playerIndex, true);
    }

    /// <summary>
    /// bei needs at least four entries. A hidden seat takes its new value without being redrawn.
    /// </summary>
    public void ShowUserBei(int[] bei)
    {
        for (byte i = 0; i < 4; i++)
        {
            Bei[i] = bei[i];
            if (!string.IsNullOrEmpty(SeatText[i])) show(i, true);
        }
    }

    //断线重连后全部显示
    public void Reconnect()
    {
        Init();
    }

    public void ReShowUserBei(int[] bei)
    {
        ShowUserBei(bei);
    }

    private void show(byte i, bool val)
    {
        string text = string.Empty;
        // Hiding stores an empty string, the same as a seat that was never shown.
        if (val)
        {
            Player p = Desk.Players[i];
            // With no nick, 500 coins and Bei 2, this gives "空座 金币 500 加倍 x2".
            text = (string.IsNullOrEmpty(p.Nick) ? "空座" : p.Nick) + " 金币 " + p.m_Coin0;
            if (Bei[i] > 1) text += " 加倍 x" + Bei[i];
        }
        // Equal text returns early, so repeated calls log nothing.
        if (text == SeatText[i]) return;
        SeatText[i] = text;
        Debug.Log("座位 " + i + ": " + (val ? text : "隐藏"));
    }
}
