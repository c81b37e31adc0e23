using System.Collections.Generic;

/// <summary>
/// 当前桌子: Players 按本地序号, 0 为自己
/// </summary>
public static class Desk
{
    public static Player[] Players = { new Player(0), new Player(1), new Player(2), new Player(3) };
    //0 配桌, 1 带密码的私人桌
    public static int DeskType = 0;
    public static int DeskPwd = 0;
    private static byte mySiteId = 0;

    public static byte GetMySiteID()
    {
        return mySiteId;
    }

    public static byte GetPlayerIndexBySiteId(byte siteId)
    {
        return (byte)((siteId - mySiteId + 4) % 4);
    }

    /// <summary>
    /// Players already filled keep their seat: they move to the index of the new seat mapping.
    /// </summary>
    public static void SetMySiteID(byte siteId)
    {
        Player[] old = (Player[])Players.Clone();
        for (int i = 0; i < 4; i++)
        {
            byte index = (byte)((i + mySiteId - siteId + 8) % 4);
            old[i].PlayerIndex = index;
            Players[index] = old[i];
        }
        mySiteId = siteId;
    }

    public static Player GetPlayerByID(int uid)
    {
        foreach (Player p in Players)
        {
            if (p.Uid == uid)
                return p;
        }
        return null;
    }
}

public class Player
{
    public int Uid;
    public string Nick = string.Empty;
    public long m_Coin0;
    public byte State;
    public byte PlayerIndex;
    public int Deskid;
    public bool IsReConnect;
    public int JiabeiNum = 1;
    public int JinYan;

    public Player(byte index)
    {
        PlayerIndex = index;
    }
}
