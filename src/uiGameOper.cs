using UnityEngine;

public class uiGameOper : MonoBehaviour
{
    public static uiGameOper Self;

    public bool pengClick = false;

    public void CheckOper(bool isDachu, byte pai) { }
    public void Hide() { }
    public void HideShowTing() { }
    public void ShowTingBtn(bool val) { }
}
