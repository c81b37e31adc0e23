public class ConstString
{
    public static ConstString Constring = new ConstString();

    // strCreateDeskTip: {0} 为桌子密码
    public string strmenkan = "你的金币低于本房间的门槛, 需要离开房间",
        strCreateDeskTip = "私人桌已创建, 密码 {0}, 把密码告诉好友一起来玩";
}
