/*
 * Tests the game's rules on the singletons that a fresh scene builds: the chances table and its
 * draws, the win check, pay replies, popups, request hashing, referral sharing, ads and a long
 * statistics run. Random outcomes are steered by seeding UnityEngine.Random, through NextDraw or
 * fixed seeds, so each assertion rests on a known draw. Most tests call component methods
 * directly. Those that use Do type a command into the host and let pending server replies settle
 * before the screen is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BE;
using Supersonic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>The rules the jobs rest on, and jobs 10, 11 and 13.</summary>
public class RulesTests : GameTest
{
    /// <summary>
    /// Runs 300 unseeded spins and checks each one against the table. A symbol below 5 must match
    /// one of its prize type's combinations by symbol and run length. Any other symbol must report
    /// a run one longer than its meteorite type's number, so type 0 gives a run of 1.
    /// </summary>
    [Fact]
    public void EveryResultShowsItsCombinationAndItsLeadingRun()
    {
        Dictionary<PrizeType, List<int[]>> combinations = ChancesTable.instance.prizesCombination;
        for (int i = 0; i < 300; i++)
        {
            SlotGame.instance.ApplyResult();
            SlotGame.instance.CheckWin();
            int symbol = SlotGame.instance.winSymbol, count = SlotGame.instance.winCount;
            Assert.InRange(count, 1, 5);
            if (symbol < 5)
                Assert.Contains(combinations[SlotGame.instance.prize.type], c => c[0] == symbol && c[1] == count);
            else
                Assert.Equal((int)SlotGame.instance.winMeteorite.type + 1, count);
        }
    }

    /// <summary>
    /// The first draw picks the kind of result. Below 0.2 it gives a special symbol: 5 while
    /// meteoriteState is off and 6 while it is on. A draw of 0.2 or more gives an ordinary symbol
    /// from 0 to 4.
    /// </summary>
    [Fact]
    public void MissilesComeOnlyDuringTheEventAndMeteoritesOnlyOutsideIt()
    {
        NextDraw(v => v < 0.2f);
        Assert.Equal(5, ChancesTable.instance.GetResult().combination[0]);
        GameProperties.instance.meteoriteState = true;
        NextDraw(v => v < 0.2f);
        Assert.Equal(6, ChancesTable.instance.GetResult().combination[0]);
        NextDraw(v => v >= 0.2f);
        Assert.InRange(ChancesTable.instance.GetResult().combination[0], 0, 4);

        // A pick of exactly 1 lies at the top of the last range and gets the last entry.
        UnityEngine.Random.InitState(39996430);
        // The first value is thrown away, so the result is made from the next two. With
        // meteoriteState still on, 0.016 picks a missile, and the pick of 1 must land on the
        // damage-10 entry.
        _ = UnityEngine.Random.value; // then 0.016 and 1
        Assert.Equal(10, ChancesTable.instance.GetResult().missile.damage);
        GameProperties.instance.meteoriteState = false;
        // The same seed with the event off: the same two values now pick a meteorite, and the pick
        // of 1 must give the last entry, an amount of 6000.
        UnityEngine.Random.InitState(39996430);
        _ = UnityEngine.Random.value;
        Assert.Equal(6000, ChancesTable.instance.GetResult().meteorite.amount);
        // No value is thrown away here. 0.43 is not below 0.2, so an ordinary prize is drawn, and
        // its pick of 1 must give the last prize entry, 1600.
        UnityEngine.Random.InitState(29210659); // 0.43, then 1
        Assert.Equal(1600f, ChancesTable.instance.GetResult().prize.amount);
    }

    /// <summary>
    /// A seeded draw below 0.5 must make the double win with a multiplier of 2, and a draw of 0.5
    /// or more must make it lose.
    /// </summary>
    [Fact]
    public void TheDoubleWinsBelowItsChanceAndPaysTheMultiplier()
    {
        NextDraw(v => v < 0.5f);
        ChancesTable.DoubleResult hit = ChancesTable.instance.CalculateDoubleChance();
        // Re-seeding before the second call fixes its draw, however many values the first call
        // used.
        NextDraw(v => v >= 0.5f);
        Assert.True(hit.win);
        Assert.False(ChancesTable.instance.CalculateDoubleChance().win);
        Assert.Equal(2f, hit.multiplier);
    }

    /// <summary>
    /// Feeds canned pay replies straight to CheckPayCallback. Success 2 opens the GREAT!! popup,
    /// and claims ends at 1, the value of tickets_remaining_device. Success 0 shows the server's
    /// own message with no button. A null reply shows the time-out popup with a Reconnect button.
    /// </summary>
    [Fact]
    public void PayRepliesBranch()
    {
        GameProperties.instance.userEmail = "me@example.com";
        ConnectionManager connection = ConnectionManager.instance;

        connection.CheckPayCallback(Json("{\"success\":2,\"tickets_remaining_device\":1,\"time_remaining_device\":0}"));
        Assert.Equal("GREAT!!", PopupTitle);
        Assert.Equal(1, GameProperties.instance.claims);

        connection.CheckPayCallback(Json("{\"success\":0,\"message\":\"No claims left, come back later\"}"));
        Assert.Equal("No claims left, come back later", Popups.messageText.text);
        Assert.False(Popups.button.activeSelf);

        connection.CheckPayCallback(Json(null));
        Assert.Equal("SERVER TIME OUT", Popups.messageText.text);
        Assert.Equal("Reconnect", Popups.buttonText.text);

        // After the popup is hidden, PaymentFinished leaves no popup and is expected to show an
        // interstitial, seen in the captured console output.
        Popups.HidePopup();
        connection.PaymentFinished();
        Assert.Null(PopupTitle);
        Assert.Contains("Interstitial shown", output.ToString());
    }

    [Fact]
    public void ThePopupButtonSendsItsMethodAndTheTimerCountsDown()
    {
        // A 65-second timer shows as 00:01:05. After 10.01 seconds of play, the remaining 54.99
        // shows as 00:00:55.
        Popups.ShowPopup(PopupsManager.State.OK, "T", "M", true, "OK", Popups.gameObject, "HidePopup", true, 65f);
        Assert.Equal("00:01:05", Popups.timerText.text);
        Player.Run(10.01f);
        Assert.Equal("00:00:55", Popups.timerText.text);
        Do("PopupsManager OnButton");
        Assert.Null(PopupTitle);

        // The short ShowPopup form, in state EXIT, shows neither the button nor the timer.
        Popups.ShowPopup(PopupsManager.State.EXIT, "WAIT", "Connecting To server");
        Assert.False(Popups.button.activeSelf);
        Assert.False(Popups.timerText.gameObject.activeSelf);
    }

    [Fact]
    public void RequestsAreHashedInOrderAndAFailedOneAnswersNull()
    {
        var data = new List<JSONConnectorTransportData> {
            new JSONConnectorTransportData { Name = "timestamp", Value = "99", UseInHash = true, Order = 100 },
            new JSONConnectorTransportData { Name = "game_id", Value = "G", UseInHash = false, Order = 3 },
            new JSONConnectorTransportData { Name = "user", Value = "u@x.io", UseInHash = true, Order = 0 } };
        Assert.Equal(GameServer.ComputeHash(new[] { "u@x.io", "99" }), JSONConnector.Hash(data));

        JSONObject reply = Json("{}");
        JSONConnector connector = new GameObject("Connector").AddComponent<JSONConnector>();
        baseAction action = connector.Create<ServerStatusAction>();
        action.Callback = value => reply = value;
        // The port was free a moment ago and now has no listener, so the request fails.
        JSONConnector.serverUrl = "http://127.0.0.1:" + FreePort() + "/";
        action.Call();
        Program.Settle();
        Player.Frame();

        // A failed request answers with a JSONObject that compares equal to null and reports
        // IsNull. It is still a real reference, since IsNull is read from it.
        Assert.True(reply == null);
        Assert.True(reply.IsNull);
        Assert.Null(GameObject.Find("Connector"));
    }

    [Fact]
    public void ReferralSharesTheLinkOnceLoggedIn()
    {
        // Before login the referral button opens no share panel. After login and 0.1 seconds of
        // play it becomes interactable. The share panel, the clipboard button and the Facebook
        // button then each print the referral or Facebook link.
        Do("ReferalButton Referal");
        Assert.False(Popups.sharePanel.activeSelf);
        Login();
        Do("wait 0.1");
        Assert.True(GameObject.Find("ReferalButton").GetComponent<UnityEngine.UI.Button>().interactable);

        string link = Object.FindObjectOfType<GenerateReferralLink>().referralLink;
        Assert.Contains("SharePanel/Link: " + link, Do("ReferalButton Referal"));
        Assert.Contains("Clipboard: " + link, Do("ClipboardButton Clipboard"));
        Do("FacebookButton Facebook");
        Assert.Contains("OpenURL: " + GameProperties.instance.facebookLink, output.ToString());
        Do("CloseButton Close");
        Assert.False(Popups.sharePanel.activeSelf);
    }

    [Fact]
    public void AdsRotateAndTheOfferwallCredits()
    {
        Advertising ads = Advertising.instance;
        // After 0.1 seconds both the interstitial and the offerwall report ready.
        Do("wait 0.1");
        Assert.True(ads.isInterstitialReady);
        Assert.True(ads.offerWallReady);
        Assert.True(GameObject.Find("OfferwallButton").GetComponent<UnityEngine.UI.Button>().interactable);

        for (int i = 0; i < 5; i++) ads.ShowInterstitial();
        string shown = output.ToString();
        // Split is case-sensitive, so the lower-case Chartboost lines are not counted among the
        // two plain interstitials.
        Assert.Equal(2, shown.Split("Interstitial shown").Length - 1);
        Assert.Equal(2, shown.Split("Chartboost interstitial shown").Length - 1);
        Assert.Contains("Rewarded video shown", shown);

        // The offerwall opens on command, and granting 7 credits sets creditosOfferwall to 7.
        Do("Advertising ShowOfferwall");
        Assert.Contains("Offerwall opened", output.ToString());
        SupersonicEvents.GrantOfferwallCredits(7);
        Assert.Equal(7, ads.creditosOfferwall);
    }

    [Fact]
    public void TheStatisticsRunFollowsTheTableChances()
    {
        Console.SetError(TextWriter.Null);
        // Deleting the file first ensures the lines read later come from this run.
        File.Delete("SlotGame.txt");
        // Loading with true starts the statistics run that writes SlotGame.txt, and six seconds of
        // play are given for it.
        Scene.Load(true);
        Player.Run(6f);

        string[] lines = File.ReadAllLines("SlotGame.txt");
        Assert.Equal("Cantidad de juegos = 1000000:", lines[0]);
        // Each line is read as "name: share", with the share parsed in the invariant culture.
        float Share(string prize) => float.Parse(lines.First(l => l.StartsWith(prize + ": ")).Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture);
        // Each of the five small prizes must take a share of 14 to 14.8, the top prize 1.4 to 1.8,
        // and all eight prizes together 79.5 to 80.5.
        foreach (string prize in new[] { "prize15", "prize40", "prize50", "prize90", "prize160" })
            Assert.InRange(Share(prize), 14.0f, 14.8f);
        Assert.InRange(Share("prize1600"), 1.4f, 1.8f);
        float total = new[] { "prize15", "prize40", "prize50", "prize90", "prize160", "prize240", "prize400", "prize1600" }.Sum(Share);
        Assert.InRange(total, 79.5f, 80.5f);
    }
}
