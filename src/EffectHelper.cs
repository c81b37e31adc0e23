/*
 * Pools effect objects by EffectNameIndex and shows them at seat points or on given transforms.
 * GetEffect reuses an inactive pooled object or gets a new one from ResHelper and adds it to that
 * pool. laterHide deactivates a shown effect after a delay, which frees it for reuse. One CurrPai
 * effect is held in dachuEffect for the current tile, shown by ShowCurrDachu and hidden by
 * HideCurrDachu. Other classes reach the instance through Self.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectHelper : MonoBehaviour
{
    [SerializeField]
    private Transform[] KeyPoint;

    //当前出牌动画
    private GameObject dachuEffect = null;

    private Dictionary<EffectNameIndex, List<GameObject>> dicAlleff = new Dictionary<EffectNameIndex, List<GameObject>>();

    private static EffectHelper self = null;

    public static EffectHelper Self
    {
        get
        {
            return self;
        }
    }

    void Awake()
    {
        // Only the first instance to wake becomes Self, and a pool list is made for every index
        // below EffectMax.
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < (int)EffectNameIndex.EffectMax; i++)
        {
            dicAlleff.Add((EffectNameIndex)i, new List<GameObject>());
        }
    }

    /// <summary>
    /// 显示操作类东西
    /// </summary>
    public void ShowOperEffect(byte playerIndex, PaiOper oper)
    {
        EffectNameIndex typ = EffectNameIndex.None;

        // The OPER_CHI, OPER_PENG, gang-type, OPER_TING and OPER_HU operations map to an effect;
        // any other leaves typ at None and shows nothing.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                typ = EffectNameIndex.Chi;
                break;
            case PaiOper.OPER_PENG:
                typ = EffectNameIndex.Peng;
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                typ = EffectNameIndex.Gang;
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                typ = EffectNameIndex.Ting;
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                typ = EffectNameIndex.Hu;
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
            default:
                break;
        }

        if (typ != EffectNameIndex.None)
        {
            GameObject obj = GetEffect(typ);
            if (obj != null)
            {
                obj.SetActive(true);
            
                Transform ctrans = obj.transform;
                // The effect is parented to the acting player's KeyPoint, reset to its origin and
                // hidden after 1.5 seconds.
                ctrans.parent = KeyPoint[playerIndex];
                ctrans.localPosition = Vector3.zero;
                ctrans.localRotation = Quaternion.identity;
                StartCoroutine(laterHide(obj, 1.5f));
            }
        }
    }

    IEnumerator laterHide(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }

    /// <summary>
    /// 获取对应特效
    /// </summary>
    private GameObject GetEffect(EffectNameIndex idx)
    {
        GameObject eff = null;
        // The loop keeps the last inactive object found, not the first.
        foreach (GameObject go in dicAlleff[idx])
        {
            if (!go.activeSelf)
            {
                eff = go;
            }
        }
        if (eff == null)
        {
            // If ResHelper returns null, null is returned and the pool is unchanged.
            eff = ResHelper.Self.GetEffect(idx);
            if (eff != null)
            {
                dicAlleff[idx].Add(eff);
            }
        }
        return eff;
    }

    /// <summary>
    /// 当前出牌特效
    /// </summary>
    public void ShowCurrDachu(Transform trans)
    {
        // The effect is fetched once and then kept; while it is active, GetEffect does not hand it
        // out to other callers.
        if (dachuEffect == null)
        {
            dachuEffect = GetEffect(EffectNameIndex.CurrPai);
        }
        dachuEffect.SetActive(true);

        Transform ctrans = dachuEffect.transform;
        ctrans.parent = trans;
        ctrans.localPosition = Vector3.zero;
        ctrans.localScale = new Vector3(1,1,1);
        ctrans.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 当前出牌特效隐藏
    /// </summary>
    public void HideCurrDachu()
    {
        if (dachuEffect != null)
        {
            dachuEffect.SetActive(false);
        }
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    public void ShowEffect(EffectNameIndex eff, Transform trans, float time)
    {
        // A time of zero or less shows nothing; the effect copies only the world position of trans
        // and is not parented to it.
        if (time > 0)
        {
            GameObject ceff = GetEffect(eff);
            if (ceff != null)
            {
                Transform ctrans = ceff.transform;
                ctrans.position = trans.position;
                ceff.SetActive(true);
				StartCoroutine(laterHide(ceff, time));
			}
        }
    }
}
