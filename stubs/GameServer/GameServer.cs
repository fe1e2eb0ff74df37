// A plain stand-in for the slot game's server, NOT the real one. It answers the client's
// form-encoded POSTs (see src/APIRequest.cs) with JSON shaped as src/ConnectionManager.cs reads it.
// All state lives in memory and is lost when the process ends.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

/// <summary>Plain in-memory stand-in for the game's server (global namespace).</summary>
public sealed class GameServer : IDisposable
{
    /// <summary>Placeholder shared secret appended to every hash (the client uses the same one).</summary>
    public const string SECRET_KEY = "YOUR_SECRET_KEY";

    const int StartTickets = 3;
    const string NoClaims = "No claims left, come back later";

    /// <summary>Fields hashed per endpoint, in ascending Order (as in APIRequest.cs).</summary>
    static readonly Dictionary<string, string[]> HashedFields = new Dictionary<string, string[]>
    {
        ["server_status"] = new[] { "timestamp" },
        ["random_value_spec"] = new[] { "timestamp" },
        ["check_user"] = new[] { "user", "device_id", "timestamp" },
        ["ranking"] = new[] { "user", "timestamp" },
        ["meteorite_level"] = new[] { "username", "unique_id", "device_id" },
        ["meteorite_damage"] = new[] { "username", "unique_id", "device_id" },
        ["pay_user"] = new[] { "user", "amount", "device_id", "unique_id" },
        ["server_message"] = new string[0],
    };

    static readonly int[] BlockEnergy = { 10, 20, 30, 50, 80 };  // block_sub_type 1..5
    static readonly int[] HitPower = { 1, 2, 4, 6, 10 };         // hit_sub_type 1..5
    static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    class Account { public string User, RefCode, FbLink, FriendRef; public float Paid; }
    class Device { public int Tickets = StartTickets; public long LockUntil; }
    class Block { public string Id, User; public int Energy; public long ExpiresAt; }

    readonly int port, lockSeconds;
    readonly string version, downloadUrl, message;
    readonly object gate = new object();
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
    readonly Dictionary<string, Block> blocks = new Dictionary<string, Block>();            // by block id
    readonly Dictionary<string, string> blockOfUser = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    int nextBlock = 1;
    HttpListener listener;
    Task loop;

    /// <summary>Seconds a new meteorite block lives.</summary>
    const int BlockSeconds = 600;

    public GameServer(int port, string version = "1.0", string downloadUrl = null, int lockSeconds = 3600,
        string message = "Welcome! Claim your satoshis every day.")
    {
        this.port = port;
        this.version = version;
        this.downloadUrl = downloadUrl;
        this.lockSeconds = lockSeconds;
        this.message = message;
    }

    /// <summary>The base address, e.g. http://127.0.0.1:5080/ .</summary>
    public string Address => "http://127.0.0.1:" + port + "/";

    public void Start()
    {
        listener = new HttpListener();
        listener.Prefixes.Add(Address);
        listener.Start();
        loop = Task.Run(Serve);
    }

    public void Stop()
    {
        HttpListener l = listener;
        listener = null;
        if (l == null) return;
        try { l.Close(); } catch (ObjectDisposedException) { }
        try { loop?.Wait(2000); } catch (AggregateException) { }
    }

    public void Dispose() => Stop();

    // ---- state readers for tests ------------------------------------------------------------

    /// <summary>Tickets the device has now (refilled if its lock ended); -1 for a device never seen.</summary>
    public int TicketsOf(string deviceId)
    {
        lock (gate) return devices.ContainsKey(deviceId ?? "") ? DeviceOf(deviceId).Tickets : -1;
    }

    /// <summary>Total paid to the user so far; 0 for an unknown user.</summary>
    public float PaidTo(string user)
    {
        lock (gate) return accounts.TryGetValue(user ?? "", out Account a) ? a.Paid : 0f;
    }

    /// <summary>Energy left in the live block with this id; -1 if there is no such live block.</summary>
    public int EnergyOf(string blockId)
    {
        lock (gate) return LiveBlock(blockId)?.Energy ?? -1;
    }

    // ---- transport --------------------------------------------------------------------------

