using UnityEngine;

/// <summary>
/// 色子
/// </summary>
public class CtrSaizi : MonoBehaviour
{
    public byte DiceA { get; private set; }
    public byte DiceB { get; private set; }
    public bool IsShown { get; private set; }

    public void Play(byte a, byte b, float time, bool show)
    {
        DiceA = a;
        DiceB = b;
        IsShown = show;
        Debug.Log("色子 " + a + " " + b);
    }
}
