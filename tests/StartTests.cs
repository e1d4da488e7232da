using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstRunWritesTheSaveAndLaterRunsLoadIt()
    {
        Assert.True(ES2.Exists(MyGlobals.SaveSlot));
        Assert.True(Find<Intro>().FirstRun);

        Globals.PlayerCash = 4321;
        Globals.UnlockedTruck[3] = true;
        Globals.SaveProgress();

        Engine.Reset();
        Host.Start();
        Play("wait 3.5");

        Assert.Null(Find<Intro>());
        Assert.Equal(4321, Globals.PlayerCash);
        Assert.True(Globals.UnlockedTruck[3]);
        Assert.Equal(1, Globals.NbPlay);
        Assert.Equal(1, Application.loadedLevel);
    }
}
