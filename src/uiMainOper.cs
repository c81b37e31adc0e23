using UnityEngine;

public class uiMainOper : MonoBehaviour
{
    public static uiMainOper Self;

    public void ShowGameOper(int type) { }
    public void Hide() { }
    public void GameBegin() { }
}
