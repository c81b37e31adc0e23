/*
 * Keeps the win text and the settlement lines as strings, where empty means hidden. ContinueClick
 * clears both and hands control back to GameRun, which ends the settlement and checks coins.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 胡牌界面和结算界面
/// </summary>
public class uiSuanfen : MonoBehaviour
{
    private static uiSuanfen self = null;
    public static uiSuanfen Self
    {
        get { return self; }
    }

    // 胡牌界面的文字, 空 = 隐藏
    public string HupaiText;
    // 结算界面每行的文字, 空 = 隐藏
    public List<string> SuanfenLines;

    void Awake()
    {
        if (self == null) self = this;
        HupaiText = string.Empty;
        SuanfenLines = new List<string>();
    }

    public void ShowHupai(GameHuRet ret)
    {
        HupaiText = "胡牌: " + ret.GetHuName() + " " + string.Join(" ", ret.hufanshu) + " 得分 " + ret.defen;
        Debug.Log(HupaiText);
    }

    public void ShowSuanfen(SuanfenRet sf, bool show)
    {
        List<string> lines = new List<string>();
        // show false clears the lines without reading sf.
        if (!show)
        {
            SuanfenLines = lines;
            return;
        }
        if (sf.isHuangzhuang)
        {
            lines.Add("荒庄: 本局流局");
        }
        else
        {
            // Four rows, so sf.userNames, ani0, ani1 and defenlong each need four entries.
            for (int i = 0; i < 4; i++)
            {
                // ani0 名称和 ani1 番数并排
                string line = sf.userNames[i] + ":";
                for (int j = 0; j < sf.ani0[i].Count; j++)
                {
                    // ani1 may be shorter than ani0, and a missing entry counts as empty. With
                    // ani0 ["A", ""] and ani1 ["2"], the row gets " A 2", and the blank pair trims
                    // to nothing and is skipped.
                    string fan = j < sf.ani1[i].Count ? sf.ani1[i][j] : string.Empty;
                    string item = (sf.ani0[i][j] + " " + fan).Trim();
                    if (item.Length > 0) line += " " + item;
                }
                lines.Add(line + " 得分 " + sf.defenlong[i]);
            }
        }
        SuanfenLines = lines;
        Debug.Log("结算: " + string.Join(" | ", lines));
    }

    //点击继续
    public void ContinueClick()
    {
        // Continue works only while settlement lines are shown.
        if (SuanfenLines.Count == 0)
        {
            Debug.Log("结算界面没有显示");
            return;
        }
        HupaiText = string.Empty;
        SuanfenLines = new List<string>();
        // The screen is cleared before G_SuanFenOver runs.
        GameRun.Self.G_SuanFenOver();
        // 金币低于房间下限时提示充值
        GameRun.Self.showPay();
    }
}
