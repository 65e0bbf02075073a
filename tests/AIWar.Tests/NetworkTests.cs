using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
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
			GameForm game = WindowsTests.Game();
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

		// The host's Start in the lobby (apart, as above)
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void StartLobbyGame()
		{
			// StartOrReady is not public, so it is called through reflection.
			typeof(Lobby).GetMethod("StartOrReady", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Lobby.Instance, null);
		}

		// The one game window as the machine of player 0 (the host) or of a joined player
		static void PlayAs(int Player)
		{
			GameForm.Instance.IsGameHost = Player == 0;
			GameForm.Instance.LocalPlayerNumber = Player;
		}

		// One GameForm plays both sides here: as the joining side (the host's player taking another name) it connects to the
		// address typed (FindLANGames) and waits for the host's map, the last of what the host sends a new player
		static int JoinOverLoopback(GameForm Game)
		{
			Planet hostsMap = Game.planets[0];
			// The joining side uses the same window, so the host's player is renamed; the joined
			// player is then found by CurrentPlayerName.
			Game.players[0].Name = "Host";
			Game.IsGameHost = false;
			Game.GameSettings.LastManualServerIP = IPAddress.Loopback.ToString();
			Game.TryConnection(null, EventArgs.Empty);
			Assert.True(Poll(() => Game.planets[0] != hostsMap, -1));
			return Array.FindIndex(Game.players, p => p.Name == Game.GameSettings.CurrentPlayerName);
		}

		// The game loop's polling (GameForm.RunNextCycle), until Done or ten seconds; with a Joined player (-1: the one joining, until
		// the host numbers it), the client polls as that player's machine and the server as the host.
		static bool Poll(Func<bool> Done, int Joined = 0)
		{
			// The joining client goes as player 0 until the host gives it a number.
			int client = Math.Max(0, Joined);
			// A thousand rounds of 10 ms is the ten-second limit.
			for (int i = 0; i < 1000 && !Done(); i++)
			{
				if (Joined != 0)
				{
					GameForm.Instance.IsGameHost = false;
					GameForm.Instance.LocalPlayerNumber = client;
				}
				NetworkClientWrapper.Instance.CheckClient();
				if (Joined != 0)
				{
					// Keeps the number the client side may have just been given before switching
					// back to the host.
					client = GameForm.Instance.LocalPlayerNumber;
					PlayAs(0);
				}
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
			try
			{
				int joined = JoinOverLoopback(game);
				Assert.True(NetworkClientWrapper.Instance.IsClientRunning);
				Assert.Equal(PlayerType.Player, game.players[joined].Type);

				// A lobby update the host sends to the clients only (not to itself) arrives through the socket
				PlayAs(0);
				game.Options.AutoAIProgressMinutes = 7;
				game.SendLobbyGameOptionsUpdate(-1);
				// Cleared locally, so the value 7 can only come back through the socket.
				game.Options.AutoAIProgressMinutes = 0;
				Assert.True(Poll(() => game.Options.AutoAIProgressMinutes == 7));
			}
			finally
			{
				// The wrappers are static singletons; shutting both down keeps the next test from
				// finding a server or client still running.
				NetworkClientWrapper.Instance.ShutDown(true);
				NetworkServerWrapper.Instance.ShutDown(true);
			}
		}

		[Fact]
		public void AClientThatLostTheHostInAGameReconnectsWhenItSaysYesAndGetsTheGameAgain()
		{
			GameForm game = HostNewGame();
			try
			{
				// A client joins the lobby and is ready; the host starts the game, which the client then plays at its home
				int joined = JoinOverLoopback(game);
				game.players[joined].IsReadyToStart = true;
				PlayAs(0);
				StartLobbyGame();
				Func<bool> atJoinedHome = () => game.CurrentPlanet != null && game.CurrentPlanet.ControllingPlayer == joined;
				Assert.True(Poll(atJoinedHome, joined));
				game.ConsecutiveTurnCount = 1; // turns played (one window on both sides plays none: the host's own turn reports go through the client's socket)

				// The line to the host is lost: the game loop asks whether to reconnect, Y answers
				((NetworkConnection)typeof(NetworkClientWrapper).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NetworkClientWrapper.Instance)).Close(true);
				Assert.True(Poll(() => game.DisconnectedFromServer, joined));
				PlayAs(joined);
				// A renderer is present only for the one cycle that shows the reconnect question,
				// then removed again.
				game.renderer = new Direct3DRenderer(null);
				WindowsTests.Cycles(1);
				game.renderer = null;
				Assert.StartsWith(Language.Current.GetValue("Reconnect"), game.YesNoText);
				game.ButtonDownFirst(Keys.Y);

				// The host takes the player back by name and syncs every machine again, its own first: the client's sync ends at its home
				Assert.True(Poll(() => game.ConsecutiveTurnCount == 0 && atJoinedHome(), joined));
				Assert.Equal(RunStatus.Running, game.RunStatus);
				Assert.True(NetworkClientWrapper.Instance.IsClientRunning);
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
			// The version line, the clear, one line per player, planet and journal entry, and two
			// more, the last of which is the sync completion.
			Assert.Equal(1 + 1 + game.players.Length + game.planets.Count + game.JournalEntries.Count + 2, lines.Length);
			Assert.StartsWith((int)NetworkMessageType.C_ClearEntireGame + "|", lines[1]);
			Assert.StartsWith((int)NetworkMessageType.C_SyncPlayer + "|", lines[2]);
			// Planets follow straight after all the players.
			Assert.StartsWith((int)NetworkMessageType.C_SyncPlanet + "|", lines[2 + game.players.Length]);
			Assert.StartsWith((int)NetworkMessageType.C_SyncComplete + "|", lines[lines.Length - 1]);
			File.Delete(file);
		}
	}
}
