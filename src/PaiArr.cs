/*
 * Base class for the tile rows. Its static part tracks every tile whose color has been changed, so
 * the highlights can be undone together. ChangeColor records a tile when it leaves normal and
 * drops it when it is set back, while ReColor and UnLockColor each restore one group.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 麻将牌组的基类
/// </summary>
public class PaiArr : MonoBehaviour
{
    /// <summary>
    /// Four seats, matching the size of keyPoint.
    /// </summary>
    protected const int cnPlayerNum = 4;

    [SerializeField]
    protected GameObject prefPai;
    [SerializeField]
    protected Transform[] keyPoint = new Transform[cnPlayerNum];
    [SerializeField]
    protected Vector3 xoffset;
    [SerializeField]
    protected Vector3 yoffset;
    [SerializeField]
    protected Vector3 zoffset;

    public static Majiang CurrDachuPai;
    public static List<byte> LaiziArr;
    public static List<byte> GangArr;

    // 变过颜色的牌
    private static List<Majiang> colorPai = new List<Majiang>();

    public static void SetLaizi(List<byte> laizi, List<byte> gang)
    {
        LaiziArr = laizi;
        GangArr = gang;
    }

    public static void ChangeColor(Majiang pai, MjColor col)
    {
        // A null tile is ignored.
        if (pai == null)
            return;
        pai.Color = col;
        if (col == MjColor.normal)
            colorPai.Remove(pai);
        else if (!colorPai.Contains(pai))
            colorPai.Add(pai);
    }

    /// <summary>
    /// Back to normal, except unclick tiles: a hover-out must not undo the ting dim.
    /// </summary>
    public static void ReColor()
    {
        Restore(false);
    }

    /// <summary>
    /// The unclick tiles back to normal.
    /// </summary>
    public static void UnLockColor()
    {
        Restore(true);
    }

    // 显示着的牌的值
    protected static List<byte> PaiVals(List<Majiang> pais)
    {
        List<byte> ret = new List<byte>();
        foreach (Majiang pai in pais)
        {
            if (pai.Visible)
                ret.Add(pai.PaiVal);
        }
        return ret;
    }

    private static void Restore(bool unclick)
    {
        // Walks backwards so RemoveAt does not shift the entries still to be visited.
        for (int i = colorPai.Count - 1; i >= 0; i--)
        {
            Majiang pai = colorPai[i];
            // With unclick true this picks the unclick tiles; with false it picks every listed
            // tile whose color is anything else.
            if ((pai.Color == MjColor.unclick) == unclick)
            {
                pai.Color = MjColor.normal;
                colorPai.RemoveAt(i);
            }
        }
    }
}
