/*
 * GameRun drives one mahjong table on the client. Server-driven calls such as G_Begin, G_Qipai,
 * G_Oper, G_Suanfen and G_ReConnect, along with MessageLogic events, update the shared DeskData
 * and MJHelper. They then pass display work to the tile components on the same GameObject and to
 * UI singletons. Timed sequences run as coroutines, and some of them send the next message to the
 * server when they finish: dealing ends with SendMsg_4_10 and the laizi flip ends with
 * SendMsg_4_11. Index 0 is treated as the local player everywhere, and Start must have run
 * (components fetched, events attached) before any handler fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameRun:MonoBehaviour
{
    #region 麻将牌组件
    /// <summary>
    /// The five tile components are fetched in Start with GetComponent on this GameObject and used
    /// without null checks, so each must be present on the same object.
    /// </summary>
    private DeskPai playerDeskPai;
    public HandsPai playerHandsPai;
    private DachuPai playerDachupai;
    private CpgPai playerCpgPai;
    private BuhuaPai playerBuhuaPai;
    #endregion
    #region 控制组件
    /// <summary>
    /// These controllers are assigned in the inspector, not in code; G_Init, G_Begin, G_Qipai and
    /// the animation coroutines use them directly.
    /// </summary>
    [SerializeField]
    private CtrSaizi ctrSaizi;
    [SerializeField]
    private CtrDeskSeat deskSeat;
    [SerializeField]
    private CameraAni ctrCamera;
    #endregion

    //进入房间状态
    public int EnterRoomRet = 0;
    //唯一的胡牌
    public byte huPaiVal = 0;
    /// <summary>
    /// When true, the local player's next discard is checked against the tingPaiDic of every TING
    /// operation in mjHelper.CurrOper. It is reset to false after that discard, whether or not the
    /// tile qualified.
    /// </summary>
    public bool tingClick = false;
    /// <summary>
    /// Set to true in ActiveOperPai for a TING operation, and cleared on a local discard and in
    /// G_Init.
    /// </summary>
    private bool chaTingClick;
    /// <summary>
    /// Static instance handle. Start sets it only while it is null, and OnDestroy clears it only
    /// when it still points to this object, so a second instance can't overwrite or clear the
    /// first.
    /// </summary>
    private static GameRun self=null;
    public static GameRun Self 
    {
        get {
            return self;
        }
    }
    /// <summary>
    /// Shared per-table state. CurrGameState is set to 0 after scoring ends, 2 when a round begins
    /// and 3 during scoring; G_Begin treats 1 as a continued game and skips G_Init.
    /// </summary>
    public DeskData currDeskData=new DeskData();
    #region 帮助类
    [HideInInspector]
    public MJHelper mjHelper = new MJHelper();
    #endregion

    #region 初始化
    void Start()
    {
        // Only the first live instance becomes Self; later ones still subscribe to events.
        if (self == null)
        {
            self = this;
        }
        
        // Components must be fetched before the event subscriptions below, because the hands-click
        // handler and the MessageLogic handlers use them.
        playerDeskPai = this.GetComponent<DeskPai>();
        playerHandsPai = this.GetComponent<HandsPai>();
        playerDachupai = this.GetComponent<DachuPai>();
        playerCpgPai = this.GetComponent<CpgPai>();
        playerBuhuaPai = this.GetComponent<BuhuaPai>();
        // Static event handlers are attached here and detached in OnDestroy.
        playerHandsPai.eventsHandsPai += new MjClick(playerHandsPai_eventsHandsPai);
        MessageLogic.event_DecodeMsg_2_11 += new Event_DecodeMsg_2_11(MessageLogic_event_DecodeMsg_2_11);
        MessageLogic.event_Desk += new Event_Desk(MessageLogic_event_Desk);
        MessageLogic.event_DeskPlayerChangeInfo += new Event_Player_Change(MessageLogic_event_DeskPlayerChangeInfo);
        MessageLogic.event_DecodeMsg_2_75 += new Event_DecodeMsg_2_75(MessageLogic_event_DecodeMsg_2_75);
        // Slot 3 of Room_AdName picks the ad image, and the string "false" means there is no ad.
        // The same 3 is passed to GetTexture and checked in GetimgCallback.
        string imgid = OperWWW.Room_AdName[3];
        string imgpath = string.Format(GameConfig.URL_GameAdPic, GameConfig.GameId, imgid);
        if (imgid != "false")
        {
            Texture2D tex = null;
            // If GetTexture returns a texture at once, it is applied here. Otherwise
            // GetimgCallback may apply it later. Any exception is treated the same as no texture.
            try
            {
                tex = GameWWW.GetTexture(GameConfig.ImgDataPath + imgid, imgpath, 3, GetimgCallback);
            }
            catch (System.Exception)
            {
                tex = null;
            }
            if (tex != null)
            {
                ad_Material.material.mainTexture = tex;
                ad_Material.gameObject.SetActive(true);
            }
        }
    }
    void OnDestroy()
    {
        // A new delegate built from the same target and method compares equal to the one added in
        // Start, so these removals detach the handlers. Without them, the static events would keep
        // calling a destroyed object.
        MessageLogic.event_DecodeMsg_2_11 -= new Event_DecodeMsg_2_11(MessageLogic_event_DecodeMsg_2_11);
        MessageLogic.event_Desk -= new Event_Desk(MessageLogic_event_Desk);
        MessageLogic.event_DeskPlayerChangeInfo -= new Event_Player_Change(MessageLogic_event_DeskPlayerChangeInfo);
        MessageLogic.event_DecodeMsg_2_75 -= new Event_DecodeMsg_2_75(MessageLogic_event_DecodeMsg_2_75);
        if (self == this)
        {
            self = null;
        }
    }
    /// <summary>
    /// Applies the ad texture only when ret is 0 and arg unboxes to 3. arg must be a boxed int, or
    /// the cast throws.
    /// </summary>
    void GetimgCallback(int ret, Texture2D Tex, object arg)
    {
        if (ret == 0)
        {
            if ((int)arg == 3)
            {
                ad_Material.material.mainTexture = Tex;
                ad_Material.gameObject.SetActive(true);
            }
        }
    }
    //算分结束
    public void G_SuanFenOver()
    {
        // Resetting to 0 moves the table out of the scoring state (3), so a later desk event of
        // type 4 shows the start button instead of recording rec4_100Cmd.
        currDeskData.CurrGameState = 0;//恢复状态
        MessageLogic.OnSuanFenOver();
        MessageLogic.OnGameOver_NoTick();
        // Refreshes the user info of all four seats, indices 0 to 3.
        for (byte i = 0; i < 4; i++)
        {
            uiUserinfo.Self.SetUserInfo(i);//隐藏自己玩家等级
        }
        // Only the value 1 sends message 4_100. The value 2, which MessageLogic_event_Desk stores
        // when a disconnect happens during scoring, takes the else branch and shows the start
        // button.
        if (currDeskData.rec4_100Cmd == 1)//4_2续牌后
        {
            GameMsg.Self.SendMsg_4_100();
        }
        else
        {
            uiMainOper.Self.ShowGameOper(1);//显示开始按钮
        }
    }
    #region 游戏付费
    //游戏付费...
    public void showPay()
    {
        // Reads the minimum coin of the current room type for the current coin type. For example,
        // with limitMin 1000 and coinType 0, a local coin count of 800 opens the pay frame; with
        // coinType 1, nothing happens at any coin count.
        long mincoin = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
        if (Desk.Players[0].m_Coin0 < mincoin && Room.currRoomInfo.coinType==0)
        {
            
            List<RoomType> Rooms = Room.RoomList;
            Player player=Desk.Players[0];
            for (int i = 0; i < Rooms.Count; i++)
            {
                if (Rooms[i].RoomState >= 0 && Room.checkCanEnterRoom(player, Rooms[i], true)==true)
                {
                    break;
                }
            }
            UIManage.Self.GetFrm<UIFrmPayOne>().Show(Desk.Players[0], 0, Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex));
        }
    }
    public void G_CameraAni()
    {
        ctrCamera.Begin();
    }
    #endregion
    /// <summary>
    /// Handles an item-use notice. Both uids are resolved to local seat indices, and an index stays
    /// at -1 when that uid isn't at this desk, so ShowEff can receive -1 for either side.
    /// </summary>
    private void MessageLogic_event_DecodeMsg_2_75(int itemid, int num, int effictid, int use_uid, int usetarget_uid, int cointype, int coinval, int len, string desc)
    {
        Player player = Desk.GetPlayerByID(use_uid);
        Player targetplayer = Desk.GetPlayerByID(usetarget_uid);
        int playindex = -1;
        int targetIndex = -1;
        if (player != null)
        {
            playindex = player.PlayerIndex;
        }
        if (targetplayer != null)
        {
            targetIndex = targetplayer.PlayerIndex;
        }
        switch (itemid)
        {
            case 1://整理牌
                break;
            case 2://放水道具
                break;
            case 3://加倍道具
                // The item value num is stored by local index only when the user was found. The
                // values are shown later through ShowUserBei and ReShowUserBei.
                if (playindex > -1)
                {
                    currDeskData.JiaBeiVal[playindex] = num;
                }
                break;
            case 4://禁言卡
                // Chat is blocked only when the local player is the target. G_Begin calls
                // NoChat(0, null) at the start of each round.
                if (usetarget_uid == Desk.Players[0].Uid)
                {
                    UIFrmGameChat.Self.NoChat(1, player);
                }
                uiEffObj.Self.ShowEff(playindex, targetIndex, itemid, 0);
                break;
            case 5://砸蛋
                uiEffObj.Self.ShowEff(playindex, targetIndex, itemid, coinval);
                break;
            case 6://炸弹
                uiEffObj.Self.ShowEff(playindex, targetIndex, itemid, coinval);
                break;
            default:
                break;
        }
    }
    private void Rec_Gift(string desc)
    {
        UIManage.Self.ShowAllSuccesTips(desc, 3);
    }
    #endregion
    #region 事件处理
    /// <summary>
    /// way 0 plays the click sound and discards if the hand allows it. way 1 marks the tile
    /// selected and tints matching tiles among discards and melds. way 2 unselects it and restores
    /// colours.
    /// </summary>
    void playerHandsPai_eventsHandsPai(Majiang val, int way)
    {
        if (way == 0)
        {
            SoundHelper.Self.PlaySound("mouseClick");
            if (playerHandsPai.CanChupai)//玩家出牌
            {
                uiGameOper.Self.Hide();
                // In ting mode, the tile is sent as a TING only if some TING operation lists it,
                // and it is then animated face-turned (turnRound true). Any other tile is sent as
                // a plain discard and the ting colouring is undone.
                if (tingClick)
                {
                    bool isting = false;
                    foreach (PlayerOper oper in mjHelper.CurrOper)
                    {
                        if (oper.Oper == PaiOper.OPER_TING)
                        {
                            if (oper.tingPaiDic.ContainsKey(val.PaiVal))
                            { isting = true; }
                        }
                    }
                    if (isting)
                    {
                        // The message goes to the server first and the discard animates locally at
                        // once. G_Oper skips the CHUPAI animation for index 0 so the discard isn't
                        // drawn twice, but it still animates a TING echoed for index 0.
                        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_TING, val.PaiVal, 0);
                        StartCoroutine(playDapaiAni(0, val.PaiVal, true));
                        playerHandsPai.TingColor();
                    }
                    else
                    {
                        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, val.PaiVal, 0);
                        PaiArr.ReColor();
                        PaiArr.UnLockColor();
                        StartCoroutine(playDapaiAni(0, val.PaiVal, false));
                    }
                    tingClick = false;
                }
                else
                {
                    GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, val.PaiVal, 0);
                    uiGameOper.Self.Hide();
                    StartCoroutine(playDapaiAni(0, val.PaiVal, false));
                }
                chaTingClick = false;
            }
        }
        else if (way == 1)
        {
            val.ISelected = true;
            SoundHelper.Self.PlaySound("mouseIn");
            playerDachupai.FindPaiChangecol(val.PaiVal);
            playerCpgPai.FindPaiChangecol(val.PaiVal);
            if (tingClick)
            {
                foreach (PlayerOper oper in mjHelper.CurrOper)
                {
                    if (oper.Oper == PaiOper.OPER_TING)
                    { 
                        if (oper.tingPaiDic.ContainsKey(val.PaiVal))
                        {

                        }
                        
                        break;
                    }
                }
            }
        }
        else if (way == 2)
        {
            // Hovering off a tile clears its selection and resets all tile colours. In ting mode,
            // it also hides the ting display.
            val.ISelected = false;
            PaiArr.ReColor();
            if (tingClick)
            {
                uiGameOper.Self.HideShowTing();
            }
        }
    }
    #endregion
    #region 网络相关
    void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
    {
        // Only a successful reply (ret 1) with opt 2 is handled. A negative roomIndex leaves the
        // game.
        if (ret == 1)
        {
            if (opt == 2)
            {
                uiMainOper.Self.Hide();
                uiDaojishi.Self.Hide();
                UIManage.Self.GetFrm<UIFrmTips>().Hide();
                if (roomInfo.roomIndex < 0)
                {
                    // When EnterRoomRet is 2, a tip frame is shown first and the game is left only
                    // once that frame hides. Each time this runs, another anonymous handler is
                    // added to eventFrmHide.
                    if (EnterRoomRet == 2)
                    {
                        UIFrmGirlTips frm = UIManage.Self.GetFrm<UIFrmGirlTips>();
                        frm.Show(1, ConstString.Constring.strmenkan, 1);
                        frm.eventFrmHide += delegate()
                         {
                             UIManage.Self.LeaveGame();
                         };
                    }
                    else
                    {
                        UIManage.Self.LeaveGame();
                    }
                }
            }
        }
    }

    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        switch (type)
        {
            case 21://离开
                // On desk type 1, a leaving remote player's seat is hidden, and the local seat
                // (index 0) is never hidden here.
                if (Desk.DeskType == 1 && p.PlayerIndex != 0)
                {
                    uiUserinfo.Self.HideUser(p.PlayerIndex, false);
                }
                break;
            case 20://加入
                if (Desk.DeskType == 1)
                {
                    uiUserinfo.Self.ShowUserInfo(p.PlayerIndex);
                }
                break;
            case 0:
                // General info updates are ignored while MessageLogic reports scoring in progress.
                // G_SuanFenOver refreshes all four seats once scoring ends.
                if (!MessageLogic.IsInSuanFen)
                {
                    uiUserinfo.Self.SetUserInfo(p.PlayerIndex);
                }
                break;
        }
    }

    void MessageLogic_event_Desk(int type, string desc)
    {
        switch (type)
        {
            case 1://桌子初始化
                // When G_SuanFenOverState is 8, desk init re-sends 4_1(true). Desk type 0 hides
                // the main controls; other desk types show the desk password tip and the start
                // button.
                if (MessageLogic.G_SuanFenOverState == 8)
                {
                    GameMsg.Self.SendMsg_4_1(true);//算分结束后重新进入游戏
                }
                if (Desk.DeskType == 0)
                {
                    uiMainOper.Self.Hide();
                }
                else
                {
                    UIManage.Self.GetFrm<UIFrmTips>().Show(string.Format(ConstString.Constring.strCreateDeskTip, Desk.DeskPwd));
                    uiMainOper.Self.ShowGameOper(1);
                }
                break;
            case 2://检查桌子,需要续牌
                GameMsg.Self.SendMsg_4_1(true);
                UIManage.Self.GetFrm<UIFrmTips>().Hide();
                break;
            case 4://玩家断线
                // Outside scoring, the start button is shown again. During scoring, rec4_100Cmd is
                // set to 2, which G_SuanFenOver later checks.
                if (currDeskData.CurrGameState != 3)//非结算状态
                    uiMainOper.Self.ShowGameOper(1);
                else
                    currDeskData.rec4_100Cmd = 2;
                break;
            case 5://玩家 断线重连
                if (uiMainOper.Self != null)
                {
                    uiMainOper.Self.Hide();
                }
                break;
        }
    }

    #endregion
    #region 接口
    public bool CanChupai
    {
        get { return playerHandsPai.CanChupai; }
    }
    /// <summary>
    /// A non-TING operation highlights its tile in the hand. A TING operation instead locks the
    /// hand to the ting choices and sets chaTingClick.
    /// </summary>
    public void ActiveOperPai(PlayerOper oper)
    {
        if (oper.Oper != PaiOper.OPER_TING)
        {
            playerHandsPai.ActiveOperPai(oper.Pai, oper.Oper);
        }
        else
        {
            playerHandsPai.LockOperPai(oper);
            chaTingClick = true;
        }
    }
    public void G_Open3DAni(bool val) 
    {
        ctrCamera.Open_Acc_Camera(val);
    }
    /// <summary>
    /// The ad renderer; Start and GetimgCallback set its texture and activate its object.
    /// </summary>
    [SerializeField]
    private Renderer ad_Material;
    public Majiang GetHupaiLookAt(byte playerindex)
    {
        return playerHandsPai.GetHupaiLookAt(playerindex);
    }
    /// <summary>
    /// Auto-discards on countdown end by feeding a random hand tile through the normal click path
    /// with way 0. It therefore discards only when CanChupai is true, and the ting check applies as
    /// for a manual click.
    /// </summary>
    public void DaojishiOver()//倒计时结束处理，自动出牌
    {
        //出牌
        playerHandsPai_eventsHandsPai(playerHandsPai.GetMyHandRandomPai(), 0);
        PaiArr.ReColor();
    }
    /// <summary>
    /// Resets every tile component and the helper. currDeskData is reset only when caifu is true;
    /// G_Begin passes false, so desk data such as JiaBeiVal carries into the new round.
    /// </summary>
    public void G_Init(bool caifu)
    {
        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerBuhuaPai.Init();
        mjHelper.Init();
        if (caifu) { currDeskData.Init(); }
        deskSeat.Init();
        chaTingClick=false;
        uiGameOper.Self.Hide();
        huPaiVal=0;
        // On desk type 0, user info is reset only when the local player's Deskid is 0 or less.
        if (Desk.DeskType == 0)
        {
            if (Desk.Players[0].Deskid <= 0)
            { 
                uiUserinfo.Self.Init(); 
            }
        }
    }
    public void G_PlayerReady(byte playerindex, byte state)
    {
        // playerindex is used directly as an index into Desk.Players with no range check.
        Desk.Players[playerindex].State = state;
    }
    public void G_Begin(byte zhuangIdx, byte[] saizi, List<byte> paiArr)
    {
        // A continued game (state 1) keeps the existing tiles; any other state re-initialises
        // them.
        if (currDeskData.CurrGameState != 1) { G_Init(false); }//如果不是续牌状态
        uiUserinfo.Self.Init();
        UIFrmGameChat.Self.NoChat(0, null);
        MessageLogic.OnGameStart();
        uiMainOper.Self.GameBegin();
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        // A reconnecting player skips the begin banner and the camera move.
        if (!Desk.Players[0].IsReConnect)
        {
            uiGameBegin.Self.Show();
            ctrCamera.LaiziEnd(0.5f);
        }
        currDeskData.CurrGameState = 2;
        // The dealt tiles go to the helper before the hand display, and the state becomes 2 before
        // the deal animation starts. saizi must hold at least four values, since playFapaiAni
        // reads indices 0 to 3.
        mjHelper.AddPai(paiArr);
        playerDeskPai.SetSaiziArr(zhuangIdx, saizi);
        playerHandsPai.SetPlayerHandsPai(0, paiArr);
        StartCoroutine(playFapaiAni(zhuangIdx, saizi));
        DayTaskWWW.Self.Begin();
    }

    public void G_Fanlaizi(byte pizi, List<byte> laiziArr, List<byte> gangArr)
    {
        // The same laiziArr and gangArr list objects are handed to the helper and PaiArr and then
        // stored in currDeskData. The flip animation ends by sending 4_11.
        mjHelper.SetLaizi(laiziArr, gangArr);
        PaiArr.SetLaizi(laiziArr, gangArr);
        currDeskData.LaiziArr = laiziArr;
        currDeskData.GangArr = gangArr;
        currDeskData.LaiziPi = pizi;
        StartCoroutine(playFanlaiziAni(pizi));
    }
    public void G_SetCaifu(int caifu, int zhuozidijin)
    {
        // DeskDijin is the desk base scaled by the power. For example, caifu 2 and zhuozidijin 500
        // give 1000.
        currDeskData.CaifuPower = caifu;
        currDeskData.DeskDijin = zhuozidijin * caifu;
    }
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai ,int leftnum)
    {
        // The displayed remaining count is one less than the server value. For example, leftnum 40
        // shows 39.
        currDeskData.DeskLeftPai = leftnum-1;
        currDeskData.CurrPaiVal = 0;
        currDeskData.CurrPlayerIndex = playerIndex;
        deskSeat.ShowLeft(currDeskData.DeskLeftPai);
        deskSeat.ShowOper(playerIndex);
        // For the local player with a non-zero tile, the tile is added to the helper before the
        // draw animation runs, and FlgNeedGuoZhuang is cleared.
        if (playerIndex == 0 && pai != 0)//首次初牌后处理
        {
            currDeskData.FlgNeedGuoZhuang = false;
            mjHelper.AddPai(oper, pai);
        }
        // A zero tile skips the draw animation: the desk tile is hidden and hand events are
        // opened. For the local player, the helper checks self-draw operations with tile 0 and the
        // countdown is shown.
        if (pai == 0)//自摸，暗杠，补杠
        {
            playerDeskPai.Hide();
            playerHandsPai.OpenEvents(true);
            if (playerIndex == 0)
            {
                mjHelper.CheckOperZimo(0, currDeskData.DeskLeftPai);
                uiGameOper.Self.CheckOper(false, pai);
                uiDaojishi.Self.ShowOper(2, 8);
            }
        }
        else
        {
            StartCoroutine(playQipaiAni(playerIndex, oper, pai));
        }
    }
    public void G_Oper(byte playerIndex, PaiOper oper, byte pai,byte hold)
    {
        uiDaojishi.Self.Hide();
        // Every operation first updates the helper, plays its effect and sound, marks the acting
        // seat and reports to the daily task. The camera shakes only for local operations.
        mjHelper.Oper(playerIndex, oper, pai,hold);
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        SoundHelper.Self.PlayOper(playerIndex, oper,pai);
        deskSeat.ShowOper(playerIndex);
        DayTaskWWW.Self.Oper(playerIndex, oper, pai);
        if (playerIndex == 0)
        {
            ctrCamera.Shake(oper);
        }
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                // Local discards are already animated by the click handler, so only remote
                // discards are animated here.
                if (playerIndex != 0)
                {
                    StartCoroutine(playDapaiAni(playerIndex, pai, false));
                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                StartCoroutine(playOperAni(playerIndex, oper, pai));
                if (oper == PaiOper.OPER_AGANG)
                {
                    // isHaveGang is read by playQipaiAni, which turns the gang tiles when this
                    // player later does OPER_DAOPAI.
                    currDeskData.isHaveGang[playerIndex] = true;
                }
                if (oper == PaiOper.OPER_BGANG)
                {
                    // Recording the added-gang tile in CurrPaiVal lets the other players' check in
                    // playOperAni see it.
                    currDeskData.CurrPaiVal = pai;
                }
                break;
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                StartCoroutine(playLzgangAni(playerIndex, oper, pai));
                break;
            case PaiOper.OPER_TING:
                currDeskData.isTingpai[playerIndex] = true;
                // A remote TING is shown as a face-turned discard. A local TING switches the
                // countdown to auto mode, because the click handler has already animated the tile.
                if (playerIndex != 0)
                {
                    StartCoroutine(playDapaiAni(playerIndex, pai, true));
                }
                else
                {
                    uiDaojishi.Self.IsAutoState = true;
                }
                break;
            case PaiOper.OPER_JIABEI://此类型不显示
                break;
            case PaiOper.OPER_HU:
                // The winning tile is kept both in huPaiVal and per seat in HaveHupai.
                huPaiVal = pai;
                currDeskData.HaveHupai[playerIndex] = pai;
                playerHandsPai.PlayerHuAni(playerIndex, pai);
                playerDachupai.Hide(true);
                PaiArr.ReColor();
                PaiArr.UnLockColor();
                uiGameOper.Self.ShowTingBtn(false);
                break;
            case PaiOper.OPER_ZHAHU:
                PaiArr.ReColor();
                break;
        }
        
    }

    IEnumerator laterShowHu(GameHuRet ret)
    {
        // Waits 2 seconds before showing the win result.
        yield return new WaitForSeconds(2);
        uiSuanfen.Self.ShowHupai(ret);
    }
    public void G_Hupai(GameHuRet ret)
    {
        StartCoroutine(laterShowHu(ret));
    }
    public void G_Suanfen(SuanfenRet sf)
    {
        uiGameOper.Self.Hide();
        uiGameOper.Self.ShowTingBtn(false);
        MessageLogic.OnGameSuanFen();
        // State 3 is what MessageLogic_event_Desk checks to defer the start button after a
        // disconnect.
        currDeskData.CurrGameState = 3;//结算中
        DayTaskWWW.Self.Suanfen(sf);
        PaiArr.ReColor();
        PaiArr.UnLockColor();
        playerCpgPai.gangTurnRound();//杠牌逆时针转90度
        // When the round didn't end in a draw, the winner's hand, buhua and meld tiles are copied
        // into sf before the scoring animation reads it. A draw instead runs huanzhaung, which
        // calls G_SuanFenOver after about 3 seconds.
        if (sf.isHuangzhuang == false)
        {
            sf.hands = playerHandsPai.GetPlayerPai(sf.WinnerIndex);
            sf.buhua = playerBuhuaPai.GetPlayerPai(sf.WinnerIndex);
            sf.cpg = playerCpgPai.GetPlayerPai(sf.WinnerIndex);
        }
        uiMainOper.Self.Hide();
        if (!sf.isHuangzhuang)
        {
            StartCoroutine(playSuanfenAni(sf));
        }
        else
        {
            StartCoroutine(huanzhaung());
        }
        uiBtnFunction.Self.Init();
    }
    /// <summary>
    /// 断线重连处理
    /// </summary>
    /// <param name="hands"></param>
    /// <param name="mypai"></param>
    /// <param name="isTingPai"></param>
    /// <param name="leftNum"></param>
    /// <param name="zhuangidx"></param>
    /// <param name="saizi"></param>
    /// <param name="pizi"></param>
    /// <param name="laiziArr"></param>
    /// <param name="gangArr"></param>
    /// <param name="caifu"></param>
    /// <param name="dijin"></param>
    /// <param name="dachuArr"></param>
    /// <param name="waitfor"></param>
    public void G_ReConnect(byte[] hands, List<byte> mypai, byte[] isTingPai, byte leftNum
        , byte zhuangidx, byte[] saizi, byte pizi, List<byte> laiziArr, List<byte> gangArr, int caifu, int dijin,List<byte[]> dachuArr,byte waitfor)
    {
        // Records are zeroed rather than removed, so this count stays valid for the whole loop.
        int dachuLen = dachuArr.Count;
        int gangNum = 0;
        MessageLogic.OnGameStart();
        uiMainOper.Self.Hide();
        uiUserinfo.Self.Reconnect();
        currDeskData.GangArr = gangArr;
        currDeskData.LaiziArr = laiziArr;
        PaiArr.SetLaizi(laiziArr, gangArr);
        currDeskData.CaifuPower = caifu;
        currDeskData.DeskDijin = dijin * caifu;
        // realPlayerIndex[siteId] gives the local index. JiaBeiVal and JinYan are copied by that
        // local index.
        byte[] realPlayerIndex = new byte[4];
        // Seat ids 0 to 3 map to local indices; isTingPai is read by i, since DealMsg_4_60 already
        // stores it by local index.
        for (byte i = 0; i < 4; i++)
        {
            realPlayerIndex[i] = Desk.GetPlayerIndexBySiteId(i);
            currDeskData.JiaBeiVal[realPlayerIndex[i]] = Desk.Players[realPlayerIndex[i]].JiabeiNum;
            currDeskData.JinYan[realPlayerIndex[i]] = Desk.Players[realPlayerIndex[i]].JinYan;
            if (isTingPai[i] > 0)
            {
                currDeskData.isTingpai[i] = true;
            }
            else
            {
                currDeskData.isTingpai[i] = false;
            }
        }
        if (Desk.Players[0].JinYan == 1)
        {
            UIFrmGameChat.Self.NoChat(1, null);
        }
        uiUserinfo.Self.ReShowUserBei(currDeskData.JiaBeiVal);
        uiBtnFunction.Self.ReShow();
        G_CameraAni();
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        deskSeat.ShowZhuang(zhuangidx);
        // Per-local-seat lists that collect discards, buhua and laizi-gang tiles, and meld tiles
        // with their operations, before they are handed to the components.
        List<byte>[] dachu = new List<byte>[4];
        List<byte>[] bugang = new List<byte>[4];
        List<byte>[] cpg = new List<byte>[4];
        List<PaiOper>[] cpgoper = new List<PaiOper>[4];
        for(int i=0;i<4;i++)
        {
            dachu[i] = new List<byte>();
            bugang[i] = new List<byte>();
            cpg[i] = new List<byte>();
            cpgoper[i] = new List<PaiOper>();
        }
        for(int i=0;i<dachuLen;i++)
        {
            if (dachuArr[i][0] > 0)
            {
                // Each record in dachuArr is read as [operation, seat id, tile]; the seat id goes
                // through realPlayerIndex to become a local player index, so records must be in
                // play order.
                PaiOper oper = (PaiOper)dachuArr[i][0];
                byte playIndex = realPlayerIndex[dachuArr[i][1]];
                byte index;
                byte pai = dachuArr[i][2];
                switch (oper)
                {
                    case PaiOper.OPER_CHUPAI:
                        dachu[playIndex].Add(pai);
                        mjHelper.Re_Oper(playIndex, oper, pai);
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    case PaiOper.OPER_PENG:
                        // For chi and peng, the melding player is taken from the seat of the next
                        // record, not this one. That record and the one after it are zeroed so the
                        // loop skips them.
                        index = realPlayerIndex[dachuArr[i + 1][1]];
                        byte chipai = pai;
                        // The meld is stored by its smallest tile. For example, record tiles 5, 4
                        // and 6 store 4.
                        if (dachuArr[i + 1][2] < chipai)
                        {
                            chipai = dachuArr[i + 1][2];
                        }
                        if (dachuArr[i + 2][2] < chipai)
                        {
                            chipai = dachuArr[i + 2][2];
                        }
                        cpg[index].Add(chipai);
                        cpgoper[index].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        mjHelper.Re_Oper(index, oper, chipai);
                        break;
                    case PaiOper.OPER_MGANG:
                        // Exposed and concealed gangs consume the three following records. An
                        // added gang consumes none. Every gang kind, including PIZI, LAIZIG and
                        // BUHUA, adds to gangNum, which is passed to playerDeskPai.ReConncet.
                        index = realPlayerIndex[dachuArr[i + 1][1]];
                        cpg[index].Add(pai);
                        cpgoper[index].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0;
                        dachuArr[i + 3][0] = 0;
                        gangNum++;
                        mjHelper.Re_Oper(index, oper, pai);
                        break;
                    case PaiOper.OPER_BGANG:
                        cpg[playIndex].Add(pai);
                        cpgoper[playIndex].Add(oper);
                        gangNum++;
                        mjHelper.Re_Oper(playIndex, oper, pai);
                        break;
                    case PaiOper.OPER_AGANG:
                        cpg[playIndex].Add(pai);
                        cpgoper[playIndex].Add(oper);
                        dachuArr[i + 1][0] = 0;
                        dachuArr[i + 2][0] = 0; 
                        dachuArr[i + 3][0] = 0; 
                        gangNum++;
                        mjHelper.Re_Oper(playIndex, oper, pai);
                        break;
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                    case PaiOper.OPER_BUHUA:
                        bugang[playIndex].Add(pai);
                        gangNum++;
                        mjHelper.Re_Oper(playIndex, oper, pai);
                        break;
                    case PaiOper.OPER_TING:
                        // A ting discard is stored as 50 plus the tile to mark it face-turned. For
                        // example, tile 23 becomes 73; this happens before both the discard list
                        // and Re_Oper receive it.
                        pai = (byte)(50+pai);
                        dachu[playIndex].Add(pai);
                        mjHelper.Re_Oper(playIndex, oper, pai);
                        break;
                }

            }
        }
        // 100 means no pending discard to redisplay. When waitfor is above 1, the seat of the last
        // record is used instead.
        byte otherdapai = 100;
        if (waitfor > 1)
        {
            otherdapai = realPlayerIndex[dachuArr[dachuArr.Count - 1][1]];
        }
        playerHandsPai.ReConncet(hands, mypai);
        playerCpgPai.ReConnect(cpg, cpgoper);
        playerBuhuaPai.ReConncet(bugang);
        playerDeskPai.ReConncet(zhuangidx, saizi, leftNum, gangNum, pizi);
        playerDachupai.ReConncet(dachu, otherdapai);
        if (waitfor > 1)
        {
            // Re-shows that seat's last discard as the current one, decoding the ting mark. For
            // example, 73 is shown as tile 23 face-turned.
            byte last = dachu[otherdapai][dachu[otherdapai].Count - 1];
            playerDachupai.Chupai(otherdapai, (byte)(last > 50 ? last - 50 : last), last > 50);
        }
        mjHelper.ReConncet(laiziArr, gangArr, mypai, cpg[0], cpgoper[0]);
        if (currDeskData.isTingpai[0])
        {
            playerHandsPai.TingColor();
            uiDaojishi.Self.IsAutoState = true;
        }
        // waitfor 1 means it is the local player's turn, so self-draw operations and the countdown
        // are restored. waitfor 2 answers with a pass (OPER_GUO) straight away.
        if (waitfor == 1)
        {
            currDeskData.DeskLeftPai = leftNum;
            mjHelper.CheckOperZimo(0, leftNum);
            uiGameOper.Self.CheckOper(false, 0);
            uiDaojishi.Self.ShowOper(2, 8);
        }
        else if(waitfor==2)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO);
        }
    }
    #endregion
    #region 动画处理
    /// <summary>
    /// Timeline: 1 s, hand reveal step 1, camera on the look-at tile for 3 s, camera back, hide the
    /// local seat info, reveal step 2, then after 1.5 s show scoring and the win sound.
    /// </summary>
    IEnumerator playSuanfenAni(SuanfenRet sf)
    {
        yield return new WaitForSeconds(1);
        playerHandsPai.PlayDaoPaiAnim(1);
        ctrCamera.LaiziBegin(playerHandsPai.GetLookAtPai().transform, 0.5f);
        yield return new WaitForSeconds(3f);
        ctrCamera.LaiziEnd2(0.5f);
         uiUserinfo.Self.HideUser(0, false);
        playerHandsPai.PlayDaoPaiAnim(2);//播放到牌
        yield return new WaitForSeconds(1.5f);
        uiSuanfen.Self.ShowSuanfen(sf, true);
        SoundHelper.Self.PlaySound("hupai");
    }
    public void G_SetLeftPai(List<byte>[] PlayerHandpai, List<byte>[] PlayeragangPai, List<byte> DeskPai, byte[] lastpai) 
    {
        playerDeskPai.SetLeftPai(DeskPai);
        playerHandsPai.SetLeftPai(PlayerHandpai,lastpai);
        playerCpgPai.SetLeftPai(PlayeragangPai);
       
    }
    IEnumerator huanzhaung()
    {
        // Shows the draw effect, plays reveal step 3 after 1 s, and after 2 s more ends scoring
        // through G_SuanFenOver.
        EffectHelper.Self.ShowEffect(EffectNameIndex.Huang, this.gameObject.transform, 5f);
        yield return new WaitForSeconds(1);
        playerHandsPai.PlayDaoPaiAnim(3);
        yield return new WaitForSeconds(2f);
        G_SuanFenOver();
    }
    IEnumerator playFanlaiziAni(byte pizi)
    {
        float aniDeltaTime = 0.7f;
        Transform headpos = playerDeskPai.Head.transform;
        // One tile is taken from the wall and LaiziPi is placed at the wall head with the flip
        // animation. After about 0.8 s, the camera focuses on it for 2 s.
        playerDeskPai.Fapai(1, true);
        playerDeskPai.LaiziPi.PaiVal = pizi;
        playerDeskPai.LaiziPi.transform.position = headpos.position;
        playerDeskPai.LaiziPi.transform.rotation = headpos.rotation;
        playerDeskPai.LaiziPi.Visible = true;
        playerDeskPai.LaiziPi.PlayAni(MjAni.mjTurnOverAni, true);
        yield return new WaitForSeconds(aniDeltaTime);//等待播放翻牌动作
        yield return new WaitForSeconds(0.1f);
        ctrCamera.LaiziBegin(playerDeskPai.LaiziPi.transform, 0.5f);
        yield return new WaitForSeconds(2);
        ctrCamera.LaiziEnd(0.5f);
        yield return new WaitForSeconds(0.5f);
        // The local hand is marked and re-sorted after the camera returns. Only then is 4_11 sent,
        // after about 4.3 s in total.
        playerHandsPai.SetLaiziFlg(0);
        playerHandsPai.SortHandsPai(0, true);
        yield return new WaitForSeconds(0.5f);
        GameMsg.Self.SendMsg_4_11();
    }
    IEnumerator playFapaiAni(byte zhuangIdx, byte[] saizi)
    {
        float aniDeltaTime = 0.1f;
        // Waits 7.5 s of banner, doubling display and dealer display, then rolls two dice pairs
        // from saizi[0..3] with 3 s and 1.5 s pauses before dealing.
        yield return new WaitForSeconds(5);
        uiGameBegin.Self.Hide();
        yield return new WaitForSeconds(1);
        uiUserinfo.Self.ShowUserBei(currDeskData.JiaBeiVal);
        yield return new WaitForSeconds(1);
        deskSeat.ShowZhuang(zhuangIdx);

        SoundHelper.Self.PlaySound("begin");
        yield return new WaitForSeconds(0.5f);
        playerDeskPai.Show();

        yield return new WaitForSeconds(0.5f);
        ctrSaizi.Play(saizi[0], saizi[1], 1f, true);
        SoundHelper.Self.PlaySound("saizi");
        yield return new WaitForSeconds(3f);
        ctrSaizi.Play(saizi[2], saizi[3], 1f, true);
        SoundHelper.Self.PlaySound("saizi");
        yield return new WaitForSeconds(1.5f);
        // Three rounds of four tiles to each of the four seats give every seat 12 tiles in hand
        // slots 1 to 12. zhuangIdx steps round modulo 4; for example, dealer 2 goes 3, 0, 1, 2, so
        // after each round it is back at the dealer.
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                playerDeskPai.Fapai(4, true);
                playerHandsPai.Fapai(zhuangIdx, j * 4 + 1, 4);
                zhuangIdx = (byte)((zhuangIdx + 1) % 4);
                yield return new WaitForSeconds(aniDeltaTime);
            }
        }
        playerDeskPai.Fapai(0);
        playerDeskPai.Fapai(3);
        // The dealer then takes slots 13 and 0 (14 tiles) and the next three seats take slot 13
        // (13 tiles). Only then is the local hand sorted and 4_10 sent.
        playerHandsPai.Fapai(zhuangIdx, 13, 1);
        playerHandsPai.Fapai(zhuangIdx, 0, 1);
        zhuangIdx = (byte)((zhuangIdx + 1) % 4);
        yield return new WaitForSeconds(aniDeltaTime);
        for (int i = 0; i < 3; i++)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Fapai(zhuangIdx, 13, 1);
            zhuangIdx = (byte)((zhuangIdx + 1) % 4);
            yield return new WaitForSeconds(aniDeltaTime);
        }
       
        yield return new WaitForSeconds(1f);
        playerHandsPai.SortHandsPai(0, false);
        GameMsg.Self.SendMsg_4_10();
    }
    IEnumerator playQipaiAni(byte playeridx,PaiOper oper,byte pai)
    {
        playerDachupai.ClearDachu();
        // Yielding a non-null, non-instruction value waits one frame, so the discard clearing
        // happens first.
        yield return 1;
        if (oper == PaiOper.OPER_DAOPAI)
        {
            // A player with a concealed gang has their gang tiles turned before the final draw is
            // shown.
            if (currDeskData.isHaveGang[playeridx])
            {
                playerCpgPai.gangTurnRound();
            }
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(playeridx, oper, pai);
        }
        else if (oper == PaiOper.OPER_HAIDILAO)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(playeridx, oper, pai);
            if (playeridx == 0)
            {
                playerHandsPai.OpenEvents(false);
            }
        }
        else
        {
            // Gang-type operations draw a replacement with Fapai(1, false). For the local player,
            // hand events stay closed for 0.3 s.
            if (oper == PaiOper.OPER_MGANG
                || oper == PaiOper.OPER_BGANG
                || oper == PaiOper.OPER_AGANG
                || oper == PaiOper.OPER_PIZI
                || oper == PaiOper.OPER_LAIZIG
                || oper == PaiOper.OPER_BUHUA)//自己的明杠，补杠，暗杠，皮子，痞子暨赖子，补花暨白板牌
            {
                playerDeskPai.Fapai(1, false);
                playerHandsPai.Qipai(playeridx, oper, pai);
                if (playeridx == 0)
                {
                    playerHandsPai.OpenEvents(false);
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }
        if (playeridx == 0)
        {
            // On the last tile or while in ting, the countdown goes to auto mode only if no
            // operation is available and the player is in ting. Otherwise the helper checks and
            // the UI update are a frame apart.
            if (oper == PaiOper.OPER_HAIDILAO || currDeskData.isTingpai[0])
            { 
                mjHelper.CheckOperZimo(pai, currDeskData.DeskLeftPai); 
                uiGameOper.Self.CheckOper(false, pai);
                if (mjHelper.CurrOper.Count > 0)
                {
                    uiDaojishi.Self.IsAutoState = false;
                }
                else if (currDeskData.isTingpai[0])
                {
                    uiDaojishi.Self.IsAutoState = true;
                }
                else
                { 
                    uiDaojishi.Self.IsAutoState = false;
                }
            }
            else 
            { 
                mjHelper.CheckOperZimo(pai, currDeskData.DeskLeftPai);
                yield return 1;
                uiGameOper.Self.CheckOper(false, pai); 
            }
            // Each local draw ends by showing the countdown and reopening hand events after 0.2 s.
            uiDaojishi.Self.ShowOper(2, 8);
            yield return new WaitForSeconds(0.2f);
            playerHandsPai.OpenEvents(true);
        }
    }
    //用于明杠，碰，暗杠动画
    IEnumerator playOperAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerCpgPai.ShowOper(playIndex, oper, pai, true);
        playerHandsPai.SortHandsPai(playIndex, false);
        if (oper != PaiOper.OPER_BGANG)
        {
            // An added gang uses a tile from the player's own hand, so only the other melds hide
            // the last discard.
            playerDachupai.Hide();
        }
        yield return 1;
        // One frame later, a local player who must discard is offered operations other than hu. A
        // remote added gang lets the local player check CheckOperQG against the current discard.
        if (playIndex == 0 && playerHandsPai.CanChupai)
        {
            mjHelper.CheckOperNoHu(currDeskData.DeskLeftPai);
            uiGameOper.Self.CheckOper(false, pai);
            uiDaojishi.Self.ShowOper(2, 8);
        }
        else if (playIndex != 0 && oper == PaiOper.OPER_BGANG)
        {
            mjHelper.CheckOperQG(PaiArr.CurrDachuPai);
            uiGameOper.Self.CheckOper(true, pai);
        }
    }
    /// <summary>
    /// 出牌
    /// </summary>
    /// <param name="playIndex"></param>
    /// <param name="val"></param>
    /// <param name="turnRound"></param>
    IEnumerator playDapaiAni(byte playIndex, byte val, bool turnRound)
    {
        currDeskData.CurrPaiVal = val;
        playerHandsPai.Chupai(playIndex, val);
        playerDachupai.Chupai(playIndex, val, turnRound);
        yield return new WaitForSeconds(0.1f);
        // A hand in ting is always sorted with false. Otherwise the second argument is true only
        // for remote seats.
        if (!currDeskData.isTingpai[playIndex])
        {
            playerHandsPai.SortHandsPai(playIndex, playIndex != 0);
        }
        else 
        {
            playerHandsPai.SortHandsPai(playIndex, false);
        }
        if (playIndex != 0)
        {
            // A remote discard is checked against the local hand. If the local player is in ting
            // and an operation is possible, auto mode is turned off so the player decides.
            mjHelper.CheckOper(PaiArr.CurrDachuPai, currDeskData.DeskLeftPai, turnRound);
            if (currDeskData.isTingpai[0] && mjHelper.CurrOper.Count>0)
            {
                uiDaojishi.Self.IsAutoState = false;
            }
            uiGameOper.Self.CheckOper(true, val);
        }
    }
    IEnumerator playLzgangAni(byte playIndex, PaiOper oper, byte pai)
    {
        // Moves the tile from hand to the buhua area and re-sorts that hand.
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerBuhuaPai.ShowOper(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        yield return 1;
       
    }
    #endregion
    public int GetDeskNoShow(byte val)
    {
        return mjHelper.GetDeskNoShow(val);
    }
    public void Hide()
    {
        // Deactivating the GameObject also stops any coroutines running on this component, such as
        // the deal or scoring sequences.
        gameObject.SetActive(false);
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
