/*
 * Checks that a first launch writes the save slot and that a relaunch with the system language set
 * to Polish loads that save. The relaunch also has to leave scene 0 between 2.9 and 3.5 s and set
 * the language and store prices. The closing script then tries to buy, and the test checks that it
 * neither adds cash nor completes the purchase.
 */
using System;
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
        Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Polish");
        try
        {
            Host.Start();
            Play("wait 2.9");
            Assert.Equal(0, Application.loadedLevel);
            Play("wait 0.6");
        }
        finally
        {
            // Cleared in finally so that a failing assertion inside the try cannot leave Polish
            // set for later tests in the process.
            Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
        }

        Assert.Null(Find<Intro>());
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(4321, Globals.PlayerCash);
        Assert.True(Globals.UnlockedTruck[3]);
        Assert.Equal(1, Globals.NbPlay);
        Assert.True(Logged("Game language Changed to : pn"));
        Assert.Equal("0.99 EUR", InappSingleton.Instance.BankProducts[0].price);

        // The store stays unpaid to what the player types.
        Play("call UM_InAppPurchaseManager.SucceedNextPurchaseForTest\ncall InappSingleton.RetriewReward moneypackd\ncall Bank_moneypacka/InapItem.TryToBuyThisItem");
        Assert.Equal((4321, 2), (Globals.PlayerCash, Engine.Lines.FindAll(l => l.StartsWith("Refused: the store")).Count));
        Assert.True(Logged("Product moneypacka purchase Failed"));
    }
}
