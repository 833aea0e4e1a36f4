using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's managers put together in this process as MainManager.Init does (without the UI),
/// on saved settings of their own: store 2 at level 5, store 4 staffed, store 6 at level 50, store 7
/// past its last milestone.
/// </summary>
public sealed class GameData : IDisposable
{
    readonly string prefs = Directory.CreateTempSubdirectory("prefs").FullName;

    public GameData()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", prefs);
        PlayerPrefs.SetInt("StoreLevel2", 5);
        PlayerPrefs.SetInt("StoreLevel4", 1);
        PlayerPrefs.SetInt("PersonnelLevel4", 1);
        PlayerPrefs.SetInt("StoreLevel6", 50);
        PlayerPrefs.SetInt("StoreLevel7", 10001);
        var go = new GameObject("MainManager");
        go.AddComponent<MainManager>();
        go.AddComponent<DataManager>();
        go.AddComponent<SaveManager>();
        go.AddComponent<SoundManager>();
        go.AddComponent<AdsManager>();
        go.AddComponent<FirebaseManager>();
        DataManager._inst.Init();
        new GameObject("Canvas").AddComponent<UIManager>();
    }

    public void Dispose() { Directory.Delete(prefs, true); }
}

[CollectionDefinition("game data")]
public class GameDataCollection : ICollectionFixture<GameData> { }
