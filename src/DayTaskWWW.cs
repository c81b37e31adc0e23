using UnityEngine;

public class DayTaskWWW : MonoBehaviour
{
    public static DayTaskWWW Self;

    public void Begin() { }
    public void Oper(byte playerIndex, PaiOper oper, byte pai) { }
    public void Suanfen(SuanfenRet sf) { }
}
