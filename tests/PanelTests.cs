/*
 * Each test runs the game as a fresh process and checks the panels it lists: milestones,
 * personnel, items, the profit buff and settings. A test feeds one command script through
 * Game.Run, then cuts the printout into the blocks after each echoed command with Game.Block. It
 * reads texts with Game.Shown or Game.Listed, so an assertion on the n-th block depends on the
 * order of identical commands in the script. Pressing F1 changes which buttons take clicks, as the
 * personnel test shows.
 */
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Row 1 of the milestone panel first reads EXPEND:1→10. After three Btn_DoubleGrade clicks and
    /// one upgrade it reads EXPEND:126→150 with the next reward, while row 10 stays at 0→10.
    /// </summary>
    [Fact]
    public void MilestonePanelRowsAndStoreList()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
click BtnC
wait 1.5
show UIMilestonePanel
key F1
wait 0.6
click Btn_DoubleGrade
click Btn_DoubleGrade
click Btn_DoubleGrade
click 1/Btn_Upgrade
wait 0.7
click UIMilestonePanel/BtnClose
wait 1
show UIMilestonePanel
click BtnC
wait 1.5
show UIMilestonePanel
click UIMilestonePanel/1/_Btn_View/1
wait 1.5
show UIMilestoneListPanel
show UIMilestoneListPanel/5/ImgLock
show UIMilestoneListPanel/6/ImgLock
click UIMilestoneListPanel/BtnClose
wait 1
show UIMilestoneListPanel
show UIMilestonePanel");
        Game.NoException(output);
        string panel = Game.Block(output, "show UIMilestonePanel");
        Assert.Equal("Juice Bar", Game.Shown(panel, "/1/_TXT_MilestoneName/TXT_MilestoneName"));
        Assert.Equal("EXPEND:1→10", Game.Shown(panel, "/1/_TXT_MilestoneDes1/TXT_MilestoneDes1"));
        Assert.Equal("REWARD:Speed x2", Game.Shown(panel, "/1/_TXT_MilestoneDes2/TXT_MilestoneDes2"));
        Assert.Equal("EXPEND:0→10", Game.Shown(panel, "/10/_TXT_MilestoneDes1/TXT_MilestoneDes1"));
        // Once the panel is closed, the second show is expected to print an empty block.
        Assert.Equal("", Game.Block(output, "show UIMilestonePanel", 2));
        string moved = Game.Block(output, "show UIMilestonePanel", 3);
        Assert.Equal("EXPEND:126→150", Game.Shown(moved, "/1/_TXT_MilestoneDes1/TXT_MilestoneDes1"));
        Assert.Equal("REWARD:Profit x3", Game.Shown(moved, "/1/_TXT_MilestoneDes2/TXT_MilestoneDes2"));
        // The list view of row 1 shows the milestone levels; rows 1, 14 and 28 hold 10, 1000 and
        // 10000.
        string list = Game.Block(output, "show UIMilestoneListPanel");
        Assert.Equal("10", Game.Shown(list, "Grid/1/_TXT_Level/TXT_Level"));
        Assert.Equal("Speed x2", Game.Shown(list, "Grid/1/_TXT_MilestoneListDes1/TXT_MilestoneListDes1"));
        Assert.Equal("1000", Game.Shown(list, "Grid/14/_TXT_Level/TXT_Level"));
        Assert.Equal("10000", Game.Shown(list, "Grid/28/_TXT_Level/TXT_Level"));
        // After the upgrade, the lock image of list row 5 is not listed, while the lock image of
        // row 6 still is.
        Assert.False(Game.Listed(Game.Block(output, "show UIMilestoneListPanel/5/ImgLock"), "/5/_ImgLock/ImgLock"));
        Assert.True(Game.Listed(Game.Block(output, "show UIMilestoneListPanel/6/ImgLock"), "/6/_ImgLock/ImgLock"));
        Assert.Equal("", Game.Block(output, "show UIMilestoneListPanel", 2));
        // Closing the list panel leaves the milestone panel open, so its fourth show is not empty.
        Assert.NotEqual("", Game.Block(output, "show UIMilestonePanel", 4));
    }

    /// <summary>
    /// Before F1, the personnel button of row 1 takes no clicks and the red mark is not listed;
    /// after F1 both change, and hiring raises Jenny to lv2.
    /// </summary>
    [Fact]
    public void PersonnelPanelHiresAndStoreRunsByItself()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
