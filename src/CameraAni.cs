using UnityEngine;

/// <summary>
/// 摄像机动画
/// </summary>
public class CameraAni : MonoBehaviour
{
    public void Begin() { }
    public void Open_Acc_Camera(bool val) { }
    public void LaiziBegin(Transform target, float time) { }
    public void LaiziEnd(float time) { }
    public void LaiziEnd2(float time) { }
    public void Shake(PaiOper oper) { }
}
