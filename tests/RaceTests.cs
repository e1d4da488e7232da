/*
 * Plays whole races through scripted input and checks what the game does in response: the car
 * built from the garage choices, drift and zone scoring, lap and checkpoint counting, the top-ten
 * lap bonus, the endless road, the video doubling and the music order. Each test starts a mode
 * with Race, feeds a script through Play or the Drift and Laps helpers, and then asserts on
 * GameManager, Globals and the logged lines. The cash figures assume the player starts with 1000.
 * Most tests end by asserting that Engine.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    /// <summary>
    /// Holds driftingNow on for exactly the given seconds, so a test sets the drift length
    /// directly; the scores in these tests match 40 points per drifting second (1 s gives 40, 1.5 s
    /// gives 60, 0.5 s gives 20).
    /// </summary>
    static void Drift(float seconds)
    {
        Play("set RCC_CarControllerV3.driftingNow true\nwait " + seconds + "\nset RCC_CarControllerV3.driftingNow false");
    }

    /// <summary>
    /// Each lap crosses checkpoints 1, 2 and 3 in order, waits, then crosses the line
    /// (CheckPoint_0), so a lap takes about the wait; the callers cross the line once first so that
    /// the lap timer is already running.
    /// </summary>
    static void Laps(int count, float seconds)
    {
        for (int lap = 0; lap < count; lap++)
            Play("enter RCC_CarControllerV3 CheckPoint_1\nenter RCC_CarControllerV3 CheckPoint_2\nenter RCC_CarControllerV3 CheckPoint_3\nwait " + seconds + "\nenter RCC_CarControllerV3 CheckPoint_0");
    }

    [Fact]
    public void ClassicRaceSpawnsTheCarBanksDriftsAndPaysAtTheEnd()
    {
        Globals.SelectedTruck = 2;
        Globals.SelectedColor = 3;
        Globals.SelectedJante = 1;
        // The accel upgrade is indexed by car, so it has to target the selected car 2 for the
        // torque check to see it.
        Globals.CarAccelUpgradeLevel[2] = 2;
        GameManager gm = Race("LaunchClassicMode");

        Assert.Equal("Car_2(Clone)", gm.Car.name);
        Assert.Equal(1900f + 250f, gm.Car.engineTorque);
        Assert.Equal(Globals.Colors[3], gm.Car.GetComponentInChildren<BodyPainter>().GetComponent<Renderer>().material.GetColor("_Color"));
        // Exactly one JanteID is expected among the car's children, and its ThisJanteId is the
        // selected 1.
        Assert.Equal(new[] { 1 }, gm.Car.GetComponentsInChildren<JanteID>().Select(j => j.ThisJanteId));

        Drift(1f);
        // The wait lets the points land: 40 for the 1 s drift plus 50 for the zone, 90 in all.
        Play("enter RCC_CarControllerV3 DriftHere\nwait 1");
        Assert.Equal(40 + 50, gm.TotalScore);
        Vector3 zone = gm.DriftHereObj.transform.position;
        // Entering again with no drift in between moves the zone but adds nothing, and the final
        // payout of 90 shows nothing was added later either.
        Play("enter RCC_CarControllerV3 DriftHere");
        Assert.Equal(90, gm.TotalScore);
        Assert.NotEqual(zone, gm.DriftHereObj.transform.position);

        // 95 s more lets the classic timer end the race; the pay is 1000 plus the score, and
        // PersonalBestScores index 0 is logged as circuit1 because the leaderboard names are
        // one-based.
        Play("wait 95");
        Assert.True(gm.IsGameOver);
        Assert.Equal(1000 + 90, Globals.PlayerCash);
        Assert.Equal("90", Globals.PersonalBestScores[0]);
        Assert.True(Logged("score 90 submitted to circuit1"));
        Assert.Equal(1f, Find<EndGamePanelUI>().GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, gm.DoubleScoreVideoBt.transform.parent.GetComponent<CanvasGroup>().alpha);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FreerideHasNoTimerAndBanksADriftOnlyAfterTheGraceDelay()
    {
        GameManager gm = Race("LauchFreeMode");
        Assert.Equal("--:--", Find<UiInGameManager>().TimeLeft.text);

        // A break shorter than the grace delay (0.5 s) keeps one combo: 60 + 20.
        Drift(1.5f);
        Play("wait 0.2");
        Drift(0.5f);
        // The second drift has ended and only 0.4 s has passed, under the 0.5 s delay, so nothing
        // is banked yet; after 0.2 s more the combo of 80 is banked.
        Play("wait 0.4");
        Assert.Equal(0, gm.TotalScore);
        Play("wait 0.2");
        Assert.Equal(80, gm.TotalScore);
        Assert.Equal("80", Find<UiInGameManager>().Score.text);

        // Two minutes with no game over and unchanged cash show that freeride neither ends nor
        // pays on its own.
        Play("wait 120");
        Assert.False(gm.IsGameOver);
        Assert.Equal(1000, Globals.PlayerCash);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeLapsCountsFiveLapsAndEndsWithTheBonus()
    {
        Globals.UnlockedTrack[2] = true;
        // Track 2 is unlocked and passed to Race; its lap times go to circuitTime3, again
        // one-based.
        GameManager gm = Race("LaunchTimeLapsMode", 2);
        Assert.Equal("LAP 1 / 5", gm.LapTxt.text);
        // Crossing the line once starts the lap timer (see CheckpointsCountOnlyInLapOrder), so the
        // four 20 s laps after it are timed.
        Play("enter RCC_CarControllerV3 CheckPoint_0");
        Laps(4, 20f);
        Assert.Equal("LAP 5 / 5", gm.LapTxt.text);
        // The fifth lap, at 15 s, is the fastest, so it becomes the personal best, compared to one
        // decimal place.
        Laps(1, 15f);

        // The 8000 is the top-ten bonus; TheBonusNeedsALapInTheCircuitsTopTen shows that it
        // depends on Globals.BestLapTimes.
        Assert.Equal(8000, gm.TotalScore);
        Assert.Equal(15f, float.Parse(Globals.PersonalBestLapTimes[2]), 1);
        Assert.Equal(Tools3WG.FormatSecondToMs(float.Parse(Globals.PersonalBestLapTimes[2])), gm.timeLapsTxt[4].text);
        Assert.True(Logged("submitted to circuitTime3"));
        Play("wait 16");
        EndGamePanelUI end = Find<EndGamePanelUI>();
        Assert.Equal("8000", end.TotalScoreTimeLapsModeTxt.text);
        Assert.Equal(1f, end.PanelButtonsCg.alpha);
        Assert.Equal("5. " + gm.timeLapsTxt[4].text, end.LapTimesCg[4].GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(9000, Globals.PlayerCash);
        // The video pays the score once more: 9000 + 8000 = 17000 cash, and the panel shows 16000
        // $, twice the 8000.
        Play("click DoubleScoreVideoBt\nwait 1.5");
        Assert.Equal((17000, "16000 $"), (Globals.PlayerCash, end.TotalScore.text));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CheckpointsCountOnlyInLapOrder()
    {
        GameManager gm = Race("LaunchTimeLapsMode");
        Assert.Equal(new[] { 0, 1, 2, 3 }, gm.CheckPoints.Select(c => c.id));
        Assert.False(gm.hasStartedLapTime);
        // Checkpoint 1 before the line is ignored, the line starts the timer, and then 5 s pass.
        Play("enter RCC_CarControllerV3 CheckPoint_1\nenter RCC_CarControllerV3 CheckPoint_0\nwait 5");
        Assert.True(gm.hasStartedLapTime);

        // Skipping checkpoint 1: 2, 3 and the line do not count.
        Play("enter RCC_CarControllerV3 CheckPoint_2\nenter RCC_CarControllerV3 CheckPoint_3\nenter RCC_CarControllerV3 CheckPoint_0");
        Assert.Equal("LAP 1 / 5", gm.LapTxt.text);
        // A full lap in order counts, and its time starts with 00:06: the 5 s wait plus the 1 s
        // wait. The out-of-order crossings therefore did not restart the timer.
        Laps(1, 1f);
        Assert.Equal("LAP 2 / 5", gm.LapTxt.text);
        Assert.StartsWith("00:06", gm.timeLapsTxt[0].text);
    }

    [Fact]
    public void TheBonusNeedsALapInTheCircuitsTopTen()
    {
        // 10 faster times: out (0); one slower time among 10: in.
        foreach ((List<float> top, int bonus) in new[] {
            (Enumerable.Repeat(5f, 10).ToList(), 0),
            (Enumerable.Repeat(5f, 9).Append(30f).ToList(), 8000) })
        {
            GameManager gm = Race("LaunchTimeLapsMode");
            Play("enter RCC_CarControllerV3 CheckPoint_0");
            Laps(4, 20f);
            // The list is swapped in after four laps, so the check at the end of lap five reads
            // it. With laps of about 20 s, ten 5 s times leave no room, while nine 5 s times and
            // one 30 s time let the 20 s lap in.
            Globals.BestLapTimes[0] = top;
            Laps(1, 20f);
            Assert.Equal(bonus, gm.TotalScore);
            Assert.Equal((bonus + " $", 1000 + bonus), (gm.EndScoreTxt.text, Globals.PlayerCash));
            // The reset and fresh start let the second case begin again from 1000 cash.
            Engine.Reset();
            Host.Start();
        }
    }

    [Fact]
    public void InfinityKeepsTheRoadLengthPaysPointsAndEndsInTheWater()
    {
        GameManager gm = Race("LaunchInfinityMode");
        InfiniteTrackGeneratorCustom track = Find<InfiniteTrackGeneratorCustom>();
        Assert.NotNull(gm.Car.GetComponent<CarTrigger>());
        // 41 tiles make up the road; the count is checked again after each Trigger entry below and
        // has to stay the same.
        Assert.Equal(41, UnityEngine.Object.FindObjectsOfType<TileTrackInfo>().Length);

        Play("enter CarTrigger PointTrigger(Clone)\nwait 0.1\nenter CarTrigger PointTrigger(Clone)\nwait 0.1");
        // Each PointTrigger entry pays 100, so two pay 200.
        Assert.Equal(200, gm.TotalScore);
        for (int i = 0; i < 3; i++)
        {
            Play("enter CarTrigger Trigger(Clone)\nwait 0.1");
            Assert.Equal(41, UnityEngine.Object.FindObjectsOfType<TileTrackInfo>().Length);
        }

        // A second contact with the water (another of the car's colliders) pays nothing more.
        Play("enter CarTrigger Water\nenter CarTrigger Water\nenter CarTrigger PointTrigger(Clone)\nwait 3");
        // The PointTrigger entered after the water pays nothing either: the score stays 200 and
        // the cash is 1000 + 200.
        Assert.True(gm.IsGameOver);
        Assert.Equal(200, gm.TotalScore);
        Assert.Equal(1200, Globals.PlayerCash);
        Assert.Equal("200 $", Find<EndGamePanelUI>().TotalScore.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterARaceTheVideoDoublesOnceAndTheRaceRestarts()
    {
        GameManager gm = Race("LaunchInfinityMode");
        Play("enter CarTrigger PointTrigger(Clone)\nwait 0.1\nenter CarTrigger Water\nwait 3");
        // One PointTrigger and then the water: 1000 + 100.
        Assert.Equal(1100, Globals.PlayerCash);
        // The second click comes after the 1.5 s wait and pays nothing: 1100 + 100 = 1200, and the
        // button is switched off.
        Play("click DoubleScoreVideoBt\nwait 1.5\nclick DoubleScoreVideoBt");
        Assert.Equal(1200, Globals.PlayerCash);
        Assert.False(gm.DoubleScoreVideoBt.activeSelf);
        Assert.Equal("200 $", Find<EndGamePanelUI>().TotalScore.text);

        Play("call GameManager.ShowCurrentTimeLeaderboard\ncall EndGamePanelUI.ShowRatePanel");
        // The leaderboard for track index 0 is circuitTime1.
        Assert.True(Logged("Leaderboard circuitTime1"));
        Assert.Equal(1f, Find<EndGamePanelUI>().RatePanelCg.alpha);

        Play("call GameManager.RestartLevel\nwait 1");
        // The restart builds the level anew, so the manager is looked up again.
        gm = Find<GameManager>();
        Assert.Equal(0, gm.TotalScore);
        // Calling the rewarded ad directly after the second race pays once more: 1200 + 100 from
        // the race, then + 100, giving 1400.
        Play("enter CarTrigger PointTrigger(Clone)\nwait 0.1\nenter CarTrigger Water\nwait 3\ncall GameManager.ShowUnityRewardedAd");
        Assert.Equal(1400, Globals.PlayerCash);
        Assert.False(gm.DoubleScoreVideoBt.activeSelf);
        Assert.False(AdsManager.Instance.TryingToWatchVideo);
    }

    // The tracks in the order they start (a track that starts again right after itself counts twice).
    static List<int> PlayOrder(AudioSource[] tracks, float seconds)
    {
        List<int> order = new List<int>();
        float ends = 0f;
        // Steps seconds / Host.Step frames one at a time, so each start is seen on the frame it
        // happens.
        for (int frame = 0; frame < seconds / Host.Step; frame++)
        {
            Engine.Frame(Host.Step);
            // Only the lowest-index track that is playing is seen on each frame.
            int playing = Array.FindIndex(tracks, t => t.isPlaying);
            // A start is recorded when the track differs from the last one, or when the last one's
            // clip should already have ended, with 0.01 s of slack. Example: a 30 s clip started
            // at 10 s is recorded again only if it plays at 39.99 s or later.
            if (playing >= 0 && (order.Count == 0 || playing != order[order.Count - 1] || Time.time > ends - 0.01f))
            {
                order.Add(playing);
                ends = Time.time + tracks[playing].clip.length;
            }
        }
        return order;
    }

    static void AssertEveryTrackOncePerRound(List<int> order, int tracks)
    {
        // More starts than tracks are needed so that at least one repeat is examined. Each full
        // block of starts (at 0, n, 2n…) has to hold n distinct tracks, and a partial block at the
        // end is not checked. With 3 tracks, 0 2 1 1 0 2 2 passes, because repeats may meet across
        // a block border.
        Assert.True(order.Count > tracks);
        for (int start = 0; start + tracks <= order.Count; start += tracks)
            Assert.Equal(tracks, order.Skip(start).Take(tracks).Distinct().Count());
    }

    [Fact]
    public void RadioAndPlaylistPlayEveryTrackOnceBeforeAnyRepeats()
    {
        // After 3.5 s the home scene, which holds MusicPlaylist, is loaded.
        Play("wait 3.5");
        AudioSource[] menu = GameObject.Find("MusicPlaylist").GetComponents<AudioSource>();
        AssertEveryTrackOncePerRound(PlayOrder(menu, 2000f), menu.Length);

        GameManager gm = Race("LauchFreeMode");
        AutoRadio radio = Find<AutoRadio>();
        Assert.Equal(gm.Car.transform, radio.transform.parent);
        // 3200 s of play has to give more starts than the radio has tracks, as the round check
        // requires.
        AssertEveryTrackOncePerRound(PlayOrder(radio.Musics, 3200f), radio.Musics.Length);
        Assert.Empty(Engine.Errors);
    }
}
