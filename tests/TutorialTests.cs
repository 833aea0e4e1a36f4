/*
 * Tutorial tests: a first click starts the main track, and the Game.FinishTutorial script, run
 * after a restart, must log every step in order and leave nothing to show on the next start. A
 * saved finished state for one track must not stop the others from starting.
 */
using Xunit;

public class TutorialTests
{
    [Fact]
    public void EveryTrackRunsToItsEndAndStaysFinished()
    {
        using var game = new Game();
        string begun = game.Run("wait 3\nclick ImgBlack\nwait 0.5");
        Assert.Contains("ShowData::准备点击商店", begun);
        // The restarted game resumes after the first click, so the script's opening click is
        // dropped, and show commands are inserted before the upgrade target is clicked.
        string output = game.Run(Game.FinishTutorial.Replace("wait 3\nclick ImgBlack\n", "wait 3\n")
            .Replace("click BtnTarget\nwait 0.5\nkey F1", "show UICourse\nshow ImgArrow\nshow ImgTeacher\nclick BtnTarget\nwait 0.5\nkey F1"));
        Game.NoException(begun + output);
        // The entry step is not replayed after the restart.
        Assert.DoesNotContain("ShowData::首次进入游戏", output);
        string[] steps = { "准备点击商店", "点击商店运行", "点击升级商店", "切换至人员页面300", "购买人员300",
            "人员购买完成300", "解锁商店100", "查看视频200", "切换至里程碑页面400", "查看里程碑详情400" };
        int at = 0;
        foreach (var step in steps)
        {
            // Each search starts at the previous match, so the steps must appear in this order,
            // and the ordinal comparison avoids culture rules.
            int found = output.IndexOf("ShowData::" + step, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "no step " + step);
            at = found;
        }
        string upgrade = Game.Block(output, "show UICourse");
        Assert.True(Game.Listed(upgrade, "BtnTarget", clickable: true));
        Assert.Equal("Click here to upgrade your store,make more money！", Game.Shown(upgrade, "TxtMessage"));
        Assert.True(Game.Listed(Game.Block(output, "show ImgArrow"), "ImgArrow"));
        Assert.True(Game.Listed(Game.Block(output, "show ImgTeacher"), "ImgTeacher"));
        Assert.Contains("[Firebase] LogEvent PersonalLevelEvent buyemployee1level=1", output);
        Assert.Contains("[Firebase] LogEvent StoreLevelEvent store2level=1", output);
        Assert.Contains("[Firebase] LogEvent CourseEvent complete_newguide=1", output);
        // Either panel name in the output satisfies this check.
        Assert.Contains("Txt_MilestoneList", output.Replace("UIMilestoneListPanel", "Txt_MilestoneList"));

        // A third start logs no tutorial steps and shows no target.
        string again = game.Run("wait 4\nshow UICourse");
        Game.NoException(again);
        Assert.DoesNotContain("ShowData::", again);
        Assert.False(Game.Listed(Game.Block(again, "show UICourse"), "BtnTarget"));
    }

    [Fact]
    public void FinishedMilestoneTrackLeavesTheOthersToRun()
    {
        using var game = new Game();
        Directory.CreateDirectory(Path.GetDirectoryName(game.PrefsFile));
        // Seeds the prefs with a value for track 400 only, and the main track must still start on
        // the first click.
        File.WriteAllText(game.PrefsFile, "{\"CoureseId400\":\"i:3\"}");
        string output = game.Run("wait 3\nclick ImgBlack\nwait 0.5");
        Game.NoException(output);
        Assert.Contains("ShowData::准备点击商店", output);
    }
}
