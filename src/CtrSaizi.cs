using UnityEngine;

/// <summary>
/// 色子
/// </summary>
public class CtrSaizi : MonoBehaviour
{
    public void Play(byte a, byte b, float time, bool show)
    {
        Debug.Log("色子 " + a + " " + b);
    }
}
