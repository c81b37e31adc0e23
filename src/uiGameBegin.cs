using UnityEngine;

public class uiGameBegin : MonoBehaviour
{
    public static uiGameBegin Self;

    public void Show() { }
    public void Hide() { }
}
