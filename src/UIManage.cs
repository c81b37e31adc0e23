/*
 * Scene-wide UI helpers reached through Self, which the first instance to wake sets.
 */
using UnityEngine;

/// <summary>
/// 界面管理: 找窗口, 全局提示, 离开牌桌
/// </summary>
public class UIManage : MonoBehaviour
{
    private static UIManage self = null;
    public static UIManage Self
    {
        get { return self; }
    }

    void Awake()
    {
        if (self == null) self = this;
    }

    //场景里这个类型的窗口 (窗口不会隐藏 GameObject)
    public T GetFrm<T>() where T : UIFrmBase
    {
        // FindObjectsOfType returns only active objects, which works here because windows stay
        // active; no window gives null.
        T[] frms = Object.FindObjectsOfType<T>();
        return frms.Length > 0 ? frms[0] : null;
    }

    public void ShowAllSuccesTips(string text, int time)
    {
        Debug.Log("提示: " + text);
    }

    //回到大厅
    public void LeaveGame()
    {
        GameRun.Self.Hide();
        Debug.Log("离开牌桌, 回到大厅");
    }
}
