/*
 * Runs the game three times on one saved-settings folder and checks the welcome-back panel on each
 * later run. The later runs go through a time server that reports the clock two and then four
 * hours ahead. The first run finishes the tutorial and starts an item cooldown and a buff. The
 * second run closes the panel for a single payment, and the third takes the video for three times
 * the amount.
 */
using Xunit;

public class OfflineTests
{
    [Fact]
    public void WelcomeBackPaysOnceOrThreeTimesOnNetworkTime()
    {
        using var game = new Game();
        string first = game.Run(Game.FinishTutorial + "\nclick BtnB\nwait 1.5\nclick _Btn_WatchVideo/4\nwait 1.5\nclick UIItemPanel/BtnClose\nwait 1\nclick Btn_MulProduce\nwait 1.5");
        Game.NoException(first);
        string proxy = game.TimeServer(7200);
        string second = game.Run("wait 4\nshow UIOfflineProducePanel\nclick UIOfflineProducePanel/Btn_Close\nwait 0.5\nshow Txt_Coin(Clone)\nwait 0.5\nshow UIOfflineProducePanel\nshow Canvas/UIMainMenu/_Txt_BuffTime\nclick BtnB\nwait 1.5\nshow UIItemPanel/4", proxy);
        Game.NoException(second);
        Assert.Contains("nowTime:" + DateTime.Now.AddHours(2).ToString("MM/dd/yyyy HH"), second);
        string panel = Game.Block(second, "show UIOfflineProducePanel");
        Assert.Equal("WELCOME BACK", Game.Shown(panel, "Txt_Des1"));
        // The offline time is the 7200-second offset plus up to a minute of slack for the runs'
        // own time.
        Assert.InRange(Game.Seconds(Game.Shown(panel, "Txt_Des5")), 7200, 7260);
        double earned = double.Parse(Game.Shown(panel, "Txt_Des3").Substring(2));
        Assert.True(earned > 7000);
        Assert.Equal(earned * 3, double.Parse(Game.Shown(panel, "Txt_DiamondProduce").Substring(2)), 2);
        Assert.Equal(earned, double.Parse(Game.Shown(Game.Block(second, "show Txt_Coin(Clone)"), "Txt_Coin(Clone)").Substring(2)), 0);
        Assert.InRange(Game.Seconds(Game.Shown(Game.Block(second, "show Canvas/UIMainMenu/_Txt_BuffTime"), "Txt_BuffTime")), 3500, 3600);
        Assert.Equal("", Game.Block(second, "show UIOfflineProducePanel", 2));
        // The item 4 cooldown started in the first run is 43200 seconds; the two offline hours
        // take 7200 off it, with a minute of slack below.
        Assert.InRange(Game.Seconds(Game.Shown(Game.Block(second, "show UIItemPanel/4"), "TXT_WatchVideo")), 43200 - 7260 - 60, 43200 - 7200);

        string third = game.Run("wait 4\nshow UIOfflineProducePanel\nclick UIOfflineProducePanel/Btn_Video\nwait 2\nshow Txt_Coin(Clone)\nshow UIOfflineProducePanel", game.TimeServer(14400));
        Game.NoException(third);
        double again = double.Parse(Game.Shown(Game.Block(third, "show UIOfflineProducePanel"), "Txt_Des3").Substring(2));
        Assert.Equal(again * 3, double.Parse(Game.Shown(Game.Block(third, "show Txt_Coin(Clone)"), "Txt_Coin(Clone)").Substring(2)), 0);
        Assert.Contains("[Firebase] LogEvent RewardedVideoEvent Offline_Produce=1", third);
        Assert.Equal("", Game.Block(third, "show UIOfflineProducePanel", 2));
    }
}
