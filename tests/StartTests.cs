using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsMainMenuStoresAndTutorialOnLocalTime()
    {
        using var game = new Game();
        string output = game.Run("wait 1\nshow UICoverPanel\nwait 3\nshow UICoverPanel\nshow");
        Game.NoException(output);
        Assert.DoesNotContain("CoverEnd", Game.Block(output, "wait 1"));
        Assert.Contains("CoverEnd", Game.Block(output, "wait 3"));
        Assert.True(Game.Listed(Game.Block(output, "show UICoverPanel"), "Canvas/UICoverPanel"));
        Assert.Equal("", Game.Block(output, "show UICoverPanel", 2));
        Assert.DoesNotContain("WELCOME BACK", output);
        string menu = Game.Block(output, "show");
        Assert.Equal("$ 0", Game.Shown(menu, "/Txt_Coin"));
        Assert.Equal("Juice Bar", Game.Shown(menu, "/1/_Txt_StoreName/Txt_StoreName"));
        Assert.Equal("1", Game.Shown(menu, "/1/_Txt_LevelNow/Txt_LevelNow"));
        Assert.True(Game.Listed(menu, "/1/_Btn_ClickStart/Btn_ClickStart", clickable: true));
        for (int id = 2; id <= 10; id++)
            Assert.NotNull(Game.Shown(menu, "/" + id + "/_Txt_Unlock/Txt_Unlock"));
        Assert.Equal("$ 4M", Game.Shown(menu, "/6/_Txt_Unlock/Txt_Unlock"));
        Assert.Equal("$ 120B", Game.Shown(menu, "/10/_Txt_Unlock/Txt_Unlock"));
        Assert.Contains("[Audio] play fud (loop)", output);
        Assert.StartsWith("Welcome", Game.Shown(menu, "/TxtMessage"));
        Assert.Contains("nowTime:" + DateTime.Now.ToString("MM/dd/yyyy"), output);
    }
}
