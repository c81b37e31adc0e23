using UnityEngine;

/// <summary>
/// 牌局开始的横幅
/// </summary>
public class uiGameBegin : MonoBehaviour
{
    private static uiGameBegin self = null;
    public static uiGameBegin Self { get { return self; } }

    public bool IsShow { get; private set; }

    void Awake()
    {
        if (self == null) self = this;
    }

    public void Show()
    {
        IsShow = true;
        Debug.Log("牌局开始");
    }

    public void Hide()
    {
        IsShow = false;
    }
}
