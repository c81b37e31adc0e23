using UnityEngine;

/// <summary>
/// 桌面方位: banker, tiles left on the wall, whose turn. Seats are local indices, -1 = none.
/// </summary>
public class CtrDeskSeat : MonoBehaviour
{
    public int Zhuang { get; private set; }
    public int Left { get; private set; }
    public int CurrSeat { get; private set; }

    void Awake() { Init(); }

    public void Init()
    {
        Zhuang = -1;
        Left = 0;
        CurrSeat = -1;
    }

    public void ShowZhuang(byte playerIndex)
    {
        Zhuang = playerIndex;
        Debug.Log("庄家 座位" + playerIndex);
    }

    public void ShowLeft(int num)
    {
        Left = num;
        Debug.Log("剩余 " + num + " 张");
    }

    public void ShowOper(byte playerIndex) { CurrSeat = playerIndex; }
}
