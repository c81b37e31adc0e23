/*
 * Turns three win flag words into display text and a score. Init clears the lists and reads the
 * hand shape from hutype0. From hutype1 it reads TIAN_HU and DI_HU, long count, GENG count, win
 * way and other bits, and adds matching names, fan text and fan numbers. It then sums jiafanshu
 * and multiplies by chengfanshu into zongfanshu. defen comes from fangjiandijin, caifubeilv,
 * winfan and losecount, which must be set before Init, times the desk's first JiaBeiVal. GetHuName
 * joins the names with the GENG count and win way.
 */
using System;
using System.Collections.Generic;

public class GameHuRet
{
    public int fangjiandijin;

    public int caifubeilv;
    
    public string[] userNames = new string[4];

    public int HuPaiTyp = -1;

    
    public byte losecount;
    public byte daigen;
    public int huway = 1;

    public long defen;

    public int winfan;

    /// <summary>
    /// huname and hufanshu stay parallel: each name Init adds comes with its fan text.
    /// </summary>
    public List<string> huname = new List<string>(); //名称
    public List<string> hufanshu = new List<string>(); //x倍i或加i番

    /// <summary>
    /// jiafanshu values are summed first, and chengfanshu values then multiply that sum.
    /// </summary>
    public List<int> jiafanshu = new List<int>();
    public List<int> chengfanshu = new List<int>();

    public int zongfanshu;


    public string GetHuName()
    {
        string strRet = String.Empty;
        foreach (string name in huname)
        {
            // Empty names are skipped and each kept name gets a leading space before the trim,
            // e.g. "A", "" and "B" give "A B".
            if (!name.Equals(String.Empty))
            {
                strRet = strRet + " " + name;
            }
        }
        if (daigen > 0)
        {
            strRet += String.Format(GameString.cnString.sf_daigen, daigen);
        }
        // huway 1, the default, adds no suffix.
        if (huway == 2)
        {
            strRet = strRet + " " + GameString.cnString.Sf_zimo;
        }
        else if (huway == 3)
        {
            strRet = strRet + " " + GameString.cnString.sf_gangkai;
        }
        else if (huway == 4)
        {
            strRet = strRet + " " + GameString.cnString.sf_gangpao;
        }
        else if (huway == 5)
        {
            strRet = strRet + " " + GameString.cnString.Hu_QiangGang;
        }
        
        return strRet.Trim();
    }

    /// <summary>
    /// These four masks test hutype0 and the rest test hutype1, so equal values such as HFO_WIN and
    /// TIAN_HU do not clash.
    /// </summary>
    private const long HFO_WIN       = 0x00008000;
    private const long HFO_QIDUI      = 0x00000080;
    private const long HFO_PPH = 0x00000004;
    private const long HFO_PH = 0x00000001;

    private const long YINGHU        = 0x80000000;
    private const long ZIMO          = 0x40000000;
    private const long DIANPAO       = 0x20000000;
    private const long GANGKAI       = 0x10000000;
    private const long HAIDILAO      = 0x08000000;
    private const long QIANGGANG     = 0x04000000;
    private const long BUHUA         = 0x02000000;
    private const long MENQING       = 0x01000000;

    private const long HFO_19          = 0x00800000;
    private const long HFO_JYS          = 0x00400000;
    private const long LONG1         = 0x00200000;
    private const long LONG2         = 0x00100000;
    private const long LONG3         = 0x00080000;
    private const long GENG1         = 0x00040000;
    private const long GENG2         = 0x00020000;
    private const long GENG3         = 0x00010000;

    private const long TIAN_HU       = 0x00008000;
    private const long DI_HU         = 0x00004000;
    private const long GANGPAO       = 0x00002000;
    private const long HFO_QYS       = 0x00000001;

