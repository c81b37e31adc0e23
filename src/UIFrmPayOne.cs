using UnityEngine;

public class UIFrmPayOne : UIFrmBase
{
    public void Show(Player player, int type, RoomType room) { }
}
