/*
 * Carries the game's multiplayer traffic: lobby state (players, readiness, map, options, chat,
 * planet control) is packed into '|'-separated strings and sent by the host through
 * NetworkServerWrapper or by a client to the server through NetworkClientWrapper, chosen by
 * IsGameHost. Saving and network syncing share one path: DoFullSync switches the server wrapper
 * into logging mode and emits clear, player, planet, journal, foreground-object and completion
 * messages into GlobalMessageLog. That log is then either written to disk by DoSaveGame or
 * compressed and sent. DoLoadGame replays such a file line by line through ClientReceivingData
 * before taking the host role. SendTurnStarting flushes the commands that RequestGameCommand has
 * queued, and camera panning is also handled here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using Kjs.AppLife.Update.Controller;
using System.Threading;

namespace AIWar
{
	public partial class GameForm : Form
	{
		/// <summary>
		/// Sends one player's lobby settings. The update is sent only for the local player's own
		/// slot, for non-human slots when this machine hosts, or when DefinitelySend forces it. The
		/// host broadcasts when ToPlayer is negative and otherwise targets that player; a client
		/// always sends to the server.
		/// </summary>
		public void SendPlayerUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend)
		{
			Player p = players[PlayerNumber];

			if ((GameForm.Instance.IsGameHost && p.Type != PlayerType.Player) || LocalPlayerNumber == p.Number || DefinitelySend)
			{
				// Field order is number|type|color|name|difficulty|AI type|handicap|trial flag, so
				// the receiver must split on '|' in this same order.
				string state =
					PlayerNumber + "|" +
					(int)p.Type + "|" +
					p.Color + "|" +
					p.Name + "|" +
					p.AIDifficulty.RawValue + "|" +
					(int)p.AIType + "|" +
					p.Handicap + "|" +
					p.IsTrialPlayer;

				if (GameForm.Instance.IsGameHost)
				{
					// The first argument to SendGlobalMessage is what SendLobbyChat passes as
					// SendToSelf, so a broadcast also reaches the host, while a targeted resend
					// does not.
					if (ToPlayer < 0)
					{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlayerUpdate, state); }
					else
					{NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyPlayerUpdate, state, ToPlayer);}
				}
				else
				{NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerUpdate, state);}
			}
		}

		/// <summary>
		/// Uses the same send rule and routing as SendPlayerUpdate, but the payload is only
		/// "number|IsReadyToStart".
		/// </summary>
		public void SendReadinessUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend)
		{
			Player p = players[PlayerNumber];

			if ((GameForm.Instance.IsGameHost && p.Type != PlayerType.Player) || LocalPlayerNumber == p.Number || DefinitelySend)
			{
				string state =
					PlayerNumber + "|" +
					p.IsReadyToStart;

				if (GameForm.Instance.IsGameHost)
				{
					if (ToPlayer < 0)
					{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyReadinessUpdate, state); }
					else
					{NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyReadinessUpdate, state, ToPlayer);}
				}
				else
				{NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyReadinessUpdate, state);}
			}
		}

		/// <summary>
		/// Has no host check and always goes through the server wrapper. The payload is planet
		/// count|seed|IsFirst|style, and it is broadcast when ToPlayer is negative.
		/// </summary>
		public void SendLobbyMapUpdate(int NumberPlanets, int MapSeed, MapStyle MapStyle, int ToPlayer, bool IsFirst)
		{
			if (ToPlayer < 0)
			{NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle);return;}

			NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle, ToPlayer);
		}

		/// <summary>
		/// Sends the options state string to everyone when ToPlayer is negative, otherwise to that
		/// one player.
		/// </summary>
		public void SendLobbyGameOptionsUpdate(int ToPlayer)
		{
			if (ToPlayer < 0)
			{NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyGameOptionsUpdate, Options.CreateStateString());return;}

			NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyGameOptionsUpdate, Options.CreateStateString(), ToPlayer);
		}

		public void AddLobbyMessage(string Message, bool SendToAllPlayers)
		{
			// Lobby messages are dropped while the lobby window is hidden.
			if (AIWar.Windows.Lobby.Instance.Visible)
			{AIWar.Windows.Lobby.Instance.AddMessage(Message, SendToAllPlayers);}
		}

		/// <summary>
		/// Expects "sender|text". For example, "3|hello" gives sender 3 and the line "&lt;local
		/// short time&gt; - hello". Input that is empty, has no '|' or arrives during a tutorial is
		/// ignored. A sender prefix that is not numeric makes Convert.ToInt32 throw.
		/// </summary>
		public void AddIngameChatMessage(string Message, bool SendToAllPlayers)
		{
			if (Message == "" || Message.IndexOf("|") < 0 || this.CurrentTutorial != null){return;}
			int from = Convert.ToInt32(Message.Substring(0, Message.IndexOf("|")));
			string actual = DateTime.Now.ToShortTimeString() + " - " + Message.Substring(Message.IndexOf("|") + 1);

			// Only chat from the local player's team is kept, and only once a renderer exists to
			// build the TextLine.
			if (Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, from) && this.renderer != null)
			{
				Player localPlayer = players[LocalPlayerNumber];

				// Only 40 lines of chat are needed
				while (localPlayer.Messages.Count > 40)
				{localPlayer.Messages.RemoveAt(0);}

				// The oldest entries are trimmed before this line is appended, so the list holds
				// the new line plus up to 40 older ones.
				TextLine tl = new TextLine("", actual, FontType.ChatText, Configuration.ColorWhite, Configuration.ColorDarkSlateBlue, this.renderer);
				tl.IsNew = true;
				localPlayer.Messages.Add(tl);
			}
		}

		/// <summary>
		/// Only the host can force another player to disconnect; a client call does nothing.
		/// </summary>
		public void KickPlayer(int PlayerNumber)
		{
			if (IsGameHost)
			{NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_ForceDisconnect, "", PlayerNumber);}
		}

		/// <summary>
		/// The host broadcasts the chat directly; a client sends it to the server for relaying.
		/// </summary>
		public void SendLobbyChat(string Message, bool SendToSelf)
		{
			if (this.IsGameHost)
			{NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.C_LobbyChatMessage, Message);}
			else
			{NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyChatMessage, Message);}
		}

		public void SendIngameChat(string Message, bool SendToSelf)
		{
			if (this.IsGameHost)
			{NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.C_ChatMessage, Message);}
			else
			{NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ChatMessage, Message);}
		}

		/// <summary>
		/// Clients only; the host uses SendPlanetControlChangeNotice instead.
		/// </summary>
		public void SendPlanetControlRequest(int PlanetNumber, int ControllingPlayer)
		{
			if (this.IsGameHost){return;}

			NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlanetControlChangeRequest, PlanetNumber + "|" + ControllingPlayer);
		}

		/// <summary>
		/// Host only. The notice is broadcast with the send-to-self flag, so the host also receives
		/// it.
		/// </summary>
		public void SendPlanetControlChangeNotice(int PlanetNumber, int ControllingPlayer)
		{
			if (!this.IsGameHost){return;}

			NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlanetControlChange, PlanetNumber + "|" + ControllingPlayer);
		}

		/// <summary>
		/// Clients only. All local planet control is reset to -1 right after the query is sent, so
		/// until replies arrive every planet shows no controller.
		/// </summary>
		public void QueryAllPlanetControl()
		{
			if (this.IsGameHost){return;}

			NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyQueryAllPlanetControl, "");

			foreach (Planet p in planets)
			{p.SetControllingPlayer(-1);}
		}

		/// <summary>
		/// Single entry point for planet control changes. It picks the request or the notice based
		/// on host role, and each of those also checks the role itself.
		/// </summary>
		public void RequestPlanetControl(int PlanetNumber, int Player)
		{
			if (!GameForm.Instance.IsGameHost)
			{GameForm.Instance.SendPlanetControlRequest(PlanetNumber, Player);}
			else
			{GameForm.Instance.SendPlanetControlChangeNotice(PlanetNumber, Player);}
		}

		/// <summary>
		/// Loads a save by replaying its lines as if they were sync messages. It validates the
		/// version and expansions, and only then takes the host role, checks populations, starts
		/// the server and begins the game.
		/// </summary>
		public void DoLoadGame(string Filename)
		{
			this.HideAllWindows();

			AIWar.Windows.GameLoading.Instance.Show();
			AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame1"));

			string[] messages = null;
			int savedGSC = 0;
			bool showPopup = false;

			try
			{
				// The game loop stays frozen during the replay. The game is treated as non-host
				// local player 0 until the file has been validated and the host flag is set below.
				this.FreezeGameLoop = true;
				this.IsLoadingSavegame = true;
				GameForm.Instance.IsGameHost = false;
				GameForm.Instance.LocalPlayerNumber = 0;

				AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame2"));

				foreach(Player p in this.players)
				{p.Reset(true);}

				// Each line of the file is one logged sync message. The first line is the version
				// header that DoFullSync writes before anything else.
				messages = System.IO.File.ReadAllLines(Filename);

				AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame3"));

				try
				{
					string[] details = messages[0].Split('|');
					// Only the first field is the version, with any "Trial" marker stripped, so
					// trial and full saves compare alike.
					this.GameLoadingFromVersion = details[0].Replace("Trial", "");

					bool isOldVersion = false;

					// A string of exactly 48 characters is never flagged. Any other length is
					// flagged when it sorts after this build's GameVersion in a string comparison.
					if (this.GameLoadingFromVersion.Length >= 46 && this.GameLoadingFromVersion.Substring(46).Length == 2)
					{isOldVersion = false;}
					else
					{isOldVersion = this.GameLoadingFromVersion.CompareTo(this.GameVersion) > 0;}

					if (isOldVersion)
					{
						// When flagged, loading is refused only if this build's own version is not
						// numeric. The popup names both versions, and returning still runs the
						// finally block.
						try{Convert.ToDouble(this.GameVersion.Replace("Trial", ""));}
						catch
						{AIWar.Windows.StartGame.Instance.Show();ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + System.Environment.NewLine + Language.Current.GetValue("LoadFailed2") + this.GameLoadingFromVersion + Language.Current.GetValue("LoadFailed3") + this.GameVersion + Language.Current.GetValue("LoadFailed4") + this.GameLoadingFromVersion + Language.Current.GetValue("LoadFailed5"));return;}
					}

					// The second header field (written as GameVersionInternal by DoFullSync)
					// becomes savedGSC, which is passed later to the player population checks.
					if (details.Length > 1){savedGSC = Convert.ToInt32(details[1]);}
					// Parsing is used only as a check. A non-numeric version, or any other failure
					// in this header block, falls back to "0.90".
					Convert.ToDouble(this.GameLoadingFromVersion);
				}
				catch
				{this.GameLoadingFromVersion = "0.90";}

				double minVersion = 0.9;
				
				// Saves below 0.9 are rejected. For example, "0.85" gives 0.85 < 0.9 and the load
				// stops with a popup, while an unparsable version becomes 0.9 and passes.
				try{minVersion = Convert.ToDouble(this.GameLoadingFromVersion);}
				catch{minVersion = 0.9;}

				double startPoint = 0.9;

				if (minVersion < startPoint)
				{AIWar.Windows.StartGame.Instance.Show();ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + System.Environment.NewLine + Language.Current.GetValue("LoadFailed6") + startPoint + Language.Current.GetValue("LoadFailed7") + this.GameLoadingFromVersion + Language.Current.GetValue("LoadFailed8"));return;}

				// Messages are one state per line, separated by \n
				foreach (string message in messages)
				{ClientReceivingData(message);Application.DoEvents();}

				// Collects the full names of enabled expansions whose status is neither TrialOnly
				// nor Available, or that have no status entry. Names are joined with newlines.
				string disabled = "";

				if (this.Options.EnabledExpansions.Count > 0)
				{
					foreach (int id in this.Options.EnabledExpansions.Keys)
					{
						if (GameForm.ExpansionStatuses.ContainsKey(id))
						{
							switch (GameForm.ExpansionStatuses[id])
							{
								case ExpansionsStatus.TrialOnly: break;
								case ExpansionsStatus.Available: break;
								default: if (disabled != ""){disabled += System.Environment.NewLine;}
										 disabled += Language.Current.GetValue("Expansion" + id + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");break;
							}
						}
						else
						{if (disabled != ""){disabled += System.Environment.NewLine;}
						 disabled += Language.Current.GetValue("Expansion" + id + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");}
					}
				}

				// A save that needs a missing expansion, or that produced no planets, is
				// abandoned. Networking and the AI are stopped, the game is cleared and the load
				// screen is shown again.
				if (disabled != "" || this.planets.Count == 0)
				{
					NetworkServerWrapper.Instance.ShutDown(false);
					NetworkClientWrapper.Instance.ShutDown(false);
					AILoop.Instance.IsAIRunning = false;
					ClearEntireGame(true, true);
					this.SetRunStatus(RunStatus.GameStart, false);
					this.HideAllWindows();
					AIWar.Windows.LoadGame.Instance.StartDisplay();
					Application.DoEvents();

					if (disabled != ""){Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), disabled);}
					return;
				}

				// From here on this machine acts as host of the loaded game, which the later
				// server start and connection messages rely on.
				GameForm.Instance.IsGameHost = true;
				AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame4"));

				// The generator is seeded from the map seed and advanced 100 draws before it is
				// handed to the capturable population checks for AI players.
				MersenneTwister earlyPlanetRandom = new MersenneTwister(MapRandomSeed); for (int i = 0; i < 100; i++) {earlyPlanetRandom.Next();}

				int humanPlayerCount = 0;
				// The object count is taken before the population checks so that any change they
				// make can be detected below.
				int foregroundObjectCount = GameForm.Instance.globalFgObjectsInternal.Count;
				bool erroneousShipsCleared = AIStartup.CleanupErroneousShipPopulationsFromPreviousVersions();

				foreach (Player p in GameForm.Instance.players)
				{
					if (p.Type == PlayerType.Player){humanPlayerCount++;}
					if (p.Type != PlayerType.AI)
					{AIStartup.CheckPlayerPopulation(p, savedGSC);}
					else
					{AIStartup.CheckCapturablePopulation(p, earlyPlanetRandom);}
				}

				// Only show the popup if this is a non-trivial multiplayer game.
				if (humanPlayerCount > 1)
				{
					// For example, with two humans and one cleaned-up ship the popup flag is set,
					// and HasJustLoaded ends up false.
					if (erroneousShipsCleared || foregroundObjectCount != GameForm.Instance.globalFgObjectsInternal.Count)
					{showPopup = true;}
				}

				AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame10"));
			}
			catch (System.Exception Exc)
			{
				// Any failure during the load undoes the freeze and host flag, returns to the
				// start screen, and shows the exception text.
				this.FreezeGameLoop = false;
				GameForm.Instance.IsGameHost = false;
				AIWar.Windows.StartGame.Instance.Show();
				ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + System.Environment.NewLine + Exc);
				return;
			}
			finally
			{
				// Runs on every exit, including the early returns, so the version string and
				// loading flag never outlive the load.
				this.GameLoadingFromVersion = "";
				this.IsLoadingSavegame = false;
			}

			// The server is not started for a second game on the same machine or in a tutorial.
			if (!GameForm.IsSecondGameOnMachine && this.CurrentTutorial == null)
			{
				NetworkServerWrapper.Instance.StartServer();
				int i = 0;

				// Polls about 1000 times with 1 ms sleeps while pumping UI events. On timeout it
				// shows a popup and carries on with the load.
				while(!NetworkServerWrapper.Instance.IsServerRunning)
				{
					Application.DoEvents();
					Thread.Sleep(1);i++;if (i > 1000){ShowPopup(Language.Current.GetValue("CouldNotStartServerT"), Language.Current.GetValue("CouldNotStartServer1"));break;}
				}
			}

			// For each remote human player, a number|name message is sent with connection index
			// -1.
			foreach (Player p in this.players)
			{if (p.Type == PlayerType.Player && p.Number != this.LocalPlayerNumber)
			 {NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.S_RememberPlayerConnection, p.Number + "|" + p.Name, -1);}}

			AIWar.Windows.Lobby.Instance.BeginGameAfterFullSync();
			// Set last, so HasJustLoaded is false whenever the population popup condition was met.
			this.HasJustLoaded = !showPopup;
		}

		/// <summary>
		/// DoFullSync with IsForSave set fills GlobalMessageLog without sending anything. The log
		/// is then written out as the save file, and DoLoadGame reads that file back line by line.
		/// </summary>
		public void DoSaveGame(string Filename, bool ShowDialogs)
		{
			this.DoFullSync(true, false, ShowDialogs, false, -1);

			try
			{
				string directory = System.IO.Path.GetDirectoryName(Filename);
				// Creates a missing target folder and removes an existing file, so the append
				// below writes a fresh file rather than extending an old one.
				if (!System.IO.Directory.Exists(directory)){System.IO.Directory.CreateDirectory(directory);}

				if (System.IO.File.Exists(Filename)){System.IO.File.Delete(Filename);}

				System.IO.File.AppendAllText(Filename, NetworkServerWrapper.Instance.GlobalMessageLog.ToString());
			}
			catch (System.Exception Exc)
			{ShowModelessPopup(Language.Current.GetValue("SaveFailedT"), Language.Current.GetValue("SaveFailed1") + System.Environment.NewLine + Exc);}

			// The log is replaced even after a failed write, so the sync text is not held in
			// memory any longer.
			NetworkServerWrapper.Instance.GlobalMessageLog = new System.Text.StringBuilder();

			LogGameResult();

			AIWar.Windows.InGameMenu.Instance.Hide();
		}

		// SendBeginFromLobby -- sends a "Begin Game" message at the end of the sync.
		// JustForPlayerNumber -- sends the message per-player instead of globally.
		public void DoFullSync(bool IsForSave, bool IsForDump, bool ShowDialogs, bool SendBeginFromLobby, int JustForPlayerNumber)
		{
			// A client may still run this for a save; only the host syncs over the network.
			if (!this.IsGameHost && !IsForSave)
			{return;}
			if (ShowDialogs)
			{
				AIWar.Windows.GameLoading.Instance.Show();
				AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(IsForSave ? Language.Current.GetValue("StartingSave") : Language.Current.GetValue("StartingSyncPrep"));
			}

			int unitCount = 0;
			foreach (ForegroundObject fo in this.globalFgObjectsInternal.Values)
			{if (fo.IsPersisted || fo.IsPlayerUnit){unitCount++;}}

			// Capacity estimate for the string builders. For example, 1000 persisted units and 80
			// planets give 145000 + 23200 = 168200 characters.
			int TextBuildSize = unitCount * 145;
			int SbSize = 290 * this.planets.Count + TextBuildSize;

			// While this flag is set, every SendGlobalMessage call below is appended to
			// GlobalMessageLog instead of being sent. The header goes first so that the loader can
			// read it from the first line.
			NetworkServerWrapper.Instance.LogGlobalMessagesInsteadOfSending = true;
			NetworkServerWrapper.Instance.GlobalMessageLog = new System.Text.StringBuilder(SbSize);
			NetworkServerWrapper.Instance.GlobalMessageLog.Append(this.GameVersion + "|" + this.GameVersionInternal);

			// Very large syncs trigger a collection before the big strings are built.
			if (SbSize > 10000000)
			{System.GC.Collect();}

			List<string> planetTexts = new List<string>();
			List<string> playerTexts = new List<string>();
			List<string> journalTexts = new List<string>();

			if (ShowDialogs)
			{AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame5"));}

			foreach (Planet p in this.planets)
			{
				string state = p.CreateStateString();
				planetTexts.Add(state);
			}

			foreach (JournalEntry je in this.JournalEntries)
			{journalTexts.Add(je.CreateStateString());}

			if (ShowDialogs)
			{AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame6"));}

			// Every persisted or player-owned object writes its state into one shared builder
			// after a "Version1" line, and the result is sent as a single message.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(TextBuildSize);
			sb.Append("Version");
			sb.Append(1);
			sb.Append("\n");

			foreach (ForegroundObject fo in this.globalFgObjectsInternal.Values)
			{if (fo.IsPersisted || fo.IsPlayerUnit)
			 {fo.CreateStateString(sb);}}

			if (ShowDialogs)
			{AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame7"));}

			foreach (Player p in this.players)
			{
				string state = p.CreateStateString();
				playerTexts.Add(state);
			}

			int internalized = (CurrentTutorial == null ? 0 : 1);
			int internalTutorialNumber = (internalized == 1 ? CurrentTutorial.InternalTutorialNumber : -1);
			int internalTutorialStepNumber = (internalized == 1 && CurrentTutorial.Steps.Count > 0 ? CurrentTutorial.Steps[0].InternalStepNumber : -1);

			// Field order is turn|game second|tutorial flag|tutorial number|step number|turn|0|map
			// seed|"A"|options. The tutorial fields are -1 when no tutorial is running or it has
			// no steps.
			string synchMessage = Turn + "|" + GameSecond + "|" + internalized + "|" + internalTutorialNumber + "|" + internalTutorialStepNumber + "|" + Turn + "|" + 0 + "|" + MapRandomSeed + "|" + "A" + "|" + Options.CreateStateString();

			string foreGroundObjects = "";

			if (ShowDialogs)
			{AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("LoadingGame8"));}

			// Only a save with IsForDump keeps the objects uncompressed. Other saves use level 3,
			// and network syncs use level 9.
			if (IsForSave && IsForDump != false)
			{foreGroundObjects = sb.ToString();}
			else
			{foreGroundObjects = Compressor.CompressStringBig(sb.ToString(), IsForSave ? 3 : 9);}

			if (ShowDialogs)
			{AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue((IsForSave ? "LoadingGame9x" : "LoadingGame9a")) + Language.Current.GetValue("LoadingGame9b"));}

			// Message order matters for the replay: clear, players, planets, journal, objects,
			// completion, then the optional begin. DoLoadGame processes the lines in exactly this
			// order.
			NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ClearEntireGame, Configuration.RandomSeedBase.ToString());

			foreach (string playerText in playerTexts)
			{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SyncPlayer, playerText);}

			foreach (string planetText in planetTexts)
			{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SyncPlanet, planetText);}

			foreach (string journalText in journalTexts)
			{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SyncJournalEntry, journalText);}

			NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SyncForegroundObjects, foreGroundObjects);

			NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SyncComplete, synchMessage);

			if (SendBeginFromLobby)
			{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_BeginGameFromLobby, "");}

			// Logging stops here, so the PreSync and FullSync messages below are actually sent
			// rather than added to the log.
			NetworkServerWrapper.Instance.LogGlobalMessagesInsteadOfSending = false;

			if (!IsForSave)
			{
				// For a network sync, the whole logged sequence is compressed into one string. The
				// receiver is first told its length through PreSync.
				string fullSync = NetworkServerWrapper.Instance.GlobalMessageLog.ToString();
				fullSync = Compressor.CompressStringBig(fullSync, 9);

				if (JustForPlayerNumber < 0)
				{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_PreSync, fullSync.Length.ToString());}
				else
				{NetworkServerWrapper.Instance.SendPerPlayerMessage(true, NetworkMessageType.C_PreSync, fullSync.Length.ToString(), JustForPlayerNumber);}

				// The value passed with the full sync comes from the sync size setting: a fixed 1,
				// 100 or 1000, or the length divided by a divisor with a floor. For example, with
				// NOver1200 a 600000-character sync gives 500, while 120000 gives 100, which is
				// raised to 200. An unlisted setting leaves it at 1.
				int nav = 1;

				switch (this.GameSettings.NetworkSyncSize)
				{
					case NetworkSyncSize.One:
						nav = 1;break;

					case NetworkSyncSize.OneHundred:
						nav = 100;break;

					case NetworkSyncSize.OneThousand:
						nav = 1000;break;

					case NetworkSyncSize.NOver1200:
						nav = fullSync.Length / 1200; if (nav < 200){nav = 200;}break;

					case NetworkSyncSize.NOver1600:
						nav = fullSync.Length / 1600; if (nav < 150){nav = 150;}break;

					case NetworkSyncSize.NOver2000:
						nav = fullSync.Length / 2000; if (nav < 100){nav = 100;}break;

					case NetworkSyncSize.NOver2400:
						nav = fullSync.Length / 2400; if (nav < 50){nav = 50;}break;

					case NetworkSyncSize.NOver400:
						nav = fullSync.Length / 400; if (nav < 200){nav = 200;}break;

					case NetworkSyncSize.NOver800:
						nav = fullSync.Length / 800; if (nav < 800){nav = 800;}break;
				}

				if (JustForPlayerNumber < 0)
				{NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_FullSync, fullSync, nav);}
				else
				{NetworkServerWrapper.Instance.SendPerPlayerMessage(true, NetworkMessageType.C_FullSync, fullSync, JustForPlayerNumber, nav);}
			}

			// Large syncs get another collection, with UI events pumped around it, once the
			// strings are no longer needed.
			if (SbSize > 10000000)
			{
				Application.DoEvents();
				System.GC.Collect();
				Application.DoEvents();
			}

			AIWar.Windows.GameLoading.Instance.Hide();
			Application.DoEvents();
		}

		/// <summary>
		/// This is our turn-by-turn "heartbeat".
		/// </summary>
		/// <param name="OverridingTurn">Turn to report instead of the processing turn; -1 to report the processing turn.</param>
		/// <param name="SkipRandom">If true, no random number is drawn for the state check.</param>
		public void SendTurnStarting(int OverridingTurn, bool SkipRandom)
		{
			// The heartbeat is sent through the client wrapper even on the host. Its payload is
			// status|turn|gzipped commands|trial flag, and the command part is empty when nothing
			// is queued.
			string commands = "";

			if (ClientRequestedCommands.Count > 0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				foreach (GameCommand gc in ClientRequestedCommands)
				{
					if (gc.AICommand > 0)
					{
						// Both counters reset to 0 before passing 2,000,000,000, so incrementing
						// never overflows int.
						if (AICommandSentCount > 2000000000){AICommandSentCount = 0;}
						AICommandSentCount++;
					}
					else
					{
						if (CommandSentCount > 2000000000){CommandSentCount = 0;}
						CommandSentCount++;
					}
					sb.Append(gc.CreateStateString() + "\n");
					// Each command is serialized into the batch before it is released, so it must
					// not be used after this point.
					GameCommand.Release(gc);
				}

				commands = Compressor.CompressStringGZip(sb.ToString());
				ClientRequestedCommands.Clear();
			}

			System.Text.StringBuilder sb2 = new System.Text.StringBuilder();

			foreach (Player p in this.players)
			{
				// Players with no score are left out unless they are human or AI. Humans also
				// report their resources, giving for example "P1 Sc500 Sh20 En100 Cr5 Ma9 Kn3 : P2
				// Sc80 Sh4 : Rd12345".
				if (p.Score <= 0 && p.Type != PlayerType.Player && p.Type != PlayerType.AI){continue;}

				if (sb2.Length > 0){sb2.Append(" : ");}
				
				sb2.Append("P"); sb2.Append(p.Number);
				sb2.Append(" Sc"); sb2.Append(p.Score);
				sb2.Append(" Sh"); sb2.Append(p.AllShips.Count);

				if (p.Type == PlayerType.Player)
				{
					sb2.Append(" En"); sb2.Append(p.NetEnergy);
					sb2.Append(" Cr"); sb2.Append(p.StoredCrystal);
					sb2.Append(" Ma"); sb2.Append(p.StoredMetal);
					sb2.Append(" Kn"); sb2.Append(p.StoredKnowledge);		
				}
			}

			// The trailing random draw is 0 when SkipRandom is set or no game random exists, so no
			// draw is consumed in those cases.
			sb2.Append(" : Rd"); sb2.Append(SkipRandom || GameRandom == null ? 0 : GameRandom.Next());

			NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_TurnStarting, sb2.ToString() + "|" + (OverridingTurn >= 0 ? OverridingTurn : ProcessingTurn) + "|" + commands + "|" + IsTrialMode);
		}

		/// <summary>
		/// Before queuing, this removes every queued command that reports itself redundant with the
		/// new one. The index advances only when nothing was removed, so neighbouring entries are
		/// not skipped.
		/// </summary>
		public void RequestGameCommand(GameCommand Command)
		{
			// Commands are ignored while the unit chart export runs.
			if (this.IsExportingUnitRelativeChart){return;}

			int i = 0;
			GameCommand gc;

			while (i < ClientRequestedCommands.Count)
			{
				gc = ClientRequestedCommands[i];
				if (gc.IsRedundantCommand(Command))
				{
					ClientRequestedCommands.RemoveAt(i);
					if (RedundantCommandCount > 2000000000){RedundantCommandCount = 0;}
					RedundantCommandCount++;
				}
				else
				{i++;}
			}

			ClientRequestedCommands.Add(Command);
		}

		public void PingServer()
		{
			if (this.IsGameHost)
			{return;}

			// Only send ping every 2 seconds
			if ((DateTime.Now - LastServerPing).TotalSeconds < 2)
			{return;}

			LastServerPing = DateTime.Now;
			NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PingServer, "");
		}

		/// <summary>
		/// AI commands go through the same redundancy filter and queue as player commands.
		/// </summary>
		public void RequestAICommands(GameCommand[] Commands)
		{
			foreach (GameCommand gc in Commands)
			{this.RequestGameCommand(gc);}
		}

		/// <summary>
		/// Wraps the player object at that index; an out-of-range number throws.
		/// </summary>
		public AIPlayer InitAIPlayer(int PlayerNumber)
		{return new AIPlayer(this.players[PlayerNumber]);}

		public void SetDebugText(string Text){this.DebugText = Text;}

		/// <summary>
		/// This sends a full AI update to all AIs.
		/// </summary>
		public void DoFullAISync()
		{
			try
			{
				this.LastFullAISyncGameSecond = this.GameSecond;
				AILoop.Instance.AcquireAICommands(true, 10000).Clear();
				AILoop.Instance.ReleaseAICommands(true);
				AILoop.Instance.QueuedCommands.Clear();
				
				foreach (Planet pl in this.planets){AIPlanet.SendStateToAI(pl);}

				AILoop.Instance.QueueAICommand(AICommand.Create("PlanetSyncComplete"));
				
				foreach (ForegroundObject fg in this.globalFgObjectsInternal.Values)
				{
					AIUnit.SendStateToAI(fg);
					// Each object's refresh flag is cleared once its full state is queued.
					fg.IsAIRefreshNeeded = false;
				}

				// Make 100% sure the info about all possible buy commands was sent to the AI!
				foreach (Player p in GameForm.Instance.players)
				{p.SendBuyTypesToAI();}

				AILoop.Instance.QueueAICommand(AICommand.Create("FullSyncComplete"));
				AILoop.Instance.SendAllQueuedAICommands(false);
			}
			catch (Exception Exc){throw new Exception(Exc.ToString());}
		}

		/// <summary>
		/// The voice command travels as an ordinary game command, so it is sent with the next
		/// SendTurnStarting batch.
		/// </summary>
		public void SendAIVoiceCommand(AIVoiceCommand Command)
		{
			GameCommand gc = GameCommand.Create(GameCommandType.PlayAIVoiceCommandServer, false);
			gc.Fill(new object[]{(int)Command});
			this.RequestGameCommand(gc);
		}

		public InputMode InputMode
		{
			get{return this.inputMode;}
			set
			{
				// Ship placement mode is refused until a placement type has been chosen, and the
				// mode then stays unchanged.
				if (value == InputMode.ShipPlacement && this.ShipPlacementModeType == ForegroundObjectType.None){return;}
				// Every accepted mode change clears the popup list's items.
				if (this.PopupListbox != null){this.PopupListbox.ClearItems();}
				this.inputMode = value;
			}
		}

		/// <summary>
		/// Does nothing without focus or while the in-game menu is open. Arrow keys scroll, PgDown
		/// and PgUp zoom in opposite directions by the same step, Space centres on the selection,
		/// and edge panning runs last.
		/// </summary>
		public void ScrollHandling()
		{
			if (!this.ContainsFocus || AIWar.Windows.InGameMenu.Instance.Visible){return;}

			if (DirectInputWrapper.KeyDownUp){KeyScroll(0, -1);}
			if (DirectInputWrapper.KeyDownDown){KeyScroll(0, 1);}
			if (DirectInputWrapper.KeyDownLeft){KeyScroll(-1, 0);}
			if (DirectInputWrapper.KeyDownRight){KeyScroll(1, 0);}

			if (DirectInputWrapper.KeyDownPgDown){DoZoom(FInt.FromParts(0, 500), true);}
			if (DirectInputWrapper.KeyDownPgUp){DoZoom(FInt.FromParts(0, 500), false);}

			if (DirectInputWrapper.KeyDownSpace){this.SetViewportCenteredOnSelectedUnits();}

			this.MouseScroll();
		}

		/// <summary>
		/// Pans when the cursor is within 10 pixels of the form's edges, comparing screen cursor
		/// coordinates with the form's bounds. It is disabled in galaxy view, on the start screen,
		/// or when the setting is off.
		/// </summary>
		public void MouseScroll()
		{
			if (!this.ContainsFocus || this.ShowGalaxyView || !this.GameSettings.AllowEdgePanning){return;}
			if (this.RunStatus == RunStatus.GameStart){return;}

			System.Drawing.Point p = System.Windows.Forms.Cursor.Position;

			// Pan speed shrinks as zoom grows. For example, a base speed of 40 at zoom 2 gives 20
			// per call. Shift doubles it, or with ReversePanSpeed, not holding Shift doubles it.
			int jump = (this.GameSettings.BasePanSpeed / Direct3DWrapper.Zoom).IntValue;

			if (this.GameSettings.ReversePanSpeed)
			{
				if (!DirectInputWrapper.KeyDownShift)
				{jump *= 2;}
			}
			else
			{
				if (DirectInputWrapper.KeyDownShift)
				{jump *= 2;}
			}

			int newX = Direct3DWrapper.ViewportCenterX;
			int newY = Direct3DWrapper.ViewportCenterY;

			if (p.X <= this.Left + 10)
			{newX -= jump;}
			else if (p.X >= this.Right - 10)
			{newX += jump;}

			if (p.Y <= this.Top + 10)
			{newY -= jump;}
			else if (p.Y >= this.Bottom - 10)
			{newY += jump;}

			if (newX != Direct3DWrapper.ViewportCenterX || newY != Direct3DWrapper.ViewportCenterY)
			{Direct3DWrapper.SetViewportCenter(newX, newY);}

			// A mouse move is raised on every call, even when the view did not move, passing the
			// cursor's screen coordinates.
			GameForm_MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
		}
	}
}
