/*
 * Starts a fresh game, presses F1, unlocks store 5, opens UIFlyPanel with BtnFly and clicks its
 * video button. It then accepts either of two outcomes: the panel never opened and the click paid
 * coins, or the panel showed its bonus offer, logged the rewarded video, paid coins and closed.
 */
using Xunit;

public class FlyTests
{
    [Fact]
    public void StoreFiveStartsTheFlightAndAClickPays()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
key F1
wait 0.6
click 5/Btn_Unlock
wait 2
click BtnFly
wait 0.3
show UIFlyPanel
show Txt_Coin(Clone)
click UIFlyPanel/Btn_Video
wait 1.5
show Txt_Coin(Clone)
show UIFlyPanel");
        Game.NoException(output);
        Assert.Contains("[Firebase] LogEvent ButtonClickEvent click_flowads=1", output);
        string panel = Game.Block(output, "show UIFlyPanel");
        // If the first show finds no UIFlyPanel object, the test takes the path without an offer.
        if (panel.Contains("show: no object"))
        {
            string coins = Game.Shown(Game.Block(output, "show Txt_Coin(Clone)"), "Txt_Coin(Clone)");
            Assert.True(double.Parse(coins.Substring(2)) > 0);
        }
        else
        {
            Assert.Equal("FREE BONUS", Game.Shown(panel, "Txt_Des1"));
            Assert.Equal("Get 3x", Game.Shown(panel, "Txt_VideoProduce"));
            Assert.Contains("[Firebase] LogEvent RewardedVideoEvent ItemFly=1", output);
            Assert.True(double.Parse(Game.Shown(Game.Block(output, "show Txt_Coin(Clone)", 2), "Txt_Coin(Clone)").Substring(2)) > 0);
            Assert.Equal("", Game.Block(output, "show UIFlyPanel", 2));
        }
    }
}
