using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Net.Sockets;

public class GameMsg : MonoBehaviour {

	private static GameMsg self = null;
	public static GameMsg Self
	{
		get { return GameMsg.self; }
	}
		
	void Awake () 
	{
		// The first live instance to wake becomes Self. Every instance still subscribes, so each one
		// handles every message.
		if(self == null)
			self = this;
				
		MessageLogic.event_MessageArrivaled += DealGameMsg;
	}

	void OnDestroy()
	{
		MessageLogic.event_MessageArrivaled -= DealGameMsg;
		if(self == this)
			self = null;
	}

	private void DealGameMsg(MessageDate msg)
	{
		// This handler takes only main command 4. Sub-commands without a case are ignored.
		if(msg.MessageCmd != 4)
			return;

		switch(msg.MessageSCmd)
		{
		//玩家准备//
		case 1: this.DealMsg_4_1(msg); break;
		//开始//
		case 10:this.DealMsg_4_10(msg); break;
		//翻赖子//
		case 11:this.DealMsg_4_11(msg); break;
		//设置财富//
		case 12:this.DealMsg_4_12(msg); break;
		//弃牌//
		case 20:this.DealMsg_4_20(msg); break;
		//吃碰杠//
		case 21:this.DealMsg_4_21(msg); break;
		//问胡//
		case 22:this.DealMsg_4_22(msg); break;
		//胡//
		case 48:this.DealMsg_4_48(msg); break;
		//设置剩余牌//
		case 49:this.DealMsg_4_49(msg); break;
		//算分//
		case 50:this.DealMsg_4_50(msg); break;
		//重连//
		case 60:this.DealMsg_4_60(msg); break;
		case 100:this.DealMsg_4_100(msg); break;
		}
	}

	//发送消息//

