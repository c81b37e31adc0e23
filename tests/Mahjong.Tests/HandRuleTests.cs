using Xunit;

public class HandRuleTests
{
    // counts by tile value, slot 43 = wildcards
    static sbyte[] Hand(params int[] tiles)
    {
        sbyte[] hand = new sbyte[46];
        foreach (int t in tiles)
            hand[t]++;
        return hand;
    }

    [Fact]
    public void Hu23333_WildcardFillsARun_NoPairFails()
    {
        MJHelper helper = new MJHelper();
        // 11 12 13, 14 15 16, 21 22 23, 33 33 33, pair 5 5: a plain win
        Assert.True(helper.hu23333(Hand(11, 12, 13, 14, 15, 16, 21, 22, 23, 33, 33, 33, 5, 5)));
        // 13 missing from the first run, the wildcard in slot 43 stands for it
        Assert.True(helper.hu23333(Hand(11, 12, 43, 14, 15, 16, 21, 22, 23, 33, 33, 33, 5, 5)));
        // no wildcard: 11 12 lack their 13, and the honours 5 6 7 make no run
        Assert.False(helper.hu23333(Hand(11, 12, 14, 15, 16, 21, 22, 23, 33, 33, 33, 5, 6, 7)));
    }
}
