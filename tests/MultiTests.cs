/*
 * Plays online matches against a peer scripted by host commands: "peer join", "peer score", "peer
 * leave" and "peer rpc" act for the opponent. PlayersManager's state goes from empty to "inMatch"
 * after the countdown and to "EndMatch" at the end. Starting from 1000 cash, a finished match pays
 * its score plus 500 for a win, and the multiplayer win and loss counts are read from the globals.
 * Timings rely on a countdown of about 9 s after the opponent joins and a match of about 90 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiTests : GameTest
{
    /// <summary>
    /// Looked up anew each time, since tests reload MultiGameScene.
    /// </summary>
    static PlayersManager Players
    {
        get { return Find<PlayersManager>(); }
    }

    // MultiGameScene from the start, the room made, the opponent in and the countdown run out.
    static void StartMatch()
    {
        // Opens MultiGameScene directly, skipping the level selection, and gives the countdown 9 s
        // after the opponent joins.
        Play("wait 3.5\ncall SceneManager.LoadScene MultiGameScene\nwait 1\npeer join Rival\nwait 9");
        Assert.Equal("inMatch", Players.state);
    }

    [Fact]
    public void MatchFromTheMultiPanelWinsOnDriftPoints()
    {
        // Colour 3 must show on the player's car in the match.
        Globals.SelectedColor = 3;
        Play(@"wait 3.5
            call SceneManager.LoadScene LevelSelection
            wait 0.5
            call LevelSelectionManager.ShowMultiPanel
            call MultiPanelManager.UpdateRegionMode true
            click Region_us
            click LaunchMulti
            wait 2");
        Assert.Equal(4, Application.loadedLevel);
        // The region chosen on the panel reaches Photon, and with no room to join, one is created.
        Assert.Equal(CloudRegionCode.us, PhotonNetwork.networkingPeer.CloudRegion);
        Assert.True(Logged("Joining to random room has failed!, Creating new room..."));
        GameObject car = GameObject.Find("Player_1");
        Assert.Equal(Globals.Colors[3], car.GetComponentInChildren<Renderer>().material.GetColor("_Color"));
        Assert.Equal(0f, Find<MultiGameManager>().Fader.alpha);

        Play("peer join Rival\nwait 9");
        Assert.Equal("inMatch", Players.state);
        Assert.Equal("Rival", Players.OtherNameTxt.text);
        Assert.True(car.GetComponent<RCC_CarControllerV3>().canControl);

        // Two seconds of drifting give the local player 80 points; the opponent's 50 come from the
        // peer.
        Play("set RCC_CarControllerV3.driftingNow true\nwait 2\nset RCC_CarControllerV3.driftingNow false\nwait 1\npeer score 50");
        Assert.Equal(80, PhotonNetwork.player.GetScore());
        Assert.Equal("80", Players.ScoreTxt.text);
        Assert.Equal("50", Players.OtherScoreTxt.text);

        // 88 s on the match is over and control is taken away; the result panel follows within 4
        // s.
        Play("wait 88");
        Assert.Equal("EndMatch", Players.state);
        Assert.False(car.GetComponent<RCC_CarControllerV3>().canControl);
        Play("wait 4");
        EndGamePanelUI end = Find<EndGamePanelUI>();
        Assert.Equal(1f, end.GetComponent<CanvasGroup>().alpha);
        Assert.Equal((1f, 0f), (end.WinCg.alpha, end.LoseCg.alpha));
        // Win total 80 + 500 = 580, added to 1000 for 1580 cash.
        Assert.Equal("580 $", end.TotalScore.text);
        Assert.Equal((1, 0), (Globals.winNbMulti, Globals.loseNbMulti));
        Assert.Equal(1580, Globals.PlayerCash);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheHigherScoreWinsAndATieGoesToTheFirstPlayer()
    {
        StartMatch();
        (int mine, int theirs, bool win, string text)[] cases =
        {
            (3, 5, false, "You lose : 3 - 5"),
            (5, 3, true, "You win : 5 - 3"),
            (4, 4, true, "You win : 4 - 4")
        };
        int wins = 0, losses = 0;
        // Each CheckWinner call counts a result, so the counts grow case by case; the 4 - 4 tie
        // counts as a win.
        foreach (var c in cases)
        {
            PhotonNetwork.player.SetScore(c.mine);
            PhotonNetwork.PeerScore(c.theirs);
            Assert.Equal(c.text, Players.CheckWinner());
            Assert.Equal(c.win, Players.win);
            if (c.win) wins++; else losses++;
            Assert.Equal((wins, losses), (Globals.winNbMulti, Globals.loseNbMulti));
        }

        // A lost match through to its end: the lose panel and the score, no win bonus.
        PhotonNetwork.player.SetScore(0);
        // 40 points against 300 loses: the panel shows 40 with no 500 added, and cash is 1000 + 40
        // = 1040, so the CheckWinner calls above paid nothing.
        Find<MultiGameManager>().AddScore(40);
        Play("peer score 300\nwait 95");
        EndGamePanelUI end = Find<EndGamePanelUI>();
        Assert.Equal((0f, 1f), (end.WinCg.alpha, end.LoseCg.alpha));
        Assert.Equal("40 $", end.TotalScore.text);
        Assert.Equal(1040, Globals.PlayerCash);
        Assert.Equal(losses + 1, Globals.loseNbMulti);
    }

    [Fact]
    public void AnOpponentLeavingDuringTheMatchWinsItOnceAndAfterItChangesNothing()
    {
        StartMatch();
        // An opponent leaving mid-match gives a win at score 0: 1000 + 500 = 1500 cash.
        Play("peer leave\nwait 5");
        Assert.Equal("You win : your opponent left", Players.ResultTxt.text);
        Assert.Equal(1f, Find<EndGamePanelUI>().WinCg.alpha);
        Assert.Equal(1500, Globals.PlayerCash);
        // The timer running out afterwards counts and pays nothing more.
        Play("wait 90");
        Assert.Equal((1, 0), (Globals.winNbMulti, Globals.loseNbMulti));
        Assert.Equal(1500, Globals.PlayerCash);
        // A rematch with a departed opponent is refused with its text key.
        Play("call PlayersManager.AskForRevenge");
        Assert.Equal("rematch_opponent_left", Players.RematchTxt.text);

        // Left after the end: the match stays lost.
        Play("call SceneManager.LoadScene MultiGameScene\nwait 1\npeer join Rival\nwait 9\npeer score 10\nwait 95\npeer leave\nwait 5");
        // Losing 0 to 10 and then seeing the opponent leave keeps the loss: one win, one loss, no
        // win panel.
        Assert.Equal((1, 1), (Globals.winNbMulti, Globals.loseNbMulti));
        Assert.Equal(0f, Find<EndGamePanelUI>().WinCg.alpha);

        // Left before the countdown, in it, in the match: the match ends there, and Home counts no loss.
        foreach (string delay in new[] { "1", "5", "12" })
        {
            // The 10 s wait covers the match ending after the leave; each of these leaves counts
            // one more win.
            Play("call SceneManager.LoadScene MultiGameScene\nwait 1\npeer join Rival\nwait " + delay + "\npeer leave\nwait 10");
            Assert.Equal("EndMatch", Players.state);
            Assert.False(GameObject.Find("Player_1").GetComponent<RCC_CarControllerV3>().canControl);
        }
        Play("call MultiGameManager.GoHome\nwait 1.5");
        // Going Home after the ended matches adds no loss: 1 + 3 wins, 1 loss.
        Assert.Equal((4, 1), (Globals.winNbMulti, Globals.loseNbMulti));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RematchInviteAcceptAndDecline()
    {
        StartMatch();
        // After the first match ends, two clicks on rematch send a single invite.
        Play("wait 95\nclick RematchBt\nclick RematchBt");
        Assert.Equal("rematch_invite_sended", Players.RematchTxt.text);
        Assert.Single(Engine.Lines.FindAll(l => l == "RPC to others: OtherWantsToRematch()"));
        Play("peer rpc OpponentHasDeclinedRevenge");
        Assert.Equal("rematch_opponent_decline", Players.RematchTxt.text);

        // The opponent's invite, accepted: a new match after the same countdown.
        Play("peer rpc OtherWantsToRematch");
        Assert.Equal("rematch_invite_received", Players.RematchTxt.text);
        Assert.True(Players.RematchAnswer.activeSelf);
        Play("click AcceptRematch");
        Assert.False(Players.RematchAnswer.activeSelf);
        // Accepting clears the state and hides the result panel until the new countdown ends.
        Assert.Equal(string.Empty, Players.state);
        Assert.Equal(0f, Find<EndGamePanelUI>().GetComponent<CanvasGroup>().alpha);
        Play("wait 8.5");
        Assert.Equal("inMatch", Players.state);
        // Scores are reset and the timer reads 1:29 just after the new match starts.
        Assert.Equal((0, "0", "1:29"), (PhotonNetwork.player.GetScore(), Players.OtherScoreTxt.text, Players.TimeLeftTxt.text));

        // Declined after the second match.
        Play("wait 95\npeer rpc OtherWantsToRematch\nclick DeclineRematch");
        // Declining hides the answer, tells the opponent, and leaves the match ended.
        Assert.False(Players.RematchAnswer.activeSelf);
        Assert.True(Logged("RPC to others: OpponentHasDeclinedRevenge()"));
        Assert.Equal("EndMatch", Players.state);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuittingDuringAMatchCountsALossAndAConnectionThatNeverJoinsReloads()
    {
        // Restarting before anyone joins counts no loss.
        Play("wait 3.5\ncall SceneManager.LoadScene MultiGameScene\nwait 1\ncall MultiGameManager.RestartLevel\nwait 1.5");
        Assert.Equal(0, Globals.loseNbMulti);
        // Restarting in a match shows the disconnect panel, then reloads scene 4, counts one loss
        // and joins a room again.
        Play("peer join Rival\nwait 9\ncall MultiGameManager.RestartLevel");
        Assert.Equal(1f, Find<MultiGameManager>().DisconnectPanelCg.alpha);
        Play("wait 1.5");
        Assert.Equal((4, 1), (Application.loadedLevel, Globals.loseNbMulti));
        Assert.NotNull(PhotonNetwork.room);
        // Going Home in a match counts a second loss.
        Play("peer join Rival\nwait 9\ncall MultiGameManager.GoHome\nwait 1.5");
        Assert.Equal((1, 2), (Application.loadedLevel, Globals.loseNbMulti));

        // With the server unreachable, no room is ever joined.
        PhotonNetwork.ServerReachable = false;
        Play("call SceneManager.LoadScene MultiGameScene\nwait 1");
        MultiGameManager first = Find<MultiGameManager>();
        // At 14.5 s the same manager is still waiting with its Home button shown; by 16.1 s the
        // scene has reloaded, with no loss added.
        Play("wait 14.5");
        Assert.Same(first, Find<MultiGameManager>());
        Assert.True(first.HomeBtInLoading.activeSelf);
        Play("wait 1.6");
        Assert.NotNull(Find<MultiGameManager>());
        Assert.NotSame(first, Find<MultiGameManager>());
        Assert.Equal(2, Globals.loseNbMulti);
    }
}
