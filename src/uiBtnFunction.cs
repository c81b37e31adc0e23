/*
 * Function buttons reduced to log lines: Init and ReShow only write to the log.
 */
using UnityEngine;

/// <summary>
/// 功能按钮 (道具等)
/// </summary>
public class uiBtnFunction : MonoBehaviour
{
    private static uiBtnFunction self = null;
    public static uiBtnFunction Self
    {
        get { return self; }
    }

    void Awake()
    {
        if (self == null) self = this;
    }

    //结算时恢复初始状态
    public void Init()
    {
        Debug.Log("功能按钮复位");
    }

    //断线重连后重新显示
    public void ReShow()
    {
        Debug.Log("功能按钮显示");
    }
}
