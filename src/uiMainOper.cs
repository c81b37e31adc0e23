/*
 * Tracks the start and next-round buttons as ShowType. Each click checks that its button is shown,
 * hides it, resets the round in GameRun and sends its request: 4_1 for start, 4_100 for the next
 * round.
 */
using UnityEngine;

/// <summary>
/// 开始 / 下一局 按钮
/// </summary>
public class uiMainOper : MonoBehaviour
{
    private static uiMainOper self = null;
    public static uiMainOper Self
    {
        get { return self; }
    }

    // 0 隐藏, 1 开始按钮, 2 下一局按钮
    public int ShowType;

    void Awake()
    {
        if (self == null) self = this;
    }

    public void ShowGameOper(int type)
    {
        ShowType = type;
        // Any type other than 2 is logged as the start button.
        Debug.Log(type == 2 ? "按钮: 下一局" : "按钮: 开始游戏");
    }

    public void Hide()
    {
        ShowType = 0;
    }

    //牌局开始
    public void GameBegin()
    {
        Hide();
    }

    //点击开始
    public void StartClick()
    {
        if (ShowType != 1)
        {
            Debug.Log("开始按钮没有显示");
            return;
        }
        Hide();
        GameRun.Self.G_Init(true);
        GameMsg.Self.SendMsg_4_1(true);
    }

    //点击下一局
    public void NextClick()
    {
        if (ShowType != 2)
        {
            Debug.Log("下一局按钮没有显示");
            return;
        }
        Hide();
        GameRun.Self.G_Init(true);
        GameMsg.Self.SendMsg_4_100();
    }
}
