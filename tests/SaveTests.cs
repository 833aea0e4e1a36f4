/*
 * End-to-end tests that drive the game through the Game harness with scripts of waits, key
 * presses, clicks and show commands, then read the output block echoed under each command. Calling
 * Run twice on one Game starts the game a second time, and the tests expect that run to show what
 * the first one saved. F1 is the debug key that fills the wallet before anything is bought.
 */
using Xunit;

public class SaveTests
{
    [Fact]
    public void RestartShowsWhatWasSaved()
    {
        using var game = new Game();
        string first = game.Run(@"wait 3
key F1
wait 0.6
click BtnD
wait 1.5
click _Btn_PersonnelCost/1
click Btn_DoubleGrade
wait 0.2
click 1/Btn_Upgrade
click Btn_MulProduce
wait 1.5
click BtnB
wait 1.5
click _Btn_WatchVideo/2
wait 11
show
show UIItemPanel/2", kill: true);
        Game.NoException(first);
        // Block picks the output printed under the first bare show command.
        string before = Game.Block(first, "show");
        string second = game.Run("wait 3\nshow\nclick BtnD\nwait 1.5\nshow UIPersonnelPrefabGrid\nclick BtnB\nwait 1.5\nshow UIItemPanel/2");
        Game.NoException(second);
        string after = Game.Block(second, "show");
        // Money may differ by up to 20000 between the first run's last show and the restart.
        Assert.InRange(Game.Money(Game.Shown(after, "/Txt_Coin")) - Game.Money(Game.Shown(before, "/Txt_Coin")), -20000, 20000);
        // With ×10 chosen, one upgrade click from level 1 gives level 11, and the ×10 choice
        // itself is kept.
        Assert.Equal("11", Game.Shown(after, "/1/_Txt_LevelNow/Txt_LevelNow"));
        Assert.Equal("×10", Game.Shown(after, "Txt_DoubleGrade"));
        // The boost timer must read just under three hours (10800 s), having lost no more than 30
        // s across the restart.
        Assert.InRange(Game.Seconds(Game.Shown(after, "UIMainMenu/_Txt_BuffTime/Txt_BuffTime")), 10770, 10799);
        Assert.Contains("Jenny lv2", Game.Block(second, "show UIPersonnelPrefabGrid"));
        // After the restart the item cooldown may be up to 20 s below what the first run showed,
        // but never above it.
        int cooldown = Game.Seconds(Game.Shown(Game.Block(first, "show UIItemPanel/2"), "TXT_WatchVideo"));
        Assert.InRange(Game.Seconds(Game.Shown(Game.Block(second, "show UIItemPanel/2"), "TXT_WatchVideo")), cooldown - 20, cooldown);
    }

    [Fact]
    public void LeavingSavesAtOnce()
    {
        using var game = new Game();
        // The first run ends only 0.3 s after its last click, so money and the ×10 mode must
        // already be saved by then.
        string first = game.Run("wait 3\nkey F1\nwait 0.6\nclick Btn_DoubleGrade\nwait 0.3");
        Game.NoException(first);
        string second = game.Run("wait 3\nshow");
        string after = Game.Block(second, "show");
        Assert.Equal("$ 1M", Game.Shown(after, "/Txt_Coin"));
        Assert.Equal("×10", Game.Shown(after, "Txt_DoubleGrade"));
    }

    [Fact]
    public void DebugKeysAddMoneyJumpAnHourPlayCoinsAndClear()
    {
        using var game = new Game();
        // A second F1 takes money from $1M to $10B, F3 jumps an hour, F plays the coin effect and
        // F2 clears the saved prefs.
        string output = game.Run(@"wait 3
key F1
wait 0.6
show Txt_Coin
key F1
wait 0.6
show Txt_Coin
click 1/Btn_ClickStart
wait 0.3
show 1/Btn_ClickStart
key F3
wait 0.3
show 1/Btn_ClickStart
key F
wait 0.3
show Txt_Coin(Clone)
wait 2
show SoundParent/gold
key F2
wait 1
show Txt_Coin");
        Game.NoException(output);
        Assert.Equal("$ 1M", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        Assert.Equal("$ 10B", Game.Shown(Game.Block(output, "show Txt_Coin", 2), "Txt_Coin"));
        // While the tapped cycle runs its start button isn't listed, and after F3 finishes the
        // cycle the button is listed and clickable.
        Assert.False(Game.Listed(Game.Block(output, "show 1/Btn_ClickStart"), "Btn_ClickStart"));
        Assert.True(Game.Listed(Game.Block(output, "show 1/Btn_ClickStart", 2), "Btn_ClickStart", clickable: true));
        Assert.Equal("$ 0", Game.Shown(Game.Block(output, "show Txt_Coin(Clone)"), "Txt_Coin(Clone)"));
        Assert.Contains("[Audio] play gold", output);
        Assert.Equal("show: no object SoundParent/gold", Game.Block(output, "show SoundParent/gold"));
        // Nothing after F2 echoes the final "show Txt_Coin", so the script stops there, and
        // carriage returns are stripped so the match works with either line ending.
        Assert.DoesNotContain("> show Txt_Coin\n", output.Substring(output.IndexOf("> key F2")).Replace("\r", ""));
        // F2 leaves an empty JSON object in the prefs file.
        Assert.Equal("{}", File.ReadAllText(game.PrefsFile));
    }

    [Fact]
    public void DebugConsoleShowsClearsAndLocksLogLines()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
show UIDebug
click UIDebug/Panel/Button
wait 0.6
show Txt_Coin
key O
wait 0.3
show UIDebug
click ButtonUpDown
key I
wait 0.3
show UIDebug/ButtonUpDown
show UIDebug/Content/Text
click ButtonClear
wait 0.3
show UIDebug/Content/Text
click ButtonUpDown
click ButtonSpace
key P
wait 0.3
show UIDebug/Content/Text
click UIDebug/Panel/Button
wait 0.3
show UIDebug");
        Game.NoException(output);
        // Block 1 comes before the console opens, block 2 after key O with it open, and block 3
        // after it closes.
        string closed = Game.Block(output, "show UIDebug");
        Assert.Equal("UIDebug", Game.Shown(closed, "Panel/Button/Text"));
        Assert.False(Game.Listed(closed, "ButtonClear"));
        string open = Game.Block(output, "show UIDebug", 2);
        Assert.Equal("CLOSE", Game.Shown(open, "Panel/Button/Text"));
        string log = Game.Shown(open, "Content/Text");
        Assert.Contains("<color=#FFFFFFFF>CoverEnd</color>", log);
        Assert.Contains("<color=#FF0000FF>错误数据/", log);
        Assert.Equal("$ 1M", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        Assert.Equal("UNLOCK", Game.Shown(Game.Block(output, "show UIDebug/ButtonUpDown"), "ButtonUpDown/Text"));
        Assert.DoesNotContain("测试数据", Game.Shown(Game.Block(output, "show UIDebug/Content/Text"), "Content/Text"));
        // After ButtonClear the text object is still listed but shows no text.
        Assert.True(Game.Listed(Game.Block(output, "show UIDebug/Content/Text", 2), "Content/Text"));
        Assert.Null(Game.Shown(Game.Block(output, "show UIDebug/Content/Text", 2), "Content/Text"));
        // After ButtonUpDown is clicked again, ButtonSpace adds a padded white line and P a yellow
        // warning line, each followed by an escaped \n.
        Assert.Equal("<color=#FFFFFFFF>Space!          </color>\\n<color=#FFFF00FF>警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/</color>\\n",
            Game.Shown(Game.Block(output, "show UIDebug/Content/Text", 3), "Content/Text"));
        Assert.False(Game.Listed(Game.Block(output, "show UIDebug", 3), "ButtonClear"));
    }
}
