using UnityEngine;

public class SoundHelper : MonoBehaviour
{
    public static SoundHelper Self;

    public void PlaySound(string name) { }
    public void PlayOper(byte playerIndex, PaiOper oper, byte pai) { }
}
