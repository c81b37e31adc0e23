using UnityEngine;

/// <summary>
/// 桌面方位
/// </summary>
public class CtrDeskSeat : MonoBehaviour
{
    public void Init() { }
    public void ShowZhuang(byte playerIndex) { }
    public void ShowLeft(int num) { }
    public void ShowOper(byte playerIndex) { }
}
