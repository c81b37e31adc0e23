/*
 * Logs a line for each call instead of playing audio, with operation names looked up by PaiOper
 * value.
 */
using UnityEngine;

/// <summary>
/// 声音: no audio here, each sound is a log line.
/// </summary>
public class SoundHelper : MonoBehaviour
{
    private static SoundHelper self = null;
    public static SoundHelper Self
    {
        get { return self; }
    }

    // 按 PaiOper 的值
    private static readonly string[] operName =
    {
        "无", "出牌", "吃", "吃", "吃", "碰", "明杠", "补杠", "暗杠", "皮子杠",
        "赖子杠", "补花", "听牌", "加倍", "胡", "诈胡", "海底捞", "摸牌", "过",
    };

    void Awake()
    {
        if (self == null) self = this;
    }

    public static string OperName(PaiOper oper)
    {
        // operName holds 19 names, one for each value from 0 to 18, so the three chi variants
        // share a name. A value outside that range falls back to the enum's own text.
        int i = (int)oper;
        return i >= 0 && i < operName.Length ? operName[i] : oper.ToString();
    }

    public void PlaySound(string name)
    {
        Debug.Log("声音 " + name);
    }

    public void PlayOper(byte playerIndex, PaiOper oper, byte pai)
    {
        // A tile of 0 is left out of the line.
        Debug.Log("座位" + playerIndex + " " + OperName(oper) + (pai != 0 ? " " + pai : ""));
    }
}
