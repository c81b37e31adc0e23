using System;
using UnityEngine;

public class UIFrmGirlTips : UIFrmBase
{
    public event Action eventFrmHide;

    public void Show(int type, string text, int btn) { }
    public void Hide() { }
}
