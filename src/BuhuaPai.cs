using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮子杠,赖子杠,补花牌
/// </summary>
public class BuhuaPai : PaiArr
{
    public void Init() { }
    public void ShowOper(byte playerIndex, PaiOper oper, byte pai) { }
    public void ReConncet(List<byte>[] pai) { }
    public List<byte> GetPlayerPai(byte playerindex) { return null; }
}
