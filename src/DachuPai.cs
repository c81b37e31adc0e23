/*
 * Shows each player's played tiles as a fixed grid of reusable Majiang objects. Start builds 24
 * hidden tiles per player under that player's keyPoint, and all players share one set of local
 * positions from InitAllPos. Chupai reveals the slot named by the player's DachuIndex, makes it
 * CurrDachuPai and attaches the current-tile effect. ClearDachu sends that tile back to its slot,
 * and Hide steps the slot back so it is reused. Init hides everything, and ReConncet rebuilds the
 * grids from a list of values per player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DachuPai : PaiArr
{
    [SerializeField]
    private Transform[] DachuPoint;

    /// <summary>
    /// One list per player, where slot k holds the tile shown for that player's k-th Chupai.
    /// </summary>
    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// Local grid positions shared by every player: 4 lines of 6 slots, placed under each player's
    /// keyPoint.
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[24];
    /// <summary>
    /// Next free slot per player; Chupai fills it and then advances it by one.
    /// </summary>
    private byte[] DachuIndex = new byte[cnPlayerNum];

    private const int cnRowNum = 6;
    private const int cnLineNum = 4;
    
    void Start()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            DachuIndex[i] = 0;
        }

        InitAllPos();
        for (int j = 0; j < cnPlayerNum; j++)
        {
            for (int lin = 0; lin < cnLineNum; lin++)
            {
                for (int row = 0; row < cnRowNum; row++)
                {
                    // Slots run along a line first, e.g. lin 2 and row 3 give 2 * 6 + 3 = 15.
                    int idx = lin * cnRowNum + row;
                    GameObject obj = Instantiate(prefPai) as GameObject;

                    Majiang majp = obj.GetComponent<Majiang>();
                    majp.SetParent(keyPoint[j]);
                    majp.LocalPos = allPaiPos[idx];
                    majp.Visible = false;
                    AllPai[j].Add(majp);
                }
            }
        }
    }

    private void InitAllPos()
    {
        for (int lin = 0; lin < cnLineNum; lin++)
        {
            for (int row = 0; row < cnRowNum; row++)
            {
                int idx = lin * cnRowNum + row;
                allPaiPos[idx] = xoffset * row + zoffset * lin;

                // Each slot is row steps along xoffset and lin steps along zoffset, then shifted
                // by a random amount of up to 1% of zoffset either way.
                allPaiPos[idx] += zoffset * UnityEngine.Random.Range(-1f, 1f) * 0.01f;
            }
        }
    }

    public void Init()
    {
        // Resetting DachuIndex makes the next Chupai for each player fill slot 0 again.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            DachuIndex[i] = 0;
        }

        CurrDachuPai = null;

        for (int j = 0; j < cnPlayerNum; j++)
        {
            foreach (Majiang pai in AllPai[j])
            {
                pai.Visible = false;
            }
        }


    }

    public void ReConncet(List<byte>[] DacPai,byte player)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            // For the given player the last list entry is not placed and DachuIndex stops one
            // short, so that player's next Chupai fills the slot with the last value; e.g. 5
            // values show slots 0 to 3 and set DachuIndex to 4.
            if (player==i)
            {
                DachuIndex[i] = (byte)(DacPai[i].Count-1);
                for (int j = 0; j < DacPai[i].Count -1; j++)
                {
                    AllPai[i][j].Visible = true;
                    // A value above 50 loses 50 and marks the tile TurnRound, e.g. 53 becomes 3;
                    // the subtraction writes back into the caller's list.
                    if (DacPai[i][j] > 50)
                    {
                        DacPai[i][j] -= 50;
                        AllPai[i][j].TurnRound = true;
                    }
                    AllPai[i][j].PaiVal = DacPai[i][j];
                }
            }
            
            else
            {
                DachuIndex[i] = (byte)(DacPai[i].Count);
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].Visible = true;
                    if (DacPai[i][j] > 50)
                    {
                        DacPai[i][j] -= 50;
                        AllPai[i][j].TurnRound = true;
                    }
                    AllPai[i][j].PaiVal = DacPai[i][j];
                }
            }
        }
    }

    public void Chupai(byte playerIndex, byte val)
    {
        // The slot is read from DachuIndex before the increment at the end, so the shown tile,
        // CurrDachuPai and the effect all refer to the same slot.
        AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;
        CurrDachuPai = AllPai[playerIndex][DachuIndex[playerIndex]];
        CurrDachuPai.Owner = playerIndex;
        CurrDachuPai.MoveTo(null, DachuPoint[playerIndex]);

        EffectHelper.Self.ShowCurrDachu(CurrDachuPai.transform);

		CurrDachuPai.SetLaizi (LaiziArr, GangArr);
        DachuIndex[playerIndex]++;
    }

	public void Chupai(byte playerIndex, byte val,bool turnRound)
	{
		// TurnRound goes on the slot Chupai is about to fill, so it must be set before the call
		// that advances DachuIndex; false leaves any earlier TurnRound in place.
		if (turnRound) {
            AllPai [playerIndex] [DachuIndex [playerIndex]].TurnRound = true;
		}
		Chupai(playerIndex,val);
	}

    public void ClearDachu()
    {
        // Only a shown tile is sent back to its slot, and the sound waits the same 0.2 seconds as
        // the move.
        if (CurrDachuPai != null && CurrDachuPai.Visible)
        {
            CurrDachuPai.MoveTo(CurrDachuPai.LocalPos,new Vector3(1,1,1),0.2f);
            StartCoroutine(PlaySound());
        }
        // CurrDachuPai is cleared and the effect hidden even when nothing was shown.
        CurrDachuPai = null;

        EffectHelper.Self.HideCurrDachu();
    }
    
    private IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(0.2f);
        SoundHelper.Self.PlaySound("dapai");
    }

    public void Hide()
    {
        if (CurrDachuPai != null)
        {
            // Stepping the owner's DachuIndex back makes the next Chupai reuse this slot, undoing
            // the last Chupai.
            byte ownerIndex = CurrDachuPai.Owner;
            DachuIndex[ownerIndex]--;
            if (DachuIndex[ownerIndex] < 0)
                DachuIndex[ownerIndex] = 0;

            CurrDachuPai.Visible = false;
            CurrDachuPai = null;
        }
    }

    public void Hide(bool isHu)
    {
        // Acts only when isHu is true; unlike Hide(), it checks the owner against cnPlayerNum and
        // leaves CurrDachuPai set.
        if (isHu && CurrDachuPai != null)
        {
            byte ownerIndex = CurrDachuPai.Owner;
            if (ownerIndex < cnPlayerNum)
            {
                DachuIndex[ownerIndex]--;
                if (DachuIndex[ownerIndex] < 0)
                    DachuIndex[ownerIndex] = 0;
            }

            CurrDachuPai.Visible = false;
        }
    }

    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang pai in AllPai[i])
            {
                // Highlights matching tiles of every player, skipping hidden tiles and those with
                // TurnRound set.
                if (pai.Visible && pai.PaiVal == val && !pai.TurnRound)
                {
                    ChangeColor(pai, MjColor.select);
                }
            }
        }
    }

    /// <summary>
    /// 获取该角色已出的牌,无牌的位置为0
    /// </summary>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // One entry per slot in slot order, so the list is as long as the grid built in Start.
        List<byte> paiarr = new List<byte>();
        foreach (Majiang pai in AllPai[playerindex])
        {
            if (pai.Visible)
            {
                paiarr.Add(pai.PaiVal);
            }
            else
            {
                paiarr.Add(0);
            }
        }

        return paiarr;
    }
}
