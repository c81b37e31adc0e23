using UnityEngine;

public class UIFrmTips : UIFrmBase
{
    public void Show(string text) { }
    public void Hide() { }
}
