// Stand-in for the game's server and file CDN: the command-line start; not the real server's code.
using System;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		/// <summary>dotnet run --project stubs/GameServer -- [--port 8090] [--resources DIR] [--data DIR]</summary>
		public static int Main(string[] args)
		{
			int port = 8090;
			string resources = null, data = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--resources") resources = args[i + 1];
				else if (args[i] == "--data") data = args[i + 1];
				else { Console.Error.WriteLine("usage: GameServer [--port N] [--resources DIR] [--data DIR]"); return 2; }
			}
			var server = new Server(data, resources);
			server.Start(port);
			Console.WriteLine("GameServer stand-in listening on 127.0.0.1:" + server.Port + " (set http_proxy=http://127.0.0.1:" + server.Port + ")");
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
