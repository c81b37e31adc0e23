/*
 * Static lobby state: the room list and the current room, both filled by MessageLogic from
 * command-2 messages, plus lookups on them.
 */
using System.Collections.Generic;

/// <summary>
/// 房间列表和当前房间
/// </summary>
public static class Room
{
    public static List<RoomType> RoomList = new List<RoomType>();
    public static CurrRoomInfo currRoomInfo = new CurrRoomInfo();

    public static RoomType GetRoomTypeByRoomIndex(int roomIndex)
    {
        foreach (RoomType room in RoomList)
        {
            if (room.roomIndex == roomIndex)
                return room;
        }
        // No room with that index gives null.
        return null;
    }

    //checkCoin 时还要求金币不低于房间下限
    public static bool checkCanEnterRoom(Player player, RoomType room, bool checkCoin)
    {
        // A negative RoomState blocks entry. The coin check uses only LimitCoin[0] and runs only
        // when checkCoin is set; for example, a minimum of 1000 with 999 coins gives false.
        return room.RoomState >= 0 && (!checkCoin || player.m_Coin0 >= room.LimitCoin[0].limitMin);
    }
}

public class RoomType
{
    public int roomIndex;
    public int RoomState;
    //按金币类型的进入下限
    public CoinLimit[] LimitCoin;
}

public class CoinLimit
{
    public long limitMin;
}

public class CurrRoomInfo
{
    public int roomIndex;
    public byte coinType;
}
