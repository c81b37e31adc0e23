/// <summary>
/// 显示文字
/// </summary>
public class GameString
{
    public static GameString cnString = new GameString();

    public string Hu_PiHu, Hu_QingYiSe, Hu_QiDui, Hu_QingQiDui, Hu_LongQiDui, Hu_QingLongQiDui, Hu_Shuanglong, Hu_Sanlong,
        Hu_TianHu, Hu_DiHu, Hu_QuanDaiYao, Hu_YaoJiuQiDui, Hu_YiTiaoLong, Hu_LongQYS, Hu_QiangGang;
    public string Sf_fan, Sf_hu, Sf_zimo, Sf_gang, Sf_bei, Sf_djjb, sf_daigen, sf_dianpao, sf_gangkai, sf_gangpao;
}
