using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一张麻将牌
/// </summary>
public class Majiang : MonoBehaviour
{
    public event MjClick eventPai;

    public byte PaiVal { get; set; }
    public byte Huase { get { return 0; } }
    public byte Owner { get; set; }
    public bool Visible { get; set; }
    public bool TurnRound { get; set; }
    public bool To2D { get; set; }
    public bool To3D { get; set; }
    public bool ISelected { get; set; }
    public bool EventsEnable { get; set; }
    public Vector3 LocalPos { get; set; }

    public void SetLocalPos(Vector3 pos) { }
    public void SetParent(Transform parent) { }
    public void MoveTo(Vector3 pos) { }
    public void MoveTo(Vector3 pos, float time) { }
    public void MoveTo(Vector3 pos, Vector3 scale, float time) { }
    public void MoveTo(Transform from, Transform to) { }
    public void MoveBack(Vector3 pos, float time) { }
    public void PlayAni(MjAni ani) { }
    public void PlayAni(MjAni ani, bool play) { }
    public void SetLaizi(List<byte> laizi, List<byte> gang) { }
}
