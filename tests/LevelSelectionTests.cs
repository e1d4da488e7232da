/*
 * Checks the level selection scene: mode and track panels with their saved bests, buying tracks
 * and modes with cash or videos, the bank offered when cash is short, and the loads into a race,
 * infinity, multiplayer and Home. Open reaches the scene as a player does, through Intro and Home,
 * while Load opens it by name so the cards are built again from the saved globals. Lookups go by
 * object name through GameObject.Find, which finds active objects only.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelSelectionTests : GameTest
{
    /// <summary>
    /// 3.5 s into Home, then LoadGame and 0.1 s for the level selection scene to start.
    /// </summary>
    static LevelSelectionManager Open()
    {
        Play("wait 3.5\ncall HomeManager.LoadGame\nwait 0.1");
        return Find<LevelSelectionManager>();
    }

    /// <summary>
    /// Skips Home; used to reopen the scene so its cards read the globals anew.
    /// </summary>
    static LevelSelectionManager Load()
    {
        SceneManager.LoadScene("LevelSelection");
        Play("wait 0.1");
        return Find<LevelSelectionManager>();
    }

    /// <summary>
    /// Throws when no active object has that name, since GameObject.Find then returns null.
    /// </summary>
    static T On<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Text(string name)
    {
        return On<UnityEngine.UI.Text>(name).text;
    }

    [Fact]
    public void ModesShowTheBestsAndAnUnlockedTrackOpensTheRace()
    {
        // Set before the scene opens: a best score on track 0 and a best time of 62.5 s on track
        // 2.
        Globals.CheckNewBestScore(0, 1234);
        Globals.CheckNewBestTime(2, 62.5f);
        LevelSelectionManager lsm = Open();

        Play("call LevelSelectionManager.LauchFreeMode");
        Assert.Equal(GlobalsSingleton.GameMode.freeride, Globals.mygamemode);
        // Free ride lists scores; a track with none shows "-".
        Assert.Equal("1234", Text("BestScore_0"));
        Assert.Equal("-", Text("BestScore_2"));
        Play("call LevelSelectionManager.Back");
        Assert.Equal(1f, lsm.ModeSelectionPanel.alpha);
        Assert.Equal(0f, lsm.TrackPanel.alpha);

        Play("call LevelSelectionManager.LaunchTimeLapsMode");
        // Time mode writes 62.5 s as minutes, seconds and milliseconds, 01:02:500, and drops the
        // free-ride score.
        Assert.Equal("01:02:500", Text("BestScore_2"));
        Assert.Equal("-", Text("BestScore_0"));

        // Classic must be the mode GameManager times and ends.
        Play("call LevelSelectionManager.LaunchClassicMode");
        Assert.Equal(GlobalsSingleton.GameMode.classic, Globals.mygamemode);
        Assert.Equal(1f, lsm.TrackPanel.alpha);
        Assert.Equal(0f, lsm.ModeSelectionPanel.alpha);

        // Track 3 is locked, so selecting it loads nothing: after 1.5 s the scene and the loader
        // are unchanged.
        Play("call LevelSelectionManager.SelectTrack 3\nwait 1.5");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(0f, lsm.Loader.alpha);

        // The select button found is track 0's, as SelectedLevel shows; the loader is up within
        // 0.9 s and the race scene, index 3, within 0.2 s more.
        Play("click BtSelect\nwait 0.9");
        Assert.Equal(1f, lsm.Loader.alpha);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
        Play("wait 0.2");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(0, Globals.SelectedLevel);
        Assert.Equal(GlobalsSingleton.GameMode.classic, Globals.mygamemode);
    }

    [Fact]
    public void CashAndVideosUnlockTracksAndModes()
    {
        // Enough for both buys below, which together leave 10000.
        Globals.PlayerCash = 20000;
        Open();

        Play("call LevelSelectionManager.TryToBuyTrack 1\ncall LevelSelectionManager.TryToBuyMode 0\nwait 1.6");
        Assert.Equal(10000, Globals.PlayerCash);
        Assert.Equal("10000 $", Text("PlayerCash"));
        Assert.True(Globals.UnlockedTrack[1]);
        Assert.True(Globals.UnlockedMode[0]);
        CheckLockLevels track = On<CheckLockLevels>("Track_1");
        Assert.True(track.BtSelect.activeSelf);
        Assert.False(track.LockCG.activeSelf || track.BtBuy.activeSelf || track.BtVideo.activeSelf || On<TrackId>("Track_1").LockPick.gameObject.activeSelf);
        Assert.True(On<checklockMode>("Mode_0").BtSelect.activeSelf);

        CheckLockLevels card = On<CheckLockLevels>("Track_2");
        // Track 2 needs three videos: the count goes 2, 1, 0 in the global and on the card, and
        // the track unlocks only after the third.
        for (int left = 2; left >= 0; left--)
        {
            Assert.False(Globals.UnlockedTrack[2]);
            Play("call LevelSelectionManager.UnlockTrackWithVideo 2");
            Assert.Equal(left, Globals.VideoToWatchToUnlockMap[2]);
            Assert.Equal(left.ToString(), card.NumberToUnlock.text);
        }
        Assert.True(Globals.UnlockedTrack[2]);
        Assert.True(card.BtSelect.activeSelf);
        Assert.Empty(Engine.Errors);

        // The track pictures follow the saved unlocks when the scene opens again.
        Load();
        Assert.False(On<TrackId>("Track_1").LockPick.gameObject.activeSelf);
        Assert.False(On<TrackId>("Track_2").LockPick.gameObject.activeSelf);
        Assert.True(On<TrackId>("Track_3").LockPick.gameObject.activeSelf);
        Assert.True(On<TrackId>("Track_3").BuyTrackBt.activeSelf);
    }

    [Fact]
    public void ShortOfCashTheMessageBoxOffersTheBank()
    {
        LevelSelectionManager lsm = Open();

        // With 1000 cash the track is too dear; the message box is logged with its text keys, and
        // NO closes it without the bank or a change to the 3 videos left.
        Play("call LevelSelectionManager.TryToBuyTrack 1\ncall MessageBox.Press NO");
        Assert.True(Logged("[MessageBox] nocashshort - gomoneyshop [NO] [OK]"));
        Assert.Equal(0f, lsm.BankCG.alpha);
        Assert.False(Globals.UnlockedTrack[1]);
        Assert.Equal(3, Globals.VideoToWatchToUnlockMap[1]);

        // OK opens the bank instead, still buying nothing.
        Play("call LevelSelectionManager.TryToBuyMode 2\ncall MessageBox.Press OK");
        Assert.Equal(1f, lsm.BankCG.alpha);
        Assert.False(Globals.UnlockedMode[2]);
        Assert.Equal(1000, Globals.PlayerCash);
        Play("call LevelSelectionManager.CloseBank");
        Assert.Equal(0f, lsm.BankCG.alpha);
    }

    [Fact]
    public void ModeVideosCountDownOneAtATime()
    {
        Open();
        checklockMode card = On<checklockMode>("Mode_1");
        // Mode 1 costs 8000 or three videos.
        Assert.Equal("8000 $", card.PriceToUnlock.text);

        // One video lowers the count to 2 but leaves the mode locked.
        Play("call LevelSelectionManager.UnlockModeWithVideo 1");
        Assert.Equal(2, Globals.VideoToWatchToUnlockMode[1]);
        Assert.False(Globals.UnlockedMode[1]);
        Assert.True(card.LockCG.activeSelf);

        // A request while another video is pending is ignored.
        AdsManager.Instance.TryingToWatchVideo = true;
        Play("call LevelSelectionManager.UnlockModeWithVideo 1");
        Assert.Equal(2, Globals.VideoToWatchToUnlockMode[1]);
        AdsManager.Instance.TryingToWatchVideo = false;

        // Two more videos reach 0 and unlock mode 1 only.
        Play("call LevelSelectionManager.UnlockModeWithVideo 1\ncall LevelSelectionManager.UnlockModeWithVideo 1");
        Assert.Equal(0, Globals.VideoToWatchToUnlockMode[1]);
        Assert.False(card.LockCG.activeSelf);
        Assert.True(card.BtSelect.activeSelf);
        Assert.False(Globals.UnlockedMode[2]);
    }

    [Fact]
    public void InfinityMultiAndHomeLoadTheirScenes()
    {
        // Multiplayer results set beforehand show on the multi panel.
        Globals.winNbMulti = 4;
        Globals.loseNbMulti = 2;
        Open();
        // Infinity skips the track choice and loads the race scene, index 3.
        Play("call LevelSelectionManager.LaunchInfinityMode\nwait 0.1");
        Assert.Equal(GlobalsSingleton.GameMode.infinity, Globals.mygamemode);
        Assert.Equal(3, Application.loadedLevel);

        LevelSelectionManager lsm = Load();
        Play("call LevelSelectionManager.ShowMultiPanel");
        Assert.Equal(1f, lsm.MultiPanel.alpha);
        Assert.Equal("4", Text("WinVal"));
        Assert.Equal("2", Text("LoseVal"));

        // Turning region choice on and clicking Asia stores it; turning it off falls back to eu
        // and hides the region panel, so GameObject.Find no longer sees it.
        Play("call MultiPanelManager.UpdateRegionMode true\nclick Region_asia");
        Assert.True(Globals.RegionEnabled);
        Assert.Equal(CloudRegionCode.asia, Globals.ChosenRegion);
        Play("call MultiPanelManager.UpdateRegionMode false");
        Assert.False(Globals.RegionEnabled);
        Assert.Equal(CloudRegionCode.eu, Globals.ChosenRegion);
        Assert.Null(GameObject.Find("RegionSelectionPanel"));

        // Back takes about a second to bring the mode panel back.
        Play("call MultiPanelManager.Back\nwait 1.1");
        Assert.Equal(1f, lsm.ModeSelectionPanel.alpha);
        Assert.Equal(0f, lsm.MultiPanel.alpha);

        // The multiplayer scene, index 4, replaces the level selection, index 2, between 0.9 s and
        // 1.1 s after launch.
        Play("call LevelSelectionManager.LaunchMulti\nwait 0.9");
        Assert.Equal(2, Application.loadedLevel);
        Play("wait 0.2");
        Assert.Equal(4, Application.loadedLevel);

        Load();
        // GoHome loads scene index 1.
        Play("call LevelSelectionManager.GoHome\nwait 0.1");
        Assert.Equal(1, Application.loadedLevel);
    }
}
