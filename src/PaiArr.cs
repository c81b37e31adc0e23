using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 麻将牌组的基类
/// </summary>
public class PaiArr : MonoBehaviour
{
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

    public static void SetLaizi(List<byte> laizi, List<byte> gang) { }
    public static void ChangeColor(Majiang pai, MjColor col) { }
    public static void ReColor() { }
    public static void UnLockColor() { }
}
