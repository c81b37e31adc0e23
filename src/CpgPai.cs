using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吃碰杠牌
/// </summary>
public class CpgPai : PaiArr
{
    public void Init() { }
    public void ShowOper(byte playerIndex, PaiOper oper, byte pai, bool ani) { }
    public void ReConnect(List<byte>[] pai, List<PaiOper>[] oper) { }
    public void SetLeftPai(List<byte>[] agangPai) { }
    public void FindPaiChangecol(byte val) { }
    public void gangTurnRound() { }
    public List<byte> GetPlayerPai(byte playerindex) { return null; }
}
