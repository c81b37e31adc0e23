public class OperWWW
{
    // 4 个广告位的图片 id, "false" = 没有; 3 号位是牌桌的
    public static string[] Room_AdName = { "false", "false", "false", "1" };
}
