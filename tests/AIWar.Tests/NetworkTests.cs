using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AIWar;
using AIWar.Windows;
using Xunit;

namespace AIWar.Tests
{
	public class NetworkTests
	{
		// The game window set up as WindowsTests does, hosting a new game: the lobby, a map, the server started.
		static GameForm HostNewGame()
		{
			GameForm game = (GameForm)typeof(WindowsTests).GetMethod("Game", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			game.SetRunStatus(RunStatus.GameStart); // at the start menu, whatever ran before
			game.GameSettings.LastNumberOfPlanets = 20;
			OpenLobbyAsHost();
			return game;
		}

		// Apart, so that Mono makes the Lobby window (beforefieldinit: when a method naming it is compiled) after the game window
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void OpenLobbyAsHost()
		{
			Lobby.Instance.StartDisplay(true);
		}

		// The game loop's polling (GameForm.7), until Done or ten seconds.
		static bool Poll(Func<bool> Done)
		{
			for (int i = 0; i < 1000 && !Done(); i++)
			{
				NetworkClientWrapper.Instance.CheckClient();
				NetworkServerWrapper.Instance.CheckServer();
				Thread.Sleep(10);
			}
			return Done();
		}

		[Fact]
		public void AClientOnLoopbackJoinsTheHostAndReceivesItsLobbyUpdates()
		{
			GameForm game = HostNewGame();
			Assert.True(NetworkServerWrapper.Instance.IsServerRunning);
			game.players[0].Name = "Host"; // the joining player (this machine's settings) takes another name
			try
			{
				// One GameForm plays both sides here; as the joining side it connects to the address typed (FindLANGames)
				game.IsGameHost = false;
				game.GameSettings.LastManualServerIP = IPAddress.Loopback.ToString();
				game.TryConnection(null, EventArgs.Empty);
				Assert.True(Poll(() => game.LocalPlayerNumber != 0));
				int joined = game.LocalPlayerNumber;
				Assert.True(NetworkClientWrapper.Instance.IsClientRunning);
				Assert.Equal(PlayerType.Player, game.players[joined].Type);

				// A lobby update the host sends to the clients only (not to itself) arrives through the socket
				game.IsGameHost = true;
				game.LocalPlayerNumber = 0;
				game.Options.AutoAIProgressMinutes = 7;
				game.SendLobbyGameOptionsUpdate(-1);
				game.Options.AutoAIProgressMinutes = 0;
				Assert.True(Poll(() => game.Options.AutoAIProgressMinutes == 7));
			}
			finally
			{
				NetworkClientWrapper.Instance.ShutDown(true);
				NetworkServerWrapper.Instance.ShutDown(true);
			}
		}

		[Fact]
		public void ASaveHasTheVersionThenOneMessagePerLine()
		{
			GameForm game = HostNewGame();
			NetworkServerWrapper.Instance.ShutDown(true);
			string file = Path.Combine(Path.GetTempPath(), "AIWarNetworkTests.sav");
			game.DoSaveGame(file, false);
			string[] lines = File.ReadAllLines(file);

			Assert.Equal(game.GameVersion + "|" + game.GameVersionInternal, lines[0]);
			Assert.Equal(1 + 1 + game.players.Length + game.planets.Count + game.JournalEntries.Count + 2, lines.Length);
			Assert.StartsWith((int)NetworkMessageType.C_ClearEntireGame + "|", lines[1]);
			Assert.StartsWith((int)NetworkMessageType.C_SyncPlayer + "|", lines[2]);
			Assert.StartsWith((int)NetworkMessageType.C_SyncPlanet + "|", lines[2 + game.players.Length]);
			Assert.StartsWith((int)NetworkMessageType.C_SyncComplete + "|", lines[lines.Length - 1]);
			File.Delete(file);
		}
	}
}
