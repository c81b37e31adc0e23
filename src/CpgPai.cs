using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吃碰杠牌, by local seat: 4 melds x 4 tiles. Tile k of meld m at xoffset * (3.5m + k); a kong's
/// 4th tile at the middle one + zoffset.
/// </summary>
public class CpgPai : PaiArr
{
    private const int cnMeldNum = 4;
    private const int cnMeldPai = 4;

    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    // 每个座位的牌组: 操作和牌值(吃存最小的那张)
    private List<PaiOper>[] meldOper = new List<PaiOper>[cnPlayerNum];
    private List<byte>[] meldPai = new List<byte>[cnPlayerNum];

    // 杠上那张逆时针转90度
    private static readonly Quaternion gangRot = new Quaternion { y = -0.70710677f, w = 0.70710677f };

    void Start()
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            AllPai[j] = new List<Majiang>();
            meldOper[j] = new List<PaiOper>();
            meldPai[j] = new List<byte>();
            for (int m = 0; m < cnMeldNum; m++)
            {
                for (int k = 0; k < cnMeldPai; k++)
                {
                    GameObject obj = Instantiate(prefPai) as GameObject;
                    Majiang majp = obj.GetComponent<Majiang>();
                    majp.SetParent(keyPoint[j]);
                    if (k < 3)
                        majp.LocalPos = xoffset * (m * 3.5f + k);
                    else
                        majp.LocalPos = xoffset * (m * 3.5f + 1) + zoffset;
                    majp.Visible = false;
                    AllPai[j].Add(majp);
                }
            }
        }
    }

    public void Init()
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            foreach (Majiang pai in AllPai[j])
            {
                pai.Visible = false;
                pai.transform.localRotation = Quaternion.identity;
            }
            meldOper[j].Clear();
            meldPai[j].Clear();
        }
    }

    public void ShowOper(byte playerIndex, PaiOper oper, byte pai, bool ani)
    {
        if (!AddOper(playerIndex, oper, pai))
            Debug.Log("座位" + playerIndex + " " + SoundHelper.OperName(oper) + " " + pai + " 未显示");
    }

    // BGANG 把该座位的碰变成杠; 显示不了返回 false
    bool AddOper(byte seat, PaiOper oper, byte pai)
    {
        List<PaiOper> opers = meldOper[seat];
        if (oper == PaiOper.OPER_BGANG)
        {
            for (int m = 0; m < opers.Count; m++)
            {
                if (opers[m] == PaiOper.OPER_PENG && meldPai[seat][m] == pai)
                {
                    opers[m] = oper;
                    ShowPai(seat, m, 3, pai, false);
                    return true;
                }
            }
            return false;
        }
        // 吃/碰/明杠/暗杠
        int meld = opers.Count;
        opers.Add(oper);
        meldPai[seat].Add(pai);
        bool chi = oper <= PaiOper.OPER_CHI_R;
        int num = oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_AGANG ? 4 : 3;
        for (int k = 0; k < num; k++)
            ShowPai(seat, meld, k, (byte)(chi ? pai + k : pai), oper == PaiOper.OPER_AGANG);
        return true;
    }

    void ShowPai(byte seat, int meld, int k, byte val, bool turn)
    {
        Majiang mj = AllPai[seat][meld * cnMeldPai + k];
        mj.PaiVal = val;
        mj.Owner = seat;
        mj.Visible = true;
        mj.TurnRound = turn;
        mj.SetLaizi(LaiziArr, GangArr);
    }

    public void ReConnect(List<byte>[] pai, List<PaiOper>[] oper)
    {
        Init();
        int count = 0;
        for (byte j = 0; j < cnPlayerNum; j++)
        {
            for (int i = 0; i < pai[j].Count; i++)
            {
                if (AddOper(j, oper[j][i], pai[j][i]))
                    count++;
            }
        }
        Debug.Log("重连 吃碰杠 " + count + " 组");
    }

    // 结束时亮出暗杠, 按本地座位, 可为 null
    public void SetLeftPai(List<byte>[] agangPai)
    {
        if (agangPai == null)
            return;
        for (int j = 0; j < cnPlayerNum && j < agangPai.Length; j++)
        {
            if (agangPai[j] == null)
                continue;
            for (int m = 0; m < meldOper[j].Count; m++)
            {
                if (meldOper[j][m] == PaiOper.OPER_AGANG && agangPai[j].Contains(meldPai[j][m]))
                {
                    for (int k = 0; k < cnMeldPai; k++)
                        AllPai[j][m * cnMeldPai + k].TurnRound = false;
                }
            }
        }
    }

    public void FindPaiChangecol(byte val)
    {
        for (int j = 0; j < cnPlayerNum; j++)
        {
            foreach (Majiang pai in AllPai[j])
            {
                if (pai.Visible && !pai.TurnRound && pai.PaiVal == val)
                    ChangeColor(pai, MjColor.select);
            }
        }
    }

    public void gangTurnRound()
    {
        int turned = 0;
        for (int j = 0; j < cnPlayerNum; j++)
        {
            for (int m = 0; m < meldOper[j].Count; m++)
            {
                Transform top = AllPai[j][m * cnMeldPai + 3].transform;
                if (top.gameObject.activeSelf && !top.localRotation.Equals(gangRot))
                {
                    top.localRotation = gangRot;
                    turned++;
                }
            }
        }
        if (turned > 0)
            Debug.Log("杠牌转90度 " + turned + " 张");
    }

    public List<byte> GetPlayerPai(byte playerindex)
    {
        return PaiVals(AllPai[playerindex]);
    }
}
