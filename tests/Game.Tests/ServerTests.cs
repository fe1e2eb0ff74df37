using BE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 2, 6, 7, 9 and 12 through ConnectionManager and APIRequest against the stand-in.</summary>
public class ServerTests : GameTest
{
    static ConnectionManager Connection => ConnectionManager.instance;

    /// <summary>
    /// The id starts with the system language and the device identifier, each followed by a hyphen,
    /// and GetUniqueID returns the same string.
    /// </summary>
    [Fact]
    public void TheDeviceIdIsMadeOnceAndKeptAcrossRuns()
    {
        string id = Connection.unique_id;
        Assert.StartsWith(Application.systemLanguage + "-" + SystemInfo.deviceUniqueIdentifier + "-", id);
        Assert.Equal(id, ConnectionManager.GetUniqueID());

        // The saved settings are moved to a new path before the scene reloads. The id is
        // unchanged, so it is read back from saved settings rather than made again.
        string first = PlayerPrefs.path;
        PlayerPrefs.path = first + ".next";
        System.IO.File.Move(first, PlayerPrefs.path);
        Scene.Load(false);
        Assert.Equal(id, ConnectionManager.instance.unique_id);
    }

    [Fact]
    public void TheAccountCheckFillsTheAccountAndTheReferralLink()
    {
        Assert.Equal(string.Empty, GameProperties.instance.userEmail);
        Assert.True(GameObject.Find("LoginButton/Button").activeSelf);

        Login();
        Assert.Null(GameObject.Find("LoginButton/Button"));
        Assert.Equal(3, GameProperties.instance.claims);
        Assert.NotEqual(string.Empty, GameProperties.instance.referalCode);
        Assert.Contains("af_sub1=" + GameProperties.instance.referalCode, Object.FindObjectOfType<GenerateReferralLink>().referralLink);
        Assert.StartsWith("https://", GameProperties.instance.facebookLink);

        // With the server stopped, CheckUser shows the time-out popup. Once the server is
        // restarted, that popup's button leaves no popup open.
        server.Stop();
        Do("ConnectionManager CheckUser");
        Assert.Equal("SERVER TIME OUT", Popups.messageText.text);
        server.Start();
        Do("PopupsManager OnButton");
        Assert.Null(PopupTitle);
    }

    [Fact]
    public void EachAccountErrorShowsItsPopup()
    {
        // Each error message maps to a popup title: Under Maintenance for maintenance and Error
        // for the rest, with no button on any of them.
        string[,] errors = {
            { "Under maintenance", "Under Maintenance" }, { "missing device", "Error" }, { "missing timestamp", "Error" },
            { "Missing Game Id", "Error" }, { "Invalid user: user is not a valid email.", "Error" },
            { "country blacklisted", "Error" }, { "User reached limit of devices available.", "Error" },
            { "Device reached limit of users available.", "Error" }, { "Domain invalid", "Error" } };
        for (int i = 0; i < errors.GetLength(0); i++)
        {
            // Hiding the popup before each reply ensures the title read belongs to that reply.
            Popups.HidePopup();
            Connection.CheckUserCallback(Json("{\"error_message\":\"" + errors[i, 0] + "\"}"));
            Assert.Equal(errors[i, 1], PopupTitle);
            Assert.False(Popups.button.activeSelf);
        }

        // A login with a malformed address is answered with the Invalid Username message.
        Login("not-an-email");
        Assert.Equal("Invalid Username", Popups.messageText.text);
    }

    /// <summary>
    /// A missing user reply resets the account to its logged-out defaults: an empty email, 3
    /// claims, 3 free spins, the event off and the login button shown.
    /// </summary>
    [Fact]
    public void AMissingUserGetsTheLoggedOutDefaults()
    {
        GameProperties.instance.userEmail = "gone@example.com";
        GameProperties.instance.claims = 1;
        GameProperties.instance.freeSpins = 0;
        GameProperties.instance.meteoriteState = true;

        Connection.CheckUserCallback(Json("{\"error_message\":\"missing user\"}"));

        Assert.Equal(string.Empty, GameProperties.instance.userEmail);
        Assert.Equal(3, GameProperties.instance.claims);
        Assert.Equal(3, GameProperties.instance.freeSpins);
        Assert.False(GameProperties.instance.meteoriteState);
        Assert.True(GameObject.Find("LoginButton/Button").activeSelf);
    }

