using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮子杠,赖子杠,补花牌: one tile per kong, a row of cnPaiNum per seat along xoffset.
/// </summary>
public class BuhuaPai : PaiArr
{
    // 赖子4 + 皮子3 + 补花4 也放得下
    private const int cnPaiNum = 12;

    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    private int[] buhuaIndex = new int[cnPlayerNum];

    void Start()
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            AllPai[j] = new List<Majiang>();
            for (int i = 0; i < cnPaiNum; i++)
            {
                GameObject obj = Instantiate(prefPai) as GameObject;
                Majiang majp = obj.GetComponent<Majiang>();
                majp.SetParent(keyPoint[j]);
                majp.LocalPos = xoffset * i;
                majp.Visible = false;
                AllPai[j].Add(majp);
            }
        }
    }

    public void Init()
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            buhuaIndex[j] = 0;
            foreach (Majiang pai in AllPai[j])
                pai.Visible = false;
        }
    }

    public void ShowOper(byte playerIndex, PaiOper oper, byte pai)
    {
        if (!Add(playerIndex, pai))
            Debug.Log("座位" + playerIndex + " " + SoundHelper.OperName(oper) + " " + pai + " 放不下");
    }

    bool Add(byte seat, byte pai)
    {
        if (buhuaIndex[seat] >= cnPaiNum)
            return false;
        Majiang mj = AllPai[seat][buhuaIndex[seat]++];
        mj.PaiVal = pai;
        mj.Owner = seat;
        mj.Visible = true;
        mj.SetLaizi(LaiziArr, GangArr);
        return true;
    }

    public void ReConncet(List<byte>[] pai)
    {
        Init();
        for (byte j = 0; j < cnPlayerNum; j++)
        {
            foreach (byte val in pai[j])
                Add(j, val);
        }
    }

    public List<byte> GetPlayerPai(byte playerindex)
    {
        return PaiVals(AllPai[playerindex]);
    }
}
