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

    public bool IsShow;

    void Awake()
    {
        if (self == null) self = this;
        IsShow = true;
    }

    //结算时恢复初始状态
    public void Init()
    {
        IsShow = true;
        Debug.Log("功能按钮复位");
    }

    //断线重连后重新显示
    public void ReShow()
    {
        IsShow = true;
        Debug.Log("功能按钮显示");
    }
}
