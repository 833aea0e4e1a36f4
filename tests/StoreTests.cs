/*
 * Store control tests played through the Game harness: tapping a cycle, unlocking with money or
 * ads, and upgrading in the four quantity modes up to the milestone popup. Money comes from the F1
 * debug key, and the ad test restarts the game to check that the countdown was saved.
 */
using Xunit;

public class StoreTests
{
    [Fact]
    public void TapStartsOneCycleThatPaysAndStops()
    {
        using var game = new Game();
        string output = game.Run("wait 3\nclick 1/Btn_ClickStart\nwait 0.5\nshow\nwait 2\nshow");
        Game.NoException(output);
        string running = Game.Block(output, "show");
        Assert.False(Game.Listed(running, "/1/_Btn_ClickStart/Btn_ClickStart"));
        // Nothing is paid while the cycle runs, and two seconds later it has paid $2 and the tap
        // button is back.
        Assert.Equal("$ 0", Game.Shown(running, "/Txt_Coin"));
        string stopped = Game.Block(output, "show", 2);
        Assert.True(Game.Listed(stopped, "/1/_Btn_ClickStart/Btn_ClickStart", clickable: true));
        Assert.Equal("$ 2", Game.Shown(stopped, "/Txt_Coin"));
    }

    [Fact]
    public void UnlockWithMoneyPlaysEffectAndTakesCost()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
click 2/Btn_Unlock
wait 0.5
show 2
key F1
wait 0.6
click 2/Btn_Unlock
wait 0.1
show 2/Effect_StoreUnlock(Clone)
wait 1
show 2
show Txt_Coin
wait 5
show 2/Effect_StoreUnlock(Clone)");
        Game.NoException(output);
        // With no money the first unlock click leaves store 2 locked, with no level shown.
        Assert.Null(Game.Shown(Game.Block(output, "show 2"), "/2/_Txt_LevelNow/Txt_LevelNow"));
        Assert.True(Game.Listed(Game.Block(output, "show 2/Effect_StoreUnlock(Clone)"), "Effect_StoreUnlock(Clone)"));
        Assert.Equal("1", Game.Shown(Game.Block(output, "show 2", 2), "/2/_Txt_LevelNow/Txt_LevelNow"));
        // This is 1,000,000 minus the 100 unlock cost, and the effect clone exists just after
        // unlocking and is gone five seconds later.
        Assert.Equal("$ 999900", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        Assert.Contains("[Firebase] LogEvent StoreLevelEvent store2level=1", output);
        Assert.False(Game.Listed(Game.Block(output, "show 2/Effect_StoreUnlock(Clone)", 2), "Effect_StoreUnlock(Clone)"));
    }

    [Fact]
    public void UnlockByAdsCountsDownSavesAndOpensForFree()
    {
        using var game = new Game();
        string first = game.Run("wait 3\nclick 2/Btn_UnlockByRV\nwait 1.5\nshow 2/Txt_UnlockByRV");
        // Music pauses while the ad plays, and one finished ad leaves 2 of 3.
        Assert.Contains("[Audio] pause fud", first);
        Assert.Equal("2/3", Game.Shown(Game.Block(first, "show 2/Txt_UnlockByRV"), "Txt_UnlockByRV"));
        string second = game.Run("wait 3\nshow 2/Txt_UnlockByRV\nclick 2/Btn_UnlockByRV\nwait 1.5\nclick 2/Btn_UnlockByRV\nwait 1.5\nshow 2\nshow Txt_Coin");
        Game.NoException(first + second);
        // The count survives the restart, and two more ads open the store at level 1 with money
        // still at 0.
        Assert.Equal("2/3", Game.Shown(Game.Block(second, "show 2/Txt_UnlockByRV"), "Txt_UnlockByRV"));
        Assert.Equal("1", Game.Shown(Game.Block(second, "show 2"), "/2/_Txt_LevelNow/Txt_LevelNow"));
        Assert.Equal("$ 0", Game.Shown(Game.Block(second, "show Txt_Coin"), "Txt_Coin"));
        Assert.Contains("[Firebase] LogEvent RewardedVideoEvent StoreUnlock=1", second);
    }

    [Fact]
    public void UpgradeFollowsTheToggleAndShowsMilestone()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
key F1
wait 0.6
show
click Btn_DoubleGrade
show
click Btn_DoubleGrade
show
click Btn_DoubleGrade
show
click 1/Btn_Upgrade
wait 0.7
show
show UIStoreManager/_TXT_MileStoreMessageName
show Txt_Coin
click 1/Btn_Upgrade
wait 0.2
show 1/Txt_LevelNow");
        Game.NoException(output);
        // Each click on Btn_DoubleGrade steps ×1 → ×10 → ×100 → Max, and store 1's price at level
        // 1 with $1M follows the mode.
        string[] steps = { "×1", "×10", "×100", "Max" };
        string[] costs = { "$ 5", "$ 72.43", "$ 137422.57", "$ 941500.65" };
        for (int i = 0; i < 4; i++)
        {
            string row = Game.Block(output, "show", i + 1);
            Assert.Equal(costs[i], Game.Shown(row, "/1/_Txt_Upgrade/Txt_Upgrade"));
            Assert.Equal(steps[i], Game.Shown(row, "Txt_DoubleGrade"));
        }
        // With $1M, Max can pay for 125 levels.
        Assert.Equal("BUY ×125", Game.Shown(Game.Block(output, "show", 4), "Txt_DoubleGradeNuber"));
        string after = Game.Block(output, "show", 5);
        // Buying them takes store 1 from level 1 to 126, and the money left is below one more
        // level, so Max shows a single level's price and the button isn't clickable.
        Assert.Equal("126", Game.Shown(after, "/1/_Txt_LevelNow/Txt_LevelNow"));
        Assert.Equal("$ 75325.42", Game.Shown(after, "/1/_Txt_Upgrade/Txt_Upgrade"));
        Assert.False(Game.Listed(after, "/1/_Btn_Upgrade/Btn_Upgrade", clickable: true));
        // Passing level 100 shows the milestone popup for 100.
        Assert.Equal("100", Game.Shown(Game.Block(output, "show UIStoreManager/_TXT_MileStoreMessageName"), "TXT_MileStoreMessageName"));
        Assert.Equal("$ 58499.34", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        // The second click hits nothing, so the level stays at 126.
        Assert.Contains("not hit (not a raycast target)", output);
        Assert.Equal("126", Game.Shown(Game.Block(output, "show 1/Txt_LevelNow"), "Txt_LevelNow"));
    }
}
