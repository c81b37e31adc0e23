using UnityEngine;

public class uiSuanfen : MonoBehaviour
{
    public static uiSuanfen Self;

    public void ShowHupai(GameHuRet ret) { }
    public void ShowSuanfen(SuanfenRet sf, bool show) { }
}
