using UnityEngine;

public class uiBtnFunction : MonoBehaviour
{
    public static uiBtnFunction Self;

    public void Init() { }
    public void ReShow() { }
}
