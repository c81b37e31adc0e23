/// <summary>
/// 显示文字
/// </summary>
public class GameString
{
    public static GameString cnString = new GameString();

    public string Hu_PiHu = "屁胡", Hu_QingYiSe = "清一色", Hu_QiDui = "七对", Hu_QingQiDui = "清七对",
        Hu_LongQiDui = "龙七对", Hu_QingLongQiDui = "清龙七对", Hu_Shuanglong = "双龙", Hu_Sanlong = "三龙",
        Hu_TianHu = "天胡", Hu_DiHu = "地胡", Hu_QuanDaiYao = "全带幺", Hu_YaoJiuQiDui = "幺九七对",
        Hu_YiTiaoLong = "一条龙", Hu_LongQYS = "清一色一条龙", Hu_QiangGang = "抢杠胡";
    // sf_daigen 接在胡牌名后面, {0} 为根数
    public string Sf_fan = "番", Sf_hu = "胡", Sf_zimo = "自摸", Sf_gang = "杠", Sf_bei = "倍", Sf_djjb = "底金",
        sf_daigen = " 带{0}根", sf_dianpao = "点炮", sf_gangkai = "杠上开花", sf_gangpao = "杠上炮";
}
