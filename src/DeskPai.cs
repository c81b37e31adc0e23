/*
 * Shows the stacked undrawn tiles and removes them as they are drawn. Start builds 34 hidden tiles
 * per player, in 17 stacks of 2 under each keyPoint, plus one separate tile for the laizi
 * indicator. SetSaiziArr turns the zhuang index and four saizi values into PaiIndex, the draw
 * order over AllPai. Fapai takes tiles from its head or tail and hides them, and Head, Tail and
 * UpdateLaiziPos read it. While the visible flag is false, as after Hide or ReConncet, these
 * methods return at once; only Init sets it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeskPai : PaiArr
{
    /// <summary>
    /// All tiles in seat order: seat s, stack row and layer sit at s * 34 + row * 2 + layer.
    /// </summary>
    private List<Majiang> AllPai = new List<Majiang>();

    /// <summary>
    /// Draw order as indexes into AllPai; position 0 is the head.
    /// </summary>
    private List<int> PaiIndex = new List<int>();    //牌索引

    private Vector3[] allPaiPos = new Vector3[34];

    private Majiang Laizipi;

    private bool visible = true;
    
    private const int cnRowNum = 17;

    private const int cnLayerNum = 2;
    
    /// <summary>
    /// The indicator tile is parented to this object rather than a seat, and UpdateLaiziPos places
    /// it.
    /// </summary>
    public Majiang LaiziPi
    {
        get
        {
            return Laizipi;
        }
    }

    public Majiang Head
    {
        get
        {
            if (PaiIndex.Count > 0)
            {
                return AllPai[PaiIndex[0]];
            }
            return null;
        }
    }

    public Majiang Tail
    {
        get
        {
            int num = PaiIndex.Count;
            if (num>0)
            {
                // At the tail an intact stack shows as two adjacent indexes, higher first, e.g.
                // ..., 51, 50, and its layer-1 tile 51 is returned. Once 51 is gone the list ends
                // 52, 50, so 50 is returned.
                if ((num - 2) > -1 && (PaiIndex[num - 2] - PaiIndex[num - 1] == 1))
                {
                    return AllPai[PaiIndex[num-2]];
                }
                else
                {
                    return AllPai[PaiIndex[num - 1]];
                }
            }
            return null;
        }
    }

    void Start()
    {        
        InitAllPos();

        for (int j = 0; j < cnPlayerNum; j ++ )
        {
            for (int row = 0; row < cnRowNum; row++)
            {
                for (int layer = 0; layer < cnLayerNum; layer++)
                {
                    int idx = row * cnLayerNum + layer;
                    GameObject obj = Instantiate(prefPai) as GameObject;

                    Majiang majp = obj.GetComponent<Majiang>();
                    majp.SetParent(keyPoint[j]);
                    majp.LocalPos = allPaiPos[idx];
                    majp.Visible = false;
					AllPai.Add(majp);
                }
            }
        }

        GameObject laizipi = Instantiate(prefPai) as GameObject;
        Laizipi = laizipi.GetComponent<Majiang>();
        Laizipi.SetParent(transform);
        Laizipi.Visible = false;
    }

    private void InitAllPos()
    {
        for (int row = 0; row < cnRowNum; row++)
        {
            for (int layer = 0; layer < cnLayerNum; layer++)
            {
                int idx = row * cnLayerNum + layer;
				allPaiPos[idx] = xoffset * row + yoffset * layer;

                // Random shift of up to 3% of zoffset either way.
                allPaiPos[idx] += zoffset * UnityEngine.Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    public void Init()
    {
        visible = true;
        Laizipi.Visible = false;
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = false;
        }
    }

    public void Hide()
    {        
        visible = false;
        Laizipi.Visible = false;
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = false;
        }
    }

    public void Show()
    {
        // Turns on every tile, drawn ones included, and leaves the visible flag unchanged.
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = true;
        }
    }

    /// <summary>
    /// The parameters are not read; hiding sets the flag false, so later drawing calls are ignored
    /// until Init.
    /// </summary>
    public void ReConncet(byte zhuangIdx, byte[] saizi, int leftpai, int ganpai, byte pizi)
    {
        Hide();
    }

    public void Fapai(int num, bool ishead)
    {
        if (!visible)
            return;
        if (ishead)
        {
            // If fewer than num tiles remain, nothing is drawn.
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; i++)
                {
                    AllPai[PaiIndex[0]].Visible = false;
                    PaiIndex.RemoveAt(0);
                }
            }
        }
        else
        {
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; i++)
                {
                    int count = PaiIndex.Count;
                    // Same tail rule as Tail: the layer-1 tile of an intact stack goes before its
                    // partner.
                    if (((count - 2) > -1) && (PaiIndex[count -2] - PaiIndex[count -1] == 1))
                    {
                        AllPai[PaiIndex[count -2]].Visible = false;
                        PaiIndex.RemoveAt(count - 2);
                    }
                    else
                    {
                        AllPai[PaiIndex[count - 1]].Visible = false;
                        PaiIndex.RemoveAt(count - 1);
                    }
                }
            }
        }
    }

    public void Fapai(int indx)
    {
        if (!visible)
            return;

        // indx is a position in the draw order, not an AllPai index; positions past the end are
        // ignored.
        if (PaiIndex.Count > indx)
        {
            AllPai[PaiIndex[indx]].Visible = false;
            PaiIndex.RemoveAt(indx);
        }
    }

    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        if (!visible)
            return;

        PaiIndex.Clear();

        // Example: zhuangIdx 0 and saizi 1, 1, 3, 4 give a total of 9, start seat (0 + 2 - 1) %
        // cnPlayerNum = 1 and resLeng 16 - 9 = 7, so startIdx = 1 * 34 + 7 * 2 + 1 = 49.
        byte totalSaizi = (byte)(saizi[0] + saizi[1] + saizi[2] + saizi[3]);
        byte startPlayerSaizi = (byte)(saizi[0] + saizi[1]);


        int startPlayerSeat = 0;
        int resLeng = 0;
        if (totalSaizi < 18)
        {
            startPlayerSeat = ((zhuangIdx + startPlayerSaizi - 1) % cnPlayerNum);
            resLeng = 16 - totalSaizi;
        }
        else
        {
            // At a total of 18 or more the seat is one further back and resLeng uses the total
            // modulo 17, e.g. 20 gives 16 - 3 = 13.
            startPlayerSeat = ((zhuangIdx + startPlayerSaizi - 1 - 1) % cnPlayerNum);
            resLeng = 16 - (totalSaizi % cnRowNum);
        }

        // The +1 starts on layer 1 of that stack. The order then runs down to index 0 and
        // continues from the highest index down to just above startIdx, e.g. 49, 48, ..., 0, then
        // the top index down to 50.
        int startIdx = startPlayerSeat * cnRowNum * cnLayerNum + resLeng * cnLayerNum + 1;

        for (int i = startIdx; i > -1; i--)
        {
            PaiIndex.Add(i);
        }

        for (int i = (cnPlayerNum * cnRowNum * cnLayerNum -1); i > startIdx; i--)
        {
            PaiIndex.Add(i);
        }
    }

    public void UpdateLaiziPos(bool playanim)
    {
        if (!visible)
            return;
        if (PaiIndex.Count > 0)
        {
            int num = PaiIndex.Count;
            if ((num - 2) > -1)
            {
                // With an intact tail stack the indicator sits on its layer-1 tile and that tile
                // plays the animation. Otherwise it takes the place of the missing layer-1 tile,
                // one index above the last. With one tile left nothing moves.
                if (PaiIndex[num - 2] - PaiIndex[num - 1] == 1)
                {
                    Transform targetTrans = Tail.transform;
                    LaiziPi.transform.position = targetTrans.position;
                    LaiziPi.transform.rotation = targetTrans.rotation;
                    Tail.PlayAni(MjAni.mjNextAni, playanim);

                }
                else
                {
                    Transform targetTrans = AllPai[PaiIndex[num - 1] + 1].transform;
                    LaiziPi.transform.position = targetTrans.position;
                    LaiziPi.transform.rotation = targetTrans.rotation;
                }
            }
            
        }
    }

    public void SetLeftPai(List<byte> DeskPai)
    {
        if (!visible)
        {
            return;
        }
        // Values are written one per frame in draw order; DeskPai needs at least as many entries
        // as PaiIndex held when the coroutine started.
        StartCoroutine(FenLeftPai(DeskPai));
    }

    private IEnumerator FenLeftPai(List<byte> DeskPai)
    {
        int leng = PaiIndex.Count;
        for (int i = 0; i < leng; i++)
        {
            AllPai[PaiIndex[i]].PaiVal = DeskPai[i];
            yield return 1;
        }
    }

    public void FindPaiChangecol(byte val)
    {
        if (!visible)
        {
            return;
        }
        // Only the indicator tile is compared, not the stacked tiles.
        if (Laizipi.PaiVal == val)
        {
            ChangeColor(Laizipi, MjColor.select);
        }
    }
}
