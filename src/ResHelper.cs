using UnityEngine;

/// <summary>
/// 资源: the effect art is missing, so each effect is a blank placeholder object.
/// </summary>
public class ResHelper : MonoBehaviour
{
    private static ResHelper self = null;
    public static ResHelper Self
    {
        get { return self; }
    }

    void Awake()
    {
        if (self == null) self = this;
    }

    public GameObject GetEffect(EffectNameIndex idx)
    {
        Debug.Log("特效 " + idx + " (占位)");
        return new GameObject(idx.ToString());
    }
}
