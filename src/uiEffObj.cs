using UnityEngine;

public class uiEffObj : MonoBehaviour
{
    public static uiEffObj Self;

    public void ShowEff(int from, int to, int itemid, int coin) { }
}
