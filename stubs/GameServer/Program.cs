// A plain stand-in for the slot game's server, NOT the real one: the console entry point.
// Usage: GameServer [--port N] [--version V] [--download-url URL] [--lock-seconds N]
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal static class Program
{
    static int Main(string[] args)
    {
        int port = 5080, lockSeconds = 3600;
        string version = "1.0", downloadUrl = null;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            bool ok = value != null;
            switch (args[i])
            {
                case "--port": ok = ok && int.TryParse(value, out port) && port > 0 && port < 65536; break;
                case "--version": version = value; break;
                case "--download-url": downloadUrl = value; break;
                case "--lock-seconds": ok = ok && int.TryParse(value, out lockSeconds) && lockSeconds >= 0; break;
                default: ok = false; break;
            }
            if (!ok)
            {
                Console.Error.WriteLine("Bad option near '" + args[i] + "'.");
                Console.Error.WriteLine("Usage: GameServer [--port N] [--version V] [--download-url URL] [--lock-seconds N]");
                return 2;
            }
            i++;
        }

        using var stopped = new ManualResetEventSlim();
        Action<PosixSignalContext> onSignal = ctx => { ctx.Cancel = true; stopped.Set(); };
        using var sigInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
        using var sigTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);

        using var server = new GameServer(port, version, downloadUrl, lockSeconds);
        server.Start();
        Console.WriteLine("Game server stand-in listening on " + server.Address);
        stopped.Wait();
        Console.WriteLine("Game server stand-in stopped.");
        return 0;
    }
}
