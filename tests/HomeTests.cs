/*
 * Drives the home scene through the host's text commands and checks the results on scene objects,
 * the globals, the save file and the engine's log. Each test starts in Home because the
 * constructor waits out the intro after the base class has started the host on an empty save
 * folder. So tests begin from the same counters: 1000 cash, 0 upgrade points and 1 ticket. Helpers
 * look objects up again on each use, and Shown reports which of HomeManager's panels are fully
 * visible.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home menu, garage, bank, loot, gifts, photo and settings, run from Intro into Home.
public class HomeTests : GameTest
{
    /// <summary>
    /// The 3.5 s wait carries the fresh start from Intro into Home; tests that go on to other
    /// scenes add their own waits.
    /// </summary>
    public HomeTests()
    {
        Play("wait 3.5");
    }

    /// <summary>
    /// Sends one "call type.entry" per entry, in order, so a chain of handlers on one component
    /// fits in one call; an argument rides after a space inside its entry, as in "ChangeColorTo 3".
    /// </summary>
    static void On(string type, params string[] calls)
    {
        foreach (string call in calls)
            Play("call " + type + "." + call);
    }

    /// <summary>
    /// Looked up on every use rather than kept, so it stays valid after a scene load.
    /// </summary>
    static HomeManager Hm { get { return Find<HomeManager>(); } }

    /// <summary>
    /// Names, in HomeManager's own list order, the canvas groups whose alpha is exactly 1, joined
    /// by single spaces; a panel still fading is left out, and stacked panels come out as "GarageCG
    /// PaintJobCG", so asserts compare both the set and the order.
    /// </summary>
    static string Shown()
    {
        return string.Join(" ", Hm.HiddeableCanvasGroup.Where(cg => cg.alpha == 1f).Select(cg => cg.name));
    }

    /// <summary>
    /// Returns the newest logged line with the OpenURL prefix, prefix included, or null when no
    /// page has been opened.
    /// </summary>
    static string LastUrl()
    {
        return Engine.Lines.FindLast(line => line.StartsWith("OpenURL: "));
    }

    /// <summary>
    /// Reads the save slot file from this test's folder on each call and returns one top-level JSON
    /// field, so it checks what reached disk rather than the globals in memory.
    /// </summary>
    JsonNode Saved(string field)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(SaveFolder, MyGlobals.SaveSlot)))[field];
    }

    [Fact]
    public void DailyRewardShowsOnTheFirstHomeOfARunOnly()
    {
        // The first Home after start shows only the daily reward; coming back through the
        // settings' GoHome shows the plain home panel.
        Assert.Equal("DailyRewardCG", Shown());
        Play("call SettingsManager.GoHome\nwait 0.1");
        Assert.Equal("HomeCG", Shown());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HomeMenuShowsTheCountersAndSwitchesPanels()
    {
        // Waits for the counters to be written: cash with its " $" suffix, upgrade points, then
        // tickets.
        Play("wait 1.6");
        Assert.Equal(new[] { "1000 $", "0", "1" }, new[] { Hm.PlayerCash.text, Hm.PlayerUpgradePoint.text, Hm.PlayerTickets.text });
        // Each entry is a HomeManager method followed by the panels Shown must report after it;
        // order matters because some panels open over others, as the bank over the photo panel,
        // and closing the bank leaves the photo panel up.
        string[] steps =
        {
            "CloseDailyReward HomeCG", "ShowGarage GarageCG", "ShowPaintJob GarageCG PaintJobCG",
            "ShowCarSelection GarageCG CarSelectionCG", "ShowRimSelection GarageCG RimSelectionCG",
            "ShowMotorJob GarageCG MoteurCG", "ShowSettings SettingsCG", "ShowLootAndWheel LootAndWheelCG",
            "ShowWheel WheelCG", "CloseWheel HomeCG", "ShowLoot LootCG", "CloseLoot HomeCG", "ShowGiftPanel GiftCanvasCG",
            "ShowPhotoGraph PhotoGraphCG", "ShowBank BankCG PhotoGraphCG", "CloseBank PhotoGraphCG",
            "ShowDailyReward DailyRewardCG", "CloseLootAndWheel HomeCG"
        };
        foreach (string step in steps)
        {
            // Splitting into at most two parts keeps all expected panel names after the method as
            // one string.
            string[] words = step.Split(' ', 2);
            On("HomeManager", words[0]);
            Assert.Equal(words[1], Shown());
        }
        // These two only open a page and raise the quit flag, checked through the log and the
        // engine; the flag is cleared before the scene change.
        On("HomeManager", "GoToBrateDor", "QuittApp");
        Assert.Contains("youtube.com/channel", LastUrl());
        Assert.True(Engine.QuitRequested);
        Engine.QuitRequested = false;
        Play("click BtPlay\nwait 0.1");
        // The play button loads scene index 2, the scene where LevelSelectionTests finds
        // LevelSelectionManager.
        Assert.Equal(2, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CarsBrowseAndBuyShortCashOpensTheBank()
    {
        // Going back from car 0 wraps round to the last car, index 7, which is then the only
        // active one and shows its price.
        Play("call HomeManager.ShowCarSelection\ncall CarChooser.ShowPrevCar");
        CarChooser cars = Find<CarChooser>();
        Assert.Equal("75000 $", cars.CarPrice.text);
        Assert.Equal(new[] { cars.AllCars[7] }, cars.AllCars.Where(c => c.gameObject.activeSelf));
        // Two steps forward wrap 7 to 0 to 1; car 1 costs more than the 1000 cash, so buying
        // raises the message box, and OK opens the bank without selecting or unlocking the car.
        On("CarChooser", "ShowNextCar", "ShowNextCar", "TryToBuyCar");
        Play("call MessageBox.Press OK");
        Assert.Equal((0, false, 1f), (Globals.SelectedTruck, Globals.UnlockedTruck[1], Hm.BankCG.alpha));
        // Exactly car 1's price: the buy below leaves 0 cash, selects the car and writes the
        // unlock to the save file.
        Globals.PlayerCash = 5000;
        Play("call CarChooser.TryToBuyCar\nwait 0.05");
        Assert.Equal((1, 0, true), (Globals.SelectedTruck, Globals.PlayerCash, Globals.UnlockedTruck[1]));
        Assert.Equal((true, false), ((bool)Saved("UnlockedTruck")[1], cars.BuyCarBt.activeSelf));
        // After the buy the fake cursor is placed on the next-car button.
        Assert.Equal(GameObject.Find("BtNext").transform.position, Find<FakeCursor>().transform.position);
        // Three seconds on, the bought car's engine has still not started.
        Play("wait 3");
        Assert.False(cars.AllCars[1].engineRunning);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PaintsPreviewEquipAndUnlock()
    {
        // Previewing paint 2 colours the body and the swatch but leaves the equipped colour at 0
        // and shows the cash-unlock button.
        Play("call ChangeCarColors.ChangeColorTo 2");
        ChangeCarColors paint = Find<ChangeCarColors>();
        Assert.Equal(Globals.Colors[2], Find<BodyPainter>().GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(Globals.Colors[2], paint.Images[2].color);
        Assert.Equal((0, true), (Globals.SelectedColor, paint.UnlockByCash.activeSelf));
        // Paint costs 500: 1000 - 500 leaves 500, and the paint is unlocked and equipped at once.
        Play("call ChangeCarColors.TryToBuyWithDDS");
        Assert.Equal((2, 500, true), (Globals.SelectedColor, Globals.PlayerCash, Globals.UnlcokedPaint[2]));
        Assert.False(paint.AllPaintsBT[2].LockPic.gameObject.activeSelf);
        // The equipped marker sits 30 units above the chosen paint's button.
        Assert.Equal(GameObject.Find("PaintBt_2").transform.position + new Vector3(0, 30, 0), Find<EquipedPaintIndicator>().transform.position);
        // Each video unlocks the paint previewed just before it, through either ad path; paint 0
        // is unlocked from the start and paint 1, never chosen, stays locked.
        On("ChangeCarColors", "ChangeColorTo 3", "ShowRewardedAd", "ChangeColorTo 4", "ShowUnityRewardedAd");
        Assert.Equal(new[] { true, false, true, true, true }, Globals.UnlcokedPaint.Take(5));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RimsPreviewEquipAndUnlock()
    {
        // Previewing rim 2 makes it the only active rim on car 0, with inactive children searched
        // too, while the equipped rim stays 0.
        Play("call JanteSwitcher.PreviewJante 2");
        JanteID[] rims = Find<CarChooser>().AllCars[0].GetComponentsInChildren<JanteID>(true);
        Assert.Equal((2, 0), (rims.Single(r => r.gameObject.activeSelf).ThisJanteId, Globals.SelectedJante));
        // Rims cost 1500, so this cash is spent to exactly 0.
        Globals.PlayerCash = 1500;
        Play("call JanteSwitcher.TryToBuyWithDDS");
        Assert.Equal((2, 0, true), (Globals.SelectedJante, Globals.PlayerCash, Globals.UnlockedJante[2]));
        Assert.Equal(GameObject.Find("RimBt_2").transform.position + new Vector3(0, 30, 0), Find<EquipedRimIndicator>().transform.position);
        // Same pattern as the paints, checked over all six rims: 0, 2, 3 and 4 unlocked, 1 and 5
        // still locked.
        On("JanteSwitcher", "PreviewJante 3", "ShowRewardedAd", "PreviewJante 4", "ShowUnityRewardedAd");
        Assert.Equal(new[] { true, false, true, true, true, false }, Globals.UnlockedJante);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MotorUpgradesReachTheRaceCar()
    {
        // With no upgrade points the accel upgrade is refused and the level stays 0.
        Play("call HomeManager.ShowMotorJob\ncall MotorJob.TryToAddAccel");
        Assert.Equal(0, Globals.CarAccelUpgradeLevel[0]);
        // Each video grants one point and each upgrade spends one: accel +1, speed +2, ending with
        // 0 points.
        On("MotorJob", "ShowRewardedAd", "TryToAddAccel", "ShowUnityRewardedAd", "TryToAddSpeed", "ShowRewardedAd", "TryToAddSpeed");
        MotorJob motor = Find<MotorJob>();
        Assert.Equal((1, 2, 0), (Globals.CarAccelUpgradeLevel[0], Globals.CarSpeedUpgradeLevel[0], Globals.UpgradePointsAvailable));
        // The gauges fill at level / 9, here 1/9 and 2/9, and the points label follows the count.
        Assert.Equal((1f / 9f, 2f / 9f, "0"), (motor.AccelJauge.fillAmount, motor.MaxSpeedJauge.fillAmount, motor.UpgradPointsAvailable.text));
        // In the free ride, the one accel level shows as +125 torque and the two speed levels as
        // +6 max speed over 1500 and 180.
        RCC_CarControllerV3 rcc = Race("LauchFreeMode").Car;
        Assert.Equal((1500f + 125f, 180f + 6f), (rcc.engineTorque, rcc.maxspeed));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LootTakesATicketPaysThreePicksThenResets()
    {
        // Paying spends the only ticket and starts the draw; picking case 0 before paying and
        // closing after it change no cash, and the loot panel stays up.
        Play("call HomeManager.ShowLoot\ncall LootManager.ChooseLootCase 0\ncall LootManager.PayToLoot\ncall HomeManager.CloseLoot");
        LootManager loot = Find<LootManager>();
        // Copied before any pick so the sums below use the dealt values, which are a shuffle of
        // the possible rewards.
        int[] rewards = loot.Rewards.ToArray();
        Assert.Equal(loot.PossibleRewards.OrderBy(r => r), rewards.OrderBy(r => r));
        Assert.Equal((0, 1000, "LootCG"), (Globals.TicketsAvailable, Globals.PlayerCash, Shown()));
        // A second pick of an opened gift pays nothing and is no pick.
        Play("call LootManager.ChooseLootCase 4\ncall LootManager.ChooseLootCase 5\nwait 2.1\ncall LootManager.ChooseLootCase 5\nwait 2.1\ncall LootManager.ChooseLootCase 4");
        // Cases 4 and 5 pay once each and the counter stays at two picks.
        Assert.Equal((1000 + rewards[4] + rewards[5], 2), (Globals.PlayerCash, loot.nbChoices));
        // The third pick pays case 8 and writes its amount on that gift.
        Play("call LootManager.ChooseLootCase 8");
        Assert.Equal(1000 + rewards[4] + rewards[5] + rewards[8], Globals.PlayerCash);
        Assert.Equal(rewards[8].ToString(), loot.GiftTexts[8].text);
        // After three picks the draw is over: one more pick pays nothing and the start button is
        // back.
        Play("wait 2.1\ncall LootManager.ChooseLootCase 0");
        Assert.Equal((1000 + rewards[4] + rewards[5] + rewards[8], false, true), (Globals.PlayerCash, loot.isStarted, loot.StartLootBt.activeSelf));
        // With no ticket left, paying opens the bank over the loot panel.
        Play("call LootManager.PayToLoot");
        Assert.Equal("BankCG LootCG", Shown());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GiftsOpenThePagePayOnceAndStrike()
    {
        // The first gift opens its page and, 1.1 s later, adds 1000 to the 1000 cash and strikes
        // that gift only.
        Play("call HomeManager.ShowGiftPanel\ncall GiftPanelRefresher.TwitterGift\nwait 1.1");
        GiftPanelRefresher gifts = Find<GiftPanelRefresher>();
        Assert.Equal(("OpenURL: " + ServerManager.twitterUrl, 2000), (LastUrl(), Globals.PlayerCash));
        Assert.Equal(new[] { true, false, false, false, false }, gifts.Strikes.Select(s => s.gameObject.activeSelf));
        // The repeated first gift pays nothing more; the other four add 1000 each, so 2000 + 4 ×
        // 1000 = 6000, shown on Home after the wait.
        On("GiftPanelRefresher", "TwitterGift", "FacebookGift", "GplusGift", "YoutubeGift", "MusicianGift");
        Play("wait 2.6");
        Assert.Equal((6000, "6000 $"), (Globals.PlayerCash, Hm.PlayerCash.text));
        Assert.All(gifts.Strikes, s => Assert.True(s.gameObject.activeSelf));
    }

    [Fact]
    public void PhotoIsTakenShownSharedAndHidden()
    {
        // Taking the shot hides the home canvas at once.
        Play("call HomeManager.ShowPhotoGraph\ncall ScreenShotHolder.TakeScreenShotNow");
        ScreenShotHolder shot = Find<ScreenShotHolder>();
        Assert.Equal(0f, shot.HomeCanvas.alpha);
        // 25 ms later the home canvas and the photo are back, and the image shows the very texture
        // that was taken.
        Play("wait 0.025");
        Assert.Equal((1f, 1f), (shot.HomeCanvas.alpha, shot.Photo.alpha));
        Assert.Same(shot.screenshot, shot.GetComponent<Image>().overrideSprite.texture);
        Assert.Equal(new Vector3(0, 0, -5), Find<MouseOrbitImproved>().transform.position);
        // Each of the three shares logs one message with the picture size; hiding sets the photo's
        // alpha to 0.
        On("ScreenShotHolder", "ShareByFacebook", "ShareByTwitter", "ShareByGplus", "HideSharePic");
        Assert.Equal((3, 0f), (Engine.Lines.Count(line => line.Contains("by @developer - picture 1920x1080")), shot.Photo.alpha));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsAreSavedAndAppliedOnTheNextHome()
    {
        // On Home the texture scrolls on x at half the game time; checked here before Low graphics
        // turns it off.
        Assert.Equal(Time.time * 0.5f, Find<AnimateTexture>().rend.material.GetTextureOffset("_MainTex").x);
        // After UpdateTxt the slider's label shows its value.
        Play("set SliderTxtVal.Sld.value 0.5\ncall SliderTxtVal.UpdateTxt");
        Assert.Equal("0.5", Find<SliderTxtVal>().Txt.text);
        Play("call HomeManager.ShowSettings\nclick Music_Off\nclick ScreenRes_Mid\nclick Graphics_Low\nclick Control_Wheel\nclick Sensitivity_Medium");
        // Overwritten by hand, so the asserts below pass only if going Home applies the saved
        // settings again.
        RCC_Settings.Instance.UIButtonSensitivity = 0f;
        RCC_Settings.Instance.useAccelerometerForSteering = true;
        // Going Home twice leaves two "Player Is Speaking" lines in the log.
        On("SettingsManager", "GoHome", "GoHome");
        Play("wait 0.1");
        Assert.Equal(2, Engine.Lines.Count(line => line.StartsWith("Player Is Speaking")));
        SettingsManager settings = Find<SettingsManager>();
        settings._audiomixer.GetFloat("MusicVolume", out float music);
        // Music off puts the mixer at -80, and low graphics is quality level 0.
        Assert.Equal((-80f, 0, GlobalsSingleton.screenresolution.mid), (music, QualitySettings.level, Globals.myscreenres));
        // Medium sensitivity is 3, and wheel control turns accelerometer steering off.
        Assert.Equal((3f, false, GlobalsSingleton.controletype.wheel), (RCC_Settings.Instance.UIButtonSensitivity, RCC_Settings.Instance.useAccelerometerForSteering, Globals.mycontrol));
        // The chosen buttons, medium at index 1 and wheel at index 2, carry the selected colour.
        Assert.Equal((settings.ControlSensBt.SelectedColor, settings.ControlTypBt.SelectedColor), (settings.ControlSensBt.Imgs[1].color, settings.ControlTypBt.Imgs[2].color));
        Assert.False(Find<AnimateTexture>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BankListsProductsFailsUnpaidAndCreditsAPaidPurchase()
    {
        // With no success set up, the purchase fails, is logged, and credits nothing.
        Play("call HomeManager.ShowBank\ncall Bank_moneypackd/InapItem.TryToBuyThisItem");
        InapItem offer = GameObject.Find("Bank_moneypackb").GetComponent<InapItem>();
        // Another pack shows its price, description and a reward of 20000.
        Assert.Equal(("2.99 EUR", "A bag of cash", 20000f), (offer.Price.text.Trim(), offer.Description.text, offer.Reward));
        Assert.True(Logged("Product moneypackd purchase Failed"));
        Assert.Equal((1000, 1, 0), (Globals.PlayerCash, Globals.TicketsAvailable, Globals.UpgradePointsAvailable));
        // Only the next purchase succeeds: +150000 cash, +15 tickets and +30 points over 1000, 1
        // and 0, and the bank closes.
        UM_InAppPurchaseManager.SucceedNextPurchaseForTest();
        Play("call Bank_moneypackd/InapItem.TryToBuyThisItem");
        Assert.Equal((151000, 16, 30, 0f), (Globals.PlayerCash, Globals.TicketsAvailable, Globals.UpgradePointsAvailable, Hm.BankCG.alpha));
        // Fetching the products logs their ids, such as moneypackc.
        Play("call ShowBankPanel.GetProducts");
        Assert.True(Logged("AndroidId: moneypackc"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RatingOpensTheStoreOrTheContactPage()
    {
        // At 3 stars the contact page opens and the rate panel hides; at 4 the store page opens.
        Play("call RateGame.RateGameWithStars 3");
        Assert.Equal("OpenURL: http://developer.example/#contact", LastUrl());
        Assert.Equal(0f, Find<RateGame>().PanelRateCg.alpha);
        Play("call RateGame.RateGameWithStars 4");
        Assert.Equal("OpenURL: market://details?id=com.example.driftgame", LastUrl());
        // The level selection's comment button opens the store page built from MyGlobals.GameUrl.
        Play("call HomeManager.LoadGame\nwait 0.1\ncall LevelSelectionManager.CommentTheGame");
        Assert.Equal("OpenURL: market://details?id=" + MyGlobals.GameUrl, LastUrl());
    }

    [Fact]
    public void PricesAndCashChecksHoldAtTheLimit()
    {
        // Back and forth returns to car 0, which is owned, so its price is hidden.
        Play("call HomeManager.ShowCarSelection");
        Play("call CarChooser.ShowPrevCar\ncall CarChooser.ShowNextCar");
        Assert.False(Find<CarChooser>().CarPrice.gameObject.activeSelf);
        // One below the 500 paint price: the buy is refused and nothing changes.
        Globals.PlayerCash = 499;
        Play("call ChangeCarColors.ChangeColorTo 1\ncall ChangeCarColors.TryToBuyWithDDS");
        Assert.Equal((499, false), (Globals.PlayerCash, Globals.UnlcokedPaint[1]));
        // 1999 - 500 = 1499 after the paint, one below the 1500 rim price, so the rim buy is
        // refused.
        Globals.PlayerCash = 1999;
        Play("call ChangeCarColors.TryToBuyWithDDS\ncall JanteSwitcher.PreviewJante 1\ncall JanteSwitcher.TryToBuyWithDDS");
        Assert.Equal((1499, true, false), (Globals.PlayerCash, Globals.UnlcokedPaint[1], Globals.UnlockedJante[1]));
    }

    [Fact]
    public void EachVideoPaysOneRewardOnItsOwnScreen()
    {
        // With no video pending, each video pays only the screen it came from: paint 3, previewed
        // at the time, and one motor point; paint 5 and rim 4, previewed but not watched for, stay
        // locked.
        Play("call ChangeCarColors.ChangeColorTo 3\ncall ChangeCarColors.ShowRewardedAd\ncall ChangeCarColors.ChangeColorTo 5\ncall JanteSwitcher.PreviewJante 4\ncall MotorJob.ShowRewardedAd");
        Assert.Equal((true, false, false, 1), (Globals.UnlcokedPaint[3], Globals.UnlcokedPaint[5], Globals.UnlockedJante[4], Globals.UpgradePointsAvailable));
        // While a video is pending, every rewarded-ad call pays nothing.
        AdsManager.Instance.TryingToWatchVideo = true;
        Play("call MotorJob.ShowRewardedAd\ncall JanteSwitcher.ShowRewardedAd\ncall ChangeCarColors.ShowRewardedAd");
        Assert.Equal((false, false, 1), (Globals.UnlcokedPaint[5], Globals.UnlockedJante[4], Globals.UpgradePointsAvailable));
    }
}
