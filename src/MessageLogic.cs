/*
 * Decodes the lobby and table messages of main command 2 into the static Room and Desk state and
 * raises one event per sub-command. Every message, decoded or not, then goes to
 * event_MessageArrivaled. DealMessage is the only entry point, and each private decoder must read
 * its fields in exactly the wire order, because every read advances the message. A few static
 * flags also track whether the settlement screen is up; the OnGame* calls set them in round order.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void Event_MessageArrivaled(MessageDate msg);
public delegate void Event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc);
public delegate void Event_Desk(int type, string desc);
public delegate void Event_Player_Change(Player p, int type);
public delegate void Event_DecodeMsg_2_75(int itemid, int num, int effictid, int use_uid, int usetarget_uid, int cointype, int coinval, int len, string desc);

/// <summary>
/// 消息分发: 每条消息都发给 event_MessageArrivaled, 主命令 2 (大厅和桌子) 在这里解开
/// </summary>
public static class MessageLogic
{
    /// <summary>
    /// Raised for every message after any command-2 decoding, so subscribers already see the
    /// updated room and desk state.
    /// </summary>
    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_DecodeMsg_2_11 event_DecodeMsg_2_11;
    public static event Event_Desk event_Desk;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_DecodeMsg_2_75 event_DecodeMsg_2_75;

    //算分界面显示中
    public static bool IsInSuanFen = false;
    //8: 算分已结束
    public static int G_SuanFenOverState = 0;

    public static void OnGameStart()
    {
        IsInSuanFen = false;
        // 0 means this round's settlement has not finished; OnSuanFenOver sets it to 8.
        G_SuanFenOverState = 0;
    }

    public static void OnGameSuanFen()
    {
        IsInSuanFen = true;
    }

    public static void OnSuanFenOver()
    {
        IsInSuanFen = false;
        G_SuanFenOverState = 8;
    }

    //本局结束, 不提示下一局
    public static void OnGameOver_NoTick()
    {
        // Leaves G_SuanFenOverState as it is, unlike OnSuanFenOver.
        IsInSuanFen = false;
    }

    //本局结束: 返回 0 时可以马上提示下一局, 算分界面还在时返回非 0
    public static int OnGameOver()
    {
        return IsInSuanFen ? 1 : 0;
    }

    public static void DealMessage(MessageDate msg)
    {
        // Other main commands are not decoded here and only reach event_MessageArrivaled; an
        // unknown sub-command of 2 is passed on the same way.
        if (msg.MessageCmd == 2)
        {
            switch (msg.MessageSCmd)
            {
                case 11: DealMsg_2_11(msg); break;
                case 12: DealMsg_2_12(msg); break;
                case 20: DealMsg_2_20(msg); break;
                case 21: DealMsg_2_21(msg); break;
                case 75: DealMsg_2_75(msg); break;
            }
        }
        // The null check skips the call when nothing is subscribed.
        if (event_MessageArrivaled != null)
            event_MessageArrivaled(msg);
    }

    //房间列表
    private static void DealMsg_2_12(MessageDate msg)
    {
        // The new list replaces the old one whole, and a count of 0 leaves it empty.
        Room.RoomList.Clear();
        // The count is one byte, so there are at most 255 rooms. Each room is an int32 index, an
        // int32 state, a byte count of limits and one int64 minimum per limit.
        byte count = msg.ReadByte();
        for (int i = 0; i < count; i++)
        {
            RoomType room = new RoomType();
            room.roomIndex = msg.ReadInt32();
            room.RoomState = msg.ReadInt32();
            room.LimitCoin = new CoinLimit[msg.ReadByte()];
            for (int k = 0; k < room.LimitCoin.Length; k++)
            {
                room.LimitCoin[k] = new CoinLimit();
                room.LimitCoin[k].limitMin = msg.ReadInt64();
            }
            Room.RoomList.Add(room);
        }
    }

    //进入或离开房间
    private static void DealMsg_2_11(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        byte opt = msg.ReadByte();
        CurrRoomInfo info = new CurrRoomInfo();
        info.roomIndex = msg.ReadInt32();
        info.coinType = msg.ReadByte();
        string desc = msg.ReadString();
        // Replaced on leaving too, so after a leave it holds the room just left.
        Room.currRoomInfo = info;
        // Any opt other than 1 is logged as leaving.
        Debug.Log((opt == 1 ? "进入房间 " : "离开房间 ") + info.roomIndex + " " + desc);
        if (event_DecodeMsg_2_11 != null)
            event_DecodeMsg_2_11(ret, opt, info, desc);
    }

    //桌子状态
    private static void DealMsg_2_20(MessageDate msg)
    {
        byte type = msg.ReadByte();
        // Only type 1 carries the desk fields; for other types nothing more is read and only
        // event_Desk fires.
        if (type == 1)
        {
            int deskId = msg.ReadInt32();
            Desk.DeskType = msg.ReadByte();
            Desk.DeskPwd = msg.ReadInt32();
            Desk.SetMySiteID(msg.ReadByte());
            // Every entry in Desk.Players gets the same desk id, whether or not a player sits
            // there.
            foreach (Player p in Desk.Players)
                p.Deskid = deskId;
            Debug.Log("桌子 " + deskId + " 类型 " + Desk.DeskType + " 座位 " + Desk.GetMySiteID());
        }
        if (event_Desk != null)
            event_Desk(type, string.Empty);
    }

    //桌上玩家变化: 20 加入, 21 离开, 0 信息
    private static void DealMsg_2_21(MessageDate msg)
    {
        byte type = msg.ReadByte();
        // The byte is the server's seat id, which GetPlayerIndexBySiteId turns into the local slot
        // index.
        Player p = Desk.Players[Desk.GetPlayerIndexBySiteId(msg.ReadByte())];
        p.Uid = msg.ReadInt32();
        p.Nick = msg.ReadString();
        p.m_Coin0 = msg.ReadInt64();
        p.State = msg.ReadByte();
        p.JiabeiNum = msg.ReadInt32();
        p.JinYan = msg.ReadInt32();
        p.IsReConnect = msg.ReadByte() == 1;
        // Fired before a leave clears the slot, so subscribers still see the leaving player's
        // fields.
        if (event_DeskPlayerChangeInfo != null)
            event_DeskPlayerChangeInfo(p, type);
        if (type == 21)
            Desk.Players[p.PlayerIndex] = new Player(p.PlayerIndex);
    }

    //道具
    private static void DealMsg_2_75(MessageDate msg)
    {
        int itemid = msg.ReadInt32();
        int num = msg.ReadInt32();
        int effictid = msg.ReadInt32();
        int useUid = msg.ReadInt32();
        int targetUid = msg.ReadInt32();
        int coinType = msg.ReadInt32();
        int coinVal = msg.ReadInt32();
        string desc = msg.ReadString();
        if (event_DecodeMsg_2_75 != null)
            event_DecodeMsg_2_75(itemid, num, effictid, useUid, targetUid, coinType, coinVal, desc.Length, desc);
    }
}
