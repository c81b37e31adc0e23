public class OperWWW
{
    public static string[] Room_AdName = { "false", "false", "false", "false" };
}
