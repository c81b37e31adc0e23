using UnityEngine;

public class uiUserinfo : MonoBehaviour
{
    public static uiUserinfo Self;

    public void Init() { }
    public void SetUserInfo(byte playerIndex) { }
    public void HideUser(byte playerIndex, bool val) { }
    public void ShowUserInfo(byte playerIndex) { }
    public void ShowUserBei(int[] bei) { }
    public void Reconnect() { }
    public void ReShowUserBei(int[] bei) { }
}
