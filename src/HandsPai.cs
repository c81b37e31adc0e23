/*
 * Keeps every seat's hand as a fixed pool of 14 tile objects per seat, built once in Start and
 * then shown, hidden, given values, reordered and animated instead of created or destroyed.
 * Visible marks which tiles are in the hand, and a tile's index in its seat's list is its slot,
 * drawn at allPaiPos of that index. Slot 0 is set apart for the newly drawn tile. Seat 0 is the
 * local player: its tiles carry real values, raise clicks and are hidden by value, while other
 * seats hide random visible tiles until SetPlayerLeftPai or SetLeftPai give them values. Start
 * must run before any other member, because it fills the lists that the rest index into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandsPai : PaiArr
{
    /// <summary>
    /// Size of each seat's pool, and so the largest hand shown; every loop and slot index below
    /// assumes exactly this many tiles per seat.
    /// </summary>
    private const int cnPaiNum = 14;

    /// <summary>
    /// One list per seat, with index 0 as the local player; sorting reorders the objects inside a
    /// list, and the positions then follow from the new indices.
    /// </summary>
    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// Local slot positions under each seat's keyPoint, shared by all seats; InitAllPos fills them.
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[cnPaiNum];
    public event MjClick eventsHandsPai;
    /// <summary>
    /// A hand that must discard has a count that leaves 2 when divided by 3: 14 visible tiles gives
    /// 2, so true; 13 gives 1, so false; 11 after one meld gives 2, so true.
    /// </summary>
    public bool CanChupai
    {
        get
        {
            return GetHandsPaiIndex(0).Count % 3 == 2;
        }
    }

    /// <summary>
    /// Only visible tiles are switched; hidden ones keep whatever EventsEnable they had.
    /// </summary>
    public void OpenEvents(bool val)
    {
        foreach (var item in AllPai[0])
        {
            if (item.Visible)
                item.EventsEnable = val;
        }
    }

    /// <summary>
    /// Returns a fixed slot per seat (3, 5, 4, or 7 for any seat above 2) without checking whether
    /// that tile is visible.
    /// </summary>
    public Majiang GetHupaiLookAt(byte playerindex)
    {
        if (playerindex == 0)
            return AllPai[playerindex][3];
        else if (playerindex == 1)
            return AllPai[playerindex][5];
        else if (playerindex == 2)
            return AllPai[playerindex][4];
        else
            return AllPai[playerindex][7];
    }

    /// <summary>
    /// Lists are allocated and positions computed before tiles are placed at them; only seat 0's
    /// tiles subscribe to clicks.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < cnPlayerNum; ++i)
            AllPai[i] = new List<Majiang>();
        InitAllPos();

        for (int i = 0; i < cnPlayerNum; ++i)
        {
            for (int j = 0; j < cnPaiNum; ++j)
            {
                var go = Instantiate(prefPai) as GameObject;
                var pai = go.GetComponent<Majiang>();
                pai.SetParent(keyPoint[i]);
                pai.LocalPos = allPaiPos[j];
                pai.Visible = false;
                if (i == 0)
                {
                    pai.eventPai += new MjClick(myPaiEvents);
                }
                AllPai[i].Add(pai);
            }
        }
    }

    /// <summary>
    /// Clicks are swallowed while currDeskData.isTingpai[0] is set, so subscribers to
    /// eventsHandsPai hear nothing in that state.
    /// </summary>
    void myPaiEvents(Majiang val ,int way) 
    {
        if (!GameRun.Self.currDeskData.isTingpai[0])
        {
            if (eventsHandsPai != null)
            {
                eventsHandsPai(val, way);
            }
        }
    }

    /// <summary>
    /// Slot i above 0 sits at (i - 14) * xoffset, so slot 1 is at -13 offsets and slot 13 at -1;
    /// slot 0 goes to +0.5 offsets. With an xoffset of (1,0,0), slot 13 lands at x = -1 and slot 0
    /// at x = 0.5, leaving a gap of one and a half offsets.
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnPaiNum; ++i)
        {
            allPaiPos[i] = (i - cnPaiNum) * xoffset;
            if (i == 0)
                allPaiPos[i] = 0.5f * xoffset;
        }
    }

    /// <summary>
    /// Snaps every tile straight back to its slot and hides it; unlike MoveTo this does not
    /// animate, which suits a reset between rounds.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < cnPlayerNum; ++i)
            for (int j = 0; j < cnPaiNum; ++j)
            {
                AllPai[i][j].SetLocalPos(allPaiPos[j]);
                AllPai[i][j].Visible = false;
            }
    }

    /// <summary>
    /// Seat 0 hides the first visible tile with the discarded value and then recolours; other seats
    /// hide one random visible tile, because their slot values are not relied on here.
    /// </summary>
    public void Chupai(byte playerIndex, byte val)
    {
        if (playerIndex == 0)
        {
            for (int i = 0; i < AllPai[playerIndex].Count; ++i)
            {
                if (AllPai[playerIndex][i].PaiVal == val && AllPai[playerIndex][i].Visible)
                {
                    AllPai[playerIndex][i].Visible = false;
                    ReColor();
                    break;
                }
            }
        }
        else
        {
            FindRndPaiHide(playerIndex,1);
        }
    }

    /// <summary>
    /// Prefers the first visible tile whose suit equals seat 0's DingQueArr entry; otherwise falls
    /// back to slot 0 if it is visible, else slot 13.
    /// </summary>
    public Majiang GetMyHandRandomPai()
    {
        byte dingque = GameRun.Self.currDeskData.DingQueArr[0];
        foreach (Majiang item in AllPai[0])
        {
            if (item.Visible && item.Huase == dingque)
                return item;
        }

        if (AllPai[0][0].Visible)
            return AllPai[0][0];
        else
            return AllPai[0][13];
    }

    /// <summary>
    /// Seat 0 stores the drawn value in slot 0 and switches it to 2D; draws after any gang, PIZI,
    /// LAIZIG or BUHUA play the big stand animation.
    /// </summary>
    public void Qipai(byte playerIndex, PaiOper oper, byte val)
    {
        if (playerIndex == 0)
        {
            AllPai[playerIndex][0].PaiVal = val;
            AllPai[playerIndex][0].To2D = true;
            if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_PIZI 
                || oper == PaiOper.OPER_LAIZIG || oper == PaiOper.OPER_BUHUA)
            {
                AllPai[playerIndex][0].PlayAni(MjAni.mjStandBigAni, true); 
            }
            AllPai[playerIndex][0].SetLaizi(LaiziArr, GangArr);
        }
        else
        {
            // Slot 0 already visible means the previous drawn tile is still out, so sorting folds
            // it into the hand block (BubbleSort moves hidden tiles to the front) before slot 0 is
            // shown again for the new tile.
            if (AllPai[playerIndex][0].Visible)
            {
                SortHandsPai(playerIndex, false);
                AllPai[playerIndex][0].Visible = true;
            }
            else
            {      
                AllPai[playerIndex][0].Visible = true;
            }
        }
    }

    /// <summary>
    /// Values only; visibility is untouched. 14 values fill slots 0..13; any other count starts at
    /// slot 1, so 13 values fill 1..13 and leave slot 0 for the draw.
    /// </summary>
    public void SetPlayerHandsPai(byte playerIndex, List<byte> paiArr)
    {
        int hasHupaiCount = paiArr.Count;
        int beginIdx = 1;
        if (hasHupaiCount == cnPaiNum)
            beginIdx = 0;
        foreach (byte pai in paiArr)
            AllPai[playerIndex][beginIdx++].PaiVal = pai;
    }

    /// <summary>
    /// Only other seats are filled. When slot 0 is visible it gets lastpai, and the first copy of
    /// lastpai met in pai is skipped once so that it is not shown twice. With pai = [3,5,5,7],
    /// lastpai = 5 and slots 1..3 visible, slot 0 gets 5, slot 1 gets 3, the first 5 is skipped,
    /// then slot 2 gets 5 and slot 3 gets 7.
    /// </summary>
    public void SetPlayerLeftPai(byte playerIndex, List<byte> pai, byte lastpai)
    {
        int beginIdx = 0;
        bool needAddOne = false;
        if (playerIndex != 0)
        {
            if (AllPai[playerIndex][0].Visible)
            {
                AllPai[playerIndex][0].PaiVal = lastpai;
                for (int i = 1; i < cnPaiNum; ++i)
                {
                    if (AllPai[playerIndex][i].Visible)
                    {
                        if (!needAddOne && pai[beginIdx] == lastpai)
                        {
                            ++beginIdx;
                            needAddOne = true;
                        }
                        AllPai[playerIndex][i].PaiVal = pai[beginIdx++];
                    }
                }
            }
            else
            {
                foreach (Majiang item in AllPai[playerIndex])
                {
                    if (item.Visible)
                        item.PaiVal = pai[beginIdx++];
                }
            }
        }
    }

    /// <summary>
    /// Deals num tiles into slots index..index+num-1; the whole call, sound included, does nothing
    /// if that would pass slot 13.
    /// </summary>
    public void Fapai(byte playerIndex, int index, byte num)
    {
        if (index + num <= cnPaiNum)
        {
            for (int j = 0; j < num; ++j)
            {
                if (playerIndex == 0)
                {
                    AllPai[playerIndex][index + j].To2D = true;
                    AllPai[playerIndex][index + j].PlayAni(MjAni.mjStandAni, true);
                }
                else
                {
                    AllPai[playerIndex][index + j].Visible = true;
                    AllPai[playerIndex][index + j].PlayAni(MjAni.mjStandAni1, true);
                }
            }
            SoundHelper.Self.PlaySound("qipai");
        }
    }

    /// <summary>
    /// Slot numbers of visible tiles in list order; its Count is the number of tiles in hand.
    /// </summary>
    List<byte> GetHandsPaiIndex(byte playerIndex)
    {
        List<byte> index = new List<byte>();
        for (int i = 0; i < AllPai[playerIndex].Count; ++i)
        {
            if (AllPai[playerIndex][i].Visible)
                index.Add((byte)i);
        }
        return index;
    }

    /// <summary>
    /// Hides num adjacent entries of the visible list starting at a random position.
    /// Random.Range(0, 100) gives 0..99, and taking it modulo (Count - num) keeps the start at
    /// 0..Count-num-1; for example, Count 13 and num 2 gives starts 0..10. Nothing is hidden unless
    /// Count is greater than num.
    /// </summary>
    void FindRndPaiHide(byte playerIndex, byte num)
    {
        if (GameRun.Self.currDeskData.isTingpai[playerIndex])
        {
            // For a seat in ting state, a visible slot 0 is the tile that gets discarded, so only
            // it is hidden, whatever num is.
            if (!AllPai[playerIndex][0].Visible)
            {
                List<byte> index = GetHandsPaiIndex(playerIndex);
                if (index.Count > num)
                {
                    int rndIdx = UnityEngine.Random.Range(0, 100) % (index.Count - num);
                    for (int i = 0; i < num; ++i)
                    {
                        AllPai[playerIndex][index[rndIdx + i]].Visible = false;
                    }
                }
            }
            else
                AllPai[playerIndex][0].Visible = false;
        }
        else
        {
            List<byte> index = GetHandsPaiIndex(playerIndex);
            if (index.Count > num)
            {
                int rndIdx = UnityEngine.Random.Range(0, 100) % (index.Count - num);
                for (int i = 0; i < num; ++i)
                {
                    AllPai[playerIndex][index[rndIdx + i]].Visible = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Reapplies the LaiziArr and GangArr marking to the seat's visible tiles only.
    /// </summary>
    public void SetLaiziFlg(byte playerindex)
    {
        foreach (Majiang item in AllPai[playerindex])
        {
            if (item.Visible)
                item.SetLaizi(LaiziArr, GangArr);
        }
    }

    /// <summary>
    /// One entry per slot, 14 in all, with 0 for a hidden slot; a hidden slot 0 is then filled with
    /// CurrDachuPai's value, so CurrDachuPai must be set in that case.
    /// </summary>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        List<byte> pai = new List<byte>();
        foreach (Majiang item in AllPai[playerindex])
        {
            if (item.Visible)
                pai.Add(item.PaiVal);
            else
                pai.Add(0);
        }

        if (!AllPai[playerindex][0].Visible)
            pai[0] = CurrDachuPai.PaiVal;

        return pai;
    }

    /// <summary>
    /// Tiles taken from the hand per operation: 2 for chi and peng, 3 for MGANG, 4 for AGANG, and 1
    /// for BGANG, PIZI, LAIZIG and BUHUA. For chi, val is the lowest value of the run: for the run
    /// 3-4-5 with val 3, CHI_L hides 4 and 5, CHI_M hides 3 and 5, and CHI_R hides 3 and 4.
    /// </summary>
    public void HideOperPai(byte playerIndex, PaiOper oper, byte val)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide((byte)(val + 1), playerIndex);
                        FindAndHide((byte)(val + 2), playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_M:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide(val, playerIndex);
                        FindAndHide((byte)(val + 2), playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_R:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide(val, playerIndex);
                        FindAndHide((byte)(val + 1), playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_PENG:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_MGANG:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 3);
                }
                break;
            case PaiOper.OPER_AGANG:
                {
                    if (playerIndex == 0)
                    {
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                        FindAndHide(val, playerIndex);
                    }
                    else
                        FindRndPaiHide(playerIndex, 4);
                }
                break;

            case PaiOper.OPER_BGANG:
                {
                    if (playerIndex == 0)
                        FindAndHide(val, playerIndex);
                    else
                        FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_PIZI:
                {
                    if (playerIndex == 0)
                        FindAndHide(val, playerIndex);
                    else
                        FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_LAIZIG:
                {
                    if (playerIndex == 0)
                        FindAndHide(val, playerIndex);
                    else
                        FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_BUHUA:
                {
                    if (playerIndex == 0)
                        FindAndHide(val, playerIndex);
                    else
                        FindRndPaiHide(playerIndex, 1);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// First visible tile with this value in list order, or null.
    /// </summary>
    public Majiang FindPai(byte pai, byte playerIndex)
    {
        foreach (Majiang item in AllPai[playerIndex])
        {
            if (item.PaiVal == pai && item.Visible == true)
                return item;
        }
        return null;
    }

    public void FindAndHide(byte pai, byte playerIndex)
    {
        Majiang val = FindPai(pai, playerIndex);
        if (val != null)
            val.Visible = false;
    }

    /// <summary>
    /// Seat 0 only: highlights the tiles an operation would use, with the same value offsets as
    /// HideOperPai. BUHUA has no case here and highlights nothing.
    /// </summary>
    public void ActiveOperPai(byte val, PaiOper oper)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                FindpaiChangecol((byte)(val + 1));
                FindpaiChangecol((byte)(val + 2));
                break;
            case PaiOper.OPER_CHI_M:
                FindpaiChangecol(val);
                FindpaiChangecol((byte)(val + 2));
                break;
            case PaiOper.OPER_CHI_R:
                FindpaiChangecol(val);
                FindpaiChangecol((byte)(val + 1));
                break;
            case PaiOper.OPER_PENG:
                FindpaiChangecol(val, 2);
                break;
            case PaiOper.OPER_MGANG:
                FindpaiChangecol(val, 3);
                break;
            case PaiOper.OPER_AGANG:
                FindpaiChangecol(val, 4);
                break;

            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                FindpaiChangecol(val);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Greys out every visible tile whose value is not a key of tingPaiDic; the colour of the other
    /// tiles is left as it was.
    /// </summary>
    public void LockOperPai(PlayerOper oper)
    {
        foreach (Majiang item in AllPai[0])
        {
            if (item.Visible && !oper.tingPaiDic.ContainsKey(item.PaiVal))
            {
                PaiArr.ChangeColor(item, MjColor.unclick);
            }
        }
    }

    public void TingColor()
    {
        for (int i = 0; i < AllPai[0].Count; ++i)
        {
            if (AllPai[0][i].Visible)
            {
                PaiArr.ChangeColor(AllPai[0][i], MjColor.unclick);
            }
        }
    }
    
    /// <summary>
    /// Always colours the first match, so calling it twice with one value colours the same tile;
    /// the count overload handles duplicates.
    /// </summary>
    void FindpaiChangecol(byte val)
    {
        Majiang pai = FindPai(val, 0);
        if (pai != null)
            PaiArr.ChangeColor(pai, MjColor.active);
    }

    /// <summary>
    /// Colours the first count visible tiles of that value in list order, such as both copies for a
    /// peng.
    /// </summary>
    void FindpaiChangecol(byte val, byte count)
    {
        int i = 0;
        foreach (Majiang item in AllPai[0])
        {
            if (i < count && item.PaiVal == val && item.Visible == true)
            {
                PaiArr.ChangeColor(item, MjColor.active);
                ++i;
            }
        }
    }

    /// <summary>
    /// Three paths: other seats with animation go through the Sort coroutine; any seat without
    /// animation sorts and slides at once; seat 0 with animation sorts and, when the hand must
    /// discard, rotates the last slot into slot 0.
    /// </summary>
    public void SortHandsPai(byte playerIndex, bool needAni)
    {
        if (needAni&&playerIndex != 0)
        {
            StartCoroutine(Sort(playerIndex));
        }
        else if(!needAni)
        {
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; ++i)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i]);
            }
        }
        else if (needAni && playerIndex == 0)
        {
            BubbleSort(playerIndex);
            
            var hands = GetHandsPaiIndex(playerIndex);
            // After sorting, the visible tiles end at slot 13. Inserting that tile at 0 and
            // removing the now-last entry rotates the list right by one, so the highest-sorted
            // tile sits in the separated drawn-tile position.
            if (hands.Count % 3 == 2)
            {
                Majiang temp = AllPai[playerIndex][13];
                AllPai[playerIndex].Insert(0, temp);
                AllPai[playerIndex].RemoveAt(AllPai[playerIndex].Count - 1);
            }

            for (int i = 0; i < cnPaiNum; ++i)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i]);
            }
        }
    }

    /// <summary>
    /// For another seat with a drawn tile, that tile first flies to a random slot within the
    /// visible block and then every tile slides to its sorted slot. The steps are timed at 0.1 s,
    /// 0.3 s and 0.1 s.
    /// </summary>
    IEnumerator Sort(byte playerIndex)
    {
        if (AllPai[playerIndex][0].Visible)
        {
            var tmp = AllPai[playerIndex][0];
            List<byte> index = GetHandsPaiIndex(playerIndex);
            // The start of the visible block is 14 - Count, plus a random offset less than Count;
            // Count 11 gives 3..13. Only the intermediate target comes from this, since BubbleSort
            // then decides the final order.
            int tmpidx = cnPaiNum - index.Count + UnityEngine.Random.Range(0, 100) % index.Count ;

            AllPai[playerIndex].Insert(tmpidx, tmp);
            // The original entry is still at index 0 when tmpidx is above 0, so this removes it
            // and leaves the tile at tmpidx - 1 before sorting.
            AllPai[playerIndex].RemoveAt(0);

            BubbleSort(playerIndex);

            tmp.PlayAni(MjAni.mjMoveBeg);
            yield return new WaitForSeconds(0.1f);
            tmp.MoveTo(allPaiPos[tmpidx], 0.3f);
            yield return new WaitForSeconds(0.3f);
            
            for (int i = 0; i < cnPaiNum; ++i)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
            tmp.PlayAni(MjAni.mjMoveEnd, true);
        }
        else
        {
            BubbleSort(playerIndex);
            for (int i = 0; i < cnPaiNum; ++i)
            {
                AllPai[playerIndex][i].MoveTo(allPaiPos[i], 0.3f);
            }
        }
    }


    /// <summary>
    /// Adjacent-swap sort ordering the seat's list by visibility (hidden first), then suit from
    /// higher Huase to lower, then PaiVal ascending within a suit. Hidden tiles plus visible suit 1
    /// values 5 and 2 and suit 2 value 9 end as the hidden tiles, then 9, then 2, then 5.
    /// </summary>
    void BubbleSort(byte playerIndex)
    {
        int l = AllPai[playerIndex].Count-1;
        if (l > 0)
        {
            for (int i = 0; i < l; ++i)
            {
                for (int j = l; j > i; --j)
                {
                    if (AllPai[playerIndex][j].Visible != AllPai[playerIndex][j - 1].Visible)
                    {
                        if (AllPai[playerIndex][j - 1].Visible)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if (AllPai[playerIndex][j].Huase == AllPai[playerIndex][j - 1].Huase)
                    {
                        if (AllPai[playerIndex][j].PaiVal < AllPai[playerIndex][j - 1].PaiVal)
                        {
                            Majiang tmp = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = tmp;
                        }
                    }
                    else if (cmpHuase(AllPai[playerIndex][j].Huase, AllPai[playerIndex][j - 1].Huase))
                    {

                        Majiang tmp = AllPai[playerIndex][j];
                        AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                        AllPai[playerIndex][j - 1] = tmp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True means h1 sorts before h2, so higher suit values come first.
    /// </summary>
    bool cmpHuase(byte h1, byte h2)
    {
        return h1 > h2;
    }

    /// <summary>
    /// With a discard on the table, slot 0 starts at the discarded tile, becomes visible with the
    /// winning value, slides back to its slot over 0.5 s and falls. For a self-draw, seat 0 keeps
    /// its slot 0 value and other seats get pai. Both paths then lock seat 0's clicks and flip its
    /// tiles to 3D, whichever seat won.
    /// </summary>
    public void PlayerHuAni(byte playerIndex, byte pai)
    {
        if (CurrDachuPai != null)
        {
            SoundHelper.Self.PlaySound("effDianpao");
            EffectHelper.Self.ShowEffect(EffectNameIndex.Fangpao, CurrDachuPai.transform, 0.5f);
            AllPai[playerIndex][0].MoveTo(null, CurrDachuPai.transform);
            AllPai[playerIndex][0].Visible = true;
            AllPai[playerIndex][0].PaiVal = pai;
            AllPai[playerIndex][0].MoveBack(allPaiPos[0], 0.5f);
            AllPai[playerIndex][0].PlayAni(MjAni.mjDaopai, true);
        }
        else
        {
            if (playerIndex != 0)
                AllPai[playerIndex][0].PaiVal = pai;
            AllPai[playerIndex][0].PlayAni(MjAni.mjDaopai, true);
            SoundHelper.Self.PlaySound("effHu");
            EffectHelper.Self.ShowEffect(EffectNameIndex.Zimo, AllPai[playerIndex][0].transform, 5f);
        }
        OpenEvents(false);
        To3D();
    }

    /// <summary>
    /// Acts on seat 0 only, and only on visible tiles.
    /// </summary>
    void To3D()
    {
        foreach (Majiang item in AllPai[0])
        {
            if (item.Visible)
                item.To3D = true;
        }
    }

    /// <summary>
    /// Counts visible tiles in slots 1..13, leaving out slot 0.
    /// </summary>
    int getPlayerVisPai(int index)
    {
        int num = 0;
        for (int i = 1; i < cnPaiNum; i++)
        {
            if (AllPai[index][i].Visible)
                num++;
        }
        return num;
    }

    /// <summary>
    /// Reveals the other seats' hands. Slot 0 shows lastpai, or else HaveHupai, or else is hidden.
    /// One copy of lastpai is removed from the caller's list so that it is not shown twice.
    /// </summary>
    public void SetLeftPai(List<byte>[] PlayerHandpai, byte[] lastpai)
    {
        int[] num = new int[cnPlayerNum];

        for (byte i = 1; i < cnPlayerNum; i++)
        {
            num[i] = getPlayerVisPai(i);
        }

        for (byte i = 1; i < cnPlayerNum; i++)
        {

            foreach (Majiang item in AllPai[i])
            {
                item.Visible = true;
            }
            if (lastpai[i] > 0)
            {
                Debug.Log("hupaival[i]=" + lastpai[i]);
                PlayerHandpai[i].Remove(lastpai[i]);
                AllPai[i][0].Visible = true;
                AllPai[i][0].PaiVal = lastpai[i];
            }
            else if (GameRun.Self.currDeskData.HaveHupai[i] > 0)
            {
                AllPai[i][0].Visible = true;
                AllPai[i][0].PaiVal = GameRun.Self.currDeskData.HaveHupai[i];
            }
            else
            {
                AllPai[i][0].Visible = false;
            }
            // Fills from slot 13 down, walking the list from its end, so list order runs left to
            // right and ends at slot 13. At most 13 values are placed, and leftover front values
            // are dropped. With 10 values, slots 4..13 are filled, m ends at 3, and slots 1..3 are
            // hidden below.
            int m = 13;

            for (int j = PlayerHandpai[i].Count - 1; j >= 0; j--)
            {

                if (m > 0)
                {
                    AllPai[i][m].Visible = true;
                    AllPai[i][m].PaiVal = PlayerHandpai[i][j];
                    AllPai[i][m].SetLaizi(LaiziArr, GangArr);
                    m--;
                }
            }

            if (m > 0)
            {
                for (int j = 1; j <= m; j++)
                {
                    AllPai[i][j].Visible = false;
                }
            }
        }
    }

    /// <summary>
    /// First seat in index order with HaveHupai above 0, mapped to a fixed slot (4, 6, 4, or 7 for
    /// seats above 2); null when no seat has one.
    /// </summary>
    public Majiang GetLookAtPai()
    {
        for (byte i = 0; i < cnPlayerNum; i++)
        {
            if (GameRun.Self.currDeskData.HaveHupai[i] > 0)
            {
                if (i == 0)
                    return AllPai[i][4];
                else if (i == 1)
                    return AllPai[i][6];
                else if (i == 2)
                    return AllPai[i][4];
                else
                    return AllPai[i][7];
            }
        }
        return null;
    }

    /// <summary>
    /// ret 1 drops only the first winning seat's visible tiles; ret 2 drops slots 1..13 of each
    /// seat without HaveHupai; ret 3 flips seat 0 to 3D and drops every visible tile. Any other
    /// value only plays the delayed sound.
    /// </summary>
    public void PlayDaoPaiAnim(int ret)
    {
        if (ret == 1)
        {
            for (byte i = 0; i < cnPlayerNum; i++)
            {
                if (GameRun.Self.currDeskData.HaveHupai[i] > 0)
                {
                    for (int j = 0; j < cnPaiNum; j++)
                    {
                        if (AllPai[i][j].Visible)
                            AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                    }
                    break;
                }
            }
        }
        else if (ret == 2)
        {
            for (byte i = 0; i < cnPlayerNum; i++)
            {
                if (GameRun.Self.currDeskData.HaveHupai[i] == 0)
                {
                    for (int j = 1; j < cnPaiNum; j++)
                    {
                        if (AllPai[i][j].Visible)
                            AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                    }
                }
            }
        }
        else if (ret == 3)
        {
            To3D();
            for (byte i = 0; i < cnPlayerNum; i++)
            {
                for (int j = 0; j < cnPaiNum; j++)
                {
                    if (AllPai[i][j].Visible)
                        AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                }
            }
        }
        StartCoroutine(PlaydaopaiSound());
    }

    /// <summary>
    /// Stores val in a hidden slot 0 without showing it, playing the gang sound; it does nothing
    /// when slot 0 is already visible.
    /// </summary>
    public void ShowOper(byte playerIndex, byte val, bool zimo)
    {
        if (!AllPai[playerIndex][0].Visible)
        {
            SoundHelper.Self.PlaySound("gangpai");
            AllPai[playerIndex][0].PaiVal = val;
        }
    }

    IEnumerator PlaydaopaiSound()
    {
        yield return new WaitForSeconds(0.1f);
        SoundHelper.Self.PlaySound("daopai");
    }

    /// <summary>
    /// Rebuilds after a reconnect. Other seats show slot 0 plus hands[i] - 1 tiles counted down
    /// from slot 13. Thirteen tiles show slot 0 and slots 2..13, and because 13 does not leave 2
    /// when divided by 3, the sort then folds slot 0 into the block. Seat 0 takes mypai in order,
    /// is sorted, and then has its events enabled.
    /// </summary>
    public void ReConncet(byte[] hands, List<byte> mypai)
    {
        for (byte i = 1; i < cnPlayerNum; i++)
        {

            AllPai[i][0].Visible = true;

            for (byte j = 0; j < hands[i] - 1; j++)
            {
                AllPai[i][13 - j].Visible = true;
            }
            if (hands[i] % 3 != 2)
            {
                SortHandsPai(i, false);
            }
        }

        for (int i = 0; i < mypai.Count; ++i)
        {
            AllPai[0][i].PaiVal = mypai[i];
            AllPai[0][i].To2D = true;
            AllPai[0][i].SetLaizi(LaiziArr, GangArr);
        }
        SortHandsPai(0, false);

        ReConncetEnable();
    }

    /// <summary>
    /// Enables events on all of seat 0's tiles, hidden ones included, unlike OpenEvents.
    /// </summary>
    void ReConncetEnable()
    {
        foreach (Majiang item in AllPai[0])
        {
            item.EventsEnable = true;
        }
    }
}