    [Fact]
    public void AClosedSlotShowsItsTimerAndTheEventFollowsTheServer()
    {
        // tickets_remaining_device 0 with time_remaining_device 90 shows SLOT CLOSED with a timer
        // of 00:01:30. special_event 1 turns the event on, stores block_id and places a meteorite.
        Connection.CheckUserCallback(Json("{\"error_message\":\"\",\"tickets_remaining_device\":0,\"time_remaining_device\":90,\"fb_link\":\"f\",\"ref_code\":\"R\",\"blacklist\":0,"
            + "\"special_event\":1,\"time_remaining\":300,\"energy_remaining\":20,\"block_id\":\"B7\"}"));
        Assert.Equal("SLOT CLOSED", PopupTitle);
        Assert.Equal("00:01:30", Popups.timerText.text);
        Assert.True(GameProperties.instance.meteoriteState);
        Assert.Equal("B7", GameProperties.instance.meteoriteServerID);
        Assert.NotNull(Object.FindObjectOfType<Meteorite>());

        // A reply with tickets left closes the popup and takes the meteorite's health and time
        // from energy_remaining and time_remaining.
        Connection.CheckUserCallback(Json("{\"tickets_remaining_device\":3,\"time_remaining_device\":0,\"fb_link\":\"f\",\"ref_code\":\"R\",\"blacklist\":0,"
            + "\"special_event\":1,\"time_remaining\":100,\"energy_remaining\":5,\"block_id\":\"B7\"}"));
        Assert.Null(PopupTitle);
        Assert.Equal(5, GameProperties.instance.meteoriteHP);
        Assert.Equal(100f, GameProperties.instance.meteoriteTime);

        // special_event 0 ends the event and clears the block id, and the meteorite object is gone
        // 3 seconds later.
        Connection.CheckUserCallback(Json("{\"tickets_remaining_device\":3,\"time_remaining_device\":0,\"fb_link\":\"f\",\"ref_code\":\"R\",\"blacklist\":0,\"special_event\":0}"));
        Assert.False(GameProperties.instance.meteoriteState);
        Assert.Equal(string.Empty, GameProperties.instance.meteoriteServerID);
        Do("wait 3");
        Assert.Null(Object.FindObjectOfType<Meteorite>());
    }

    [Fact]
    public void TheMeteoriteEventIsFoughtWithMissilesUntilDestroyed()
    {
        NextDraw(v => v < 0.2f);
        Do("SceneSlotGame OnButtonSpin");
        Assert.True(Popups.loginPanel.activeSelf);
        Do("PopupsManager Login me@example.com");

        Assert.Equal("<color=yellow>NEW OCTOPUS!</color>", PopupTitle);
        string block = GameProperties.instance.meteoriteServerID;
        int energy = server.EnergyOf(block);
        Assert.Equal(SlotGame.instance.winMeteorite.healtPoints, energy);
        Assert.Equal(1f, GameObject.Find("MeteoriteHPBar").GetComponent<Slider>().value);
        Do("PopupsManager OnButton");

        // Two missiles in flight: each hit takes the damage of the spin that fired it (1 + 2).
        NextDraw(v => v < 0.2f, v => v < 0.5f);
        Do("SceneSlotGame OnButtonSpin");
        NextDraw(v => v < 0.2f, v => v >= 0.5f && v < 0.75f);
        Do("SceneSlotGame OnButtonSpin");
        Do("wait 3");
        Assert.Equal(energy - 3, server.EnergyOf(block));

        for (int shot = 0; shot < 40 && GameProperties.instance.meteoriteState; shot++)
        {
            NextDraw(v => v < 0.2f);
            Do("SceneSlotGame OnButtonSpin");
            Assert.NotNull(Object.FindObjectOfType<Missile>());
            Do("wait 3");
            Assert.Equal(server.EnergyOf(block) < 0 ? 0 : server.EnergyOf(block), GameProperties.instance.meteoriteHP);
        }

        Assert.False(GameProperties.instance.meteoriteState);
        Assert.Equal(-1, server.EnergyOf(block));
        Assert.Null(GameObject.Find("MeteoriteHPBar"));
    }

    [Fact]
    public void AMeteoriteHidesBehindAPrizeAndVanishesWhenItsTimeRunsOut()
    {
        // A 2-second event. An ordinary spin hides the meteorite and its bar, and a claim brings
        // both back into the fight.
        Connection.CheckUserCallback(Json("{\"tickets_remaining_device\":3,\"time_remaining_device\":0,\"fb_link\":\"f\",\"ref_code\":\"R\",\"blacklist\":0,"
            + "\"special_event\":1,\"time_remaining\":2,\"energy_remaining\":20,\"block_id\":\"B7\"}"));
        Assert.Equal(MeteoriteState.IN_FIGHT, Object.FindObjectOfType<Meteorite>().state);
        NextDraw(v => v >= 0.2f);
        Do("SceneSlotGame OnButtonSpin");
        Assert.Equal(MeteoriteState.HIDE, Object.FindObjectOfType<Meteorite>().state);
        Assert.Null(GameObject.Find("MeteoriteHPBar"));

        Do("ClaimButton Claim");
        Assert.Equal(MeteoriteState.IN_FIGHT, Object.FindObjectOfType<Meteorite>().state);
        Assert.NotNull(GameObject.Find("MeteoriteHPBar"));
        NextDraw(v => v >= 0.2f);
        Do("SceneSlotGame OnButtonSpin");
        Assert.Equal(MeteoriteState.HIDE, Object.FindObjectOfType<Meteorite>().state);

        // Once its time runs out, the event ends while the meteorite stays hidden, and 3 seconds
        // later it leaves the scene.
        Do("wait 2.5");
        Assert.False(GameProperties.instance.meteoriteState);
        Assert.Equal(MeteoriteState.HIDE, Object.FindObjectOfType<Meteorite>().state);
        Do("wait 3");
        Assert.Null(Object.FindObjectOfType<Meteorite>());
    }