show ImgPersonalRed
click BtnD
wait 1.5
show UIPersonnelPrefabGrid
key F1
wait 0.6
show ImgPersonalRed
show UIPersonnelPrefabGrid
click _Btn_PersonnelCost/1
wait 1
show UIPersonnelPrefabGrid
show Txt_Coin
wait 2.2
show 1/Btn_ClickStart
show Txt_Coin");
        Game.NoException(output);
        Assert.False(Game.Listed(Game.Block(output, "show ImgPersonalRed"), "ImgPersonalRed"));
        Assert.True(Game.Listed(Game.Block(output, "show ImgPersonalRed", 2), "ImgPersonalRed"));
        string poor = Game.Block(output, "show UIPersonnelPrefabGrid");
        Assert.Contains("Jenny lv1", poor);
        Assert.Contains("Runs the Juice Bar for you", poor);
        Assert.False(Game.Listed(poor, "_Btn_PersonnelCost/1", clickable: true));
        string rich = Game.Block(output, "show UIPersonnelPrefabGrid", 2);
        Assert.True(Game.Listed(rich, "_Btn_PersonnelCost/1", clickable: true));
        Assert.False(Game.Listed(rich, "_Btn_PersonnelCost/5", clickable: true));
        Assert.Contains("[Firebase] LogEvent PersonalLevelEvent buyemployee1level=1", output);
        string hired = Game.Block(output, "show UIPersonnelPrefabGrid", 3);
        Assert.Contains("Jenny lv2", hired);
        Assert.True(hired.IndexOf("Bob lv1") < hired.IndexOf("Jenny lv2"));
        // The hire leaves $ 999950. After 2.2 seconds the coins are $ 999952 and store 1's start
        // button is gone, so the store earns without a click.
        Assert.Equal("$ 999950", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
        Assert.False(Game.Listed(Game.Block(output, "show 1/Btn_ClickStart"), "Btn_ClickStart"));
        Assert.Equal("$ 999952", Game.Shown(Game.Block(output, "show Txt_Coin", 2), "Txt_Coin"));
    }

    /// <summary>
    /// The item list has four entries. Watching the video for item 1 pays close to its preview,
    /// which lies between 3590 and 3600, and starts a cooldown of about 600 seconds.
    /// </summary>
    [Fact]
    public void ItemSkipPaysOnceByAdThenCoolsDown()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
