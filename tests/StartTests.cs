using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsMainMenuStoresAndTutorial()
    {
        using var game = new Game();
        string output = game.Run("wait 4\nshow");
        Game.NoException(output);
        Assert.Contains("CoverEnd", output);
        Assert.Equal("$ 0", Game.Shown(output, "/Txt_Coin"));
        Assert.Equal("Juice Bar", Game.Shown(output, "/1/_Txt_StoreName/Txt_StoreName"));
        Assert.Equal("1", Game.Shown(output, "/1/_Txt_LevelNow/Txt_LevelNow"));
        for (int id = 2; id <= 10; id++)
            Assert.NotNull(Game.Shown(output, "/" + id + "/_Txt_Unlock/Txt_Unlock"));
        Assert.Equal("$ 4M", Game.Shown(output, "/6/_Txt_Unlock/Txt_Unlock"));
        Assert.Contains("[Audio] play fud (loop)", output);
        Assert.StartsWith("Welcome", Game.Shown(output, "/TxtMessage"));
    }
}
