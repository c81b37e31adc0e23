/*
 * Keeps the local player's mahjong hand as a count per tile value and works out which actions
 * (peng, gang, hu, ting) the player may be offered. Game events reach the class through Init,
 * AddPai, ReConncet, Oper and Re_Oper, which update MyHandsPai, DeskShow and the meld list MyOper.
 * Each public Check* entry point clears CurrOper and refills it with candidate PlayerOper entries.
 * Hu tests work on a copy of the hand: laizi counts are moved into the wildcard slot, then the
 * copy is searched as a pair plus sets (hu23333) or as seven pairs (hu7Dui). When a hu is found, a
 * request is sent and flgAskingServerHu stays set until AskHuCallBack keeps or drops the OPER_HU
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;


public class MJHelper 
{
	/// <summary>
	/// Length of every count array; the index is the tile value, and index ANYTHING_MAJIANG holds
	/// the wildcard count.
	/// </summary>
	private const int CNT_STRING_MAX_MAJIANG = 46;
	/// <summary>
	/// Tile value of the last discard checkPeng saw; a different value resets pengClick so that
	/// peng can be offered again.
	/// </summary>
	private byte lastPengPai;
	/// <summary>
	/// Laizi values, null when none; hu and ting checks move their counts into the wildcard slot.
	/// </summary>
	private List<byte> CurrLaizi;
	/// <summary>
	/// Values zeroed out in checkChi and tested by IsLaiziPizi; null when none.
	/// </summary>
	private List<byte> CurrGangpai;
	/// <summary>
	/// Slot holding the number of wild tiles; the set search takes from it whenever a tile needed
	/// for a set or pair is missing, and fails once it goes below zero.
	/// </summary>
	private const int ANYTHING_MAJIANG = 43;
	private const int AA_MAJIANG = 2;
	private const int AAA_MAJIANG = 3;
	private const int ABC_MAJIANG = 1;
	/// <summary>
	/// Set when a hu candidate is sent to the server; cleared by AskHuCallBack and Init.
	/// </summary>
	private bool flgAskingServerHu = false;
	public bool IsAskingHu
	{
		get{return flgAskingServerHu;}
	}
	
	/// <summary>
	/// Count of each tile value held by the local player.
	/// </summary>
	private sbyte[] MyHandsPai = new sbyte[CNT_STRING_MAX_MAJIANG];
	/// <summary>
	/// Oper and Re_Oper add to it for every player's action; GetDeskNoShow subtracts it from four.
	/// </summary>
	private sbyte[] DeskShow = new sbyte[CNT_STRING_MAX_MAJIANG];//记录桌面上显示的牌
	/// <summary>
	/// Local player's exposed melds; a BGANG rewrites an existing PENG entry in place rather than
	/// adding a new one.
	/// </summary>
	private List<PlayerOper> MyOper = new List<PlayerOper>();
	/// <summary>
	/// Rebuilt by every Check* call and read by the UI as the list of offered actions.
	/// </summary>
	public List<PlayerOper> CurrOper = new List<PlayerOper>();//玩家进行的操作
	private const int MAX_HAND_CARD_MAJIANG = 14;
	/// <summary>
	/// Suit index the player has declared void; peng, gang and hu skip tiles of this suit. 0 means
	/// no suit is set, and slot 0 of GetHuaseNum is always zero.
	/// </summary>
	private byte queHuase;
	public byte QueHuase
	{
		set{queHuase = value;}
	}

	public MJHelper()
	{
		
	}

	//初始化
	public void Init()
	{
		for (int i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
		{
			MyHandsPai[i] = 0;
			DeskShow[i] = 0;
		}
		MyOper.Clear();
		CurrOper.Clear();
		flgAskingServerHu = false;
		// A null laizi or gang list is treated as empty by every check.
		CurrLaizi = null;
		CurrGangpai = null;
		CurrCanhuPai = null;
		queHuase = 0;
	}

	//方法花色牌张数
	public byte[] GetHuaseNum()
	{
		return GetHuaseNum(MyHandsPai);
	}

	/// <summary>
	/// Sums counts per suit band into slots 1–4, leaving slot 0 at zero; values of 41 and above,
	/// including the wildcard slot, are not counted. Example: 2 at index 5 and 3 at index 12 give
	/// [0,2,3,0,0].
	/// </summary>
	public byte[] GetHuaseNum(sbyte[] hands)
	{
		byte[] huasenums = new byte[5];
		for (byte i = 1; i < 10; i++)
		{
			if (hands[i] > 0) huasenums[1] += (byte)hands[i];
		}
		for (byte i = 10; i < 21; i++)
		{
			if (hands[i] > 0) huasenums[2] += (byte)hands[i];
		}
		for (byte i = 21; i < 32; i++)
		{
			if (hands[i] > 0) huasenums[3] += (byte)hands[i];
		}
		for (byte i = 32; i <= 40; i++)
		{
			if (hands[i] > 0) huasenums[4] += (byte)hands[i];
		}
		return huasenums;
	}

	/// <summary>
	/// Restores state after a reconnect. Hand counts are added onto whatever MyHandsPai already
	/// holds. operpai and opertype are parallel lists read by the same index. A BGANG upgrades the
	/// earlier PENG on the same tile, so it must come after that PENG in the list, or it is
	/// dropped.
	/// </summary>
	public void ReConncet(List<byte> laiziarr, List<byte> gangArr, List<byte> pai, List<byte> operpai, List<PaiOper> opertype)
	{
		CurrLaizi = laiziarr;
		CurrGangpai = gangArr;
		AddPai(pai);
		for (int i = 0;i<operpai.Count;++i)
		{
			if(opertype[i] != PaiOper.OPER_BGANG)
			{
				MyOper.Add(new PlayerOper(0, opertype[i], operpai[i]));
			}
			else
			{
				foreach (PlayerOper oper in MyOper)
				{
					if(oper.Oper == PaiOper.OPER_PENG && oper.Pai == operpai[i])
					{
						oper.Oper = opertype[i];
						break;
					}
				}
			}
		}
	}
	//设置赖子和皮子信息
	public void SetLaizi(List<byte> laiziarr, List<byte> gangArr)
	{
		CurrLaizi = laiziarr;
		CurrGangpai = gangArr;
	}
	
	/// <summary>
	/// Each entry adds one to its value's count, so duplicates add up.
	/// </summary>
	public void AddPai(List<byte> pai)
	{
		
		foreach (byte data in pai)
		{
			MyHandsPai[data] ++;
		}
	}
	
	//摸牌
	public void AddPai(PaiOper oper, byte pai)
	{
		
		// oper is not read; a draw only adds one count.
		MyHandsPai[pai] = (sbyte)(MyHandsPai[pai] + 1);
	}
	
	//获得场上 除去手上，桌面上，没有展现出来的牌的数量
	public int GetDeskNoShow(byte val)
	{
		
		// Example: one shown on the desk and two in hand gives 4-1-2 = 1; overcounts are clamped
		// to 0.
		int ret = 4-DeskShow[val] - MyHandsPai[val];
		
		if (ret <= 0)
		{
			return 0;
		}
		return ret;
	}
	
	//操作记录
	public void Re_Oper(byte playerindex, PaiOper oper, byte pai, byte type = 0)
	{
		// Replays any player's action into DeskShow only, leaving the hand untouched. Melds are
		// counted whole here (chi adds pai, pai+1 and pai+2, peng adds 3), whereas Oper adds only
		// the tiles that came from the hand, because the claimed discard was already counted at
		// OPER_CHUPAI.
		switch (oper)
		{
			
		case PaiOper.OPER_CHUPAI:
			DeskShow[pai] = (sbyte)(DeskShow[pai]+1);
			break;
		case PaiOper.OPER_CHI_L:
		case PaiOper.OPER_CHI_M:
		case PaiOper.OPER_CHI_R:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			DeskShow[pai+1] = (sbyte)(DeskShow[pai+1]+1);
			DeskShow[pai+2] = (sbyte)(DeskShow[pai+2]+1);
			break;
		case PaiOper.OPER_PENG:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+3);
			break;
		case PaiOper.OPER_MGANG:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+4);
			break;
		case PaiOper.OPER_BGANG:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		case PaiOper.OPER_AGANG:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+4);
			break;
		case PaiOper.OPER_PIZI:
		case PaiOper.OPER_LAIZIG:
		case PaiOper.OPER_BUHUA:
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		case PaiOper.OPER_HU:
			if(type == 4)//移除抢杠胡摸上来的牌张 预防胡了抢杠胡加了张牌
				DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		}
	}
	
	//操作
	public void Oper(byte playerindex, PaiOper oper, byte pai, byte type)
	{
		// Applies a live action. For playerindex 0 it removes tiles from MyHandsPai and records
		// melds in MyOper; for every player it adds the tiles that came from the hand to DeskShow.
		// Each removal is guarded, so a count never goes below zero; if too few tiles are held,
		// the hand is left unchanged for that value.
		switch (oper)
		{
			
		case PaiOper.OPER_CHUPAI:
			if (playerindex == 0)
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
			}
			DeskShow[pai] = (sbyte)(DeskShow[pai]+1);
			break;
		// For chi, pai is the lowest tile of the run: CHI_L claims pai and takes pai+1 and pai+2
		// from the hand, CHI_M claims pai+1, and CHI_R claims pai+2.
		case PaiOper.OPER_CHI_L:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai+1] > 0) MyHandsPai[pai+1] = (sbyte)(MyHandsPai[pai+1]-1);
				if (MyHandsPai[pai+2] > 0) MyHandsPai[pai+2] = (sbyte)(MyHandsPai[pai+2]-1);
				MyOper.Add(new PlayerOper(0, oper, pai));
			}
			DeskShow[pai+1] = (sbyte)(DeskShow[pai+1]+1);
			DeskShow[pai+2] = (sbyte)(DeskShow[pai+2]+1);
			break;
		case PaiOper.OPER_CHI_M:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
				if (MyHandsPai[pai+2] > 0) MyHandsPai[pai+2] = (sbyte)(MyHandsPai[pai+2]-1);
				MyOper.Add(new PlayerOper(0, oper, pai));
			}
			DeskShow[pai] = (sbyte)(DeskShow[pai]+1);
			DeskShow[pai+2] = (sbyte)(DeskShow[pai+2]+1);
			break;
		case PaiOper.OPER_CHI_R:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
				if (MyHandsPai[pai+1] > 0) MyHandsPai[pai+1] = (sbyte)(MyHandsPai[pai+1]-1);
				MyOper.Add(new PlayerOper(0, oper, pai));
			}
			DeskShow[pai] = (sbyte)(DeskShow[pai]+1);
			DeskShow[pai+1] = (sbyte)(DeskShow[pai+1]+1);
			break;
		case PaiOper.OPER_PENG:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 1) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-2);
				MyOper.Add(new PlayerOper(0, oper, pai));
			}
			DeskShow[pai] = (sbyte)(DeskShow[pai]+2);
			break;
		case PaiOper.OPER_MGANG:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 2) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-3);
				MyOper.Add(new PlayerOper(0, oper, pai));
			}
			DeskShow[pai] = (sbyte)(DeskShow[pai]+3);
			break;
			
		// Takes one tile from the hand and turns the matching PENG meld into a BGANG, so that
		// checkBugang stops offering it.
		case PaiOper.OPER_BGANG:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
				foreach(PlayerOper itm in MyOper)
				{
					if(itm.Oper == PaiOper.OPER_PENG && itm.Pai == pai)
					{
						itm.Oper = oper;
						break;
					}
				}
			}
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		// All four tiles come from the hand, so DeskShow grows by 4 with nothing counted earlier.
		case PaiOper.OPER_AGANG:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 3) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-4);
				MyOper.Add(new PlayerOper(playerindex, oper, pai));
			}
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+4);
			break;
		case PaiOper.OPER_PIZI:
		case PaiOper.OPER_LAIZIG:
		case PaiOper.OPER_BUHUA:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
			}
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		// A ting discard moves one tile from the hand to the desk, the same as OPER_CHUPAI.
		case PaiOper.OPER_TING:
			if (playerindex == 0) 
			{
				if (MyHandsPai[pai] > 0) MyHandsPai[pai] = (sbyte)(MyHandsPai[pai]-1);
			}
			DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		case PaiOper.OPER_HU:		
			if(type == 4)//抢杠胡的摸上来的牌张
				DeskShow[pai]   = (sbyte)(DeskShow[pai]+1);
			break;
		}
	}
	
	//是否是皮子
	private bool IsLaiziPizi(byte val)
	{
		if (CurrLaizi != null)
		{
			foreach (byte data in CurrLaizi)
			{
				if (val == data) return true;
			}
		}
		if (CurrGangpai != null)
		{
			foreach (byte data in CurrGangpai)
			{
				if (val == data) return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Runs on another player's discard. When turnRound is true nothing is checked and CurrOper
	/// stays empty. Peng is skipped once the player is in ting, and a ming gang needs a non-empty
	/// wall.
	/// </summary>
	public void CheckOper(Majiang pai,int leftNum,bool turnRound)
	{
		
		CurrOper.Clear();
		if(!turnRound){
			if(!GameRun.Self.currDeskData.isTingpai[0])
				checkPeng(pai);
			//检查是否是 明杠
			if (leftNum > 0) //只有小于4张，并且剩余牌堆数不为0才能杠
			{
				checkMgang(pai);	
			}
			checkHu(pai); 
		}

	}

	public void CheckOperQG(Majiang pai)
	{
		
		CurrOper.Clear();
		checkHu(pai);
	}

	//摸牌检查操作
	public void CheckOperZimo(byte val,int leftNum)
	{
		
		CurrOper.Clear();
		uiGameOper.Self.pengClick=false;
		//检查是否是暗杠 或者补杠
		if (leftNum > 0) //只有小于4张，并且剩余牌堆数不为0才能杠
		{
			checkAngang();
			checkBugang(val);
		}
		checkHu(val);
		if(!GameRun.Self.currDeskData.isTingpai[0])
			checkTing();
	}
	public void CheckHaidinao(byte val)
	{
		CurrOper.Clear ();
		checkHu (val);
	}

	/// <summary>
	/// checkBugang does not read its argument, so 0 only fills the slot.
	/// </summary>
	public void CheckOperNoHu(int left){
		CurrOper.Clear();
		uiGameOper.Self.pengClick=false;
		//检查是否是暗杠 或者补杠
		if (left > 0) //只有小于4张，并且剩余牌堆数不为0才能杠
		{
			checkAngang();
			checkBugang(0);
		}
		if(!GameRun.Self.currDeskData.isTingpai[0])
			checkTing();
	}

	//检查是否能吃
	private void checkChi(Majiang pai)
	{
		
		byte val = pai.PaiVal;
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		
		Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
		
		if (CurrLaizi != null)
		{
			foreach (byte data in CurrLaizi)
			{
				ArrString[data] = 0;
			}
		}
		if (CurrGangpai != null)
		{
			foreach (byte data in CurrGangpai)
			{
				ArrString[data] = 0;
			}
		}
		if (pai.Owner == PlayerID.Player2 && val > 7 && val < 43)
		{
			if (ArrString[val-2] > 0 && ArrString[val-1] > 0)
			{
				CurrOper.Add(new PlayerOper(0,PaiOper.OPER_CHI_R,(byte)(val-2)));
			}
			if (ArrString[val-1] > 0 && ArrString[val+1] > 0)
			{
				CurrOper.Add(new PlayerOper(0,PaiOper.OPER_CHI_M,(byte)(val-1)));
			}
			if (ArrString[val+1] > 0 && ArrString[val+2] > 0)
			{
				CurrOper.Add(new PlayerOper(0,PaiOper.OPER_CHI_L,val));
			}
		}
	}
	
	//检查是否能碰
	private void checkPeng(Majiang pai)
	{
		// pengClick is reset only when a new tile value arrives, so a peng already clicked for the
		// same tile is not offered again. A peng needs two held tiles outside the void suit.
		byte val = pai.PaiVal;
		if(lastPengPai != pai.PaiVal)
		{
			uiGameOper.Self.pengClick=false;
		}
		if(queHuase == pai.Huase)return;
		if (MyHandsPai[val] > 1&&!uiGameOper.Self.pengClick)
		{
			CurrOper.Add(new PlayerOper(0,PaiOper.OPER_PENG,val));
		}
		lastPengPai = pai.PaiVal;
	}
	
	//检查是否能明杠
	private void checkMgang(Majiang pai)
	{
		
		// In ting, three tiles are removed and the wildcard slot is set to 1; the gang is offered
		// only if the rest plus one arbitrary tile still forms a winning hand, so the wait is
		// kept.
		byte val = pai.PaiVal;
		if(queHuase==pai.Huase)return;
		if(!GameRun.Self.currDeskData.isTingpai[0]){
			if (MyHandsPai[val] > 2)
			{
				CurrOper.Add(new PlayerOper(0,PaiOper.OPER_MGANG,val));
			}
		}else{
			sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
			Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
			if (ArrString[val] > 2)
			{
				ArrString[val]-=3;
				ArrString[ANYTHING_MAJIANG]=1;
				if(hu23333(ArrString))
					CurrOper.Add(new PlayerOper(0,PaiOper.OPER_MGANG,val));
			}
		}
	}
	
	//检查是否能暗杠
	private void checkAngang()
	{
		
		// Outside ting, any four of a kind not in the void suit is offered. In ting, each four is
		// removed, tested with one wildcard as in checkMgang, and then restored so the next value
		// is tested against the full hand.
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		
		Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
		if(!GameRun.Self.currDeskData.isTingpai[0]){
			for (int i=1; i<CNT_STRING_MAX_MAJIANG; ++i)
			{
				if (ArrString[i] == 4)
				{
					if(getPaiHuase((byte)i)!=queHuase)
						CurrOper.Add(new PlayerOper(0,PaiOper.OPER_AGANG,(byte)i));
				}
			}
		}else{
			for (int i=1;i<CNT_STRING_MAX_MAJIANG;++i){
				if (ArrString[i] == 4)
				{
					ArrString[i]-=4;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu23333(ArrString))
						CurrOper.Add(new PlayerOper(0,PaiOper.OPER_AGANG,(byte)i));
					ArrString[i]+=4;
				}
			}
		}
	}

	/// <summary>
	/// Maps a value to suit 1–4 by the thresholds 8, 19, 30 and 41, returning 0 from 41 up.
	/// Example: 12 gives 2.
	/// </summary>
	byte getPaiHuase(byte val){
		byte ret = 0;
		if(val < 8){
			ret = 1;
		}else if(val < 19){
			ret = 2;
		}else if(val < 30){
			ret = 3;
		}else if(val < 41){
			ret = 4;
		}
		return ret;
	}

	//检查是否能补杠
	private void checkBugang(byte val)
	{
		
		// Each PENG meld whose tile is still held yields one BGANG, so several can be offered at
		// once. In ting, each one must keep the hand waiting, as in checkAngang.
		if(!GameRun.Self.currDeskData.isTingpai[0]){
			foreach(PlayerOper itm in MyOper)
			{
				if (itm.Oper == PaiOper.OPER_PENG && MyHandsPai[itm.Pai] > 0)
				{
					CurrOper.Add(new PlayerOper(0,PaiOper.OPER_BGANG,itm.Pai));
				}
			}
		}else{
			sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
			Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
			foreach(PlayerOper itm in MyOper)
			{
				if (itm.Oper == PaiOper.OPER_PENG && ArrString[itm.Pai] > 0)
				{
					ArrString[itm.Pai]--;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu23333(ArrString))
					{
						CurrOper.Add(new PlayerOper(0,PaiOper.OPER_BGANG,itm.Pai));
					}
					ArrString[itm.Pai]++;
				}
			}
		}
	}
	
	//检查赖子杠
	private void checkLzgang()
	{
		
		// Offers at most one laizi gang, for the first listed laizi that is held.
		if (CurrLaizi != null)
		{
			foreach (byte data in CurrLaizi)
			{
				if (MyHandsPai[data] > 0)
				{
					CurrOper.Add(new PlayerOper(0,PaiOper.OPER_LAIZIG,data));
					break;
					
				}
				
			}
		}
	}
	
	//检查皮子杠
	private void checkPzgang()
	{
		
		// Offers at most one pizi gang, for the first listed gang tile that is held.
		if (CurrGangpai != null)
		{
			foreach (byte data in CurrGangpai)
			{
				if (MyHandsPai[data] > 0)
				{
					CurrOper.Add(new PlayerOper(0,PaiOper.OPER_PIZI,data));
					break;
				}
			}
		}
	}
	
	//胡牌检查
	private void checkHu(Majiang pai)
	{
		
		// Discards with values 10–14, 21–25 or 32–36 are never tested. The discard is added to a
		// copy of the hand, and the test runs only when the player is already in ting.
		if (pai.PaiVal >= 10 && pai.PaiVal <= 14
		    ||(pai.PaiVal >= 21 && pai.PaiVal <= 25)||(pai.PaiVal>=32&&pai.PaiVal<=36)) return;
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
		ArrString[pai.PaiVal]++;
		if(GameRun.Self.currDeskData.isTingpai[0])checkHu(ArrString,pai.PaiVal);
	}
	
	private void checkHu(byte val)
	{
		
		// Rejects a different set of values than the Majiang overload, and does not add val,
		// because the drawn tile is already counted.
		if (val == 10 || val == 11 || val == 21 || val == 22 || val == 32 || val == 33) return;
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (MyHandsPai,ArrString, CNT_STRING_MAX_MAJIANG);
		if(GameRun.Self.currDeskData.isTingpai[0])checkHu(ArrString,val);
	}

	//胡牌检查
	private void checkHu(sbyte[] hands, byte val)
	{
		
		// Changes the caller's array: laizi counts move into the wildcard slot, so two held laizi
		// raise it by 2. Seven pairs is tried only when the standard shape fails. On success, auto
		// play is turned off and the server is asked before OPER_HU is offered.
		if (CurrLaizi != null)
		{
			foreach (byte data in CurrLaizi)
			{
				hands[ANYTHING_MAJIANG] += hands[data];
				hands[data] = 0;
			}
		}
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (hands,ArrString, CNT_STRING_MAX_MAJIANG);
		bool canHu = false;
		if(hu23333(ArrString))
		{
			canHu = true;
		}else{
			if(hu7Dui(ArrString) == 1)
			{
				canHu = true;
			}
		}
		if(canHu){
			uiDaojishi.Self.IsAutoState = false;
			flgAskingServerHu = true;
			GameMsg.Self.SendMsg_4_22();
			CurrOper.Add(new PlayerOper(0,PaiOper.OPER_HU,val));
		}
	}

	//询问结果
	public void AskHuCallBack(byte ret,long hutype0,long hutype1,long hutype2)
	{
		// A non-zero ret rejects the hu. When FlgNeedGuoZhuang is set, the hu is also rejected
		// unless its total fan exceeds LastHuFanShu, which is raised when it is accepted: last 3,
		// new 3 removes the hu; new 4 keeps it and stores 4.
		bool shouldRemove = false;
		if(ret != 0)
		{
			shouldRemove = true;
		}
		if(GameRun.Self.currDeskData.FlgNeedGuoZhuang)
		{
			GameHuRet gamehuRet = new GameHuRet();
			gamehuRet.Init(hutype0,hutype1,hutype2);
			if(gamehuRet.zongfanshu <= GameRun.Self.currDeskData.LastHuFanShu)
			{
				shouldRemove = true;
			}else{
				GameRun.Self.currDeskData.LastHuFanShu = gamehuRet.zongfanshu;
			}
		}
		if(shouldRemove)
		{
			// Walks backwards so that RemoveAt does not skip the next entry.
			int lastIndex = CurrOper.Count -1;
			for(int i = lastIndex;i > -1;--i)
			{
				if(CurrOper[i].Oper == PaiOper.OPER_HU)
				{
					CurrOper.RemoveAt(i);
				}
			}
		}
		flgAskingServerHu = false;
	}
	//胡牌算法
	
	//ABC为一组的递归算法
	private bool dealABC(sbyte[] ABCString, int begin, int end)
	{
		
		int abcLeft = 0;
		int rightnum = 0;
		sbyte[] bNewString = new sbyte[CNT_STRING_MAX_MAJIANG];
		
		while (ABCString[begin] <= 0 && begin <= end)
			begin++;
		if (begin > end)
			return true;
		if (begin < 10)
			return false;
		for (int i=0;i<=2;++i)
		{
			abcLeft = begin + i; //比如，对于1筒，则依次取1筒，2筒，3筒
			ABCString[abcLeft]--;
			if (ABCString[abcLeft] < 0)
				ABCString[ANYTHING_MAJIANG]--; //如果第i张牌为0，则将其移到万能牌里面去，万能牌张数减1
		}
		
		if (ABCString[ANYTHING_MAJIANG] < 0)
			return false;
		
		Array.Copy(ABCString,bNewString,CNT_STRING_MAX_MAJIANG);
		if (dealAAA(bNewString, begin, end)) //递归处理，按AAA再拼一次，看是不是能够全部消化掉
			rightnum++;
		if (dealABC(ABCString, begin, end)) //递归处理，再按ABC拼一次，看是不是能够全部消化掉
			rightnum++;
		if (rightnum > 0) //只要能消化掉，表示这个解法OK，处理下一个
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Takes three of the first held value and covers any shortfall from the wildcard: a count of 2
	/// becomes -1, so the wildcard drops by 1. It then tries triplets on the original array and
	/// runs on a copy.
	/// </summary>
	private bool dealAAA(sbyte[] AAAString, int begin, int end)
	{
		
		int rightnum = 0;
		sbyte[] bNewString = new sbyte[CNT_STRING_MAX_MAJIANG];
		while (AAAString[begin] <= 0 && begin <= end)
			begin++;
		if (begin > end)
			return true;
		AAAString[begin] -=3; //刨除这么多张牌
		if (AAAString[begin] < 0) //如果为0张，则放到万能牌中，万能牌张数减1
			AAAString[ANYTHING_MAJIANG] += AAAString[begin];
		if (AAAString[ANYTHING_MAJIANG] < 0)
			return false;
		Array.Copy(AAAString,bNewString, CNT_STRING_MAX_MAJIANG);
		if (dealAAA(AAAString, begin, end)) //递归处理，按AAA再拼一次
			rightnum++;
		if (dealABC(bNewString, begin, end)) //递归处理，再按ABC拼一次
			rightnum++;
		if (rightnum > 0) //要么消化掉，要么交给了万能牌
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Each branch changes its array, so triplets are tried on a copy and runs on the original.
	/// </summary>
	private bool dealAAA_ABC(sbyte[] cardString, int begin, int end)
	{
		
		int rightnum = 0;
		sbyte[] bNewString = new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy(cardString, bNewString, CNT_STRING_MAX_MAJIANG);
		
		if (dealAAA(bNewString, begin, end))
			rightnum++;
		
		if (dealABC(cardString, begin, end))
			rightnum++;
		
		if (rightnum > 0)
		{
			return true;
		}
		return false;
	}
	//23333胡牌
	public bool hu23333(sbyte[] cntString)
	{
		int begin = 0;
		int end = 40;
		sbyte[] bNewString = new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy(cntString, bNewString, CNT_STRING_MAX_MAJIANG);
		for (int i = 1; i <= ANYTHING_MAJIANG; i++)
		{
			if (bNewString[i] > 0)
			{
				begin = i;
				break;
			}
		}
		
		if (begin == ANYTHING_MAJIANG)
			return true;
		for (int i = begin; i <= end; ++i)
		{
			if (bNewString[i] > 0)
			{
				bNewString[i] -= 2;
				if (bNewString[i] + bNewString[ANYTHING_MAJIANG] < 0)
				{
					bNewString[i] += 2;
					continue;
				}
				else if (bNewString[i] < 0)
				{
					bNewString[ANYTHING_MAJIANG] += bNewString[i];
				}
				if (!dealAAA_ABC(bNewString, begin, end))
				{
					// Restores the copy before trying the next pair candidate, because the failed
					// search changed it.
					Array.Copy(cntString, bNewString, CNT_STRING_MAX_MAJIANG);
					continue;
				}
				else
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True only for the nine MajiangVal members listed.
	/// </summary>
	private bool Is258Jiang(byte val)
	{
		MajiangVal mval = (MajiangVal)val;
		if(mval == MajiangVal.ERTIAO_MAJIANG||mval == MajiangVal.WUTIAO_MAJIANG||mval == MajiangVal.BATIAO_MAJIANG
		   || mval == MajiangVal.ERTONG_MAJIANG||mval == MajiangVal.WUTONG_MAJIANG||mval == MajiangVal.BATONG_MAJIANG
		   || mval == MajiangVal.ERWAN_MAJIANG||mval == MajiangVal.WUWAN_MAJIANG||mval == MajiangVal.BAWAN_MAJIANG
		   )
			return true;
		return false;
	}

	//258将
	private int huLuanfj(sbyte[] cntString)
	{
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (cntString,ArrString, CNT_STRING_MAX_MAJIANG);
		//缺一门
		if(GetHuaseNum(cntString)[queHuase] > 0)return 0;
		//碰碰胡
		bool  Is258Score=true; 
		bool ispengpeng = true;
		foreach (PlayerOper itm in MyOper){
			if(itm.Oper == PaiOper.OPER_CHI_L||itm.Oper == PaiOper.OPER_CHI_M||itm.Oper == PaiOper.OPER_CHI_R){
				return 0;
			}
			if(itm.Pai > 7)ispengpeng = false;
			if(!Is258Jiang(itm.Pai))Is258Score = false;
		}
		for(byte i = 1;i < ANYTHING_MAJIANG;i++){
			if(ArrString[i] > 0){
				if(i > 7)ispengpeng = false;
				if(!Is258Jiang(i))Is258Score = false;
			}
		}
		if(ispengpeng == true ||  Is258Score == true)return 1;
		return 0;
	}

	//七对胡牌
	private int hu7Dui(sbyte[] cntString)
	{
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (cntString,ArrString, CNT_STRING_MAX_MAJIANG);
		if(GetHuaseNum(cntString)[queHuase] > 0)return 0;
		int cntDui = 0;
		for (int i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
		{
			if (ArrString[i] > 2)
			{
				ArrString[i] -= 4;
				cntDui += 2;
			}
			else if (ArrString[i] > 0)
			{
				ArrString[i] -= 2;
				cntDui++;
			}
			if (ArrString[i] < 0)
			{
				ArrString[ANYTHING_MAJIANG] += ArrString[i]; //一对的时候，如果为-1则无法弥补，为负
			}
			if (ArrString[ANYTHING_MAJIANG] < 0)
			{
				return -1;
			}
		}
		if (cntDui != 7)
		{
			return -1;
		}
		return 1;
	}

	//听牌检查
	private void checkTing()
	{
		Dictionary<byte,List<byte>> tingPaiDic = new Dictionary<byte,List<byte>>();
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		sbyte[] hands=new sbyte[CNT_STRING_MAX_MAJIANG];
		bool canQiduiLin = true;
		bool canNormal = true;
		if(MyOper.Count > 0)canQiduiLin = false;
		Array.Copy (MyHandsPai,hands, CNT_STRING_MAX_MAJIANG);
		sbyte[] near = getNearPai();
		if(CurrLaizi != null)
		{
			hands[ANYTHING_MAJIANG] = 0;
			foreach(byte laizi in CurrLaizi)
			{
				hands[ANYTHING_MAJIANG]+=hands[laizi];
				hands[laizi]=0;
			}
		}
		for(byte j = 0; j < CNT_STRING_MAX_MAJIANG; ++j){
			if(hands[j] > 0){
				if(canQiduiLin){
					Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
					ArrString[j]--;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu7Dui(ArrString) == 1){
						Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
						ArrString[j]--;
						if(!tingPaiDic.ContainsKey(j))
							tingPaiDic.Add(j,getTing7Dui(ArrString));
						else
							tingPaiDic[j].AddRange(getTing7Dui(ArrString));
					}
				}
				if(canNormal){
					Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
					ArrString[j]--;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu23333(ArrString))
					{
						Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
						ArrString[j]--;
						if(!tingPaiDic.ContainsKey(j))
							tingPaiDic.Add(j,getTingHu23333(ArrString,near));
						else
							tingPaiDic[j].AddRange(getTingHu23333(ArrString,near));
					}
				}
			}
		}
		if(tingPaiDic.Keys.Count > 0)
		{
			PlayerOper currOper = new PlayerOper(0,PaiOper.OPER_TING,0);
			currOper.tingPaiDic = tingPaiDic;
			CurrOper.Add(currOper);
		}
	}


	/// <summary>
	/// Same search as checkTing, run on the given array, returning only whether any discard leaves
	/// a wait.
	/// </summary>
	private bool checkTing(sbyte[] handsPai)
	{
		Debug.LogError("检测听牌");
		Dictionary<byte,List<byte>> tingPaiDic = new Dictionary<byte,List<byte>>();
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		sbyte[] hands=new sbyte[CNT_STRING_MAX_MAJIANG];
		bool canQiduiLin = true;
		bool canNormal = true;
		if(MyOper.Count > 0)canQiduiLin = false;
		Array.Copy (handsPai,hands, CNT_STRING_MAX_MAJIANG);
		sbyte[] near = getNearPai();
		if(CurrLaizi != null)
		{
			hands[ANYTHING_MAJIANG] = 0;
			foreach(byte laizi in CurrLaizi)
			{
				hands[ANYTHING_MAJIANG]+=hands[laizi];
				hands[laizi]=0;
			}
		}
		for(byte j = 0; j < CNT_STRING_MAX_MAJIANG; ++j){
			if(hands[j] > 0){
				if(canQiduiLin){
					Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
					ArrString[j]--;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu7Dui(ArrString) == 1){
						Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
						ArrString[j]--;
						if(!tingPaiDic.ContainsKey(j))
							tingPaiDic.Add(j,getTing7Dui(ArrString));
						else
							tingPaiDic[j].AddRange(getTing7Dui(ArrString));
					}
				}
				if(canNormal){
					Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
					ArrString[j]--;
					ArrString[ANYTHING_MAJIANG]=1;
					if(hu23333(ArrString))
					{
						Array.Copy(hands,ArrString,CNT_STRING_MAX_MAJIANG);
						ArrString[j]--;
						if(!tingPaiDic.ContainsKey(j))
							tingPaiDic.Add(j,getTingHu23333(ArrString,near));
						else
							tingPaiDic[j].AddRange(getTingHu23333(ArrString,near));
					}
				}
			}
		}
		if(tingPaiDic.Keys.Count > 0)
		{
			return true;
		}
		return false;
	}
	//七对听牌
	private List<byte> getTing7Dui(sbyte[] cnstring)
	{
		List<byte> retlist = new List<byte>();
		for(byte i = 0; i < CNT_STRING_MAX_MAJIANG; ++i){
			if(cnstring[i] == 1 || cnstring[i] == 3){
				retlist.Add(i);
				break;
			}
		}
		return retlist;
	}
	//23333听牌
	private List<byte> getTingHu23333(sbyte[] hands,sbyte[] near)
	{
		List<byte> huCards = new List<byte>();
		sbyte[] paii=new sbyte[CNT_STRING_MAX_MAJIANG];
		for(byte k = 0; k < CNT_STRING_MAX_MAJIANG; k++)
		{
			if(near[k] > 0){
				Array.Copy (hands,paii,CNT_STRING_MAX_MAJIANG);
				paii[k]++;
				if(hu23333(paii)){
					huCards.Add(k);
				}
			}
		}
		return huCards;
	}
	/// <summary>
	/// Marks values that could complete a set: held values 1–7 themselves, and from 10 up each held
	/// value with both neighbours. The cleared indices are then never tried. Example: holding 10
	/// marks 9, 10 and 11, and 9 is cleared afterwards.
	/// </summary>
	private sbyte[] getNearPai()
	{
		sbyte[] near = new sbyte[CNT_STRING_MAX_MAJIANG];
		for (byte i=1; i<8; ++i)
		{
			if(MyHandsPai[i] > 0)
			{
				near[i] = 1;
			}
		}
		for (byte i=10; i<CNT_STRING_MAX_MAJIANG; ++i)
		{
			if (MyHandsPai[i] > 0)
			{
				near[i-1] = 1;
				near[i] = 1;
				near[i+1] = 1;
			}
		}
		near[8] = 0;
		near[9] = 0;
		near[19] = 0;
		near[20] = 0;
		near[30] = 0;
		near[31] = 0;
		near[41] = 0;
		near[42] = 0;
		return near;
	}
	public List<byte> CurrCanhuPai;
	/// <summary>
	/// Returns null when the void suit is held (judged on MyHandsPai, not hands) or when no tile
	/// wins. One extra wildcard tests whether hands is one tile from either shape; waits from seven
	/// pairs are added only if not already listed.
	/// </summary>
	private List<byte> GetCanHuPai(sbyte[] hands)
	{
		if(GetHuaseNum()[queHuase] > 0)return null;
		List<byte> retCanHuArr = new List<byte>();
		sbyte[] ArrString=new sbyte[CNT_STRING_MAX_MAJIANG];
		Array.Copy (hands,ArrString, CNT_STRING_MAX_MAJIANG);
		ArrString[ANYTHING_MAJIANG]++;
		if (hu23333(ArrString))
		{
			sbyte[] newarr=new sbyte[CNT_STRING_MAX_MAJIANG];
			Array.Copy (hands,newarr, CNT_STRING_MAX_MAJIANG);
			retCanHuArr.AddRange(getTingHu23333(newarr,getNearPai()));
		}
		if (hu7Dui(ArrString) == 1)
		{
			sbyte[] newarr=new sbyte[CNT_STRING_MAX_MAJIANG];
			Array.Copy (hands,newarr, CNT_STRING_MAX_MAJIANG);
			List<byte> newlist =  getTing7Dui(newarr);
			foreach(byte val in newlist){
				if(!retCanHuArr.Contains(val))
					retCanHuArr.Add(val);
			}
		}
		if(retCanHuArr.Count > 0)
			return retCanHuArr;
		return null;
	}
}
