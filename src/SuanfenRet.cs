/*
 * Carries one round's settlement for display: names, scores and text for four seats, the winner,
 * hand flags and a hand name. SetHutype reads hutype0 as one of six codes and hutype1 as bit
 * flags, and sets HuName and the matching flags. AddAniString fills ani0 and ani1 for a seat
 * together, so entry k of each belongs to the same item.
 */
using System;
using System.Collections.Generic;

public class SuanfenRet
{
    // 胡牌的huname
    private const long HFO_PH = 0x00000001;

    /// <summary>
    /// hutype0 codes are compared by value, not as bits, so 3 is HFO_LONG and not HFO_PH together
    /// with HFO_QYS.
    /// </summary>
    private const long HFO_QYS = 0x00000002;
    private const long HFO_LONG = 0x00000003;
    private const long HFO_QYSLONG = 0x00000004;
    private const long HFO_7DUI = 0x00000005;
    private const long HFO_QYS7DUI = 0x00000006;

    // 胡牌的hutype
    private const long ZIMO = 0x00000001;

    private const long DIANPAO = 0x00000002;
    private const long GANGKAI = 0x00000004;
    private const long QIANGGANG = 0x00000008;

    private const long HFO_HUANZ = 0x00000010;

    public long[] gangfen = new long[4];

    /// <summary>
    /// These seat indexes default to -1, outside the 0 to 3 range of the per-seat arrays.
    /// </summary>
    public int PaoIndex = -1;

    public int Beiqianggang = -1;

    //玩家是否大飞状态
    public bool[] isdafei = new bool[4] { false, false, false, false };
    //被双家宝牌的玩家
    public int baohuIndex = -1;
    //玩家封顶手牌的倍率
    public byte[] fengdingLv = new byte[4] { 0, 0, 0, 0 };

    public bool isHuangzhuang = false;

    public bool isZimo = false;

    public bool isQiDui = false;

    public bool isLongQYS = false;

    public bool isQingQiDui = false;

    public bool isPihu = false;

    public bool isHaidilao = false;

    public bool isQiangg = false;

    public bool isPPhu = false;

    public bool isQinys = false;

    public bool isGangkai = false;

    public bool isQuanqiu = false;

    public bool isJiangse = false;

    public string[] userNames = new string[4];

    public List<byte> hands = null;

    public List<byte> cpg = null;

    public List<byte> buhua = null;

    public string[] jishu = new string[4];

    public List<string>[] ani0 = new List<string>[4];

    public List<string>[] ani1 = new List<string>[4];

    public string[] chumen = new string[4];

    public string Caifubeilv;

    public string[] defen = new string[4];

    public long[] defenlong = new long[4];

    public bool XiaoPihu = false;

    public bool Yinghu = false;


    public byte WinnerIndex;

    public string HuName
    {
        get
        {
            return huname;
        }
    }

    private string huname;

    /// <summary>
    /// Every seat gets empty lists, so AddAniString can add without a null check.
    /// </summary>
    public SuanfenRet()
    {
        for (int i = 0; i < 4; ++i)
        {
            ani0[i] = new List<string>();
            ani1[i] = new List<string>();
        }
    }

    public void AddAniString(byte idx, string name, int val, byte type)
    {
        // Only type 1 records anything; other types are ignored.
        if (type == 1)
        {
            ani0[idx].Add(name);

            // A val of 100 shows as "×2", any other nonzero value as a fan count, and 0 adds an
            // empty string so both lists keep the same length.
            if (val != 0)
            {
                if (val == 100)
                {
                    ani1[idx].Add("×" + 2);
                }
                else
                {
                    ani1[idx].Add(val + GameString.cnString.Sf_fan);
                }
            }
            else
            {
                ani1[idx].Add(String.Empty);
            }
        }
    }
    
    public void SetHutype(long hutype0, long hutype1, long hutype2)
    {
        huname = String.Empty;
        // Values outside 1 to 6 leave HuName empty, and HFO_QYS and HFO_LONG set a name but no
        // flag. Flags are set here but not reset, so a reused object keeps earlier ones.
        if (hutype0 >= 1 && hutype0 <= 6)
        {
            switch (hutype0)
            {
                case HFO_PH:
                    isPihu = true;
                    huname = GameString.cnString.Hu_PiHu;
                    break;
                case HFO_QYS:
                    huname = GameString.cnString.Hu_QingYiSe;
                    break;
                case HFO_LONG:
                    huname = GameString.cnString.Hu_YiTiaoLong;
                    break;
                case HFO_QYSLONG:
                    huname = GameString.cnString.Hu_LongQYS;
                    isLongQYS = true;
                    break;
                case HFO_7DUI:
                    huname = GameString.cnString.Hu_QiDui;
                    isQiDui = true;
                    break;
                case HFO_QYS7DUI:
                    huname = GameString.cnString.Hu_QingQiDui;
                    isQingQiDui = true;
                    break;
            }
        }
        // hutype1 carries the win-way bits; bit 8 marks robbing a kong.
        if ((hutype1 & QIANGGANG) > 0)
        {
            isQiangg = true;
        }
    }
}
