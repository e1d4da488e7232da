// Scene MultiGameScene: the online match (it loads Map_0).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the online match scene: a car camera, the HUD texts, the drift counter, the radio,
    /// the end panel, and a MultiGameManager and a PlayersManager that share the car camera. The
    /// manager gets a single skybox and fog colour and the loading fader with a home button. The
    /// end panel and rematch buttons call the two managers, and PlayersManager carries a
    /// PhotonView.
    /// </summary>
    static void MultiGameScene()
    {
        StandaloneInputModule input = EventSystemObject();
        RCC_Camera carCam = New<RCC_Camera>("CarCam");

        // The HUD: PlayersManager finds these texts by name; UiInGameManager shows timer and score.
        UiInGameManager ui = New<UiInGameManager>("UiInGame");
        // The labels are made only by name; the timer and score are then looked up by those names,
        // so the names must stay unique among active objects.
        foreach (string name in new[] { "Result", "TimeLeft", "CountDown", "TotalPoints", "OtherName", "OtherScore", "Rematch" })
            Label(name, ui);
        ui.TimeLeft = GameObject.Find("TimeLeft").GetComponent<Text>();
        ui.Score = GameObject.Find("TotalPoints").GetComponent<Text>();
        // Holds the accept and decline rematch buttons.
        Transform rematchAnswer = Obj("RematchAnswer", ui).transform;

        DriftPointsVisual drift = New<DriftPointsVisual>("DriftVisualContainer");
        drift.Objects = Obj("DriftObjects", drift);
        drift.DriftText = Label("DriftText", drift.Objects.transform);

        AutoRadio radio = New<AutoRadio>("AutoRadio");
        // Three tracks of 120 s each.
        radio.Musics = Many(3, i => Sound("Music_" + i, radio, 120f)).ToArray();

        EndGamePanelUI end = Panel("EndGamePanel").gameObject.AddComponent<EndGamePanelUI>();
        end.TotalScore = Label("TotalScore", end);
        end.WinCg = Panel("Win", end);
        end.LoseCg = Panel("Lose", end);

        // The manager: loading fader, its home button, the lost-connection panel, the end score.
        MultiGameManager gm = New<MultiGameManager>("MultiGameManager");
        gm.CarCam = carCam;
        // This is the input module from the event system object.
        gm.stdalone = input;
        // One skybox and one fog colour, where GameScene has one per circuit.
        gm.SkyBoxes = new[] { new Material { name = "Skybox" } };
        gm.FogColor = new[] { new Color(0.6f, 0.7f, 0.8f) };
        gm.Fader = Panel("Loader", null, 1f);
        gm.HomeBtInLoading = Btn("HomeBtInLoading", gm.Fader, gm.GoHome).gameObject;
        gm.DisconnectPanelCg = Panel("DisconnectPanel");
        gm.DiscoTxt = Label("DiscoTxt", gm.DisconnectPanelCg);
        gm.DoubleScoreVideoBt = Btn("DoubleScoreVideoBt", end, gm.WatchRewardVideo).gameObject;
        gm.EndScoreTxt = New<TextMesh>("EndScoreTxt");
        // The end score text starts hidden.
        gm.EndScoreTxt.gameObject.SetActive(false);

        PlayersManager pm = New<PlayersManager>("PlayersManager");
        pm.gameObject.AddComponent<PhotonView>();
        pm.CarCam = carCam.gameObject;
        pm.successColor = Color.green;
        // Pure red marks failure and green marks success.
        pm.failColor = new Color(1f, 0f, 0f);

        // The buttons: loading and end panel, rematch invite and answer.
        Btn("HomeBt", end, gm.GoHome);
        Btn("RestartBt", end, gm.RestartLevel);
        Btn("RematchBt", end, pm.AskForRevenge);
        Btn("AcceptRematch", rematchAnswer, pm.AcceptRevenge);
        Btn("DeclineRematch", rematchAnswer, pm.DeclineRevenge);
    }
}
