// Stand-in for the game's server: the console program. It listens on 127.0.0.1 at the port given
// (the config's SERVER_PORT, 7777, by default), with the asset server (AssetServer.cs) at the port
// of the config's ASSET_BUNDLE_URL, and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DefaultPort = 7777;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
			StandInServer server = new StandInServer(port);
			server.Start();
			Console.WriteLine("Stand-in server listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
