using UnityEngine;

public class UIFrmGameChat : UIFrmBase
{
    public static UIFrmGameChat Self;

    public void NoChat(int type, Player player) { }
}
