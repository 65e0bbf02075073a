/*
 * Keeps the lobby controls and the game form's player and option data in step in both directions.
 * A user edit on the host goes through a change handler (AIChanged, MapChanged, OptionsChanged or
 * the handicap handler) into GameForm data and out through a send call. The Set..., Show... and
 * Update... members go the other way: they write data into controls with isUpdating raised, so
 * those handlers return instead of echoing it back. Shared settings change only on the host:
 * hostControls are disabled on clients, and the handlers check IsGameHost. Start runs on the host
 * once the other humans are ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Sets up a game: the players and the two AIs, the map (seed, planet count, style; players click their home planet),
	/// the game options of CurrentOptions, chat, and the start. The host's changes go to the clients through GameForm's
	/// lobby senders; what arrives from the host is shown through the Set... and Update... members.
	/// </summary>
	public class Lobby : MenuWindow
	{
		public static Lobby Instance = new Lobby();

		/// <summary>
		/// An AI type in the AI slots' type lists.
		/// </summary>
		public class PlayerSlot
		{
			public AITypeData TypeData;

			public PlayerSlot(AITypeData TypeData)
			{
				this.TypeData = TypeData;
			}

			/// <summary>
			/// The AI type's name is what the combo box shows for the item.
			/// </summary>
			public override string ToString()
			{
				return TypeData.Name;
			}
		}

		/// <summary>
		/// The number of AI player slots after FIRST_AI_PLAYER_INDEX. The rest of the class reads
		/// only slots 0 and 1, for labels, saved settings and plots.
		/// </summary>
		const int AI_COUNT = Configuration.MAX_PLAYERS - Configuration.FIRST_AI_PLAYER_INDEX;
		const int MAP_WIDTH = 1024, MAP_HEIGHT = 766; // Galaxy coordinates of MapGenerator, with a margin

		public TextBox txtChat;
		public TextBox txtChatEntry;
		public Label lblClickPlanets;
		/// <summary>
		/// The seed and planet count of the last generated map. They are reused for the map update
		/// sent out, for seeding GameRandom at start and for the saved defaults.
		/// </summary>
		public int LastMapSeed;
		public int LastNumberOfPlanets;
		public MapStyle CurrentMapStyle = MapStyle.Simple;

		Panel pnlMap;
		/// <summary>
		/// One label per human slot, indexed by player number.
		/// </summary>
		Label[] lblPlayers = new Label[Configuration.FIRST_AI_PLAYER_INDEX];
		NumericUpDown numHandicap;
		/// <summary>
		/// The per-AI controls, indexed by AI slot, which is the player number minus
		/// FIRST_AI_PLAYER_INDEX.
		/// </summary>
		ComboBox[] cboAIType = new ComboBox[AI_COUNT];
		ComboBox[] cboAIDifficulty = new ComboBox[AI_COUNT];
		NumericUpDown[] numAIHandicap = new NumericUpDown[AI_COUNT];
		NumericUpDown numMapSeed, numPlanets, numAutoAIProgressAmount, numAutoAIProgressMinutes;
		ComboBox cboMapStyle, cboFow, cboShips, cboCombatStyle;
		CheckBox chkCheats, chkWormholeLinks;
		CheckBox[] chkShipTypes = new CheckBox[9]; // The order of the Has... options in SetGameOptionCheckboxes
		CheckedListBox lstAIMods, lstMinorFactions, lstExpansions;
		CheckedListBox[] lstPlots = new CheckedListBox[AI_COUNT];
		MenuButton btnStart;
		/// <summary>
		/// Controls only the host may use; StartDisplay enables or disables them all at once.
		/// </summary>
		List<Control> hostControls = new List<Control>();
		/// <summary>
		/// Each list maps a checked-list row to its value, filled in the same order as the rows, so
		/// row i means Values[i] in ReadChecks and ShowChecks.
		/// </summary>
		List<AIModifier> aiMods = new List<AIModifier>();
		List<AIPlot> aiPlots = new List<AIPlot>();
		List<AIMinorFaction> minorFactions = new List<AIMinorFaction>();
		List<int> expansions = new List<int>();
		/// <summary>
		/// Raised while the code itself writes into controls, so change handlers skip sending.
		/// Writers save and restore the old value, so nested writes keep it raised.
		/// </summary>
		bool isUpdating;
		CheckedListBox checkingList; // An ItemCheck event tells the new state before the list has it
		/// <summary>
		/// The row index and new state of the item being checked, read by IsChecked while
		/// checkingList is set.
		/// </summary>
		int checkingIndex;
		bool checkingValue;

		public Lobby()
			: base(1000, 600)
		{
			pnlMap = Add(new Panel(), 10, 10, 490, 362);
			pnlMap.Paint += delegate(object sender, PaintEventArgs e) { DrawMap(e.Graphics); };
			pnlMap.MouseClick += delegate { ClickPlanet(GetMouseOverPlanet()); };
			AddTip(pnlMap, Tip.LobbyShipType);
			Timer mapTimer = new Timer(); // Planet choices arrive from the network
			mapTimer.Interval = 250;
			// Every 250 ms, and only while the lobby is visible, so about four repaints a second.
			mapTimer.Tick += delegate { if (Visible) pnlMap.Invalidate(); };
			mapTimer.Start();
			lblClickPlanets = AddLabel(Language.Current.GetValue("LobbyClickPlanets"), 10, 376, 490, 20);
			txtChat = Add(new TextBox(), 10, 400, 490, 160);
			txtChat.Multiline = true;
			txtChat.ReadOnly = true;
			txtChat.ScrollBars = ScrollBars.Vertical;
			txtChatEntry = Add(new TextBox(), 10, 566, 490, 24);
			txtChatEntry.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				// Only Enter sends; SuppressKeyPress keeps the key from reaching the text box.
				if (e.KeyCode != Keys.Enter)
					return;
				e.SuppressKeyPress = true;
				// Pipe characters are removed before sending, e.g. "a|b" goes out as "ab"; a line
				// that ends up empty is not sent.
				string text = txtChatEntry.Text.Replace("|", "").Trim();
				txtChatEntry.Text = "";
				if (text != "")
					GameForm.Instance.SendLobbyChat(GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Name + ": " + text, true);
			};

			// Players and AIs
			for (int i = 0; i < lblPlayers.Length; i++)
				lblPlayers[i] = AddLabel("", 510, 10 + i * 22, 230, 22);
			AddLabel(Language.Current.GetValue("THandicap"), 510, 192, 130, 22);
			numHandicap = AddHandicap(645, 190, 95);
			numHandicap.ValueChanged += delegate
			{
				// Values written by UpdatePlayerDisplayFromData are ignored; only a user edit
				// updates the local player and is sent.
				if (isUpdating)
					return;
				GameForm form = GameForm.Instance;
				form.players[form.LocalPlayerNumber].Handicap = (int)numHandicap.Value;
				form.SendPlayerUpdate(form.LocalPlayerNumber, -1, true);
			};
			for (int i = 0; i < AI_COUNT; i++)
			{
				// A per-iteration copy for the closure; capturing the shared for variable i would
				// give every handler its final value.
				int ai = i;
				AddLabel(i == 0 ? Language.AI1 : Language.AI2, 510, 220 + i * 78, 230, 20);
				cboAIType[i] = AddHostCombo(Tip.LobbyAIType, 510, 240 + i * 78, 230);
				cboAIDifficulty[i] = AddHostCombo(Tip.LobbyAIDifficulty, 510, 268 + i * 78, 110);
				// The items are boxed ints from 1 to 10, so AIChanged casts SelectedItem to int
				// and UpdatePlayerDisplayFromData selects by value.
				for (int difficulty = 1; difficulty <= 10; difficulty++)
					cboAIDifficulty[i].Items.Add(difficulty);
				numAIHandicap[i] = AddHandicap(630, 268 + i * 78, 110);
				hostControls.Add(numAIHandicap[i]);
				// Type, difficulty and handicap share one handler, which rewrites the whole AI
				// player from all three controls.
				EventHandler changed = delegate { AIChanged(ai); };
				cboAIType[i].SelectedIndexChanged += changed;
				cboAIDifficulty[i].SelectedIndexChanged += changed;
				numAIHandicap[i].ValueChanged += changed;
			}

			// Map
			AddLabel(Language.Current.GetValue("TMapSeed"), 510, 378, 110, 22);
			numMapSeed = AddHostNumber(Tip.LobbyMapSeed, 1, 2000000000, 625, 376, 115);
			AddLabel(Language.Current.GetValue("TNumPlanets"), 510, 404, 110, 22);
			// Allows 10 to 120 planets, the same limits StartDisplay clamps the saved count to.
			numPlanets = AddHostNumber(Tip.LobbyNumberOfPlanets, 10, 120, 625, 402, 115);
			cboMapStyle = AddHostCombo(Tip.LobbyMapStyle, 510, 430, 230);
			// Styles from Simple up to, but not including, Unknown are offered when enabled.
			// Disabled styles get no item, so items are found by Style, never by index.
			for (MapStyle style = MapStyle.Simple; style < MapStyle.Unknown; style++)
			{
				MapStyleEntry entry = new MapStyleEntry(style);
				if (entry.IsEnabled)
					cboMapStyle.Items.Add(entry);
			}
			// Any of the three map inputs regenerates and broadcasts the map, unless GenerateMap
			// itself wrote the value.
			numMapSeed.ValueChanged += delegate { MapChanged(); };
			numPlanets.ValueChanged += delegate { MapChanged(); };
			cboMapStyle.SelectedIndexChanged += delegate { MapChanged(); };
			// Next's upper bound is exclusive, so seeds fall in 1 to 2,000,000,000, the seed box's
			// range.
			hostControls.Add(AddButton(Language.Current.GetValue("LobbyRandomMap"), 510, 458, 230, delegate { numMapSeed.Value = Configuration.PermanentRandom.Next(1, 2000000001); }));
			AddLabel(Language.Current.GetValue("TExpansions"), 510, 494, 230, 18);
			lstExpansions = AddHostList(Tip.LobbyExpansions, 510, 512, 230, 36);
			// Expansions numbered 1 to MaxExpansionNumber that are Available or TrialOnly get a
			// row. If only expansion 2 qualifies, row 0 stands for 2.
			for (int i = 1; i <= GameForm.Instance.MaxExpansionNumber; i++)
			{
				if (GameForm.ExpansionStatuses.ContainsKey(i) && (GameForm.ExpansionStatuses[i] == ExpansionsStatus.Available || GameForm.ExpansionStatuses[i] == ExpansionsStatus.TrialOnly))
				{
					expansions.Add(i);
					lstExpansions.Items.Add(Language.Current.GetValue("Expansion" + i + "NamePart"));
				}
			}
			// StartDisplay sets the text: Start on the host, Ready on clients.
			btnStart = AddButton("", 510, 556, 110, delegate { StartOrReady(); });
			AddButton(Language.Current.GetValue("Back"), 630, 556, 110, delegate { GameForm.Instance.ShutdownGame(false, true); });

			// Game options
			cboFow = AddHostCombo(Tip.LobbyFow, 750, 10, 238);
			// Rows follow the enum order. OptionsChanged casts SelectedIndex to the enum, and
			// SetFowType selects by the enum value; the ship and combat combos below work the same
			// way.
			cboFow.Items.AddRange(new object[] { Language.Current.GetValue("TNoFog"), Language.Current.GetValue("TPartialFog"), Language.Current.GetValue("TFullFog"), Language.Current.GetValue("TExtraFog") });
			cboShips = AddHostCombo(Tip.LobbyAvailableShips, 750, 38, 238);
			cboShips.Items.AddRange(new object[] { Language.Current.GetValue("TSimpleShips"), Language.Current.GetValue("TNormalShips"), Language.Current.GetValue("TComplexShips") });
			cboCombatStyle = AddHostCombo(Tip.LobbyCombatStyle, 750, 66, 238);
			cboCombatStyle.Items.AddRange(new object[] { Language.Current.GetValue("TLobbyCombatNormal"), Language.Current.GetValue("TLobbyCombatFast") });
			AddLabel(Language.Current.GetValue("TAutoAIProgAmnt"), 750, 96, 160, 22);
			numAutoAIProgressAmount = AddHostNumber(Tip.LobbyAutoAIProgressAmount, 0, 100, 915, 94, 73);
			AddLabel(Language.Current.GetValue("TAutoAIProgTime"), 750, 122, 160, 22);
			numAutoAIProgressMinutes = AddHostNumber(Tip.LobbyAutoAIProgressMinutes, 1, 240, 915, 120, 73);
			chkCheats = AddHostCheck("TEnableCheats", Tip.LobbyEnableCheats, 750, 146, 238);
			chkWormholeLinks = AddHostCheck("TShowsNonScoutedWormholeLinks", Tip.LobbyShowsNonScoutedWormholeLinks, 750, 168, 238);
			AddLabel(Language.Current.GetValue("TAIMod"), 750, 192, 238, 18);
			lstAIMods = AddHostList(Tip.LobbyAIModifier, 750, 210, 238, 84);
			// Modifiers from Schizophrenic up to Length fill aiMods and the rows together, in enum
			// order.
			for (AIModifier mod = AIModifier.Schizophrenic; mod < AIModifier.Length; mod++)
			{
				aiMods.Add(mod);
				lstAIMods.Items.Add(Language.CurrentAIMods.GetValue(mod.ToString()));
			}
			for (int i = 0; i < AI_COUNT; i++)
			{
				AddLabel((i == 0 ? Language.AI1 : Language.AI2) + " " + Language.Current.GetValue("TAIPlot"), 750 + i * 122, 298, 116, 18);
				lstPlots[i] = AddHostList(Tip.LobbyAIPlot, 750 + i * 122, 316, 116, 50);
			}
			// Each plot is added to both AI lists, so one aiPlots index serves both.
			for (AIPlot plot = AIPlot.Avenger; plot < AIPlot.Length; plot++)
			{
				aiPlots.Add(plot);
				foreach (CheckedListBox list in lstPlots)
					list.Items.Add(Language.CurrentAIPlots.GetValue(plot.ToString()));
			}
			AddLabel(Language.Current.GetValue("TMinorFaction"), 750, 370, 238, 18);
			lstMinorFactions = AddHostList(Tip.LobbyAIMinorFaction, 750, 388, 238, 70);
			// Only enabled factions get a row, so a row index needs minorFactions to find its
			// faction.
			foreach (AIMinorFactionData faction in AIMinorFactionData.List)
			{
				if (faction.IsEnabled)
				{
					minorFactions.Add(faction.Type);
					lstMinorFactions.Items.Add(faction.Name);
				}
			}
			AddLabel(Language.Current.GetValue("TEnableShips"), 750, 462, 238, 18);
			string[] shipKeys = { "TAstroTrains", "TCloaking", "TTeleporting", "THeavyDefense", "TMines", "TParasites", "TStarships", "TTurrets", "TTractorBeams" };
			Tip[] shipTips = { Tip.LobbyAstroTrains, Tip.LobbyCloaking, Tip.LobbyTeleporting, Tip.LobbyHeavyDefense, Tip.LobbyMines, Tip.LobbyParasites, Tip.LobbyStarships, Tip.LobbyTurrets, Tip.LobbyTractorBeams };
			// Two per row: i % 2 picks the column and i / 2 the row. For example, item 5 goes to
			// column 1, row 2, at x 869 and y 524.
			for (int i = 0; i < chkShipTypes.Length; i++)
				chkShipTypes[i] = AddHostCheck(shipKeys[i], shipTips[i], 750 + (i % 2) * 119, 480 + (i / 2) * 22, 119);

			// Combo and number changes hook OptionsChanged here; check boxes and checked lists
			// hook it in AddHostCheck and AddHostList.
			cboFow.SelectedIndexChanged += delegate { OptionsChanged(); };
			cboShips.SelectedIndexChanged += delegate { OptionsChanged(); };
			cboCombatStyle.SelectedIndexChanged += delegate { OptionsChanged(); };
			numAutoAIProgressAmount.ValueChanged += delegate { OptionsChanged(); };
			numAutoAIProgressMinutes.ValueChanged += delegate { OptionsChanged(); };
		}

		ComboBox AddHostCombo(Tip Tip, int X, int Y, int Width)
		{
			ComboBox combo = Add(new ComboBox(), X, Y, Width, 24);
			// DropDownList forbids typed text, so SelectedIndex is always an item index or -1.
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			hostControls.Add(combo);
			AddTip(combo, Tip);
			return combo;
		}

		NumericUpDown AddHostNumber(Tip Tip, int Min, int Max, int X, int Y, int Width)
		{
			NumericUpDown number = AddNumber(Min, Max, X, Y, Width);
			hostControls.Add(number);
			AddTip(number, Tip);
			return number;
		}

		CheckBox AddHostCheck(string Key, Tip Tip, int X, int Y, int Width)
		{
			CheckBox check = AddCheck(Language.Current.GetValue(Key), X, Y, Width);
			check.CheckedChanged += delegate { OptionsChanged(); };
			hostControls.Add(check);
			AddTip(check, Tip);
			return check;
		}

		/// <summary>
		/// Not added to hostControls: the local human's handicap stays editable on clients, and the
		/// caller adds the AI handicaps itself.
		/// </summary>
		NumericUpDown AddHandicap(int X, int Y, int Width)
		{
			NumericUpDown number = AddNumber(-90, 90, X, Y, Width);
			number.Increment = 10;
			AddTip(number, Tip.LobbyHandicap);
			return number;
		}

		CheckedListBox AddHostList(Tip Tip, int X, int Y, int Width, int Height)
		{
			CheckedListBox list = Add(new CheckedListBox(), X, Y, Width, Height);
			// One click toggles the box, instead of first selecting the row.
			list.CheckOnClick = true;
			list.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
			{
				// ItemCheck fires before the list stores the new state. The row and its new value
				// are parked for IsChecked while OptionsChanged reads the lists, then cleared.
				checkingList = list;
				checkingIndex = e.Index;
				checkingValue = e.NewValue == CheckState.Checked;
				OptionsChanged();
				checkingList = null;
			};
			hostControls.Add(list);
			AddTip(list, Tip);
			return list;
		}

		/// <summary>
		/// Opens the lobby: the host (a new game) takes the last settings and starts the server;
		/// a client (FindLANGames) gets its data from the host.
		/// </summary>
		public void StartDisplay(bool IsHost)
		{
			GameForm form = GameForm.Instance;
			GameSettings s = form.GameSettings;
			// Set before any control is written, because the change handlers check it.
			form.IsGameHost = IsHost;
			if (IsHost)
			{
				// The host starts from a cleared game and always takes player slot 0.
				form.ClearEntireGame(true, true);
				form.LocalPlayerNumber = 0;
				Player me = form.players[0];
				me.Type = PlayerType.Player;
				me.Name = s.CurrentPlayerName;
				me.Color = s.CurrentPreferredColor;
				me.IsTrialPlayer = GameForm.IsTrialMode;
				me.IsConnected = true;

				// Options come from the last saved settings. The dictionaries are copied, so later
				// edits of the options leave the saved defaults untouched.
				CurrentOptions o = form.Options;
				o.FowType = s.LastFowType;
				o.AvailableShips = s.LastShipDifficulty;
				o.CurrentCombatStyle = s.LastCombatStyle;
				o.AutoAIProgressAmount = s.LastAutoAIProgressAmount;
				o.AutoAIProgressMinutes = s.LastAutoAIProgressMinutes;
				o.EnableCheats = s.LastEnableCheats;
				o.ShowsNonScoutedWormholeLinks = s.LastShowsNonScoutedWormholeLinks;
				o.AIMods = new Dictionary<AIModifier, bool>(s.LastAIMods);
				o.FirstAIPlayerPlots = new Dictionary<AIPlot, bool>(s.LastFirstAIPlayerPlots);
				o.SecondAIPlayerPlots = new Dictionary<AIPlot, bool>(s.LastSecondAIPlayerPlots);
				o.AIMinorFactions = new Dictionary<AIMinorFaction, bool>(s.LastAIMinorFactions);
				// Each offered expansion is switched on; the saved settings hold no expansion
				// choice.
				foreach (int expansion in expansions)
					o.EnabledExpansions[expansion] = true;
				o.HasAstroTrains = s.LastHasAstroTrains;
				o.HasCloaking = s.LastHasCloaking;
				o.HasTeleporting = s.LastHasTeleporting;
				o.HasHeavyDefense = s.LastHasHeavyDefense;
				o.HasMines = s.LastHasMines;
				o.HasParasites = s.LastHasParasites;
				o.HasStarships = s.LastHasStarships;
				o.HasTurrets = s.LastHasTurrets;
				o.HasTractorBeams = s.LastHasTractorBeams;
				// The AI types are listed before SetUpAI, because SetUpAI's fallback checks
				// AITypeData.WorkingList.
				ShowAITypes();
				SetUpAI(form.players[Configuration.FIRST_AI_PLAYER_INDEX], Language.AI1, s.LastAI1Type, s.LastAI1Difficulty, s.LastAI1Handicap, s.LastAI1Color);
				SetUpAI(form.players[Configuration.FIRST_AI_PLAYER_INDEX + 1], Language.AI2, s.LastAI2Type, s.LastAI2Difficulty, s.LastAI2Handicap, s.LastAI2Color);
				o.UpdateLobbyDisplay();

				if (!GameForm.IsSecondGameOnMachine)
					NetworkServerWrapper.Instance.StartServer();
				// Clamped to the controls' ranges, so writing them into the number boxes cannot
				// throw. A saved count of 5 becomes 10, and a seed of 0 becomes 1.
				GenerateMap(Math.Max(1, s.LastMapSeed), Math.Max(10, Math.Min(120, s.LastNumberOfPlanets)), s.LastMapStyle, false);
			}
			// Clients see the host's settings but cannot edit them.
			foreach (Control control in hostControls)
				control.Enabled = IsHost;
			btnStart.Text = Language.Current.GetValue(IsHost ? "LobbyStart" : "LobbyReady");
			// Refreshes every slot, human and AI, from the player data.
			for (int i = 0; i < Configuration.MAX_PLAYERS; i++)
				UpdatePlayerDisplayFromData(i);
			Show();
		}

		void SetUpAI(Player AI, string Name, AIType Type, int Difficulty, int Handicap, int Color)
		{
			AI.Type = PlayerType.AI;
			AI.Name = Name;
			AI.AIType = Type;
			// Replaced only when the working list has entries; with an empty list the saved type
			// stays.
			if (AITypeData.WorkingList.Count > 0 && !AITypeData.WorkingList.Exists(delegate(AITypeData data) { return data.AIType == Type; }))
				AI.AIType = AITypeData.WorkingList[0].AIType; // Not available here, e.g. in trial mode
			// Clamped to the ranges of the difficulty combo and the handicap boxes.
			AI.AIDifficulty = Math.Max(1, Math.Min(10, Difficulty));
			AI.Handicap = Math.Max(-90, Math.Min(90, Handicap));
			AI.Color = Color;
			AI.IsConnected = true;
		}

		/// <summary>
		/// The AI types this game may use (AITypeData decides: trial mode, enabled expansions, disabledaitypes.txt).
		/// </summary>
		void ShowAITypes()
		{
			AITypeData.FillWorkingList(true, true, true, true, false, true);
			// Refilling the combos can change their selection; the raised flag keeps AIChanged
			// from sending that.
			bool wasUpdating = isUpdating;
			isUpdating = true;
			foreach (ComboBox combo in cboAIType)
			{
				combo.Items.Clear();
				foreach (AITypeData type in AITypeData.WorkingList)
					combo.Items.Add(new PlayerSlot(type));
			}
			isUpdating = wasUpdating;
			// Reselects each AI's current type in the new lists; a type no longer listed leaves
			// the combo blank.
			UpdatePlayerDisplayFromData(Configuration.FIRST_AI_PLAYER_INDEX);
			UpdatePlayerDisplayFromData(Configuration.FIRST_AI_PLAYER_INDEX + 1);
		}

		/// <summary>
		/// Writes one player's data into the controls without sending anything. Humans get their
		/// label, and the local human also the handicap box; AIs get type, difficulty and handicap.
		/// </summary>
		public void UpdatePlayerDisplayFromData(int PlayerNumber)
		{
			Player p = GameForm.Instance.players[PlayerNumber];
			bool wasUpdating = isUpdating;
			isUpdating = true;
			if (PlayerNumber < Configuration.FIRST_AI_PLAYER_INDEX)
			{
				UpdatePlayerReadinessFromData(PlayerNumber);
				if (PlayerNumber == GameForm.Instance.LocalPlayerNumber)
					numHandicap.Value = Math.Max(-90, Math.Min(90, p.Handicap));
			}
			else
			{
				int ai = PlayerNumber - Configuration.FIRST_AI_PLAYER_INDEX;
				// Cleared first, so a type missing from the list shows blank instead of keeping
				// the previous choice.
				cboAIType[ai].SelectedIndex = -1;
				foreach (PlayerSlot slot in cboAIType[ai].Items)
					if (slot.TypeData.AIType == p.AIType)
						cboAIType[ai].SelectedItem = slot;
				// Boxed ints compare by value, so a difficulty of 7 selects the item 7.
				cboAIDifficulty[ai].SelectedItem = p.AIDifficulty.IntValue;
				// Clamped because NumericUpDown throws on values outside -90 to 90.
				numAIHandicap[ai].Value = Math.Max(-90, Math.Min(90, p.Handicap));
			}
			isUpdating = wasUpdating;
		}

		public void UpdatePlayerReadinessFromData(int PlayerNumber)
		{
			if (PlayerNumber >= Configuration.FIRST_AI_PLAYER_INDEX)
				return;
			Player p = GameForm.Instance.players[PlayerNumber];
			Label label = lblPlayers[PlayerNumber];
			// Open slots show grey placeholder text; other slots use the player's colour and name,
			// with trial and ready marks.
			label.ForeColor = p.Type == PlayerType.Open ? Color.Gray : Color.FromArgb(p.Color);
			label.Text = p.Type == PlayerType.Open ? Language.Current.GetValue("LobbyOpenSlot")
				: p.Name + (p.IsTrialPlayer ? " (" + Language.Trial + ")" : "") + (p.IsReadyToStart ? "  - " + Language.Current.GetValue("LobbyReady") : "");
		}

		/// <summary>
		/// Writes the slot's three controls back into its AI player and broadcasts it. This is
		/// skipped while the code fills the controls, on clients, or while either combo has no
		/// selection, as during a refill.
		/// </summary>
		void AIChanged(int AI)
		{
			GameForm form = GameForm.Instance;
			if (isUpdating || !form.IsGameHost || cboAIType[AI].SelectedItem == null || cboAIDifficulty[AI].SelectedItem == null)
				return;
			Player p = form.players[Configuration.FIRST_AI_PLAYER_INDEX + AI];
			p.AIType = ((PlayerSlot)cboAIType[AI].SelectedItem).TypeData.AIType;
			p.AIDifficulty = (int)cboAIDifficulty[AI].SelectedItem;
			p.Handicap = (int)numAIHandicap[AI].Value;
			form.SendPlayerUpdate(p.Number, -1, true);
		}

		/// <summary>
		/// Always appends locally. Only the host, with SendToAllPlayers, passes the text on, so a
		/// client's call just shows it.
		/// </summary>
		public void AddMessage(string Message, bool SendToAllPlayers)
		{
			txtChat.AppendText(Environment.NewLine + Message); // After the welcome line (ClearEntireGame)
			if (SendToAllPlayers && GameForm.Instance.IsGameHost)
				GameForm.Instance.SendLobbyChat(Message, false);
		}

		#region Map
		/// <summary>
		/// Builds the galaxy (MapGenerator); on the host from the lobby's choices, on a client from C_LobbyMapUpdate.
		/// </summary>
		public void GenerateMap(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
		{
			// Stored for later map updates, for GameRandom's seed and for SaveLastSettings.
			LastMapSeed = MapSeed;
			LastNumberOfPlanets = NumberOfPlanets;
			CurrentMapStyle = Style;
			GameForm.Instance.Options.MapStyle = Style;
			// Writing the controls under isUpdating keeps MapChanged from regenerating and
			// resending the same map.
			bool wasUpdating = isUpdating;
			isUpdating = true;
			numMapSeed.Value = MapSeed;
			numPlanets.Value = NumberOfPlanets;
			foreach (MapStyleEntry entry in cboMapStyle.Items)
				if (entry.Style == Style)
					cboMapStyle.SelectedItem = entry;
			isUpdating = wasUpdating;
			new MapGenerator(MapSeed, NumberOfPlanets, Style, IsFirstOnClient);
			// The panel is repainted after the galaxy is built, so the map shows it.
			pnlMap.Invalidate();
		}

		void MapChanged()
		{
			MapStyleEntry entry = cboMapStyle.SelectedItem as MapStyleEntry;
			// Host only; changes made by GenerateMap, or made with no style selected, are ignored.
			if (isUpdating || !GameForm.Instance.IsGameHost || entry == null)
				return;
			GenerateMap((int)numMapSeed.Value, (int)numPlanets.Value, entry.Style, false);
			// Sends the stored values, which GenerateMap has just set from the controls.
			GameForm.Instance.SendLobbyMapUpdate(LastNumberOfPlanets, LastMapSeed, CurrentMapStyle, -1, false);
		}

		Point MapPoint(Planet Planet)
		{
			// Scales galaxy coordinates to panel pixels with integer division. With the 490 by 362
			// panel, a planet at (512, 383) lands at (245, 181).
			return new Point(Planet.GalaxyLocationOriginalCenter.X * pnlMap.Width / MAP_WIDTH, Planet.GalaxyLocationOriginalCenter.Y * pnlMap.Height / MAP_HEIGHT);
		}

		void DrawMap(Graphics g)
		{
			g.Clear(Color.Black);
			List<Planet> planets = GameForm.Instance.planets;
			foreach (Planet planet in planets)
				foreach (Planet link in planet.LinkedPlanets)
					if (link.PlanetNumber > planet.PlanetNumber)
						g.DrawLine(Pens.DimGray, MapPoint(planet), MapPoint(link));
			foreach (Planet planet in planets)
			{
				// Obstacles are dark, starting positions white and others grey; an owner's colour
				// replaces all three.
				Color color = planet.IsObstacle ? Color.DarkSlateGray : planet.IsValidStartingPosition ? Color.White : Color.Gray;
				if (planet.ControllingPlayer >= 0)
					color = Color.FromArgb(GameForm.Instance.players[planet.ControllingPlayer].Color);
				// Starting positions are drawn larger: radius 6 against 4.
				int radius = planet.IsValidStartingPosition ? 6 : 4;
				Point center = MapPoint(planet);
				using (SolidBrush brush = new SolidBrush(color))
					g.FillEllipse(brush, center.X - radius, center.Y - radius, radius * 2, radius * 2);
			}
		}

		/// <summary>
		/// The planet under the mouse on the lobby's map, or null.
		/// </summary>
		public Planet GetMouseOverPlanet()
		{
			// Returns null while the lobby is hidden.
			if (!Visible)
				return null;
			Point mouse = pnlMap.PointToClient(Cursor.Position);
			foreach (Planet planet in GameForm.Instance.planets)
			{
				Point center = MapPoint(planet);
				// The hit box is a 15 by 15 pixel square, 7 each way from the drawn centre.
				// Obstacles never match, and the first planet in list order wins where boxes
				// overlap.
				if (!planet.IsObstacle && Math.Abs(center.X - mouse.X) <= 7 && Math.Abs(center.Y - mouse.Y) <= 7)
					return planet;
			}
			return null;
		}

		/// <summary>
		/// A click on a starting position takes it as the local player's home planet, or gives it back.
		/// </summary>
		void ClickPlanet(Planet Planet)
		{
			GameForm form = GameForm.Instance;
			// Only starting positions react.
			if (Planet == null || !Planet.IsValidStartingPosition)
				return;
			// Clicking your own home asks to give it up, with owner -1.
			if (Planet.ControllingPlayer == form.LocalPlayerNumber)
			{
				form.RequestPlanetControl(Planet.PlanetNumber, -1);
				return;
			}
			// A position held by another player is ignored.
			if (Planet.ControllingPlayer >= 0)
				return;
			// Asks to release any planet the local player holds before claiming the new one.
			foreach (Planet other in form.planets)
				if (other.ControllingPlayer == form.LocalPlayerNumber)
					form.RequestPlanetControl(other.PlanetNumber, -1);
			form.RequestPlanetControl(Planet.PlanetNumber, form.LocalPlayerNumber);
		}
		#endregion

		#region Game options
		void OptionsChanged()
		{
			// Reads every option control into Options and broadcasts the whole set. It runs on the
			// host only, and not while the code itself writes the controls.
			if (isUpdating || !GameForm.Instance.IsGameHost)
				return;
			CurrentOptions o = GameForm.Instance.Options;
			// Math.Max turns an empty selection (-1) into the first enum value.
			o.FowType = (FogOfWarType)Math.Max(0, cboFow.SelectedIndex);
			o.AvailableShips = (ShipDifficulty)Math.Max(0, cboShips.SelectedIndex);
			o.CurrentCombatStyle = (CombatStyle)Math.Max(0, cboCombatStyle.SelectedIndex);
			o.AutoAIProgressAmount = (int)numAutoAIProgressAmount.Value;
			o.AutoAIProgressMinutes = (int)numAutoAIProgressMinutes.Value;
			o.EnableCheats = chkCheats.Checked;
			o.ShowsNonScoutedWormholeLinks = chkWormholeLinks.Checked;
			// Row i becomes Values[i]; IsChecked substitutes the pending state of the row being
			// clicked.
			ReadChecks(lstAIMods, aiMods, o.AIMods);
			ReadChecks(lstPlots[0], aiPlots, o.FirstAIPlayerPlots);
			ReadChecks(lstPlots[1], aiPlots, o.SecondAIPlayerPlots);
			ReadChecks(lstMinorFactions, minorFactions, o.AIMinorFactions);
			ReadChecks(lstExpansions, expansions, o.EnabledExpansions);
			o.HasAstroTrains = chkShipTypes[0].Checked;
			o.HasCloaking = chkShipTypes[1].Checked;
			o.HasTeleporting = chkShipTypes[2].Checked;
			o.HasHeavyDefense = chkShipTypes[3].Checked;
			o.HasMines = chkShipTypes[4].Checked;
			o.HasParasites = chkShipTypes[5].Checked;
			o.HasStarships = chkShipTypes[6].Checked;
			o.HasTurrets = chkShipTypes[7].Checked;
			o.HasTractorBeams = chkShipTypes[8].Checked;
			if (checkingList == lstExpansions)
				ShowAITypes(); // The expansion's AI types come and go
			GameForm.Instance.SendLobbyGameOptionsUpdate(-1);
		}

		bool IsChecked(CheckedListBox List, int Index)
		{
			// During an ItemCheck the clicked row still holds its old state, so its new value
			// comes from checkingValue; every other row is read from the list.
			return List == checkingList && Index == checkingIndex ? checkingValue : List.GetItemChecked(Index);
		}

		/// <summary>
		/// Rebuilds the dictionary with checked entries only, each set to true; unchecked values
		/// are absent, not false. With Values {A, B, C} and rows 0 and 2 checked, the result is {A:
		/// true, C: true}.
		/// </summary>
		void ReadChecks<T>(CheckedListBox List, List<T> Values, Dictionary<T, bool> Into)
		{
			Into.Clear();
			for (int i = 0; i < Values.Count; i++)
				if (IsChecked(List, i))
					Into[Values[i]] = true;
		}

		/// <summary>
		/// The reverse of ReadChecks: a row is checked when its value is a key, whatever bool it
		/// maps to. SetItemChecked fires ItemCheck, whose OptionsChanged call returns at once under
		/// the raised flag. With SendUpdate, the host then rereads the controls and broadcasts.
		/// </summary>
		void ShowChecks<T>(CheckedListBox List, List<T> Values, Dictionary<T, bool> From, bool SendUpdate)
		{
			bool wasUpdating = isUpdating;
			isUpdating = true;
			for (int i = 0; i < Values.Count; i++)
				List.SetItemChecked(i, From.ContainsKey(Values[i]));
			isUpdating = wasUpdating;
			if (SendUpdate)
				OptionsChanged();
		}

		void ShowIndex(ComboBox Combo, int Index)
		{
			bool wasUpdating = isUpdating;
			isUpdating = true;
			Combo.SelectedIndex = Index;
			isUpdating = wasUpdating;
		}

		void ShowNumber(NumericUpDown Number, int Value)
		{
			bool wasUpdating = isUpdating;
			isUpdating = true;
			// Clamped to the control's own range, so 300 minutes shows as 240.
			Number.Value = Math.Max(Number.Minimum, Math.Min(Number.Maximum, Value));
			isUpdating = wasUpdating;
		}

		public void SetFowType(FogOfWarType FowType)
		{
			// The enum value is used directly as the row index.
			ShowIndex(cboFow, (int)FowType);
		}

		public void SetAIModifier(Dictionary<AIModifier, bool> AIMods, bool SendUpdate)
		{
			ShowChecks(lstAIMods, aiMods, AIMods, SendUpdate);
		}

		public void SetAIPlot(Dictionary<AIPlot, bool> AIPlots, bool IsFirstAIPlayer, bool SendUpdate)
		{
			ShowChecks(lstPlots[IsFirstAIPlayer ? 0 : 1], aiPlots, AIPlots, SendUpdate);
		}

		public void SetAIMinorFaction(Dictionary<AIMinorFaction, bool> AIMinorFactions, bool SendUpdate)
		{
			ShowChecks(lstMinorFactions, minorFactions, AIMinorFactions, SendUpdate);
		}

		public void SetEnabledExpansions(Dictionary<int, bool> EnabledExpansions, bool SendUpdate)
		{
			ShowChecks(lstExpansions, expansions, EnabledExpansions, SendUpdate);
			// The enabled expansions decide which AI types are offered, so the AI lists are
			// rebuilt.
			ShowAITypes();
		}

		public void SetAvailableShips(ShipDifficulty AvailableShips)
		{
			ShowIndex(cboShips, (int)AvailableShips);
		}

		public void SetCombatStyle(CombatStyle CombatStyle)
		{
			ShowIndex(cboCombatStyle, (int)CombatStyle);
		}

		public void SetAutoAIProgressAmount(int Amount)
		{
			ShowNumber(numAutoAIProgressAmount, Amount);
		}

		public void SetAutoAIProgressMinutes(int Minutes)
		{
			ShowNumber(numAutoAIProgressMinutes, Minutes);
		}

		/// <summary>
		/// Cheats, wormhole links and the ship types the game has, from GameForm.Options.
		/// </summary>
		public void SetGameOptionCheckboxes(bool SendUpdate)
		{
			CurrentOptions o = GameForm.Instance.Options;
			bool wasUpdating = isUpdating;
			isUpdating = true;
			chkCheats.Checked = o.EnableCheats;
			chkWormholeLinks.Checked = o.ShowsNonScoutedWormholeLinks;
			// Same order as the check boxes built in the constructor and read in OptionsChanged:
			// index 0 is astro trains and 8 is tractor beams.
			bool[] ships = { o.HasAstroTrains, o.HasCloaking, o.HasTeleporting, o.HasHeavyDefense, o.HasMines, o.HasParasites, o.HasStarships, o.HasTurrets, o.HasTractorBeams };
			for (int i = 0; i < ships.Length; i++)
				chkShipTypes[i].Checked = ships[i];
			isUpdating = wasUpdating;
			if (SendUpdate)
				OptionsChanged();
		}
		#endregion

		#region Start
		/// <summary>
		/// A client says it is ready; the host, once every player is, sets up the galaxy and sends it to all (DoFullSync),
		/// which ends in BeginGameAfterFullSync and BeginGameFromLobby on every machine.
		/// </summary>
		void StartOrReady()
		{
			GameForm form = GameForm.Instance;
			if (!form.IsGameHost)
			{
				// A client only toggles its own ready flag and sends it; clicking again withdraws
				// readiness.
				Player me = form.players[form.LocalPlayerNumber];
				me.IsReadyToStart = !me.IsReadyToStart;
				form.SendReadinessUpdate(me.Number, -1, true);
				return;
			}
			// The host needs every other human ready; AIs, open slots and the host's own flag are
			// not checked.
			foreach (Player p in form.players)
			{
				if (p.Type == PlayerType.Player && p.Number != form.LocalPlayerNumber && !p.IsReadyToStart)
				{
					AddMessage(Language.Current.GetValue("LobbyNotAllReady"), false);
					return;
				}
			}
			// The order of these steps matters. Homes are placed before the starting units that
			// need them, and GameRandom is seeded before junk and units draw from it. The full
			// sync goes out last.
			SaveLastSettings();
			NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_GameBeingGeneratedByHost, "");
			form.HideAllWindows();
			GameLoading.Instance.Show();
			// The loading window is shown and repainted before the long setup, so its status is
			// visible.
			GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("HostGenerating"));
			form.Options.SetStartingData();
			SetUpHomePlanets();
			// The same seed as the map, so the random stream for junk and units follows from the
			// map seed.
			form.GameRandom = new MersenneTwister(LastMapSeed);
			form.PopulateJunk(true, 1);
			foreach (Planet planet in form.planets)
				if (planet.ControllingPlayer >= 0)
					AIStartup.CreateStartingUnits(planet.ControllingPlayer, planet, form.GameRandom, planet.PlayerHomePlanet >= 0);
			form.DoFullSync(false, false, true, true, -1);
		}

		/// <summary>
		/// Each human's chosen (or the first free) starting position; each AI's home as far from the humans and the AIs placed before as the map allows;
		/// every other planet belongs to the AI whose home is nearer.
		/// </summary>
		void SetUpHomePlanets()
		{
			GameForm form = GameForm.Instance;
			List<Planet> humanHomes = new List<Planet>();
			List<Planet> aiHomes = new List<Planet>();
			foreach (Player p in form.players)
			{
				if (p.Type != PlayerType.Player)
					continue;
				// Humans first: a planet already held for them in the lobby, else the first free
				// starting position in list order. With none free, the human gets no home.
				Planet home = form.planets.Find(delegate(Planet planet) { return planet.ControllingPlayer == p.Number; });
				if (home == null)
					home = form.planets.Find(delegate(Planet planet) { return planet.IsValidStartingPosition && planet.ControllingPlayer < 0; });
				if (home != null)
					SetHome(home, p.Number, humanHomes);
			}
			foreach (Player p in form.players)
			{
				if (p.Type != PlayerType.AI)
					continue;
				// Distances are refreshed from every home placed so far, human and earlier AI,
				// before each AI picks.
				MapGenerator.FindDistancesFromOtherPlanetsNeutral(humanHomes.Concat(aiHomes).ToArray());
				Planet home = null;
				foreach (Planet planet in form.planets)
					if (!planet.IsObstacle && planet.ControllingPlayer < 0 && (home == null || planet.DistanceFromOtherPlanet > home.DistanceFromOtherPlanet))
						home = planet;
				if (home != null)
					SetHome(home, p.Number, aiHomes);
			}
			// Each AI then claims planets out from its home: any unowned planet, or a non-home
			// planet another AI reached from farther. WorkingInt keeps the distance of the current
			// claim. A planet 3 steps from AI 1 passes to AI 2 at 2 steps, but stays with AI 1 on
			// a tie.
			foreach (Planet aiHome in aiHomes)
			{
				MapGenerator.FindDistancesFromOtherPlanetsNeutral(aiHome);
				foreach (Planet planet in form.planets)
				{
					// Obstacles and planets with a negative distance are never claimed.
					if (planet.IsObstacle || planet.DistanceFromOtherPlanet < 0)
						continue;
					if (planet.ControllingPlayer < 0 || (planet.PlayerHomePlanet < 0 && planet.DistanceFromOtherPlanet < planet.WorkingInt))
					{
						// aiHome.PlayerHomePlanet holds the AI's player number, set in SetHome.
						planet.SetControllingPlayer(aiHome.PlayerHomePlanet);
						planet.WorkingInt = planet.DistanceFromOtherPlanet;
					}
				}
			}
		}

		void SetHome(Planet Planet, int PlayerNumber, List<Planet> Homes)
		{
			// Marks the planet as the player's home and adds it to the list that later distance
			// checks start from.
			Planet.SetControllingPlayer(PlayerNumber);
			Planet.PlayerHomePlanet = PlayerNumber;
			Planet.WasOriginallyHomePlanet = true;
			Homes.Add(Planet);
		}

		/// <summary>
		/// Stores the lobby's final choices as next time's defaults and writes them to disk. The
		/// dictionaries are copied, so the running game's options stay separate.
		/// </summary>
		void SaveLastSettings()
		{
			GameForm form = GameForm.Instance;
			GameSettings s = form.GameSettings;
			CurrentOptions o = form.Options;
			Player ai1 = form.players[Configuration.FIRST_AI_PLAYER_INDEX], ai2 = form.players[Configuration.FIRST_AI_PLAYER_INDEX + 1];
			s.LastAI1Type = ai1.AIType;
			s.LastAI1Difficulty = ai1.AIDifficulty.IntValue;
			s.LastAI1Handicap = ai1.Handicap;
			s.LastAI1Color = ai1.Color;
			s.LastAI2Type = ai2.AIType;
			s.LastAI2Difficulty = ai2.AIDifficulty.IntValue;
			s.LastAI2Handicap = ai2.Handicap;
			s.LastAI2Color = ai2.Color;
			s.LastMapSeed = LastMapSeed;
			s.LastNumberOfPlanets = LastNumberOfPlanets;
			s.LastMapStyle = CurrentMapStyle;
			s.LastFowType = o.FowType;
			s.LastShipDifficulty = o.AvailableShips;
			s.LastCombatStyle = o.CurrentCombatStyle;
			s.LastAutoAIProgressAmount = o.AutoAIProgressAmount;
			s.LastAutoAIProgressMinutes = o.AutoAIProgressMinutes;
			s.LastEnableCheats = o.EnableCheats;
			s.LastShowsNonScoutedWormholeLinks = o.ShowsNonScoutedWormholeLinks;
			s.LastAIMods = new Dictionary<AIModifier, bool>(o.AIMods);
			s.LastFirstAIPlayerPlots = new Dictionary<AIPlot, bool>(o.FirstAIPlayerPlots);
			s.LastSecondAIPlayerPlots = new Dictionary<AIPlot, bool>(o.SecondAIPlayerPlots);
			s.LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>(o.AIMinorFactions);
			s.LastHasAstroTrains = o.HasAstroTrains;
			s.LastHasCloaking = o.HasCloaking;
			s.LastHasTeleporting = o.HasTeleporting;
			s.LastHasHeavyDefense = o.HasHeavyDefense;
			s.LastHasMines = o.HasMines;
			s.LastHasParasites = o.HasParasites;
			s.LastHasStarships = o.HasStarships;
			s.LastHasTurrets = o.HasTurrets;
			s.LastHasTractorBeams = o.HasTractorBeams;
			s.SaveToDisk();
		}

		/// <summary>
		/// The full sync has been read (a new game, a loaded game, or a reconnect): the game runs.
		/// DoLoadGame calls this again once the loaded game is checked, so the call from inside the load waits for it.
		/// </summary>
		public void BeginGameAfterFullSync()
		{
			GameForm form = GameForm.Instance;
			if (form.IsLoadingSavegame)
				return;
			form.HideAllWindows();
			form.FreezeGameLoop = false;
			// Keeps the current planet on a reconnect or load. Otherwise the view starts at the
			// local player's planet, else the first planet, or none on an empty galaxy.
			if (form.CurrentPlanet == null)
			{
				Planet home = form.planets.Find(delegate(Planet planet) { return planet.ControllingPlayer == form.LocalPlayerNumber; });
				form.SetCurrentPlanet(home != null ? home : (form.planets.Count > 0 ? form.planets[0] : null), true);
			}
			form.ShowGalaxyView = false;
			form.ConsecutiveTurnCount = 0;
			form.SetRunStatus(RunStatus.Running, false);
			form.SendTurnStarting(form.Turn, true);
			form.ResetLatency();
		}

		/// <summary>
		/// A new game from the lobby has begun (after BeginGameAfterFullSync): the view starts at home, zooming in.
		/// </summary>
		public void BeginGameFromLobby()
		{
			GameForm form = GameForm.Instance;
			// Found by PlayerHomePlanet rather than by owner, so a planet merely held does not
			// count.
			Planet home = form.planets.Find(delegate(Planet planet) { return planet.PlayerHomePlanet == form.LocalPlayerNumber; });
			if (home != null)
				form.SetCurrentPlanet(home, false);
			form.SetIsGameOver(false);
			form.AddJournalEntry(JournalEntryType.GAME_INTRODUCTION);
			form.SetViewportCenteredOnFriendlyUnits();
			Direct3DWrapper.SetZoom(FInt.FromParts(0, 250), true, true, Mat.Zero);
			Direct3DWrapper.SetZoom(Mat.One, false, true, FInt.FromParts(0, 20));
		}
		#endregion
	}
}