    /// <summary>
    /// Call on a fresh object or one already shown: list fields and zongfanshu are cleared, but
    /// huway, daigen and HuPaiTyp keep old values when no flag matches.
    /// </summary>
    public void Init(long hutype0, long hutype1, long hutype2)
    {
        huname.Clear();
        hufanshu.Clear();
        zongfanshu = 0;

        jiafanshu.Clear();
        chengfanshu.Clear();

        bool isPPh = false;
        bool isQiDui = false;
        bool isJiang = false;
        bool isLongQys = false;
        byte longCount = 0;
        bool isQys = false;
        bool isDaiHu = false;

        // Only one shape is taken, in this order: HFO_PPH, then HFO_QIDUI, then HFO_WIN.
        if ((hutype0 & HFO_PPH) > 0)
        {
            isPPh = true;
        }
        else if ((hutype0 & HFO_QIDUI) > 0)
        {
            isQiDui = true;
        }
        else if ((hutype0 & HFO_WIN) > 0)
        {
            isJiang = true;
        }

        if ((hutype1 & HFO_19) > 0)
        {
            isDaiHu = true;
        }
        else if ((hutype1 & HFO_JYS) > 0)
        {
            isLongQys = false;
        }

        // The highest long flag present wins: LONG3 over LONG2 over LONG1.
        if ((hutype1 & LONG3) > 0)
        {
            longCount = 3;
        }
        else if ((hutype1 & LONG2) > 0)
        {
            longCount = 2;
        }
        else if ((hutype1 & LONG1) > 0)
        {
            longCount = 1;
        }

        if ((hutype1 & HFO_QYS) > 0)
        {
            isQys = true;
        }

        // TIAN_HU and DI_HU add a x4 multiplier to chengfanshu on top of any shape fan.
        if ((hutype1 & TIAN_HU) > 0)
        {
            HuPaiTyp = 0;
            huname.Add(GameString.cnString.Hu_TianHu);
            hufanshu.Add("x4");
            chengfanshu.Add(4);
        }
        else if ((hutype1 & DI_HU) > 0)
        {
            HuPaiTyp = 0;
            huname.Add(GameString.cnString.Hu_DiHu);
            hufanshu.Add("x4");
            chengfanshu.Add(4);
        }


        // The first match in the order ZIMO, DIANPAO, GANGKAI, GANGPAO, QIANGGANG sets huway.
        if ((hutype1 & ZIMO) > 0)
        {
            huway = 2;
        }
        else if ((hutype1 & DIANPAO) > 0)
        {
            huway = 1;
        }
        else if ((hutype1 & GANGKAI) > 0)
        {
            huway = 3;
        }
        else if ((hutype1 & GANGPAO) > 0)
        {
            huway = 4;
        }
        else if ((hutype1 & QIANGGANG) > 0)
        {
            huway = 5;
        }


        // The GENG flags likewise keep the highest count.
        if ((hutype1 & GENG3) > 0)
        {
            daigen = 3;
        }
        else if ((hutype1 & GENG2) > 0)
        {
            daigen = 2;   
        }
        else if ((hutype1 & GENG1) > 0)
        {
            daigen = 1;
        }

        // The HFO_PPH shape adds no name or fan here, so jiafanshu stays empty and zongfanshu
        // stays 0 even with a multiplier.
        if (isPPh)
        {

        }
        else if (isDaiHu && !isQiDui)
        {
            // isQiDui and isDaiHu come from different words, so both can be set; seven pairs
            // with terminals is named in the isQiDui branch.
            HuPaiTyp = 0;
            huname.Add(GameString.cnString.Hu_QuanDaiYao);
            hufanshu.Add("4" + GameString.cnString.Sf_fan);
            jiafanshu.Add(4);
        }
        else if (isQiDui)
        {
            // With HFO_QYS, long counts 0, 1, 2 and 3 give 16, 32, 64 and 128 fan and HuPaiTyp 4
            // to 7.
            if (isQys)
            {
                if (longCount == 0)
                {
                    HuPaiTyp = 4;
                    huname.Add(GameString.cnString.Hu_QingQiDui);
                    hufanshu.Add("16" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(16);
                }
                else if (longCount == 1)
                {
                    HuPaiTyp = 5;
                    huname.Add(GameString.cnString.Hu_QingLongQiDui);
                    hufanshu.Add("32" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(32);
                }
                else if (longCount == 2)
                {
                    HuPaiTyp = 6;
                    huname.Add(GameString.cnString.Hu_QingYiSe + GameString.cnString.Hu_Shuanglong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("64" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(64);
                }
                else if (longCount == 3)
                {
                    HuPaiTyp = 7;
                    huname.Add(GameString.cnString.Hu_QingYiSe + GameString.cnString.Hu_Sanlong + GameString.cnString.Hu_QiDui);
                    hufanshu.Add("128" + GameString.cnString.Sf_fan);
                    jiafanshu.Add(128);
                }
            }
            else
            {
                if (isLongQys)
                {
                }
                else
                {
                     // Without HFO_QYS, HFO_19 comes first at 128 fan; then 1, 2 or 3 longs give
                     // 8, 16 or 32, and otherwise the plain HFO_QIDUI name gives 4.
                     if (isDaiHu)
                    {
                        HuPaiTyp = 0;
                        huname.Add(GameString.cnString.Hu_YaoJiuQiDui);
                        hufanshu.Add("128" + GameString.cnString.Sf_fan);
                        jiafanshu.Add(128);
                    }
                    else if (longCount == 1)
                    {
                        HuPaiTyp = 8;
                        huname.Add(GameString.cnString.Hu_LongQiDui);
                        hufanshu.Add("8" + GameString.cnString.Sf_fan);
                        jiafanshu.Add(8);
                    }
                    else if (longCount == 2)
                    {
                        HuPaiTyp = 9;
                        huname.Add(GameString.cnString.Hu_Shuanglong + GameString.cnString.Hu_QiDui);
                        hufanshu.Add("16" + GameString.cnString.Sf_fan);
                        jiafanshu.Add(16);
                    }
                    else if (longCount == 3)
                    {
                        HuPaiTyp = 10;
                        huname.Add(GameString.cnString.Hu_Sanlong + GameString.cnString.Hu_QiDui);
                        hufanshu.Add("32" + GameString.cnString.Sf_fan);
                        jiafanshu.Add(32);
                    }
                    else
                    {
                        HuPaiTyp = 11;
                        huname.Add(GameString.cnString.Hu_QiDui);
                        hufanshu.Add("4" + GameString.cnString.Sf_fan);
                        jiafanshu.Add(4);
                    }
                }
            }

            
        }
        else if (isJiang)
        {
            // For the HFO_WIN shape, HFO_QYS gives 4 fan and otherwise the Hu_PiHu name gives 1
            // fan.
            if (isQys)
            {
                HuPaiTyp = 12;
                huname.Add(GameString.cnString.Hu_QingYiSe);
                hufanshu.Add("4" + GameString.cnString.Sf_fan);
                jiafanshu.Add(4);
            }
            else
            {
                HuPaiTyp = 13;
                huname.Add(GameString.cnString.Hu_PiHu);
                hufanshu.Add("1" + GameString.cnString.Sf_fan);
                jiafanshu.Add(1);
            }
        }

        // Example: jiafanshu {4} with chengfanshu {4} gives (0 + 4) * 4 = 16.
        foreach (int fan in jiafanshu)
        {
            zongfanshu += fan;
        }
        foreach (int fan in chengfanshu)
        {
            zongfanshu *= fan;
        }

        // defen uses winfan rather than zongfanshu; e.g. fangjiandijin 1, caifubeilv 2, winfan 8,
        // losecount 3 and JiaBeiVal[0] 1 give 48.
        defen = (fangjiandijin * caifubeilv) * winfan * losecount * GameRun.Self.currDeskData.JiaBeiVal[0];
    }
}
