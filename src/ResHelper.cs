using UnityEngine;

public class ResHelper : MonoBehaviour
{
    public static ResHelper Self;

    public GameObject GetEffect(EffectNameIndex idx) { return null; }
}
