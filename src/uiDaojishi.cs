using UnityEngine;

public class uiDaojishi : MonoBehaviour
{
    public static uiDaojishi Self;

    public bool IsAutoState { get; set; }

    public void ShowOper(int type, int time) { }
    public void Hide() { }
}