key F1
wait 0.6
click BtnD
wait 1.5
click _Btn_PersonnelCost/1
click BtnB
wait 1.5
show UIItemPanel
click _Btn_WatchVideo/1
wait 1.5
show UIItemPanel
show Txt_Coin(Clone)
wait 1.2
show UIItemPanel/1
click _Btn_WatchVideo/1");
        Game.NoException(output);
        string items = Game.Block(output, "show UIItemPanel");
        Assert.Equal("1 hour skip", Game.Shown(items, "/1/_TXT_ItemName/TXT_ItemName"));
        Assert.Equal("24 hours skip", Game.Shown(items, "/4/_TXT_ItemName/TXT_ItemName"));
        Assert.Null(Game.Shown(items, "/5/_TXT_ItemName/TXT_ItemName"));
        Assert.Equal("WATCH VIDEO", Game.Shown(items, "/1/_TXT_WatchVideo/TXT_WatchVideo"));
        string preview = Game.Shown(items, "/1/_TXT_ItemDes/TXT_ItemDes");
        double earned = double.Parse(preview.Substring(2));
        Assert.InRange(earned, 3590, 3600);
        double paid = double.Parse(Game.Shown(Game.Block(output, "show Txt_Coin(Clone)"), "Txt_Coin(Clone)").Substring(2));
        Assert.InRange(paid, earned - 4, earned + 4);
        Assert.Contains("[Firebase] LogEvent RewardedVideoEvent ItemA=1", output);
        int cooldown = Game.Seconds(Game.Shown(Game.Block(output, "show UIItemPanel", 2), "/1/_TXT_WatchVideo/TXT_WatchVideo"));
        Assert.InRange(cooldown, 598, 600);
        // A later show counts the cooldown down. A second video click during the cooldown misses,
        // because the stub's PointerInput.Miss reports the button's graphic as not a raycast
        // target.
        Assert.True(Game.Seconds(Game.Shown(Game.Block(output, "show UIItemPanel/1"), "/1/_TXT_WatchVideo/TXT_WatchVideo")) < cooldown);
        Assert.Contains("click _Btn_WatchVideo/1: not hit (not a raycast target)", output);
    }

    /// <summary>
    /// Watching the video on UIVideoPanel starts a 3-hour buff, 10800 seconds less the two-second
    /// wait, shown on the panel and on the main menu. Btn_MulProduce then adds three more hours,
    /// giving 21600 less the time that has passed.
    /// </summary>
    [Fact]
    public void ProfitTripleAddsThreeHoursAndCountsDown()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
