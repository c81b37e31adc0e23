using System.IO;

/// <summary>
/// 配置
/// </summary>
public static class GameConfig
{
    public static string ServerIP = "127.0.0.1";
    public static int ServerPort = 6510;
    public static int GameId = 1;
    //广告图片地址, {0} 游戏id, {1} 图片id
    public static string URL_GameAdPic = "http://127.0.0.1:8080/ad/{0}_{1}.png";
    //本地图片缓存目录
    public static string ImgDataPath = Path.Combine(Path.GetTempPath(), "mahjong_img") + Path.DirectorySeparatorChar;
}
