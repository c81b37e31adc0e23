/*
 * A text tip window: Show stores and logs the text, and Hide clears it.
 */
using UnityEngine;

/// <summary>
/// 文字提示窗口
/// </summary>
public class UIFrmTips : UIFrmBase
{
    public string Text;

    public void Show(string text)
    {
        IsShow = true;
        Text = text;
        Debug.Log("提示: " + text);
    }

    public void Hide()
    {
        IsShow = false;
        Text = null;
    }
}
