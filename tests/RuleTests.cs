/*
 * Unit tests that call the game's rule code directly, through the shared DataManager, SaveManager
 * and UIManager instances and static helpers. They cover upgrade pricing, unlocking, offline time
 * jumps, managers, money and time text, boosts and cooldowns, locale-independent parsing, tutorial
 * ids, CSV lookup and a panel toggle. The instances keep their state between tests, so the tests
 * that change money or the upgrade mode set them back at their end. The Collection attribute puts
 * the class in the "game data" collection, whose tests xUnit runs one after another rather than in
 * parallel.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game data")]
public class RuleTests
{
    /// <summary>
    /// Fetches a store by id from the shared DataManager, so every test reads stores from the same
    /// loaded game data.
    /// </summary>
    static StoreData Store(int id) { return DataManager._inst.Get_StoreData(id); }

    [Fact]
    public void MaxUpgradeBuysWhatTheMoneyPaysAtTheOnesPrice()
    {
        var store = Store(2);
        // Store 2 starts at level 5, and the cost expected below depends on that level.
        Assert.Equal(5, store.GetLevel());
        DataManager._inst._DoubleGradeType = DoubleGradeType.DoubleGrade_1;
        // At ×1 one level costs 80 × 1.12^4 = 80 × 1.5735… ≈ 125.88, checked to six decimal
        // places.
        Assert.Equal(80 * Math.Pow(1.12, 4), store.GetUpgradeCost(), 6);
        double three = store.GetDoubleGradeCost(3);
        // Money is one unit above the price of three levels, so Max mode must settle on exactly
        // three levels and not four.
        DataManager._inst.PlayerMoney = three + 1;
        DataManager._inst._DoubleGradeType = DoubleGradeType.DoubleGrade_Max;
        Assert.Equal(3, store.GetUpgradeNumber());
        // Max mode then reports the three-level total as its cost, within a millionth of that
        // total.
        Assert.Equal(three, store.GetUpgradeCost(), three * 1e-6);
        Assert.True(store.CanUpgrade());
        // With half the price of one level, Max still reports one level, but CanUpgrade is false
        // because the money falls short.
        DataManager._inst.PlayerMoney = store.GetDoubleGradeCost(1) / 2;
        Assert.Equal(1, store.GetUpgradeNumber());
        Assert.False(store.CanUpgrade());
        // Unlike Max, the ×100 mode reports 100 levels whatever the money.
        DataManager._inst._DoubleGradeType = DoubleGradeType.DoubleGrade_100;
        Assert.Equal(100, store.GetUpgradeNumber());
        // Puts back the ×1 mode and the empty wallet that the other tests start from.
        DataManager._inst._DoubleGradeType = DoubleGradeType.DoubleGrade_1;
        DataManager._inst.PlayerMoney = 0;
    }

    [Fact]
    public void UnlockCostsAdCountdownAndMilestoneBuffs()
    {
        // Store 2 unlocks for 100 money or for 3 ads, while store 4 reads 0 ads.
        Assert.Equal(100, Store(2).GetUnlockCost());
        Assert.Equal(3, Store(2).GetUnlockCostByRV_Max());
        Assert.Equal(0, Store(4).GetUnlockCostByRV_Max());
        var store = Store(3);
        // With no money store 3 can't unlock, and four ads leave it shut with one ad still to go,
        // so it needs five.
        Assert.False(store.CanUnlock());
        for (int i = 0; i < 4; i++) store.UnlockByRVFinish();
        Assert.Equal(0, store.GetLevel());
        Assert.Equal(1, SaveManager._inst.GetStoreUnlockByRVLess(3));
        // The fifth ad opens it at level 1 and money stays 0, so the ad route is free.
        store.UnlockByRVFinish();
        Assert.Equal(1, store.GetLevel());
        Assert.Equal(0, DataManager._inst.PlayerMoney);

        var six = Store(6);
        Assert.Equal(15f, six.GetProduceTime_Max());
        // The expected value is 800000 × 50 × 2 = 80,000,000.
        Assert.Equal(800000.0 * 50 * 2, six.GetProduce());
        // Store 6 lies between the milestones at levels 50 and 75, and its milestone is open while
        // store 1's is not.
        Assert.Equal(75, six.GetNextBuffNeedLevel());
        Assert.Equal(50, six.GetNowBuffNeedLevel());
        Assert.True(six.OpenMilestone());
        Assert.False(Store(1).OpenMilestone());

        var seven = Store(7);
        // Store 7 is at the 10000 milestone, and its next buff also reads 10000.
        Assert.Equal(10000, seven.GetNowBuffNeedLevel());
        Assert.Equal("10000", seven.GetNextStoreBuff().store_levelup);
    }

    [Fact]
    public void TimeJumpPaysCyclesForStaffOnceForATapAndNothingIdle()
    {
        // A store with no staff earns nothing from a jump, however long it is.
        Assert.Equal(0, Store(1).TimeJump(100));
        var staffed = Store(4);
        // Store 4 has staff, so it keeps cycling through the jump, and 100 s pays six cycles of
        // 5000 = 30000.
        Assert.Equal(6 * 5000.0, staffed.TimeJump(100, true));
        // With true as the second argument, the countdown reads a full 15 afterwards.
        Assert.Equal(15, staffed.GetProduceTime_Less());
        // Without the flag and starting from 15 s left, cycles finish at 15, 30 … 90 s, which is
        // six payouts, and the last 10 s fall into the next cycle, leaving 15 − 10 = 5 s.
        Assert.Equal(6 * 5000.0, staffed.TimeJump(100));
        Assert.Equal(5, staffed.GetProduceTime_Less(), 3);
        // A 4 s jump completes no cycle, so it pays nothing and leaves 5 − 4 = 1 s.
        Assert.Equal(0, staffed.TimeJump(4));
        Assert.Equal(1, staffed.GetProduceTime_Less(), 3);

        var tapped = Store(1);
        // A tap starts a single cycle, so an hour's jump pays it once (2.0) and leaves the store
        // stopped.
        tapped.ClickToStart();
        Assert.Equal(2.0, tapped.TimeJump(3600));
        Assert.False(tapped.IsWorking());
    }

    [Fact]
    public void ManagersMultiplyFromTheirSecondLevelAndCostMoreBeyondTheTable()
    {
        // Level 1 gives ×1, level 3 gives ×4 (2 × 2) and level 7 gives ×324 (2² × 3⁴), so levels 2
        // and 3 each double and levels 4 to 7 each triple.
        Assert.Equal(1, PersonnelData.PersonnelProduceMul(1, 1));
        Assert.Equal(4, PersonnelData.PersonnelProduceMul(1, 3));
        Assert.Equal(2 * 2 * 3 * 3 * 3 * 3, PersonnelData.PersonnelProduceMul(1, 7));
        Assert.Equal("Jenny", PersonnelData.GetData(1, 0).employee_name);
        // Row 6 of manager 1 costs 500000 × 1000 × 1000 = 5 × 10^11, parsed from the row's text
        // field.
        Assert.Equal(500000.0 * 1000 * 1000, double.Parse(PersonnelData.GetData(1, 6).cost_number));
        // Manager 1's next level costs 50: 49 fails and exactly 50 passes, so the check includes
        // equality.
        DataManager._inst.PlayerMoney = 49;
        Assert.False(PersonnelData.CanUpgrade(1));
        DataManager._inst.PlayerMoney = 50;
        Assert.True(PersonnelData.CanUpgrade(1));
        DataManager._inst.PlayerMoney = 0;
    }

    [Fact]
    public void MoneyTextsUseTheTablesSuffixesOrScientificForm()
    {
        var ui = UIManager._inst;
        // Values below a million are printed as given.
        Assert.Equal("$ 999999.5", ui.NumberToTranspose("999999.5"));
        // 1234567 becomes 1.23M, and 123456789.25 becomes 123.45M rather than 123.46M, so the two
        // decimals are cut, not rounded.
        Assert.Equal("$ 1.23M", ui.NumberToTranspose("1234567"));
        Assert.Equal("$ 123.45M", ui.NumberToTranspose("123456789.25"));
        // 1.5E+20 is 150 × 10^18 and takes the "ab" suffix, while "12.00" loses its zero decimals.
        Assert.Equal("$ 150ab", ui.NumberToTranspose("1.5E+20"));
        Assert.Equal("$ 12", ui.NumberToTranspose("12.00"));
        // The scientific form also cuts to two decimals, so 12.3456 gives 12.34.
        Assert.Equal("$ 1.23E+6", ui.NumberToScientific("1234567"));
        Assert.Equal("$ 12.34", ui.NumberToScientific("12.3456"));
        // Form A lets hours run past 24, so 90000 s reads 25 h, while form B splits out days:
        // 90061 = 86400 + 3661 gives one day and 01:01:01.
        Assert.Equal("25:00:00", ui.ParseTimeA(90000));
        Assert.Equal("1DAY01:01:01", ui.ParseTimeB(90061));
    }

    [Fact]
    public void ProfitBoostCapsAtADayAndItemsCoolDown()
    {
        // One ad gives a ×3 boost, and ten ads in all reach the cap of 24 hours, 86400 s.
        DataManager._inst.RewardedVideoForMulProduce();
        Assert.Equal(3, DataManager._inst.GetRewardedVideoMulProduce());
        for (int i = 0; i < 9; i++) DataManager._inst.RewardedVideoForMulProduce();
        Assert.Equal(24 * 3600, DataManager._inst.GetRewardedVideoMulProduceLessTime());

        // Using item 2 sets a 3600 s cooldown both in the item table and in the save.
        ItemData.UseItem(2);
        Assert.Equal(3600, ItemData.GetDic_ItmeData()[2].LessCDTime);
        Assert.Equal(3600, SaveManager._inst.GetItemState_CDTime(2));
        // Offline seconds are taken off the cooldown, floored at 0: 3600 − 1000 = 2600, and then
        // 2600 − 5000 ends at 0.
        ItemData.Offline(1000);
        Assert.Equal(2600, ItemData.GetDic_ItmeData()[2].LessCDTime);
        ItemData.Offline(5000);
        Assert.Equal(0, ItemData.GetDic_ItmeData()[2].LessCDTime);

        DataManager._inst.PlayerMoney = 7;
        DataManager._inst.DoubleMoney();
        Assert.Equal(1000000, DataManager._inst.PlayerMoney);
        DataManager._inst.PlayerMoney = 0;
    }

    [Fact]
    public void TablesMoneyAndSavedTimeReadAlikeWhateverTheLocale()
    {
        // Reads the private static table cache by reflection so that storebase can be removed and
        // parsed again under another culture.
        var tables = (Dictionary<string, Dictionary<string, object>>)typeof(CsvDataManager)
            .GetField("DIC_CSV", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // German culture uses a comma as its decimal separator, where a culture-bound
            // double.Parse of "1.08" gives 108, so the reload must still yield 1.08.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            tables.Remove("storebase");
            CsvDataManager.LoadCSVByName(Csv_List.storebase);
            Assert.Equal(1.08, ((CSVScriptList.storebase)CsvDataManager.DIC_GetDic(Csv_List.storebase)["1"]).storegrowth);
            DataManager._inst.PlayerMoney = 1234.5;
            // Money and a time are saved under German culture and read back under US English, and
            // both must match what was stored.
            SaveManager._inst.SaveData(true);
            var saved = new DateTime(2026, 12, 13, 19, 36, 38);
            SaveManager._inst.SaveTime(saved);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(1234.5, SaveManager._inst.GetPlayerMoney());
            Assert.Equal(saved, SaveManager._inst.LoadTime());
        }
        finally
        {
            // Restores the culture and money even when an assertion fails, because later tests
            // share them.
            CultureInfo.CurrentCulture = culture;
            DataManager._inst.PlayerMoney = 0;
        }
    }

    [Fact]
    public void MainTutorialStepIsSavedUnderTrackZero()
    {
        // The one-argument form saves under track 0, and writing −1 to track 300 leaves track 100
        // reading 1.
        SaveManager._inst.SetCoureseId(3);
        Assert.Equal(3, SaveManager._inst.GetCoureseId(0));
        SaveManager._inst.SetCoureseId(-1, 300);
        Assert.Equal(-1, SaveManager._inst.GetCoureseId(300));
        Assert.Equal(1, SaveManager._inst.GetCoureseId(100));
    }

    [Fact]
    public void CoinRestingSpotReadsBackFromItsName()
    {
        var spot = new Vector3(-12.5f, 300f, 0f);
        // Unity's Vector3.ToString prints one decimal per component, as in "(-12.5, 300.0, 0.0)",
        // and Vector3_Parse must turn that text back into the same vector.
        Assert.Equal(spot, BigNumber.Vector3_Parse(spot.ToString()));
    }

    [Fact]
    public void CsvTableByNameFromTheDataFolder()
    {
        // A table placed in a subfolder must still be listed, keyed by its name without the
        // extension.
        string folder = Path.Combine(Application.dataPath, "Resources", "Csv", "extra");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "bonus.csv"), "script_name,id\nstring,int\n");
        try
        {
            var list = CSVLoadManager.GetCsvFileList();
            Assert.Contains("storebase", list.Keys);
            Assert.Contains("bonus", list.Keys);
            Assert.StartsWith("script_name,id,stroename", CSVLoadManager.LoadCSVByName("storebase"));
            // Names with and without ".csv" load the same text, and an unknown name gives null.
            Assert.Equal(CSVLoadManager.LoadCSVByName("storebase"), CSVLoadManager.LoadCSVByName("storebase.csv"));
            Assert.Equal("script_name,id\nstring,int\n", CSVLoadManager.LoadCSVByName("bonus"));
            Assert.Null(CSVLoadManager.LoadCSVByName("missing"));
        }
        finally
        {
            // Deletes the extra folder and rescans, so later lookups no longer list "bonus".
            Directory.Delete(folder, true);
            CSVLoadManager.GetCsvFileList();
        }
    }

    [Fact]
    public void SwitchPanelsShowsMenuWhileTheToggleIsOn()
    {
        var menu = new GameObject("Menu");
        var panel = new GameObject("Panel");
        var go = new GameObject("Switch");
        var toggle = go.AddComponent<Toggle>();
        // The object is inactive while SwitchPanels is added, so Unity delays the component's
        // Awake until activation, after Menu and Panel are assigned.
        go.SetActive(false);
        var switcher = go.AddComponent<SwitchPanels>();
        switcher.Menu = menu;
        switcher.Panel = panel;
        go.SetActive(true);
        // With the toggle off, Panel shows and Menu hides, and turning it on swaps them.
        toggle.isOn = false;
        Assert.False(menu.activeSelf);
        Assert.True(panel.activeSelf);
        toggle.isOn = true;
        Assert.True(menu.activeSelf);
        Assert.False(panel.activeSelf);
    }
}
