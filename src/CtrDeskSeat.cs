using UnityEngine;

/// <summary>
/// 桌面方位: banker, tiles left on the wall, whose turn. Seats are local indices.
/// </summary>
public class CtrDeskSeat : MonoBehaviour
{
    public void Init()
    {
    }

    public void ShowZhuang(byte playerIndex)
    {
        Debug.Log("庄家 座位" + playerIndex);
    }

    public void ShowLeft(int num)
    {
        Debug.Log("剩余 " + num + " 张");
    }

    public void ShowOper(byte playerIndex)
    {
    }
}
