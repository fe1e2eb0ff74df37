using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh game: the host's scene against a new game server stand-in on a loopback
/// port, new saved settings and new game state.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameServer server;
    protected readonly StringWriter output = new StringWriter();
    protected readonly StringWriter log = new StringWriter();

    protected GameTest(string version = "1.0", string downloadUrl = null)
    {
        int port = FreePort();
        server = new GameServer(port, version, downloadUrl, 3600);
        server.Start();
        JSONConnector.serverUrl = server.Address;
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "slotgame-tests-" + Guid.NewGuid() + ".txt");
        Console.SetOut(output);
        Console.SetError(log);
        GameProperties._instance = null;
        typeof(ChancesTable).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scene.Load(false);
        Player.Run(2f);
        Program.Settle();
    }

    public void Dispose()
    {
        server.Dispose();
        File.Delete(PlayerPrefs.path);
    }

    protected static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Types one line into the host and waits for the server's answers.</summary>
    protected string Do(string line)
    {
        Program.Execute(line);
        Program.Settle();
        return Program.Screen();
    }

    protected void Login(string email = "me@example.com")
    {
        Do("LoginButton Login");
        Do("PopupsManager Login " + email);
    }

    /// <summary>Seeds the engine's Random so that its next draw (and the one after) satisfies the test's wish.</summary>
    protected static void NextDraw(Func<float, bool> wanted, Func<float, bool> then = null)
    {
        for (int seed = 1; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if (!wanted(UnityEngine.Random.value) || (then != null && !then(UnityEngine.Random.value))) continue;
            UnityEngine.Random.InitState(seed);
            return;
        }
    }

    protected static float Win() => float.Parse(GameObject.Find("WinText").GetComponent<UnityEngine.UI.Text>().text.Split(' ')[1]);

    protected static PopupsManager Popups => PopupsManager.instance;

    protected static string PopupTitle => Popups.popup.activeSelf ? Popups.titleText.text : null;

    protected static JSONObject Json(string text) => new JSONObject(text);
}
