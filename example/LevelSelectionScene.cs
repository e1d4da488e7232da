// Scene LevelSelection: modes, track cards, the multiplayer panel and the bank.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the level selection scene around one LevelSelectionManager. It sets up the mode,
    /// track and multiplayer panels with mode selection shown first, the counters panel, the bank
    /// and a white flash. Each track and each lockable mode gets a card that points back to the
    /// manager and is added to its lists, and every select button calls a manager method. The
    /// multiplayer panel's manager gets its own Network object, and that object's region list sets
    /// how many region buttons are made.
    /// </summary>
    static void LevelSelection()
    {
        EventSystemObject();
        LevelSelectionManager lsm = New<LevelSelectionManager>("LevelSelectionManager");
        lsm.ModeSelectionPanel = Panel("ModeSelectionPanel", null, 1f);
        lsm.TrackPanel = Panel("TrackPanel");
        lsm.MultiPanel = Panel("MultiPanel");
        // Mode selection is the panel shown first, and it is one of the three in AllCanvas.
        lsm.FirstCanvasToSee = lsm.ModeSelectionPanel;
        lsm.AllCanvas = new[] { lsm.ModeSelectionPanel, lsm.TrackPanel, lsm.MultiPanel };
        lsm.Loader = Panel("Loader", null, 1f);
        lsm.ConstantePanel = Panel("ConstantePanel", null, 1f);
        lsm.PlayerCash = Label("PlayerCash", lsm.ConstantePanel);
        lsm.PlayerUpgradePoint = Label("PlayerUpgradePoint", lsm.ConstantePanel);
        lsm.PlayerTickets = Label("PlayerTickets", lsm.ConstantePanel);
        lsm.BankCG = Panel("BankCG");
        BankOffers(lsm.BankCG);
        lsm.Wf = Panel("WhiteFlash").gameObject.AddComponent<WhiteFlash>();
        New<Unitycoding.UIWidgets.MessageBox>("MessageBox");

        // Track cards: lock (TrackId's picture too), price, video count, buy/video/select buttons.
        for (int i = 0; i < Circuits; i++)
        {
            // Copied so each select button keeps its own track index rather than the loop's final
            // value.
            int track = i;
            CheckLockLevels card = New<CheckLockLevels>("Track_" + i, lsm.TrackPanel);
            card.id = i;
            card.lvlselection = lsm;
            // The lock object holds the unlock count and price labels, and also receives the
            // picture that TrackId uses.
            card.LockCG = Obj("LockCG", card);
            card.BtBuy = Btn("BtBuy", card).gameObject;
            card.BtVideo = Btn("BtVideo", card).gameObject;
            card.BtSelect = Btn("BtSelect", card, () => lsm.SelectTrack(track)).gameObject;
            card.NumberToUnlock = Label("NumberToUnlock", card.LockCG.transform);
            card.PriceToUnlock = Label("PriceToUnlock", card.LockCG.transform);
            // BestScoresTxts and levelsLockedChecker grow in track order, so entry k is track k.
            lsm.BestScoresTxts.Add(Label("BestScore_" + i, card));
            lsm.levelsLockedChecker.Add(card);
            TrackId trackId = card.gameObject.AddComponent<TrackId>();
            trackId.id = i;
            // The Image added on LockCG is the lock picture, and TrackId shares the card's buy
            // button.
            trackId.LockPick = card.LockCG.AddComponent<Image>();
            trackId.BuyTrackBt = card.BtBuy;
        }

        // Mode cards (0 time laps, 1 infinity, 2 multiplayer); classic and freeride are never locked.
        UnityEngine.Events.UnityAction[] launch = { lsm.LaunchTimeLapsMode, lsm.LaunchInfinityMode, lsm.ShowMultiPanel };
        for (int i = 0; i < launch.Length; i++)
        {
            checklockMode card = New<checklockMode>("Mode_" + i, lsm.ModeSelectionPanel);
            card.id = i;
            card.lvlselection = lsm;
            card.LockCG = Obj("LockCG", card);
            card.BtBuy = Btn("BtBuy", card).gameObject;
            card.BtVideo = Btn("BtVideo", card).gameObject;
            // launch[i] is read while the button is built, so no copy of i is needed.
            card.BtSelect = Btn("BtSelect", card, launch[i]).gameObject;
            card.NumberToUnlock = Label("NumberToUnlock", card.LockCG.transform);
            card.PriceToUnlock = Label("PriceToUnlock", card.LockCG.transform);
            lsm.ModeLokcs.Add(card);
        }
        // These two are plain buttons with no lock card.
        Btn("Classic", lsm.ModeSelectionPanel, lsm.LaunchClassicMode);
        Btn("FreeRide", lsm.ModeSelectionPanel, lsm.LauchFreeMode);

        // The multiplayer panel: counters, nickname, region picker.
        MultiPanelManager multi = lsm.MultiPanel.gameObject.AddComponent<MultiPanelManager>();
        multi.lsm = lsm;
        multi.network = New<Network>("Network", multi);
        multi.RegionSelectionPanel = Obj("RegionSelectionPanel", multi);
        // One button per entry in the network's region list, each passing its own index to
        // SelectRegion.
        for (int i = 0; i < multi.network.Regions.Length; i++)
        {
            int region = i;
            Btn("Region_" + multi.network.Regions[i], multi.RegionSelectionPanel.transform, () => multi.network.SelectRegion(region));
        }
        // The region picker starts hidden.
        multi.RegionSelectionPanel.SetActive(false);
        multi.WinLabel = Label("WinLabel", multi);
        multi.WinVal = Label("WinVal", multi);
        multi.LoseLabel = Label("LoseLabel", multi);
        multi.LoseVal = Label("LoseVal", multi);
        multi.NickName = Label("NickName", multi);
        multi.SelectRegionTxt = Label("SelectRegionTxt", multi);
        multi.NbPlayersLabel = Label("NbPlayersLabel", multi);
        multi.PingLabel = Label("PingLabel", multi);
        Btn("LaunchMulti", multi, lsm.LaunchMulti);

        PromoObjects();
    }
}