    [Fact]
    public void ARefusedDamageOrLevelShowsAnError()
    {
        // An unknown block id makes MeteoriteDamage show CANNON FIRED at once. The Unavailable
        // Data Request message follows once the reply settles.
        GameProperties.instance.meteoriteServerID = "nope";
        Connection.MeteoriteDamage(1, 1);
        Assert.Equal("<color=yellow>CANNON FIRED</color>", PopupTitle);
        Program.Settle();
        Assert.Equal("Unavailable Data Request", Popups.messageText.text);

        GameProperties.instance.userEmail = "me@example.com";
        // A null level reply shows the same message, clears the email and ends the event.
        Connection.GetMeteoriteLevelCallback(Json(null));
        Assert.Equal("Unavailable Data Request", Popups.messageText.text);
        Assert.Equal(string.Empty, GameProperties.instance.userEmail);
        Assert.False(GameProperties.instance.meteoriteState);
    }

    [Fact]
    public void RankingFillsThePanelOrShowsTheError()
    {
        // Ranking while logged out shows the missing user message without opening the panel.
        Do("ConnectionManager GetRankingStats");
        Assert.False(GameObject.Find("SceneSlotGame").GetComponent<SceneSlotGame>().rankingPanel.activeSelf);
        Assert.Equal("missing user", Popups.messageText.text);
        Do("PopupsManager OnButton");
        Assert.Null(PopupTitle);

        Login();
        string screen = Do("ConnectionManager GetRankingStats");
        Assert.Contains("RankingPanel/Rank1: 1. me@example.com  0 SAT", screen);

        // For an unknown user with 50 seconds until unlock, pressing the error popup's button ends
        // on SLOT CLOSED. With the server stopped, ranking shows an Error popup.
        GameProperties.instance.userEmail = "nobody@example.com";
        GameProperties.instance.timeUntilUnlock = 50f;
        Do("ConnectionManager GetRankingStats");
        Do("PopupsManager OnButton");
        Assert.Equal("SLOT CLOSED", PopupTitle);

        server.Stop();
        Do("ConnectionManager GetRankingStats");
        Assert.Equal("Error", PopupTitle);
    }

    [Fact]
    public void VersionCheckPassesAndReconnects()
    {
        // The Reconnect popup's button clears it while the server answers. With the server
        // stopped, Reconnect reports Connection time out, and that popup's button requests a quit.
        Popups.ShowPopup(PopupsManager.State.RECONNECT, "ERROR", "SERVER TIME OUT", true, "Reconnect", Connection.gameObject, "Reconnect");
        Do("PopupsManager OnButton");
        Assert.Null(PopupTitle);

        server.Stop();
        Do("ConnectionManager Reconnect");
        Assert.Equal("Connection time out", Popups.messageText.text);
        Do("PopupsManager OnButton");
        Assert.True(Player.quitRequested);
    }

    [Fact]
    public void TheServerMessageReachesItsCaller()
    {
        JSONObject reply = null;
        GameObject caller = new GameObject("Caller");
        caller.AddComponent<MessageCatcher>().got = data => reply = data;

        APIRequest.instance.CheckServerMessage(caller, "Got");
        Program.Settle();

        Assert.Equal("Welcome! Claim your satoshis every day.", reply["message"].str);
    }
}

/// <summary>
/// Receives a reply by method name and forwards it to got, which must be set before the reply
/// arrives.
/// </summary>
public class MessageCatcher : MonoBehaviour
{
    public System.Action<JSONObject> got;
    public void Got(JSONObject data) => got(data);
}

public class UpdateTests : GameTest
{
    public UpdateTests() : base("2.0", "https://example.com/slot.apk") { }

    [Fact]
    public void ANewerVersionAsksForTheUpdate()
    {
        Do("ConnectionManager Reconnect");
        Assert.Equal("<color=yellow>UPDATE</color>", PopupTitle);
        Do("PopupsManager OnButton");
        Assert.Contains("OpenURL: https://example.com/slot.apk", output.ToString());
    }
}

public class NoDownloadTests : GameTest
{
    public NoDownloadTests() : base("2.0") { }

    [Fact]
    public void AnotherVersionWithNoDownloadGoesOnPlaying()
    {
        Do("ConnectionManager Reconnect");
        Assert.Null(PopupTitle);
    }
}
