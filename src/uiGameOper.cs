/*
 * Offers the claim and win operations found by GameRun's MJHelper, plus a pass. CheckOper waits
 * until no hu question is pending, then copies MJHelper.CurrOper into Opers and lists them. A
 * click sends the chosen operation through GameMsg, except ting, which waits for the tile to
 * discard. The ver counter ties each wait to the Hide that came just before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吃碰杠听胡的操作按钮, 加一个"过"
/// </summary>
public class uiGameOper : MonoBehaviour
{
    private static uiGameOper self = null;
    public static uiGameOper Self
    {
        get { return self; }
    }

    /// <summary>
    /// Set after passing on a peng offer for another player's discard.
    /// </summary>
    public bool pengClick = false;
    // 显示中的操作, 空 = 隐藏
    public List<PlayerOper> Opers;
    // 是不是别人打出的牌
    public bool IsDachu;
    /// <summary>
    /// Raised by every Hide; a waiting coroutine whose captured value no longer matches stops.
    /// </summary>
    private int ver = 0;

    void Awake()
    {
        if (self == null) self = this;
        Opers = new List<PlayerOper>();
    }

    public void CheckOper(bool isDachu, byte pai)
    {
        Hide();
        // Hide runs first, so the coroutine captures the new ver.
        StartCoroutine(waitShow(ver, isDachu));
    }

    // 等服务器回答问胡, 拒绝的胡会从 CurrOper 里去掉
    IEnumerator waitShow(int v, bool isDachu)
    {
        MJHelper helper = GameRun.Self.mjHelper;
        while (helper.IsAskingHu)
        {
            yield return null;
            if (v != ver) yield break;
        }
        // An empty CurrOper leaves the buttons hidden.
        if (helper.CurrOper.Count == 0) yield break;
        IsDachu = isDachu;
        // A copy, so later changes to CurrOper do not alter the shown list.
        Opers = new List<PlayerOper>(helper.CurrOper);
        string text = "操作:";
        for (int i = 0; i < Opers.Count; i++)
        {
            PlayerOper op = Opers[i];
            // Shown numbers start at 1, while OperClick takes a 0-based index; pass is listed as
            // one past the last.
            text += " [" + (i + 1) + "]" + SoundHelper.OperName(op.Oper);
            if (op.Oper != PaiOper.OPER_TING)
            {
                text += " " + op.Pai;
                GameRun.Self.ActiveOperPai(op);
            }
        }
        Debug.Log(text + " [" + (Opers.Count + 1) + "]过");
    }

    //点击第 index 个操作 (从 0 开始)
    public void OperClick(int index)
    {
        if (index < 0 || index >= Opers.Count)
        {
            Debug.Log("没有这个操作");
            return;
        }
        PlayerOper op = Opers[index];
        Hide();
        if (op.Oper == PaiOper.OPER_TING)
        {
            // 听: 接着点要打的牌
            GameRun.Self.tingClick = true;
            GameRun.Self.ActiveOperPai(op);
            // 听牌提示: 打哪张, 胡哪些
            List<string> tips = new List<string>();
            foreach (KeyValuePair<byte, List<byte>> kv in op.tingPaiDic)
                tips.Add("打" + kv.Key + "胡" + string.Join("/", kv.Value));
            Debug.Log("听牌: 请选择要打出的牌 " + string.Join(", ", tips));
        }
        else
        {
            // The third argument is sent as 0.
            GameMsg.Self.SendMsg_4_21(op.Oper, op.Pai, 0);
        }
    }

    //点击过
    public void PassClick()
    {
        if (Opers.Count == 0)
        {
            Debug.Log("没有可以过的操作");
            return;
        }
        // Worked out before Hide, because Hide empties Opers.
        bool peng = false;
        foreach (PlayerOper op in Opers)
        {
            if (op.Oper == PaiOper.OPER_PENG)
                peng = true;
        }
        bool dachu = IsDachu;
        Hide();
        // Resets the highlighted tiles but leaves unclick tiles dimmed.
        PaiArr.ReColor();
        // Only a pass on another player's discard is sent; a pass on one's own tile just hides the
        // buttons.
        if (dachu)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO);
            if (peng) pengClick = true;
        }
    }

    public void Hide()
    {
        ver++;
        Opers = new List<PlayerOper>();
    }

    public void HideShowTing()
    {
    }

    public void ShowTingBtn(bool val)
    {
    }
}
