/*
 * Tests that drive the slot game from the host, sending text commands through Do that name a scene
 * object and one of its methods. NextDraw fixes the next random draw, which makes spins and
 * doubles predictable, and "wait N" moves game time on by N seconds. Most tests follow the same
 * path: SpinPrize forces a winning spin, then claim, double or login commands act on that prize.
 * The assertions then check game singletons, popup text, the server's payouts, and the host output
 * and log.
 */
using System.Linq;
using BE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1, 3, 4, 5 and 14: start, spin, claim, double and the effects, from the host.</summary>
public class SlotTests : GameTest
{
    /// <summary>
    /// Forces a spin that lands a prize by letting only draws of at least 0.2 through, then returns
    /// the displayed win. Later commands need a live prize asteroid to act on.
    /// </summary>
    float SpinPrize()
    {
        NextDraw(v => v >= 0.2f);
        Do("SceneSlotGame OnButtonSpin");
        return Win();
    }

    [Fact]
    public void StartLoadsTheGame()
    {
        // The prize table is already on screen before any time passes, so it is read at start-up.
        Assert.Contains("PrizesTable/NormalPrizes/Prize1: 1600", Program.Screen());
        Do("wait 3");

        Assert.False(Popups.loadingScreen.activeSelf);
        Assert.Equal(8, ChancesTable.instance.prizesCombination.Count);
        Assert.True(GameObject.Find("LoginButton/Button").activeSelf);
        Assert.Contains("Banner shown", output.ToString());
        // Takes asteroid x positions so they can be compared a second later. A smaller x for the
        // first one shows the belt scrolls left.
        float[] first = Object.FindObjectOfType<AsteroidGenerator>().GetComponentsInChildren<CommonAsteroid>().Select(a => a.transform.position.x).ToArray();
        Assert.True(first.Length >= 2);
        Do("wait 1");
        Assert.True(Object.FindObjectOfType<AsteroidGenerator>().GetComponentsInChildren<CommonAsteroid>()[0].transform.position.x < first[0]);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void SpinUsesFreeSpinsThenAnInterstitialAndTheWinWaitsAsAnAsteroid()
    {
        float win = SpinPrize();

        Assert.Contains(win, new[] { 15f, 40f, 50f, 90f, 160f, 240f, 400f, 1600f });
        Assert.Equal(2, GameProperties.instance.freeSpins);
        Assert.Equal(AsteroidState.FLYING, Object.FindObjectOfType<PrizeAsteroid>().state);
        Assert.Equal(1f, GameObject.Find("AsteroidHPBar").GetComponent<Slider>().value);
        string reels = string.Join(",", SlotGame.instance.reels.Select(r => r.text));

        // A spin while the prize asteroid is still flying is ignored, so the reel texts stay the
        // same.
        Do("SceneSlotGame OnButtonSpin");
        Assert.Equal(reels, string.Join(",", SlotGame.instance.reels.Select(r => r.text)));

        Do("ClaimButton Claim");
        Do("PopupsManager Login me@example.com");
        Do("PopupsManager OnButton");
        // Each double is forced to miss (draw at least 0.5), which clears the prize so the next
        // spin is allowed.
        for (int i = 0; i < 3; i++) { SpinPrize(); NextDraw(v => v >= 0.5f); Do("DoubleButton Double"); }
        Do("wait 1");
        Assert.Equal(0, GameProperties.instance.freeSpins);
        Assert.Contains("Interstitial shown", output.ToString());
        Assert.False(GameObject.Find("FreeSpin1").GetComponent<Image>().enabled);
    }

    [Fact]
    public void ClaimWhileLoggedOutAsksTheLoginThenPays()
    {
        // With no prize to claim, no popup opens.
        Do("ClaimButton Claim");
        Assert.Null(PopupTitle);

        float win = SpinPrize();
        Do("ClaimButton Claim");
        Assert.True(Popups.loginPanel.activeSelf);

        Do("PopupsManager Login me@example.com");
        Assert.Equal("GREAT!!", PopupTitle);
        Assert.Contains(win + " SATOSHIS", Popups.messageText.text);
        Assert.Equal(win, server.PaidTo("me@example.com"));
        // One paid claim leaves 2, and the Claim2 marker stays visible while Claim3 is gone.
        Assert.Equal(2, GameProperties.instance.claims);
        Assert.Equal(AsteroidState.DESTROYED, Object.FindObjectOfType<PrizeAsteroid>().state);

        Do("PopupsManager OnButton");
        Assert.Null(PopupTitle);
        Assert.NotNull(GameObject.Find("Claim2"));
        Assert.Null(GameObject.Find("Claim3"));
    }

    [Fact]
    public void APrizeAndItsFirstDoubleSurviveTheLogin()
    {
        float win = SpinPrize();
        // A draw below 0.5 makes the double hit; the doubled win is still there after login.
        NextDraw(v => v < 0.5f);
        Do("DoubleButton Double");
        Login();
        Assert.Equal(2 * win, Win());

        // The second double only works after a pause.
        Do("wait 2");
        NextDraw(v => v < 0.5f);
        Do("DoubleButton Double");
        Assert.Equal(4 * win, server.PaidTo("me@example.com"));
    }

    [Fact]
    public void TheLastClaimClosesTheSlot()
    {
        Login();
        for (int i = 0; i < 3; i++) { SpinPrize(); Do("ClaimButton Claim"); Do("PopupsManager OnButton"); }

        Assert.True(Popups.offerwallPanel.activeSelf);
        // The pattern accepts 3600 down to 3590 seconds, which covers the time spent in the test
        // before the notification is scheduled.
        Assert.Matches(@"Notification #1 in 3(600|59\d) s", output.ToString());
        Do("ConnectionManager CheckUser");
        Do("PopupsManager CloseOfferwallSuggestion");
        Assert.False(Player.quitRequested);
        Assert.Equal("SLOT CLOSED", PopupTitle);
        // The one-hour lockout matches the 3600 s notification, and two waited seconds count it
        // down to 00:59:58.
        Assert.Equal("01:00:00", Popups.timerText.text);
        Do("wait 2");
        Assert.Equal("00:59:58", Popups.timerText.text);

        Do("SceneSlotGame OnButtonSpin");
        Assert.Equal(string.Empty, GameObject.Find("WinText").GetComponent<Text>().text);
        // A spin on a closed slot shows no win and gives the device no tickets on the server.
        Assert.Equal(0, server.TicketsOf(GameProperties.instance.deviceID));
    }

    [Fact]
    public void ClaimWithTheServerDownOffersReconnectAndKeepsThePrize()
    {
        Login();
        float win = SpinPrize();
        server.Stop();
        Do("ClaimButton Claim");

        Assert.Equal("ERROR", PopupTitle);
        Assert.Equal("SERVER TIME OUT", Popups.messageText.text);
        Assert.Equal("Reconnect", Popups.buttonText.text);
        // After the timeout the prize is still on screen, so a reconnect can claim it again.
        Assert.Equal(win, Win());
    }

    [Fact]
    public void DoubleTwiceDestroysTheAsteroidAndClaimsFourTimesThePrize()
    {
        Login();
        float win = SpinPrize();

        NextDraw(v => v < 0.5f);
        Do("DoubleButton Double");
        Assert.Equal(2 * win, Win());
        // A hit takes half the asteroid's HP, and a second hit destroys it and pays 4 times the
        // prize.
        Assert.Equal(0.5f, GameObject.Find("AsteroidHPBar").GetComponent<Slider>().value);
        Assert.True(Object.FindObjectOfType<DoubleButtonManager>().secondDouble);

        Do("wait 2");
        NextDraw(v => v < 0.5f);
        Do("DoubleButton Double");
        Assert.Equal("GREAT!!", PopupTitle);
        Assert.Equal(4 * win, server.PaidTo("me@example.com"));
        Assert.False(Object.FindObjectOfType<DoubleButtonManager>().secondDouble);
    }

    [Fact]
    public void DoubleMissLosesThePrize()
    {
        SpinPrize();
        NextDraw(v => v >= 0.5f);
        string screen = Do("DoubleButton Double");

        Assert.Contains("MissText: MISS", screen);
        Assert.Equal(AsteroidState.EVADING, Object.FindObjectOfType<PrizeAsteroid>().state);
        Assert.DoesNotContain("WinText", screen);
        Do("wait 2");
        Assert.False(GameObject.Find("SceneSlotGame").GetComponent<SceneSlotGame>().missText.activeSelf);
    }

    [Fact]
    public void FifteenSpinsFillTheFrenzyBarAndTheNextPaysFiveTimes()
    {
        for (int i = 0; i < 15; i++)
        {
            SpinPrize();
            NextDraw(v => v >= 0.5f);
            Do("DoubleButton Double");
            // The wait lets the miss text clear before the next spin.
            Do("wait 2");
        }
        Assert.True(GameProperties.instance.inFrenzyMode);
        Assert.Contains("FrenzyText: FRENZY x5", Program.Screen());

        float win = SpinPrize();
        // In frenzy the spin pays 5 times the prize amount, and frenzy then ends.
        Assert.Equal(5 * SlotGame.instance.prize.amount, win);
        Assert.False(GameProperties.instance.inFrenzyMode);
    }

    [Fact]
    public void EffectsRunEachFrameWithoutErrors()
    {
        Login();
        SpinPrize();
        Do("DoubleButton Double");
        Do("ReferalButton Referal");
        // The long waits run many frames of the effects; the log must show no exception.
        string screen = Do("wait 6");

        Assert.Contains("PrizesTable/OctopusPrizes/Octopus1: 6000", screen);
        Do("wait 6");
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
