/*
 * The round-start banner is reduced to a log line, and Hide does nothing.
 */
using UnityEngine;

/// <summary>
/// 牌局开始的横幅
/// </summary>
public class uiGameBegin : MonoBehaviour
{
    private static uiGameBegin self = null;
    public static uiGameBegin Self
    {
        get { return self; }
    }

    void Awake()
    {
        if (self == null) self = this;
    }

    public void Show()
    {
        Debug.Log("牌局开始");
    }

    public void Hide()
    {
    }
}
