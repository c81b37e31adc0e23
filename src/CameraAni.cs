using UnityEngine;

/// <summary>
/// 摄像机动画: cuts are instant; the getters tell what the camera shows.
/// </summary>
public class CameraAni : MonoBehaviour
{
    // 3D 摄像机开着
    public bool Is3D { get; private set; }
    // 正在看的牌, null = 桌面
    public Transform LookAt { get; private set; }
    public PaiOper LastShake { get; private set; }

    public void Begin() { LaiziEnd(0); }

    public void Open_Acc_Camera(bool val)
    {
        Is3D = val;
        Debug.Log("镜头 3D " + (val ? "开" : "关"));
    }

    public void LaiziBegin(Transform target, float time)
    {
        LookAt = target;
        Majiang pai = target.GetComponent<Majiang>();
        Debug.Log("镜头 看向 " + (pai != null ? pai.PaiVal.ToString() : target.name));
    }

    public void LaiziEnd(float time)
    {
        LookAt = null;
        Debug.Log("镜头 回到桌面");
    }

    public void LaiziEnd2(float time) { LaiziEnd(time); }

    public void Shake(PaiOper oper)
    {
        LastShake = oper;
        Debug.Log("镜头 震动 " + SoundHelper.OperName(oper));
    }
}
