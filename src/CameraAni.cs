using UnityEngine;

/// <summary>
/// 摄像机动画: cuts are instant.
/// </summary>
public class CameraAni : MonoBehaviour
{
    // 3D 摄像机开着
    public bool Is3D;

    public void Begin()
    {
        LaiziEnd(0);
    }

    public void Open_Acc_Camera(bool val)
    {
        Is3D = val;
        Debug.Log("镜头 3D " + (val ? "开" : "关"));
    }

    public void LaiziBegin(Transform target, float time)
    {
        Majiang pai = target.GetComponent<Majiang>();
        Debug.Log("镜头 看向 " + (pai != null ? pai.PaiVal.ToString() : target.name));
    }

    public void LaiziEnd(float time)
    {
        Debug.Log("镜头 回到桌面");
    }

    public void LaiziEnd2(float time)
    {
        LaiziEnd(time);
    }

    public void Shake(PaiOper oper)
    {
        Debug.Log("镜头 震动 " + SoundHelper.OperName(oper));
    }
}
