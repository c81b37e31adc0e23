/*
 * A tip window with one confirm button; its Hide fires eventFrmHide once and then drops every
 * subscriber.
 */
using System;
using UnityEngine;

/// <summary>
/// 带确定按钮的提示窗口, 关闭时发出 eventFrmHide
/// </summary>
public class UIFrmGirlTips : UIFrmBase
{
    public event Action eventFrmHide;

    public string Text;

    public void Show(int type, string text, int btn)
    {
        IsShow = true;
        Text = text;
        Debug.Log("提示: " + text + " [确定]");
    }

    //点击确定
    public void Hide()
    {
        if (!IsShow) return;
        IsShow = false;
        Text = null;
        // 每次 Show 都会重新订阅, 所以发出后清空
        Action handler = eventFrmHide;
        // Cleared before the call, so a handler that subscribes again keeps its new subscription.
        eventFrmHide = null;
        if (handler != null) handler();
    }
}
