/*
 * A turn countdown: ShowOper sets TimeLeft and Update counts it down each frame. When it reaches
 * zero, Update hides it and, if GameRun allows a discard, has GameRun discard.
 */
using UnityEngine;

/// <summary>
/// 出牌倒计时, 到时自动出牌
/// </summary>
public class uiDaojishi : MonoBehaviour
{
    private static uiDaojishi self = null;
    public static uiDaojishi Self
    {
        get { return self; }
    }

    // 听牌后自动出牌: 倒计时很短
    public bool IsAutoState;
    // 剩余秒数, 0 = 隐藏
    public float TimeLeft;
    private const float autoTime = 1f;

    void Awake()
    {
        if (self == null) self = this;
    }

    public void ShowOper(int type, int time)
    {
        // In auto state the time argument is ignored and one second is used; type is never used.
        TimeLeft = IsAutoState ? autoTime : time;
        Debug.Log(IsAutoState ? "听牌中, 自动出牌" : "倒计时 " + time + " 秒");
    }

    public void Hide()
    {
        TimeLeft = 0;
    }

    void Update()
    {
        if (TimeLeft <= 0) return;
        TimeLeft -= Time.deltaTime;
        // Hide sets TimeLeft to 0, so a countdown fires only once: 0.01 left with a 0.02 s frame
        // gives -0.01, then 0, and the early return from then on.
        if (TimeLeft > 0) return;
        Hide();
        // 轮到自己出牌: 自动打出一张
        if (GameRun.Self != null && GameRun.Self.CanChupai)
        {
            Debug.Log("时间到, 自动出牌");
            GameRun.Self.DaojishiOver();
        }
    }
}
