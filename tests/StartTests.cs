/*
 * Checks that a fresh start lands on the Home scene with 3000 coins, 12 spcoins and episode 1
 * named, and logs no exception.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesHomeWithTheSeededCounts()
    {
        Player p = Play.Fresh();
        string screen = p.Run("screen");
        Assert.Contains("scene: HomeScene", screen);
        Assert.Contains("Canvas/HomeViewController/label_coin: 3000", screen);
        Assert.Contains("Canvas/HomeViewController/label_spCoin: 12", screen);
        Assert.Contains("Canvas/HomeViewController/label_newStoryName: 第1話", screen);
        Assert.DoesNotContain("Exception", screen);
    }
}