click BtnA
wait 1.5
show UIVideoPanel
click UIVideoPanel/Btn_Video
wait 2
show UIVideoPanel
show Canvas/UIMainMenu/_Txt_BuffTime
click Btn_MulProduce
wait 2.2
show Txt_MulProduceDes2
click UIVideoPanel/BtnClose
wait 1
click 1/Btn_ClickStart
wait 2.3
show Txt_Coin");
        Game.NoException(output);
        Assert.Equal("3 hours", Game.Shown(Game.Block(output, "show UIVideoPanel"), "UIVideoPanel/_Txt_BuffTime/Txt_BuffTime"));
        string panel = Game.Block(output, "show UIVideoPanel", 2);
        Assert.InRange(Game.Seconds(Game.Shown(panel, "UIVideoPanel/_Txt_BuffTime/Txt_BuffTime")), 10797, 10799);
        Assert.Equal("Add more time", Game.Shown(panel, "Txt_Des2"));
        Assert.InRange(Game.Seconds(Game.Shown(Game.Block(output, "show Canvas/UIMainMenu/_Txt_BuffTime"), "UIMainMenu/_Txt_BuffTime/Txt_BuffTime")), 10797, 10799);
        Assert.InRange(Game.Seconds(Game.Shown(Game.Block(output, "show Txt_MulProduceDes2"), "Txt_MulProduceDes2")), 21594, 21598);
        // After one start click and 2.3 seconds under the buff, the coins stand at $ 6.
        Assert.Equal("$ 6", Game.Shown(Game.Block(output, "show Txt_Coin"), "Txt_Coin"));
    }

    /// <summary>
    /// Turning music and sound off sets their volumes to 0. The number format switches row 6's
    /// unlock price between $ 4.00E+6 and $ 4M, and each service button logs its call.
    /// </summary>
    [Fact]
    public void SettingsSwitchesFormatsAndServices()
    {
        using var game = new Game();
        string output = game.Run(@"wait 3
click BtnSetting
wait 0.5
show UISettingPanel
click ImgMusicOnOff
wait 0.4
click ImgSoundOnOff
wait 0.4
show UISettingPanel
click BtnA
wait 0.4
click Btn_Scientific
show 6/Txt_Unlock
show ImgChoose_Scientific
show ImgChoose_Transpose
click Btn_Transpose
show 6/Txt_Unlock
click Btn_Facebook_Init
click Btn_Facebook_Login
click Btn_Facebook_Share
click Btn_Facebook_Event
click Btn_Ads_Init
click Btn_ShowInterstitialAd
click Btn_ShowBannerAd
click Btn_Firebase_Init
click Btn_Firebase_EventA
click Btn_Firebase_EventB
click Btn_Firebase_EventC
wait 0.5
show UIDebug
click UISettingPanel/BtnClose
wait 1
show UISettingPanel");
        Game.NoException(output);
        string open = Game.Block(output, "show UISettingPanel");
        Assert.Equal("ON", Game.Shown(open, "TxtMusicOnOff"));
        Assert.False(Game.Listed(open, "Btn_DoubelMoney"));
        string off = Game.Block(output, "show UISettingPanel", 2);
        Assert.Equal("OFF", Game.Shown(off, "TxtMusicOnOff"));
        Assert.Equal("OFF", Game.Shown(off, "TxtSoundOnOff"));
        Assert.Contains("[Audio] fud volume 0", output);
        Assert.Contains("[Audio] play ui_appear volume 0", output);
        // Btn_Scientific shows the amount as a two-decimal mantissa with an exponent;
        // Btn_Transpose shows the same 4,000,000 with a short suffix.
        Assert.Equal("$ 4.00E+6", Game.Shown(Game.Block(output, "show 6/Txt_Unlock"), "Txt_Unlock"));
        Assert.Equal("$ 4M", Game.Shown(Game.Block(output, "show 6/Txt_Unlock", 2), "Txt_Unlock"));
        Assert.True(Game.Listed(Game.Block(output, "show ImgChoose_Scientific"), "ImgChoose_Scientific"));
        Assert.False(Game.Listed(Game.Block(output, "show ImgChoose_Transpose"), "ImgChoose_Transpose"));
        Assert.Contains("[Facebook] ActivateApp", Game.Block(output, "click Btn_Facebook_Init"));
        Assert.Contains("User cancelled login", output);
        Assert.Contains("[Facebook] ShareLink https://developers.facebook.com/: cancelled", output);
        Assert.Contains("[Facebook] LogAppEvent fb_mobile_tutorial_completion", output);
        Assert.Contains("[IronSource] init", Game.Block(output, "click Btn_Ads_Init"));
        Assert.Contains("[IronSource] showInterstitial", output);
        Assert.Contains("[IronSource] loadBanner BANNER BOTTOM", output);
        Assert.Contains("[Firebase] LogEvent login", Game.Block(output, "click Btn_Firebase_Init"));
        Assert.Contains("[Firebase] SetUserProperty age=20", output);
        Assert.Contains("[Firebase] LogEvent startevent 123456=888888", output);
        Assert.Contains("[Firebase] LogEvent otherevent aaaaa=bbbbbb", output);
        // No UIDebug object exists, so the show prints an error line instead of a listing.
        Assert.Contains("show: no object UIDebug", output);
        Assert.Equal("", Game.Block(output, "show UISettingPanel", 3));

        // A second run on the same saved settings starts the music loop at volume 0 and shows
        // music OFF, so the switch was saved.
        string restart = game.Run("wait 3\nclick BtnSetting\nwait 0.5\nshow UISettingPanel\nclick Btn_ClearSaveData\nwait 1\nshow UISettingPanel");
        Assert.Contains("[Audio] play fud (loop) volume 0", restart);
        Assert.Equal("OFF", Game.Shown(Game.Block(restart, "show UISettingPanel"), "TxtMusicOnOff"));
        // After Btn_ClearSaveData, no later command is echoed, and the settings file holds only
        // {}.
        Assert.DoesNotContain("> show UISettingPanel", restart.Substring(restart.IndexOf("> click Btn_ClearSaveData")));
        Assert.Equal("{}", File.ReadAllText(game.PrefsFile));
    }
}