	//玩家准备//
	public void SendMsg_4_1(bool isReady)
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 1);
		// Readiness goes on the wire as 20 for ready and 10 for not ready.
		byte state = 10;
		if(isReady)
			state = 20;

		md.WriteDate(state);
		MessageManage.SendMessage(md);
	}

	//开始//
	public void SendMsg_4_10()
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 10);
		byte siteId = Desk.GetMySiteID();
		md.WriteDate(siteId);
		MessageManage.SendMessage(md);
	}
	//摸牌//
	public void SendMsg_4_11()
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 11);
		byte siteId = Desk.GetMySiteID();

		md.WriteDate(siteId);
		MessageManage.SendMessage(md);
	}
	//try oper//
	public void SendMsg_4_21(PaiOper oper,byte pai = 0,byte type = 0)
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 21);

		byte siteId = Desk.GetMySiteID();
		md.WriteDate(siteId);
		md.WriteDate((byte)oper);
		md.WriteDate(pai);
		md.WriteDate(type);
		MessageManage.SendMessage(md);
	}
	//问胡//
	public void SendMsg_4_22()
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 22);

		byte siteId = Desk.GetMySiteID();
		md.WriteDate(siteId);
		// A zero byte follows the seat id in this request.
		md.WriteDate((byte)0);

		MessageManage.SendMessage(md);
	}
	

	//客户端开始游戏（断线重连的消息）//
	public void SendMsg_4_100()
	{
		MessageDate md = new MessageDate();
		MessageManage.InitMessageHead(md, 4, 100);

		md.WriteDate((byte)1);
		MessageManage.SendMessage(md);
	}


	//接收消息

	//玩家准备回包
	private void DealMsg_4_1(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		byte state = msg.ReadByte();
		byte index = Desk.GetPlayerIndexBySiteId(siteId);
		GameRun.Self.G_PlayerReady(index,state);
	}
	private void DealMsg_4_10(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		byte bankerId = msg.ReadByte();

		byte[] dices = new byte[4];
		for(int i=0;i<4;i++)
		{
			dices[i] = msg.ReadByte();
		}

		// One byte between the dice and the tile count is read and thrown away. Every byte must be
		// consumed in order, or every later field is misread.
		msg.ReadByte();
		byte totalSize = msg.ReadByte();

		List<byte> pais = new List<byte>();
		for(int i=0;i<totalSize;++i)
		{
			pais.Add(msg.ReadByte());
		}

		byte index = Desk.GetPlayerIndexBySiteId(siteId);
		byte bankerIndex = Desk.GetPlayerIndexBySiteId(bankerId);

		// The deal is passed on only when the packet's seat maps to local index 0. Packets for
		// other seats are still read through in full, so the read position stays in step with the
		// packet.
		if(index == 0)
		{
			byte tmpPai;
			for(int i = 0; i < 100; ++i)
			{
				// Shuffles the dealt tiles on the client only, by 100 random swaps of two
				// positions; a swap may pick the same slot twice. Range(1, 100) returns 1 to 99,
				// taken modulo totalSize. If totalSize is zero, the modulo throws
				// DivideByZeroException.
				int r1 = UnityEngine.Random.Range(1, 100) % totalSize;
				int r2 = UnityEngine.Random.Range(1, 100) % totalSize;
				tmpPai = pais[r1];
				pais[r1] = pais[r2];
				pais[r2] = tmpPai;
			}
			GameRun.Self.G_Begin(bankerIndex,dices,pais);

		}
	}
	private void DealMsg_4_11(MessageDate msg)
	{
		msg.ReadByte();
		byte pizi = msg.ReadByte();

		byte laiTypeCount = msg.ReadByte();
		List<byte> laizis = new List<byte>();
		for(byte i = 0; i < laiTypeCount; ++i)
		{
			laizis.Add(msg.ReadByte());
		}

		byte count = msg.ReadByte();
		List<byte> gangs = new List<byte>();
		byte tmpPai;
		for(byte i = 0; i < count; ++i)
		{
			tmpPai = msg.ReadByte();
			if(!laizis.Contains(tmpPai))
				gangs.Add(tmpPai);
		}

		GameRun.Self.G_Fanlaizi(pizi,laizis,gangs);
	}
	//设置胡的类型，胡的分数。。。//
	private void DealMsg_4_12(MessageDate msg)
	{
		int caifu = msg.ReadInt32();
		int dijin = msg.ReadInt32();

		msg.ReadInt32();
		msg.ReadInt32();
		GameRun.Self.G_SetCaifu(caifu,dijin);
	}
	//自己或者其他玩家弃牌,放到碰牌区，显示出来//
	private void DealMsg_4_20(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		PaiOper oper = (PaiOper)msg.ReadInt32();
		byte pai = msg.ReadByte();
		int restPaiSize = msg.ReadInt32();
		byte index = Desk.GetPlayerIndexBySiteId(siteId);

		GameRun.Self.G_Qipai(index,oper,pai,restPaiSize);
	}
	//自己或者其他玩家吃碰或者杠,服务器会发这个消息给自己，也会发给除了自己之外的玩//
	private void DealMsg_4_21(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		PaiOper oper = (PaiOper)msg.ReadByte();
		byte pai = msg.ReadByte();
		byte type = msg.ReadByte();

		byte index = Desk.GetPlayerIndexBySiteId(siteId);
		GameRun.Self.G_Oper(index,oper,pai,type);
	}
	//询问是否可以胡牌//
	private void DealMsg_4_22(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		byte type = msg.ReadByte();
		long pai = msg.ReadInt64(); 	//胡什么牌//
		long LeftPai = msg.ReadInt64(); //剩余牌//
		long isHu = msg.ReadInt64();  //是否可以胡//

		byte index = Desk.GetPlayerIndexBySiteId(siteId);
		if(index == 0)
			GameRun.Self.mjHelper.AskHuCallBack(type,pai,LeftPai,isHu);
	}
	//谁胡的//
	private void DealMsg_4_48(MessageDate msg)
	{
		byte siteId = msg.ReadByte();
		byte index = Desk.GetPlayerIndexBySiteId(siteId);

		// The result is built only when the local player won. The packet is otherwise left unread.
		if(index == 0)
		{
			GameHuRet ret = new GameHuRet();
			ret.userNames[index] = Desk.Players[index].Nick;
			ret.fangjiandijin = msg.ReadInt32();
			ret.caifubeilv = msg.ReadInt32();

			msg.ReadInt32();
			msg.ReadByte();
			msg.ReadByte();
			msg.ReadByte();

			long hutype0 = msg.ReadInt64();
			long hutype1 = msg.ReadInt64();
			long hutype2 = msg.ReadInt64();
			ret.winfan = msg.ReadInt32();

			byte sizeLose = msg.ReadByte();
			ret.losecount = sizeLose;

			for(byte i=0;i<sizeLose;++i)
			{
				msg.ReadByte();

			}

			ret.Init(hutype0,hutype1,hutype2);
		
			GameRun.Self.G_Hupai(ret);
		}
	}
	//设置剩余牌//
	private void DealMsg_4_49(MessageDate msg)
	{
		byte playerCount = msg.ReadByte();

		// The arrays are sized by the count sent in the packet but indexed by local player index.
		// If the index from a seat is not below the count, the assignment throws
		// IndexOutOfRangeException.
		List<byte>[] showPai = new List<byte>[playerCount];
		for(byte i = 0; i < playerCount; ++i)
		{
			byte siteId = msg.ReadByte();

			byte index = Desk.GetPlayerIndexBySiteId(siteId);
			showPai[index] = new List<byte>();
			byte showNum = msg.ReadByte();
			byte pai = 0, count = 0;
			byte totalNum = 0;
			// The shown tiles come as (tile, count) pairs until the running total reaches showNum.
			// A pair with count zero adds nothing, so the loop reads the next pair. totalNum is a
			// byte, so a total above 255 wraps round.
			while(totalNum < showNum)
			{
				pai = msg.ReadByte();
				count = msg.ReadByte();
				for(int k = 0; k < count; ++k)
					showPai[index].Add(pai);

				totalNum += count;
			}
		}

		byte size = msg.ReadByte();
		List<byte> RestPai = new List<byte>();
		for(int i = 0; i < size; ++i)
		{
			RestPai.Add(msg.ReadByte());
		}


		byte agangCount = msg.ReadByte();
		List<byte>[] agangPai = new List<byte>[agangCount];
		for(byte i = 0; i < agangCount; ++i)
		{
			byte siteId = msg.ReadByte();
			byte index = Desk.GetPlayerIndexBySiteId(siteId);
			agangPai[index] = new List<byte>();
			byte count = msg.ReadByte();
			for(int k = 0; k < count; ++k)
				agangPai[index].Add(msg.ReadByte());

		}

		// size is reused here for the count of a third block. Its bytes are read in seat order
		// 0, 1, 2 and so on, and each one is stored at that seat's local index.
		size = msg.ReadByte();
		byte[] lastPai = new byte[playerCount];
		for(byte i = 0; i < size; ++i)
		{
			byte index = Desk.GetPlayerIndexBySiteId(i);
			lastPai[index] = msg.ReadByte();
		}

		GameRun.Self.G_SetLeftPai(showPai,agangPai,RestPai,lastPai);

	}
	//算分//
	private void DealMsg_4_50(MessageDate msg)
	{
		SuanfenRet result = new SuanfenRet();
		//简单处理，4个人，服务端坐北返回的时候，定位还是4//
		byte[] userIndexs = new byte[4];
		for(byte j = 0; j < 4; ++j)
			userIndexs[j] = Desk.GetPlayerIndexBySiteId(j);

		byte resulttype = msg.ReadByte();
		if(resulttype == 2)
		{
			result.isHuangzhuang = true;
			GameRun.Self.G_Suanfen(result);
		}
		else
		{
			msg.ReadByte();

			msg.ReadInt32();			//总底//
			int fangjiandijin = msg.ReadInt32();

			msg.ReadInt32();			//贝率//
			msg.ReadInt32();

			msg.ReadByte();				//当前局号//
			msg.ReadByte();
			msg.ReadByte();
			// -1 marks no player for baohuIndex, which becomes 4 below. huIndex and paoIndex are
			// used as seat indices into userIndexs, so a -1 in either throws
			// IndexOutOfRangeException.
			sbyte huIndex = msg.ReadSByte();
			sbyte paoIndex = msg.ReadSByte();
			sbyte baohuIndex = msg.ReadSByte();
			msg.ReadByte();
			long hutype0 = msg.ReadInt64();
			long hutype1 = msg.ReadInt64();
			long hutype2 = msg.ReadInt64();
			result.SetHutype(hutype0,hutype1,hutype2);

			byte retSize = msg.ReadByte();
			int[] ma = new int[retSize];

			for(byte i = 0; i < retSize; ++i)
			{
				msg.ReadByte();
				int winFan = msg.ReadInt32();
				int handFan = msg.ReadInt32();
				int gangFen = msg.ReadInt32(); //分数,记录在这个表里
				long coinChange = msg.ReadInt64();
				// The third int is the score stored in gangfen. The first int is kept in ma and
				// used as the first animation value.
				result.gangfen[userIndexs[i]] = gangFen;
				msg.ReadInt64();
				ma[i] = winFan;

				long currCoin = Desk.Players[userIndexs[i]].m_Coin0;
				long minCoin = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
				// The player is flagged when their coins plus coinChange fall
				// below the room's minimum coin limit. For example, 500 coins with -450 leaves 50,
				// which is under a limit of 100, so the flag is set.
				long myCoinAfter = currCoin + coinChange;
				if(myCoinAfter < minCoin)
				{
					result.isdafei[userIndexs[i]] = true;
				}

				result.Caifubeilv = GameString.cnString.Sf_djjb+":" + fangjiandijin.ToString() + GameString.cnString.Sf_bei;
				result.userNames[userIndexs[i]] = Desk.Players[userIndexs[i]].Nick;

                if (huIndex == i)
                {
                    // When the winner's seat is also the paoIndex seat, the win is self-drawn
                    // (zimo). Otherwise the paoIndex seat is recorded as the player who discarded
                    // the winning tile.
                    if (paoIndex != i)
                        result.PaoIndex = userIndexs[paoIndex];
                    if (paoIndex == i)
                    {
                        result.isZimo = true;
                        result.AddAniString(userIndexs[i], GameString.cnString.Sf_zimo + GameString.cnString.Sf_hu, winFan, 1);
                    }
                    else
                        result.AddAniString(userIndexs[i], GameString.cnString.Sf_hu, winFan, 1);

					// isPihu is read after SetHutype has run, so the hand-name label depends on
					// the three fan fields read above.
					if(result.isPihu)
                    {
						result.AddAniString(userIndexs[i], " ", handFan, 1);
                    }
					else
					{
						result.AddAniString(userIndexs[i], result.HuName, handFan, 1);
					}
							
					
                    result.AddAniString(userIndexs[i], GameString.cnString.Sf_gang , gangFen, 1);


                }
                else if (paoIndex == i)
                {
                    result.AddAniString(userIndexs[i], GameString.cnString.sf_dianpao, winFan, 1);
					result.AddAniString(userIndexs[i], " ", handFan, 1);
                    result.AddAniString(userIndexs[i], " ", gangFen, 1);
                }
                else
                {
                    result.AddAniString(userIndexs[i], " ", winFan, 1);
                    result.AddAniString(userIndexs[i], " ", handFan, 1);
                    result.AddAniString(userIndexs[i], " ", gangFen, 1);
                }
				result.defenlong[userIndexs[i]] = coinChange;
            }
            if (baohuIndex != -1)
            {
                result.baohuIndex = userIndexs[baohuIndex];
            }
            else
            {
                result.baohuIndex = 4;
            }
			result.WinnerIndex = userIndexs[huIndex];

			GameRun.Self.G_Suanfen(result);
		}
	}
	//客户端请求重连//
	private void DealMsg_4_60(MessageDate msg)
	{
		msg.ReadByte();

		byte[] siteHandNums = new byte[4];
		byte[] handNums = new byte[4];
		byte index;
		byte[] siteIndexs = new byte[4];
		byte[] tingFlags = new byte[4];
		for(byte i = 0; i < 4; ++i)
		{
			siteIndexs[i] = Desk.GetPlayerIndexBySiteId(i);
			// Values are read in seat order and stored at each seat's local index. Hand counts
			// are remapped the same way, so handNums[0] belongs to the local player.
			tingFlags[siteIndexs[i]] = msg.ReadByte();
		}

		msg.ReadDate(ref siteHandNums);
		for(byte i=0;i<4;++i)
		{
			index = Desk.GetPlayerIndexBySiteId(i);
			handNums[index] = siteHandNums[i];
		}
		List<byte> myPai = new List<byte>();
		{
			index = 0;
			byte pai;
			byte num;
			// handNums[0] is the local player's tile count, and tiles come as (tile, count)
			// pairs until that count is reached. index is reused here as the running total.
			while(index < handNums[0])
			{
				pai = msg.ReadByte();
				num = msg.ReadByte();
				for(int k = 0; k < num; ++ k)
				{
					myPai.Add(pai);
				}
				index += num;
			}
		}

		//把我的牌提取出来//

		byte[] dices = new byte[4];
		msg.ReadDate(ref dices);
		byte pizi = msg.ReadByte();

		byte laiziCount = msg.ReadByte();
		List<byte> laizis = new List<byte>();
		for(int i = 0; i < laiziCount; ++i)
		{
			laizis.Add(msg.ReadByte());
		}

		byte gangCount = msg.ReadByte();
		List<byte> gangs = new List<byte>();
		for(int i = 0; i < gangCount; ++i)
		{
			byte tmpPai = msg.ReadByte();
			// Tiles already in the laizi list are skipped, so a tile value found in both lists is
			// kept only once.
			if(!laizis.Contains(tmpPai))
				gangs.Add(tmpPai);
		}

		List<byte[]> ChuPais = new List<byte[]>();
		byte recordCount = msg.ReadByte();
		for(int p = 0; p < recordCount; ++p)
		{
			byte[] pais = new byte[4];
			msg.ReadDate(ref pais);
			ChuPais.Add(pais);
		}

		byte waitfor = msg.ReadByte();
		byte leftNum = msg.ReadByte();
		byte bankerIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());

		int caifu = msg.ReadInt32();
		int dijin = msg.ReadInt32();

		GameRun.Self.G_ReConnect(handNums,myPai,tingFlags,leftNum,bankerIndex,dices,pizi,laizis,gangs,caifu,dijin,ChuPais,waitfor);
	}


	private void DealMsg_4_100(MessageDate msg)
	{
		byte type = msg.ReadByte();
		GameRun.Self.currDeskData.rec4_100Cmd = type;

		// The next-round prompt appears only for type 2 and when OnGameOver returns 0. The type is
		// stored before this check in every case.
		if(type == 2 && MessageLogic.OnGameOver() == 0)
		{
			//需要进行下一局回答
			uiMainOper.Self.ShowGameOper(2); //type 1晋级赛请求 2下一局请求
		}

	}


}
