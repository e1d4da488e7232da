// Scene Home: the home menu, garage, bank, loot, gifts, photo and settings.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Home scene in code: the garage cars and cameras, the music sources, and one
    /// HomeManager whose canvas panels and buttons are wired straight to its methods and to the
    /// components added on each panel. Objects are made before the fields that point to them, so
    /// later steps can read earlier ones. The car array feeds the car chooser and the paint bodies,
    /// the music sources feed AllAudioSources, and the floor animation is handed to the settings.
    /// Paints, LootGifts and Gifts set how many paint buttons, loot cases and gift buttons are
    /// made.
    /// </summary>
    const int Paints = 8, LootGifts = 9, Gifts = 5;

    static void Home()
    {
        // The input module's object also carries the EventSystem, so the sender reads it from that
        // GameObject and gets a FakeCursor object of its own.
        StandaloneInputModule input = EventSystemObject();
        EventSystemSender sender = input.gameObject.AddComponent<EventSystemSender>();
        sender.csys = input.GetComponent<EventSystem>();
        sender.fk = New<FakeCursor>("FakeCursor");

        // The garage: eight cars on the turntable, the home camera, the photo camera, the animated floor.
        GameObject garage = Obj("Garage");
        // Cars are parented under Garage, and the array order is the car index that the chooser
        // and the paint bodies use below.
        RCC_CarControllerV3[] cars = Many(Cars, i => CarModel(i, garage.transform)).ToArray();
        foreach (RCC_CarControllerV3 car in cars)
            car.gameObject.AddComponent<KillEngine>();
        SmoothOrbitCam homeCam = New<SmoothOrbitCam>("HomeCamera");
        homeCam.transform.position = new Vector3(0, 2, -6);
        MouseOrbitImproved photoCam = New<MouseOrbitImproved>("PhotoCamera");
        // The photo camera orbits the whole garage root rather than a single car.
        photoCam.target = garage.transform;
        photoCam.transform.position = new Vector3(0, 2, -5);
        Renderer floor = New<Renderer>("AnimatedFloor");
        floor.sharedMaterial = new Material { name = "Floor" };
        // Kept in floorAnim so the settings panel can list it among the behaviours it turns off in
        // game.
        AnimateTexture floorAnim = floor.gameObject.AddComponent<AnimateTexture>();
        GameObject music = Obj("MusicPlaylist");
        // Four sources on one object, each with its own 120 s clip. They must exist before
        // MusicPlaylist is added and before AllAudioSources reads them.
        for (int i = 0; i < 4; i++)
            music.AddComponent<AudioSource>().clip = new AudioClip("Music_" + i, 120f);
        music.AddComponent<Assets.Scripts.MusicPlaylist>();

        // The menu canvas: counters, loader, flash and one panel per menu (Home shown).
        CanvasGroup canvas = Panel("Canvas", null, 1f);
        HomeManager hm = New<HomeManager>("HomeManager");
        hm.PlayerCash = Label("PlayerCash", canvas, "0 $");
        hm.PlayerUpgradePoint = Label("PlayerUpgradePoint", canvas, "0");
        hm.PlayerTickets = Label("PlayerTickets", canvas, "0");
        hm.Fader = Panel("Fader", canvas);
        Panel("WhiteFlash", canvas).gameObject.AddComponent<WhiteFlash>();
        hm.SmCam = homeCam;
        // Each assignment inside the initializer sets the named field and also puts the same panel
        // in the array, fourteen in all. Only HomeCG is made with 1f; the rest take Panel's
        // default.
        hm.HiddeableCanvasGroup = new[]
        {
            hm.HomeCG = Panel("HomeCG", canvas, 1f), hm.GarageCG = Panel("GarageCG", canvas),
            hm.PaintJobCG = Panel("PaintJobCG", canvas), hm.CarSelectionCG = Panel("CarSelectionCG", canvas),
            hm.RimSelectionCG = Panel("RimSelectionCG", canvas), hm.MoteurCG = Panel("MoteurCG", canvas),
            hm.BankCG = Panel("BankCG", canvas), hm.GiftCanvasCG = Panel("GiftCanvasCG", canvas),
            hm.PhotoGraphCG = Panel("PhotoGraphCG", canvas), hm.SettingsCG = Panel("SettingsCG", canvas),
            hm.LootAndWheelCG = Panel("LootAndWheelCG", canvas), hm.WheelCG = Panel("WheelCG", canvas),
            hm.LootCG = Panel("LootCG", canvas), hm.DailyRewardCG = Panel("DailyRewardCG", canvas)
        };
        // GetComponents picks up the four sources added in the loop above, in the order they were
        // added.
        hm.AllAudioSources = music.GetComponents<AudioSource>();
        New<Unitycoding.UIWidgets.MessageBox>("MessageBox");

        Btn("BtPlay", hm.HomeCG, hm.LoadGame);
        Btn("BtGarage", hm.HomeCG, hm.ShowGarage);
        Btn("BtSettings", hm.HomeCG, hm.ShowSettings);
        Btn("BtLootAndWheel", hm.HomeCG, hm.ShowLootAndWheel);
        Btn("BtGifts", hm.HomeCG, hm.ShowGiftPanel);
        Btn("BtPhoto", hm.HomeCG, hm.ShowPhotoGraph);
        // The bank button hangs from the canvas itself, not from HomeCG like the other home
        // buttons.
        Btn("BtBank", canvas, hm.ShowBank);
        Btn("BtBrateDor", hm.HomeCG, hm.GoToBrateDor);
        Btn("BtQuit", hm.HomeCG, hm.QuittApp);
        Btn("BtPaintJob", hm.GarageCG, hm.ShowPaintJob);
        Btn("BtCarSelection", hm.GarageCG, hm.ShowCarSelection);
        Btn("BtRimSelection", hm.GarageCG, hm.ShowRimSelection);
        Btn("BtMotorJob", hm.GarageCG, hm.ShowMotorJob);
        Btn("BtGarageBack", hm.GarageCG, hm.ShowHome);
        Btn("BtLoot", hm.LootAndWheelCG, hm.ShowLoot);
        Btn("BtWheel", hm.LootAndWheelCG, hm.ShowWheel);
        Btn("BtLootAndWheelClose", hm.LootAndWheelCG, hm.CloseLootAndWheel);
        Btn("BtWheelClose", hm.WheelCG, hm.CloseWheel);
        Btn("BtDailyRewardClose", hm.DailyRewardCG, hm.CloseDailyReward);
        Btn("BtBankClose", hm.BankCG, hm.CloseBank);
        // The wheel manager is added on the WheelCG object, so the wheel panel and its logic share
        // one GameObject.
        hm.wheelManager = hm.WheelCG.gameObject.AddComponent<FortuneWheelManager>();

        // Cars: browse, the lock and price of a locked car, buy.
        CarChooser chooser = hm._carchooser = hm.CarSelectionCG.gameObject.AddComponent<CarChooser>();
        chooser.AllCars = cars;
        // One less than the number of cars built, which is the highest index into AllCars: with
        // eight cars this is 7.
        chooser.MaxCars = Cars - 1;
        chooser.LockedCarPic = New<Image>("LockedCarPic", chooser);
        chooser.LockedCarText = Label("LockedCarText", chooser, "Locked");
        chooser.CarPrice = Label("CarPrice", chooser);
        // The chooser keeps the buy button's GameObject rather than the Button.
        chooser.BuyCarBt = Btn("BuyCarBt", chooser, chooser.TryToBuyCar).gameObject;
        // Next and previous sit 300 units on either side of the chooser's centre.
        Btn("BtNext", chooser, chooser.ShowNextCar).transform.localPosition = new Vector3(300, 0, 0);
        Btn("BtPrev", chooser, chooser.ShowPrevCar).transform.localPosition = new Vector3(-300, 0, 0);

        // Paints: one button a paint (with its lock), the equipped marker, the two unlocks.
        ChangeCarColors paint = hm.PaintJobCG.gameObject.AddComponent<ChangeCarColors>();
        // ConvertAll keeps the car order, so AllBodys[k] is the BodyPainter found under car k.
        paint.AllBodys = System.Array.ConvertAll(cars, c => c.GetComponentInChildren<BodyPainter>());
        paint.UnlockBT = Btn("UnlockPaintVideo", paint, paint.ShowRewardedAd).gameObject;
        paint.UnlockByCash = Btn("UnlockPaintCash", paint, paint.TryToBuyWithDDS).gameObject;
        EquipedPaintIndicator paintMark = New<EquipedPaintIndicator>("EquipedPaintIndicator", paint);
        paintMark.allPaintBts = Many(Paints, i =>
        {
            // i is the lambda's own parameter, so each button's closure keeps its own paint index
            // without a copy: button 3 calls ChangeColorTo(3).
            Button b = Btn("PaintBt_" + i, paint, () => paint.ChangeColorTo(i));
            // Buttons step 60 units along x, so paint 0 sits at 0 and paint 7 at 420.
            b.transform.localPosition = new Vector3(i * 60, 0, 0);
            PaintBtStateSwitcher state = b.gameObject.AddComponent<PaintBtStateSwitcher>();
            // PaintID matches the index the button passes to ChangeColorTo, which ties each lock
            // picture to its paint.
            state.PaintID = i;
            state.LockPic = New<Image>("LockPic", b);
            return state;
        }).ToArray();
        // Read from the switcher objects, which are the button objects, so Images[k] is paint
        // button k's Image. This must come after the array above is built.
        paint.Images = System.Array.ConvertAll(paintMark.allPaintBts, s => s.GetComponent<Image>());

        // Rims: one button a rim (with its lock), the equipped marker, the two unlocks, the drill.
        JanteSwitcher rims = hm.RimSelectionCG.gameObject.AddComponent<JanteSwitcher>();
        rims.DrillSound = Sound("Drill", rims);
        rims.UnlockJanteRewardBt = Btn("UnlockRimVideo", rims, rims.ShowRewardedAd).gameObject;
        rims.UnlockJanteByCash = Btn("UnlockRimCash", rims, rims.TryToBuyWithDDS).gameObject;
        EquipedRimIndicator rimMark = New<EquipedRimIndicator>("EquipedRimIndicator", rims);
        rimMark.AllJanteBts = Many(Rims, i =>
        {
            // Same pattern as the paints: the closure's i is the rim index passed to PreviewJante.
            Button b = Btn("RimBt_" + i, rims, () => rims.PreviewJante(i));
            // Rim buttons use the same 60-unit x step on a row 100 units lower.
            b.transform.localPosition = new Vector3(i * 60, -100, 0);
            JanteButtonID id = b.gameObject.AddComponent<JanteButtonID>();
            // JanteNum repeats the button's index, so the indicator and the lock can match the
            // button to its rim.
            id.JanteNum = i;
            id.LockPic = New<Image>("LockPic", b);
            return id;
        }).ToArray();

        // Motor: the two gauges, the points, the upgrades and the video point.
        MotorJob motor = hm.MoteurCG.gameObject.AddComponent<MotorJob>();
        motor.AccelJauge = New<Image>("AccelJauge", motor);
        motor.MaxSpeedJauge = New<Image>("MaxSpeedJauge", motor);
        motor.UpgradPointsAvailable = Label("UpgradPointsAvailable", motor);
        Btn("BtAddAccel", motor, motor.TryToAddAccel);
        Btn("BtAddSpeed", motor, motor.TryToAddSpeed);
        Btn("BtPointVideo", motor, motor.ShowRewardedAd);

        // Loot: nine gifts behind a ticket.
        LootManager loot = hm.LootManager = hm.LootCG.gameObject.AddComponent<LootManager>();
        // The loot manager gets the transform of the home camera, the same camera the home manager
        // holds as SmCam.
        loot.cam = homeCam.transform;
        loot.CashSound = new AudioClip("Cash", 1f);
        loot.LootSound = new AudioClip("Loot", 0.5f);
        loot.LootPanelContentCg = Panel("LootContent", loot, 1f);
        // One button per case, nine in all. The image and the value label are appended in the same
        // pass, so GiftImages[k] and GiftTexts[k] both belong to case k.
        for (int i = 0; i < LootGifts; i++)
        {
            // A for variable is shared by every iteration, so it is copied here. Without the copy,
            // every case would call ChooseLootCase(9), the value the loop ends on.
            int gift = i;
            Button b = Btn("LootGift_" + i, loot.LootPanelContentCg, () => loot.ChooseLootCase(gift));
            loot.GiftImages.Add(b.image);
            loot.GiftTexts.Add(Label("Value", b));
        }
        loot.DeltaCoinsText = Label("DeltaCoins", loot);
        // The coin delta label starts hidden.
        loot.DeltaCoinsText.gameObject.SetActive(false);
        loot.StartLootBt = Btn("StartLootBt", loot, loot.PayToLoot).gameObject;
        // Closing goes through the home manager, not the loot manager.
        loot.CloseLootBt = Btn("CloseLootBt", loot, hm.CloseLoot).gameObject;

        // Gifts: the five social pages, each struck once paid.
        GiftPanelRefresher gifts = hm.GiftCanvasCG.gameObject.AddComponent<GiftPanelRefresher>();
        // Five actions for the gift buttons. The loop below indexes this array up to Gifts, so the
        // two counts must stay equal.
        UnityAction[] giftPages = { gifts.TwitterGift, gifts.FacebookGift, gifts.GplusGift, gifts.YoutubeGift, gifts.MusicianGift };
        for (int i = 0; i < Gifts; i++)
        {
            // The strike is made under its gift button, and wichone records that button's index.
            StrikedGift strike = New<StrikedGift>("Strike", Btn("Gift_" + i, gifts, giftPages[i]));
            strike.wichone = i;
            gifts.Strikes.Add(strike);
        }
        Btn("BtGiftsBack", gifts, hm.ShowHome);

        // Photo: the shot shown on the share panel, the three shares.
        CanvasGroup sharePanel = Panel("SharePanel", canvas);
        // The shot picture is a child of the share panel and gets a RectTransform and an Image
        // before ScreenShotHolder is added.
        GameObject pic = Obj("SharePic", sharePanel);
        pic.AddComponent<RectTransform>();
        pic.AddComponent<Image>();
        ScreenShotHolder shot = pic.AddComponent<ScreenShotHolder>();
        // The holder is given both the home canvas and the share panel it works between.
        shot.HomeCanvas = canvas;
        shot.Photo = sharePanel;
        Btn("BtTakePhoto", hm.PhotoGraphCG, shot.TakeScreenShotNow);
        Btn("BtPhotoBack", hm.PhotoGraphCG, hm.ShowHome);
        Btn("BtShareFacebook", sharePanel, shot.ShareByFacebook);
        Btn("BtShareTwitter", sharePanel, shot.ShareByTwitter);
        Btn("BtShareGplus", sharePanel, shot.ShareByGplus);
        Btn("BtHideSharePic", sharePanel, shot.HideSharePic);

        // Settings: one switcher a setting (its option buttons set and highlight), the music slider.
        SettingsManager settings = hm.SettingsCG.gameObject.AddComponent<SettingsManager>();
        settings._audiomixer = new AudioMixer { name = "MainMixer" };
        settings.ObjectToDesactivateInGame = new GameObject[0];
        // Only the floor animation is listed to turn off in game; the GameObject list is empty.
        settings.MonoBehaviourToDesactiveInGame = new MonoBehaviour[] { floorAnim };
        // Builds one option row. Each option string becomes a button named after the setting and
        // the option, and its index is both the value passed to set and the highlight chosen by
        // SwitchToMe.
        SwitcherButton Switcher(string name, UnityAction<int> set, params string[] options)
        {
            SwitcherButton sw = New<SwitcherButton>(name, settings);
            // Options that are not chosen are drawn at 40% opacity; the chosen one is green.
            sw.FadedColor = new Color(1f, 1f, 1f, 0.4f);
            sw.SelectedColor = Color.green;
            for (int i = 0; i < options.Length; i++)
            {
                // Copied because the for variable is shared; otherwise every button in a
                // three-option row would pass 3.
                int option = i;
                // BtState and Imgs grow together, so entry k of each is option k.
                sw.BtState.Add(options[i]);
                sw.Imgs.Add(Btn(name + "_" + options[i], sw, () => { set(option); sw.SwitchToMe(option); }).image);
            }
            return sw;
        }
        // Off (index 0) passes -80f to SetMusic and On (index 1) passes 0f.
        settings.MusicBT = Switcher("Music", i => settings.SetMusic(i == 0 ? -80f : 0f), "Off", "On");
        settings.ScreenResBt = Switcher("ScreenRes", settings.SetScreenResolution, "Mid", "Full");
        // The option index goes straight to the setter: Graphics High is index 2, so it calls
        // SetGraphicsQuality(2).
        settings.GraphicQuaBt = Switcher("Graphics", settings.SetGraphicsQuality, "Low", "Medium", "High");
        settings.ControlTypBt = Switcher("Control", settings.SetControlType, "Touch", "Tilt", "Wheel");
        settings.ControlSensBt = Switcher("Sensitivity", settings.SetControlSensivity, "Low", "Medium", "High");
        SliderTxtVal slider = New<SliderTxtVal>("MusicSlider", settings);
        // The Slider is added on the text-value object itself, so both live on one GameObject.
        slider.Sld = slider.gameObject.AddComponent<Slider>();
        slider.Txt = Label("MusicValue", slider);
        Btn("BtSettingsHome", settings, settings.GoHome);

        // The bank: one offer a product; the rating card on the home menu.
        hm.BankCG.gameObject.AddComponent<ShowBankPanel>();
        // BankOffers fills the bank panel; LevelSelection calls it the same way.
        BankOffers(hm.BankCG);
        RateGame rate = Panel("RatePanel", hm.HomeCG, 1f).gameObject.AddComponent<RateGame>();
        // This is the CanvasGroup that Panel put on the rate panel.
        rate.PanelRateCg = rate.GetComponent<CanvasGroup>();
        for (int stars = 1; stars <= 5; stars++)
        {
            // Copied for the same reason as the loot cases: stars 1 to 5 each pass their own
            // count, while the shared variable would end at 6.
            int n = stars;
            Btn("Star_" + n, rate, () => rate.RateGameWithStars(n));
        }

        // Adds the promo button and window that LevelSelection also uses.
        PromoObjects();
    }
}
