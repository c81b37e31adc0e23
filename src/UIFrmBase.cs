using UnityEngine;

public class UIFrmBase : MonoBehaviour
{
    public static int normalScreenHeight = 480;
    public static int normalScreenWidth = 854;
}
