using UnityEngine;

/// <summary>
/// 窗口基类: 窗口不隐藏 GameObject, 用 IsShow 表示是否显示
/// </summary>
public class UIFrmBase : MonoBehaviour
{
    public bool IsShow;

    public static int normalScreenHeight = 480;
    // 按屏幕宽高比换算的宽度, 854x480 时为 854
    public static int normalScreenWidth
    {
        get { return normalScreenHeight * Screen.width / Screen.height; }
    }
}