    void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener?.GetContext(); }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
            if (ctx == null) return;
            try { Answer(ctx); }
            catch (Exception e)
            {
                Console.Error.WriteLine("Game server stand-in: " + e.Message);
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
        string action = path.Substring(path.LastIndexOf('/') + 1);
        NameValueCollection form = ctx.Request.QueryString;
        if (ctx.Request.HasEntityBody)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
        }

        int status = 200;
        JsonObject reply;
        if (!HashedFields.TryGetValue(action, out string[] hashed))
        {
            status = 404;
            reply = Fail("unknown action");
        }
        else if (!HashMatches(form, hashed))
        {
            reply = Fail("invalid hash");
        }
        else
        {
            try { lock (gate) reply = Handle(action, form); }
            catch (Exception e) { status = 500; reply = Fail("server error: " + e.Message); }
        }

        byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString());
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    /// <summary>The hash rule: the hashed values in order, nothing between them, then the key.</summary>
    public static string ComputeHash(IEnumerable<string> valuesInOrder)
    {
        string text = string.Concat(valuesInOrder.Select(v => v ?? "")) + SECRET_KEY;
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }

    static bool HashMatches(NameValueCollection form, string[] hashed)
    {
        string expected = ComputeHash(hashed.Select(name => form[name]));
        return string.Equals(form["hash"] ?? "", expected, StringComparison.OrdinalIgnoreCase);
    }

    // ---- endpoints --------------------------------------------------------------------------

    JsonObject Handle(string action, NameValueCollection f)
    {
        switch (action)
        {
            case "server_status":
                var s = Ok();
                s["version"] = version;
                if (downloadUrl != null) s["downloadUrl"] = downloadUrl;
                return s;
            case "random_value_spec": return Ok();
            case "check_user": return CheckUser(f);
            case "pay_user": return PayUser(f);
            case "ranking": return Ranking(f);
            case "meteorite_level": return MeteoriteLevel(f);
            case "meteorite_damage": return MeteoriteDamage(f);
            default:
                var m = Ok();
                m["message"] = message;
                return m;
        }
    }

    JsonObject CheckUser(NameValueCollection f)
    {
        string user = (f["user"] ?? "").Trim(), deviceId = f["device_id"] ?? "";
        if (string.IsNullOrEmpty(f["game_id"])) return Fail("Missing Game Id");
        if (string.IsNullOrEmpty(f["timestamp"])) return Fail("missing timestamp");
        if (deviceId == "") return Fail("missing device");
        if (user == "") return Fail("missing user");
        if (!EmailPattern.IsMatch(user)) return Fail("Invalid user: user is not a valid email.");

        if (!accounts.TryGetValue(user, out Account account))
        {
            string refCode = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(user.ToLowerInvariant()))).Substring(0, 8);
            account = new Account
            {
                User = user,
                RefCode = refCode,
                FbLink = "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString("https://slot.example/ref/" + refCode),
                FriendRef = f["ref"] ?? "",
            };
            accounts[user] = account;
        }

        Device device = DeviceOf(deviceId);
        bool canClaim = device.Tickets > 0 && device.LockUntil == 0;
        var r = canClaim ? Ok() : Fail("", NoClaims);
        r["tickets_remaining_device"] = device.Tickets;
        r["time_remaining_device"] = SecondsLeft(device.LockUntil);
        r["fb_link"] = account.FbLink;
        r["ref_code"] = account.RefCode;
        r["blacklist"] = 0;
        Block block = blockOfUser.TryGetValue(user, out string blockId) ? LiveBlock(blockId) : null;
        r["special_event"] = block != null ? 1 : 0;
        if (block != null)
        {
            r["time_remaining"] = SecondsLeft(block.ExpiresAt);
            r["energy_remaining"] = block.Energy;
            r["block_id"] = block.Id;
        }
        return r;
    }

    JsonObject PayUser(NameValueCollection f)
    {
        string text = f["amount"] ?? "";
        if (!(float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount)
              || float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out amount))
            || !(amount > 0) || float.IsInfinity(amount))
            return Fail("Invalid amount");
        if (!accounts.TryGetValue((f["user"] ?? "").Trim(), out Account account))
            return Fail("missing user");
        if (string.IsNullOrEmpty(f["device_id"])) return Fail("missing device");

        Device device = DeviceOf(f["device_id"]);
        bool paid = device.Tickets > 0 && device.LockUntil == 0;
        if (paid)
        {
            device.Tickets--;
            account.Paid += amount;
            if (device.Tickets == 0) device.LockUntil = Now() + lockSeconds * 1000L;
        }
        string msg = paid ? "" : NoClaims;
        var r = new JsonObject { ["success"] = paid ? 1 : 0, ["error_message"] = msg, ["message"] = msg };
        r["tickets_remaining_device"] = device.Tickets;
        r["time_remaining_device"] = SecondsLeft(device.LockUntil);
        if (paid) r["amount"] = amount;
        return r;
    }

    JsonObject Ranking(NameValueCollection f)
    {
        if (!accounts.ContainsKey((f["user"] ?? "").Trim())) return Fail("missing user");
        var list = new JsonArray();
        foreach (Account a in accounts.Values.OrderByDescending(a => a.Paid).ThenBy(a => a.User, StringComparer.Ordinal).Take(10))
            list.Add(new JsonObject { ["user"] = a.User, ["amount"] = a.Paid });
        var r = Ok();
        r["ranking"] = list;
        return r;
    }

    JsonObject MeteoriteLevel(NameValueCollection f)
    {
        if (!accounts.TryGetValue((f["username"] ?? "").Trim(), out Account account)) return Fail("missing user");
        if (!int.TryParse(f["block_sub_type"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int sub)
            || sub < 1 || sub > BlockEnergy.Length)
            return Fail("invalid block");

        if (blockOfUser.TryGetValue(account.User, out string old)) blocks.Remove(old);
        var block = new Block
        {
            Id = "B" + nextBlock++,
            User = account.User,
            Energy = BlockEnergy[sub - 1],
            ExpiresAt = Now() + BlockSeconds * 1000L,
        };
        blocks[block.Id] = block;
        blockOfUser[account.User] = block.Id;
        return BlockReply(block);
    }

    JsonObject MeteoriteDamage(NameValueCollection f)
    {
        if (!int.TryParse(f["hit_sub_type"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int sub)
            || sub < 1 || sub > HitPower.Length)
            return Fail("invalid hit");
        Block block = LiveBlock(f["block_id"]);
        if (block == null) return Fail("unknown block");

        block.Energy = Math.Max(0, block.Energy - HitPower[sub - 1]);
        JsonObject r = BlockReply(block);
        if (block.Energy == 0)  // destroyed: the user's event ends
        {
            blocks.Remove(block.Id);
            blockOfUser.Remove(block.User);
        }
        return r;
    }

    // ---- helpers ----------------------------------------------------------------------------

    static long Now() => Environment.TickCount64;

    /// <summary>Whole seconds until the given tick, rounded up; 0 if none or past.</summary>
    static int SecondsLeft(long until) => until <= 0 ? 0 : (int)Math.Max(0, (until - Now() + 999) / 1000);

    /// <summary>The device's record, made with 3 tickets on first sight and refilled when its lock has ended.</summary>
    Device DeviceOf(string deviceId)
    {
        if (!devices.TryGetValue(deviceId, out Device d)) devices[deviceId] = d = new Device();
        if (d.LockUntil != 0 && d.LockUntil <= Now()) { d.Tickets = StartTickets; d.LockUntil = 0; }
        return d;
    }

    /// <summary>The block if it exists, has not expired and has energy left; expired ones are dropped.</summary>
    Block LiveBlock(string blockId)
    {
        if (blockId == null || !blocks.TryGetValue(blockId, out Block b)) return null;
        if (b.ExpiresAt > Now() && b.Energy > 0) return b;
        blocks.Remove(b.Id);
        if (blockOfUser.TryGetValue(b.User, out string id) && id == b.Id) blockOfUser.Remove(b.User);
        return null;
    }

    static JsonObject BlockReply(Block b)
    {
        var r = Ok();
        r["block_id"] = b.Id;
        r["time_remaining"] = SecondsLeft(b.ExpiresAt);
        r["energy_remaining"] = b.Energy;
        return r;
    }

    static JsonObject Ok() => new JsonObject { ["success"] = 1, ["error_message"] = "" };

    /// <summary>success 0 with the error text; message (what the pay popup shows) is the error unless given.</summary>
    static JsonObject Fail(string error, string msg = null)
    {
        return new JsonObject { ["success"] = 0, ["error_message"] = error, ["message"] = msg ?? error };
    }
}
