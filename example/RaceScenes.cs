// Scene GameScene and the maps it loads: Map_0..Map_8 and InfinityMap.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the race scene around GameManager: one skybox and fog colour per circuit plus one for
    /// the endless road, the radio, the in-race HUD, the drift counter, the screenshot holder and
    /// the end panel. The lap texts and the end-panel lap rows are both sized by NbLaps as it
    /// stands on the new GameManager. Map and InfinityMap build the tracks, and InfinityMap
    /// registers each tile and marker builder as a resource and loads it back through Prefab.
    /// </summary>
    static void GameScene()
    {
        GameManager gm = New<GameManager>("GameManager");
        gm.SkyBoxes = Many(Circuits, i => new Material { name = "Sky_" + i }).ToArray();
        // Fog red rises by 0.05 per circuit: circuit 0 is 0.5 and circuit 4 is 0.7.
        gm.FogColor = Many(Circuits, i => new Color(0.5f + i * 0.05f, 0.6f, 0.7f, 1f)).ToArray();
        gm.InifiniteSkyBoxes = new Material { name = "Sky_Infinity" };

        gm.stdalone = EventSystemObject();
        New<RCC_Camera>("RCC_Camera");
        AutoRadio radio = New<AutoRadio>("AutoRadio");
        // Track lengths are 150, 180, 210 and 240 s.
        radio.Musics = Many(4, i => Sound("Music_" + i, radio, 150f + 30f * i)).ToArray();

        // The in-race HUD: score, the classic and time-laps panels.
        CanvasGroup hud = Panel("InGameCanvas", null, 1f);
        UiInGameManager ui = hud.gameObject.AddComponent<UiInGameManager>();
        ui.Score = Label("Score", hud, "0");
        gm.ClassicInGamePanel = Panel("ClassicInGamePanel", hud);
        // The classic timer starts showing 01:30.
        gm.ClassicTimeLeftTxt = Label("ClassicTimeLeft", gm.ClassicInGamePanel, "01:30");
        gm.TimeLapsInGamePanel = Panel("TimeLapsInGamePanel", hud);
        gm.TimeLapsTimeLeftTxt = Label("TimeLapsTimeLeft", gm.TimeLapsInGamePanel);
        // One lap-time label per lap.
        gm.timeLapsTxt = Many(gm.NbLaps, i => Label("LapTime_" + i, gm.TimeLapsInGamePanel, "--:--:---"));
        gm.LapTxtCg = Panel("Lap", hud);
        // The lap text lives on the same object as its CanvasGroup.
        gm.LapTxt = gm.LapTxtCg.gameObject.AddComponent<Text>();
        gm.LapCrossSound = Sound("LapCross", hud);
        gm.Fader = Panel("Fader", null, 1f);

        // The drift counter over the car, the drift zone and the bonus pop-ups.
        DriftPointsVisual visual = New<DriftPointsVisual>("DriftVisualContainer");
        // The counter's CanvasGroup is added on the container and handed to the manager.
        gm.DriftPointVisualCg = visual.gameObject.AddComponent<CanvasGroup>();
        visual.Objects = Obj("DriftObjects", visual);
        visual.TextContainer = visual.Objects.transform;
        visual.DriftText = Label("DriftText", visual.Objects.transform);
        // The drift objects start hidden.
        visual.Objects.SetActive(false);
        gm.DriftHereObj = New<DriftHere>("DriftHere").gameObject;
        // The drift zone gets a collider.
        gm.DriftHereObj.AddComponent<Collider>();
        Panel("Plus100").gameObject.AddComponent<plus100>();
        Panel("NoBonus").gameObject.AddComponent<nobonus>();

        gm.EndScoreTxt = New<TextMesh>("EndScore");
        gm.EndScoreTxt.gameObject.SetActive(false);
        gm._ScreenShot = New<RectTransform>("ScreenShot").gameObject.AddComponent<ScreenShotHolder>();
        gm._ScreenShot.gameObject.AddComponent<Image>();
        // The screenshot holder works between the HUD canvas and its own Photo panel.
        gm._ScreenShot.HomeCanvas = hud;
        gm._ScreenShot.Photo = Panel("Photo", gm._ScreenShot);

        // The end panel: classic score, the time-laps sequence, its buttons and the rating panel.
        CanvasGroup endCg = Panel("EndGamePanel");
        EndGamePanelUI end = endCg.gameObject.AddComponent<EndGamePanelUI>();
        end.TotalScore = Label("TotalScore", end, "0 $");
        end.PanelClassicMode = Panel("PanelClassicMode", end);
        end.WooshSound = Sound("Woosh", end);
        end.TextSwipeSound = Sound("TextSwipe", end, 0.3f);
        end.WooshStrongSound = Sound("WooshStrong", end);
        end.CashUpdateSound = Sound("CashUpdate", end, 2f);
        end.PanelTimeLapsMode = Panel("PanelTimeLapsMode", end);
        end.PanelTimeLapsBG = Panel("PanelTimeLapsBG", end.PanelTimeLapsMode);
        end.LapWordCg = Panel("LapWord", end.PanelTimeLapsMode);
        // One row per lap, each given a Text below.
        end.LapTimesCg = Many(gm.NbLaps, i => Panel("LapTimeRow_" + i, end.PanelTimeLapsMode));
        foreach (CanvasGroup row in end.LapTimesCg)
            row.gameObject.AddComponent<Text>();
        end.NewRecordLabelCg = Panel("NewRecordLabel", end.PanelTimeLapsMode);
        end.BonusRecordValCg = Panel("BonusRecordVal", end.PanelTimeLapsMode);
        end.TotalScoreLabelCg = Panel("TotalScoreLabel", end.PanelTimeLapsMode);
        end.TotalScoreValCg = Panel("TotalScoreVal", end.PanelTimeLapsMode);
        end.TotalScoreTimeLapsModeTxt = end.TotalScoreValCg.gameObject.AddComponent<Text>();
        end.PanelButtonsCg = Panel("PanelButtons", end);
        gm.DoubleScoreVideoBt = Btn("DoubleScoreVideoBt", end, gm.WatchRewardVideo).gameObject;
        end.RatePanelCg = Panel("RatePanel", end);
        // The rate panel's CanvasGroup is the panel itself.
        end.RatePanelCg.gameObject.AddComponent<RateGame>().PanelRateCg = end.RatePanelCg;
    }

    // A circuit: start camera, the drift path, the checkpoints in lap order, the two start points
    // (the multiplayer scene uses Map_0) and a zone that cancels the drift bonus.
    static void Map(int number)
    {
        GameObject root = Obj("Map_" + number);
        Obj("StartLineCamera", root.transform);
        GameObject spline = Obj("Spline", root.transform);
        GameObject checkPoints = Obj("CheckPoints", root.transform);
        // Six spline points 40 apart in x, with z alternating 0 and 25: point 3 is at (120, 0,
        // 25).
        for (int i = 0; i < 6; i++)
            Obj("Point_" + i, spline.transform).transform.localPosition = new Vector3(i * 40f, 0f, i % 2 * 25f);
        for (int i = 0; i < 4; i++)
        {
            CheckPoint checkPoint = New<CheckPoint>("CheckPoint_" + i, checkPoints.transform);
            checkPoint.gameObject.AddComponent<Collider>();
            // Checkpoints are 60 apart at z 50, at x 0, 60, 120 and 180.
            checkPoint.transform.localPosition = new Vector3(i * 60f, 0f, 50f);
        }
        Obj("PlayerStart", root.transform).transform.localPosition = new Vector3(0f, 1f, -10f);
        // The second start sits 5 units to the right of the first.
        Obj("PlayerStartB", root.transform).transform.localPosition = new Vector3(5f, 1f, -10f);
        // The drift-cancel zone is a collider under the map root.
        New<ReplaceDriftFailed>("ReplaceDriftFailed", root.transform).gameObject.AddComponent<Collider>();
    }

    // The endless road: the generator with its tile prefabs and markers, the start and the water.
    static void InfinityMap()
    {
        InfiniteTrackGeneratorCustom track = New<InfiniteTrackGeneratorCustom>("InfiniteTrack");
        // Two straight, three left and three right tiles, each registered under Tiles/ and loaded
        // back.
        track.StraightTrackTiles = Many(2, i => Prefab("Tiles/Straight_" + i, () => Tile("Straight_" + i, TileTrackInfo.Direction.straight))).ToArray();
        track.LeftTrackTiles = Many(3, i => Prefab("Tiles/Left_" + i, () => Tile("Left_" + i, TileTrackInfo.Direction.left))).ToArray();
        track.RightTrackTiles = Many(3, i => Prefab("Tiles/Right_" + i, () => Tile("Right_" + i, TileTrackInfo.Direction.right))).ToArray();
        track.DepartTile = Prefab("Tiles/Depart", () => Tile("Depart", TileTrackInfo.Direction.straight));
        // The two markers are tagged NewRoad and PointTrigger.
        track.Trigger = Prefab("Tiles/Trigger", () => Marker("Trigger", "NewRoad"));
        track.PointTrigger = Prefab("Tiles/PointTrigger", () => Marker("PointTrigger", "PointTrigger"));
        track.RoadCloser = Obj("RoadCloser").transform;
        track.RoadCloser.gameObject.AddComponent<Collider>();
        Obj("PlayerStart").transform.localPosition = new Vector3(0f, 1f, 5f);
        // The Water object, tagged Water, lies 20 units below the origin with a collider.
        Obj("Water", null, "Water").AddComponent<Collider>().transform.localPosition = new Vector3(0f, -20f, 0f);
    }

    static GameObject Prefab(string path, Func<GameObject> build)
    {
        // The builder is registered before the load, so the path is registered when Resources.Load
        // asks for it.
        Engine.RegisterResource(path, build);
        return (GameObject)Resources.Load(path);
    }

    static GameObject Tile(string name, TileTrackInfo.Direction direction)
    {
        TileTrackInfo tile = New<TileTrackInfo>(name);
        tile.Myname = name;
        tile.myDirection = direction;
        // A left tile turns by -90°, a right tile by 90°, and a straight tile by 0.
        tile.angle = direction == TileTrackInfo.Direction.straight ? 0f : direction == TileTrackInfo.Direction.left ? -90f : 90f;
        tile.Depart = Obj("Depart", tile).transform;
        tile.End = Obj("End", tile).transform;
        // A straight tile ends 30 ahead. A turn ends at x = angle / 6, so left is (-15, 0, 15) and
        // right is (15, 0, 15).
        tile.End.localPosition = direction == TileTrackInfo.Direction.straight ? new Vector3(0f, 0f, 30f) : new Vector3(tile.angle / 6f, 0f, 15f);
        // The end is rotated by the tile's angle, so it faces along the turned direction.
        tile.End.localRotation = Quaternion.Euler(0f, tile.angle, 0f);
        return tile.gameObject;
    }

    static GameObject Marker(string name, string tag)
    {
        GameObject go = Obj(name, null, tag);
        // Each marker gets a collider alongside its tag.
        go.AddComponent<Collider>();
        return go;
    }
}
