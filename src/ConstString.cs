public class ConstString
{
    public static ConstString Constring = new ConstString();

    public string strmenkan, strCreateDeskTip;
}
