using UnityEngine;

public class UIManage : MonoBehaviour
{
    public static UIManage Self;

    public T GetFrm<T>() where T : UIFrmBase { return null; }
    public void ShowAllSuccesTips(string text, int time) { }
    public void LeaveGame() { }
}
