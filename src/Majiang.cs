using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一张麻将牌
/// </summary>
public class Majiang : MonoBehaviour
{
    public event MjClick eventPai;

    private byte paiVal;
    private bool to2D;
    private bool to3D;
    private Vector3 localPos;

    // 换了牌值就去掉赖子标记, 要再 SetLaizi
    public byte PaiVal
    {
        get { return paiVal; }
        set
        {
            if (value != paiVal)
                IsLaizi = false;
            paiVal = value;
        }
    }

    // 花色, MJHelper.getPaiHuase 的区间
    public byte Huase
    {
        get
        {
            if (paiVal < 8) return 1;
            if (paiVal < 19) return 2;
            if (paiVal < 30) return 3;
            if (paiVal < 41) return 4;
            return 0;
        }
    }

    public byte Owner;

    // 隐藏即收起: 再用时是正面朝上的新牌
    public bool Visible
    {
        get { return gameObject.activeSelf; }
        set
        {
            gameObject.SetActive(value);
            if (!value)
                TurnRound = false;
        }
    }

    // 扣着(背面朝上)
    public bool TurnRound;

    // 显示方式: 设为 true 时同时显示这张牌
    public bool To2D
    {
        get { return to2D; }
        set { SetMode(value, to3D && !value); }
    }

    public bool To3D
    {
        get { return to3D; }
        set { SetMode(to2D && !value, value); }
    }

    void SetMode(bool is2D, bool is3D)
    {
        to2D = is2D;
        to3D = is3D;
        if (is2D || is3D)
            Visible = true;
    }

    public bool ISelected;
    public bool EventsEnable;

    public bool IsLaizi;

    // 只能通过 PaiArr.ChangeColor 改
    public MjColor Color;

    // 本位: 设置时牌也放到这里
    public Vector3 LocalPos
    {
        get { return localPos; }
        set
        {
            localPos = value;
            transform.localPosition = value;
        }
    }

    public void SetLocalPos(Vector3 pos)
    {
        LocalPos = pos;
    }

    public void SetParent(Transform parent)
    {
        transform.parent = parent;
    }

    public void MoveTo(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    // 移动都是瞬间完成的, time 不用
    public void MoveTo(Vector3 pos, float time)
    {
        transform.localPosition = pos;
    }

    public void MoveTo(Vector3 pos, Vector3 scale, float time)
    {
        transform.localPosition = pos;
        transform.localScale = scale;
    }

    // 落到 to 的世界位置和朝向; from 只是起点, 瞬移用不到
    public void MoveTo(Transform from, Transform to)
    {
        transform.position = to.position;
        transform.rotation = to.rotation;
    }

    public void MoveBack(Vector3 pos, float time)
    {
        transform.localPosition = pos;
    }

    public void PlayAni(MjAni ani)
    {
        PlayAni(ani, true);
    }

    public void PlayAni(MjAni ani, bool play)
    {
        Animation a = animation;
        if (play && a != null)
            a.Play(ani.ToString());
    }

    public void SetLaizi(List<byte> laizi, List<byte> gang)
    {
        IsLaizi = laizi != null && laizi.Contains(paiVal);
    }

    // 鼠标事件由宿主用 SendMessage 调; 隐藏的牌收不到鼠标
    void OnMouseUpAsButton()
    {
        Raise(0);
    }

    void OnMouseEnter()
    {
        Raise(1);
    }

    void OnMouseExit()
    {
        Raise(2);
    }

    void Raise(int way)
    {
        if (EventsEnable && Visible && eventPai != null)
            eventPai(this, way);
    }
}
