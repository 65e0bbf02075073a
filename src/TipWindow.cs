/*
 * Shows a tooltip panel, held in the static Instance, inside the game form for menu, lobby, update
 * and settings controls. A caller passes SetText a ScheduledTipData. SetText picks localized
 * header and content lines by tip kind, measures each into a TipLine, sizes the control to the
 * widest line and the summed heights, places it on the requested side of the source control, keeps
 * it inside the form and shows it. OnPaintBackground frames the panel with border images loaded on
 * first paint, and OnPaint draws the stored lines top to bottom using the heights measured
 * earlier. SetScheduledDisplay and CheckScheduledDisplay hold one pending request until its
 * TryExecute succeeds, and StopDisplay hides the panel and forgets the current request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// A borderless user control that is reused for every tip: each SetText call clears and
	/// rebuilds its line list instead of creating a new control.
	/// </summary>
	public class TipWindow : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The static initializer runs the constructor the first time TipWindow is touched, and
		/// that constructor adds the panel to GameForm.Instance and reads Direct3DRenderer font
		/// settings, so both must be usable by then.
		/// </summary>
		public static TipWindow Instance = new TipWindow();
		/// <summary>
		/// Bold font for header lines. It uses pixel units, so TipWindowTextSize is a pixel height
		/// and does not scale with the display's point-to-pixel ratio.
		/// </summary>
		Font HeaderFont;
		Font ContentFont;
		/// <summary>
		/// Wrap width for the tip being built. A case sets it before any AddHeader or AddContent
		/// call, because those methods read it at call time to measure lines. OnPaint reads it
		/// again to size the drawing rectangle, so it must stay unchanged while the tip is shown.
		/// </summary>
		int ContentWidth;

		/// <summary>
		/// Gap in pixels between the source control and the tip, also used as the text inset in
		/// OnPaint.
		/// </summary>
		const int OUTER_MARGIN = 5;
		/// <summary>
		/// Thickness of the painted frame. Edge strips are this thick, and BORDER_2X is taken off
		/// the wrap width and added to the window size to make room for both opposite edges.
		/// </summary>
		public const int BORDER_SIZE = 5;
		public const int BORDER_2X = BORDER_SIZE * 2; 

		/// <summary>
		/// One prepared line of tip text with its font, color and measured pixel size. The size is
		/// computed once here, so SetText and OnPaint agree on how much vertical space each line
		/// takes.
		/// </summary>
		public class TipLine
		{
			public string Data;
			public Font Font;
			public Color Color;
			/// <summary>
			/// Measured with wrapping at MaxWidth, so Height covers every wrapped row and Width is
			/// at most roughly MaxWidth.
			/// </summary>
			public SizeF Size; // Pixels

			/// <summary>
			/// Uses a fixed default RGB color for lines that pass no color; SetText's plain
			/// AddHeader and AddContent overloads reach this constructor.
			/// </summary>
			public TipLine(string Data, int MaxWidth, Font Font)
				: this(Data, MaxWidth, Font, Color.FromArgb(255, 253, 112))
			{
			}
			public TipLine(string Data, int MaxWidth, Font Font, Color Color)
			{
				// Measurement uses the graphics object returned by Configuration, not the
				// control's own, so a line can be measured before the panel is ever painted.
				Graphics g = Configuration.GetGeneralGraphics();

				this.Data = Data;
				this.Font = Font;
				this.Color = Color;
				// Passing MaxWidth makes MeasureString wrap the text at that width. For example,
				// text that wraps into three rows at the given font returns about three row
				// heights.
				this.Size = g.MeasureString(Data, Font, MaxWidth, StringFormat.GenericDefault);
			}
		}
		/// <summary>
		/// Lines of the tip currently built or shown, in drawing order; SetText fills it, OnPaint
		/// reads it, and SetText and StopDisplay clear it.
		/// </summary>
		List<TipLine> lines = new List<TipLine>();
		/// <summary>
		/// At most one pending request; SetScheduledDisplay replaces it and CheckScheduledDisplay
		/// clears it once TryExecute succeeds.
		/// </summary>
		ScheduledTipData scheduledDisplay = null;
		/// <summary>
		/// The request most recently passed to SetText; SetScheduledDisplay compares new requests
		/// against it to ignore repeats.
		/// </summary>
		ScheduledTipData currentDisplay = null;

		/// <summary>
		/// Color for the secondary, option-specific lines that follow a tip's general header and
		/// content. It is a public field, so callers can change it and the new value affects tips
		/// built afterward.
		/// </summary>
		public Color LowerColor = Color.FromArgb(225, 167, 87);

		/// <summary>
		/// Builds the hidden panel, attaches it to the game form and creates the two fonts that
		/// every TipLine in this control shares.
		/// </summary>
		public TipWindow()
		{
			// Starts hidden; SetText makes it visible only after content, size and position are
			// all set.
			this.Visible = false;
			this.BackColor = Color.Black;
			this.BorderStyle = BorderStyle.None;
			// Being a child of the game form is what the location math in SetText relies on:
			// Parent.PointToClient converts screen coordinates into the form's client space.
			GameForm.Instance.Controls.Add(this);
			// User painting in WM_PAINT with double buffering lets OnPaintBackground and OnPaint
			// draw the frame and text into one buffer before it reaches the screen.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			HeaderFont = new Font(Direct3DRenderer.fontFamilyMain, Direct3DRenderer.TipWindowTextSize, FontStyle.Bold, GraphicsUnit.Pixel);
			ContentFont = new Font(Direct3DRenderer.fontFamilyMain, Direct3DRenderer.TipWindowTextSize, FontStyle.Regular, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Builds and shows the tip for one request and returns true once it is visible. It returns
		/// false without showing anything when the game form lacks focus, the request or its source
		/// is missing, or a case finds no usable value. Some tip kinds throw for index or enum
		/// values they do not handle.
		/// </summary>
		public bool SetText(ScheduledTipData STipData)
		{
			// Pumps pending window messages before any work, so the menu keeps responding while
			// the tip is prepared.
			Application.DoEvents(); // For responsive main menu rollover tips
			if (!GameForm.Instance.ContainsFocus)
				return false; // Don't cause a lost focus exception due to AIPlotData!
			// Source is required because the placement code below positions the tip relative to it
			// and its Parent.
			if (STipData == null || STipData.Source == null)
				return false;
			// The request is recorded and the old lines are cleared before the case checks, so a
			// later early return leaves currentDisplay set to this request with an empty list
			// while size, position and visibility stay as they were.
			currentDisplay = STipData;
			lines.Clear();

			// First pass, only for the ship-enable lobby options: it sets a 350 width and adds the
			// shared enable-ships header and text. The second switch then appends the
			// option-specific lines without changing ContentWidth. For LobbyMines the result is
			// four lines: the TEnableShips header, DEnableShips text, then TMines and NMines in
			// LowerColor.
			switch (STipData.TipData.Tip)
			{ 
				case Tip.LobbyAstroTrains:
				case Tip.LobbyCloaking:
				case Tip.LobbyHeavyDefense:
				case Tip.LobbyMines:
				case Tip.LobbyParasites:
				case Tip.LobbyStarships:
				case Tip.LobbyTeleporting:
				case Tip.LobbyTractorBeams:
				case Tip.LobbyTurrets:
					ContentWidth = 350;
					AddHeader(Language.Current.GetValue("TEnableShips"));
					AddContent(Language.Current.GetValue("DEnableShips"));
					break;
			}

			// Second pass: each tip kind sets its wrap width (if the first pass did not) and adds
			// lines. A tip kind not listed in either switch adds nothing, and the panel is still
			// sized, placed and shown as an empty frame.
			switch (STipData.TipData.Tip)
			{
			
			case Tip.LobbyMapSeed:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TMapSeed"));
				AddContent(Language.Current.GetValue("DMapSeed"));
				break;

			case Tip.LobbyNumberOfPlanets:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TNumPlanets"));
				AddContent(Language.Current.GetValue("DNumPlanets"));
				break;

			case Tip.LobbyHandicap:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("THandicap"));
				AddContent(Language.Current.GetValue("DHandicap"));
				break;

			case Tip.LobbyAIDifficulty:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAIDiff"));
				AddContent(Language.Current.GetValue("DAIDiff"));
				// Several cases add a third line in LowerColor after the general header and text.
				// Here it is a single extra paragraph with no header of its own.
				AddContent(Language.Current.GetValue("NAIDiff"), LowerColor);
				break;

			case Tip.LobbyEnableCheats:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TEnableCheats"));
				AddContent(Language.Current.GetValue("NEnableCheats"), LowerColor);
				break;

			case Tip.LobbyShowsNonScoutedWormholeLinks:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TShowsNonScoutedWormholeLinks"));
				AddContent(Language.Current.GetValue("NShowsNonScoutedWormholeLinks"), LowerColor);
				break;

			case Tip.LobbyFow:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TVisibility"));
				AddContent(Language.Current.GetValue("DVisibility"));
				// SourceIndex selects which of the four visibility settings is described, from 0
				// to 3. Any other index throws rather than showing a partial tip.
				switch (STipData.SourceIndex)
                {
                    case 3:
                        AddHeader(Language.Current.GetValue("TExtraFog"), LowerColor);
                        AddContent(Language.Current.GetValue("NExtraFog"), LowerColor);
                        break;
					case 2:
						AddHeader(Language.Current.GetValue("TFullFog"), LowerColor);
						AddContent(Language.Current.GetValue("NFullFog"), LowerColor);
						break;
					case 1:
						AddHeader(Language.Current.GetValue("TPartialFog"), LowerColor);
						AddContent(Language.Current.GetValue("NPartialFog"), LowerColor);
						break;
					case 0:
						AddHeader(Language.Current.GetValue("TNoFog"), LowerColor);
						AddContent(Language.Current.GetValue("NNoFog"), LowerColor);
						break;
					default:
						throw new Exception("LobbyFow value " + STipData.SourceIndex + " not implemented.");
				}
				break;

			case Tip.LobbyAIModifier:
				// SourceValue holds the text shown by the source control, and an empty value means
				// nothing is selected, so no tip appears.
				string DisplayStatus = STipData.SourceValue;
				if (DisplayStatus == "")
					return false;
				ContentWidth = 400;
				AddHeader(Language.Current.GetValue("TAIMod"));
				AddContent(Language.Current.GetValue("DAIMod"));
				// Steps through the enum one value at a time from None to CrossPlanetWaves, looks
				// up each value's localized name, and compares it with the displayed text to find
				// which modifier is selected. Only values numerically within that range are
				// tested, and every match adds its own lines.
				for (AIModifier I= AIModifier.None; I<= AIModifier.CrossPlanetWaves; ++I)
				{
					string LocStatus = Language.CurrentAIMods.GetValue(I.ToString());
					if (LocStatus == DisplayStatus)
					{
						AddHeader(LocStatus, LowerColor);
						switch (I)
						{
                            // None gets a header with no explanation line.
                            case AIModifier.None:
                                break;
                            case AIModifier.Schizophrenic:
								AddContent(Language.Current.GetValue("NSchizoMod"), LowerColor);
								break;
							case AIModifier.DoubleWaves:
								AddContent(Language.Current.GetValue("N2xMod"), LowerColor);
								break;
							case AIModifier.HalfWaves:
								AddContent(Language.Current.GetValue("N1/2Mod"), LowerColor);
								break;
							case AIModifier.NoWaves:
								AddContent(Language.Current.GetValue("NNoWavesMod"), LowerColor);
								break;
							case AIModifier.NuclearCommandStations:
								AddContent(Language.Current.GetValue("NNuclearMod"), LowerColor);
								break;
							case AIModifier.RevealRandomAITypes:
								AddContent(Language.Current.GetValue("NRevealRandomMod"), LowerColor);
								break;
							case AIModifier.NoWaveWarnings:
								AddContent(Language.Current.GetValue("NNoWaveWarnings"), LowerColor);
								break;
							case AIModifier.CrossPlanetWaves:
								AddContent(Language.Current.GetValue("NCrossPlanetWaves"), LowerColor);
								break;
							default:
								break;
						}
					}
				}
				break;

			case Tip.LobbyAIPlot:
				// Same match-by-localized-name approach as the AI modifier tip, but over the
				// AIPlot range Avenger through WrathOfNature and the CurrentAIPlots table.
				string DisplayStatus2 = STipData.SourceValue;
				if (DisplayStatus2 == "")
					return false;
				ContentWidth = 400;
				AddHeader(Language.Current.GetValue("TAIPlot"));
				AddContent(Language.Current.GetValue("DAIPlot"));
				for (AIPlot I= AIPlot.Avenger; I<= AIPlot.WrathOfNature; ++I)
				{
					string LocStatus = Language.CurrentAIPlots.GetValue(I.ToString());
					if (LocStatus == DisplayStatus2)
					{
						AddHeader(LocStatus, LowerColor);
						switch (I)
						{
						case AIPlot.Avenger: 
							AddContent(Language.Current.GetValue("NAvenger"), LowerColor);
							break;
						case AIPlot.Defender: 
							AddContent(Language.Current.GetValue("NDefender"), LowerColor);
							break;
						case AIPlot.WrathOfNature: 
							AddContent(Language.Current.GetValue("NWrathOfNature"), LowerColor);
							break;
						default:
							break;
						}
					}
				}
				break;

			case Tip.LobbyAIMinorFaction:
				// Minor factions are matched by Name against the shown text. The first match wins,
				// and an unknown name returns false.
				string ThisName = STipData.SourceValue;
				if (ThisName == "")
					return false;
				AIMinorFactionData MData = null;
				foreach (AIMinorFactionData T in AIMinorFactionData.List)
				{
					if (T.Name == ThisName)
					{
						MData = T;
						break;
					}
				}
				if (MData == null)
					return false;
				ContentWidth = 500;
				AddHeader(Language.Current.GetValue("TMinorFaction"));
				AddContent(Language.Current.GetValue("DMinorFaction"));
				AddHeader(MData.Name, LowerColor);
				// The faction's description key is built from its Type plus a fixed suffix and is
				// looked up in the separate minor-faction language table, not Language.Current.
				AddContent (Language.CurrentMinorFactions.GetValue(MData.Type+"_Desc"), LowerColor);
				break;

			case Tip.LobbyExpansions:
				// The selected value only decides whether the tip appears; its text is not added
				// to the tip.
				string ThisName2 = STipData.SourceValue;
				if (ThisName2 == "")
					return false;

				ContentWidth = 360;
				AddHeader(Language.Current.GetValue("TExpansions"));
				AddContent(Language.Current.GetValue("DExpansions"));

				break;

			case Tip.LobbyAvailableShips:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAvailShips"));
				AddContent(Language.Current.GetValue("DAvailShips"));

				// SourceIndex 0 and 1 list the enabled ship types from the simple and complex
				// lists, and 2 shows only a header and note. Any other index throws.
				switch (STipData.SourceIndex)
				{
				case 0:
					AddHeader(Language.Current.GetValue("TSimpleShips").ToUpper(), LowerColor);
					AddContent(Language.Current.GetValue("NSimpleShips"), LowerColor);
					// IsShipTypeDisabled is called with true for each type, and only types it
					// reports as enabled get a bullet line with their display name.
					foreach (ShipType T in DatabaseContent.SimpleShipTypeList)
						if (!DatabaseContent.IsShipTypeDisabled(T, true))
							AddContent(" - " + ShipTypeData.Dictionary[T].Name, LowerColor);
					break;
				case 1:
					AddHeader(Language.Current.GetValue("TNormalShips").ToUpper(), LowerColor);
					AddContent(Language.Current.GetValue("NNormalShips"), LowerColor);
					foreach (ShipType T in DatabaseContent.ComplexShipTypeList)
						if (!DatabaseContent.IsShipTypeDisabled(T, true))
							AddContent(" - " + ShipTypeData.Dictionary[T].Name, LowerColor);
					break;
				case 2:
					AddHeader(Language.Current.GetValue("TComplexShips").ToUpper(), LowerColor);
					AddContent(Language.Current.GetValue("NComplexShips"), LowerColor);
					break;
				default:
					throw new Exception("LobbyAvailableShips index " + STipData.SourceIndex + " not implemented.");
				}
				break;

			case Tip.LobbyCombatStyle:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TLobbyCombatStyle"));
				AddContent(Language.Current.GetValue("DLobbyCombatStyle"));
				switch (STipData.SourceIndex)
				{
				case 0:
					AddHeader(Language.Current.GetValue("TLobbyCombatNormal"), LowerColor);
					AddContent(Language.Current.GetValue("NLobbyCombatNormal"), LowerColor);
					break;
				case 1:
					AddHeader(Language.Current.GetValue("TLobbyCombatFast"), LowerColor);
					AddContent(Language.Current.GetValue("NLobbyCombatFast"), LowerColor);
					break;
				default:
					throw new Exception("LobbyCombatStyle index " + STipData.SourceIndex + " not implemented.");
				}
				break;

			case Tip.LobbyMapStyle:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TMapStyle"));
				AddContent(Language.Current.GetValue("DMapStyle"));
				// SourceItem must be a MapStyleEntry; anything else, including null, shows a fixed
				// notice instead of a style description.
				object Item = STipData.SourceItem;
				if (Item == null || !(Item is MapStyleEntry))
					AddHeader("No map style selected!", LowerColor);
				else
				{
					MapStyleEntry MSE = (MapStyleEntry)Item;
					// The style header is the entry's own ToString, upper-cased, so it matches the
					// text the map style control shows.
					AddHeader(MSE.ToString().ToUpper(), LowerColor);
					switch (MSE.Style)
					{
						case MapStyle.Simple:
							AddContent(Language.Current.GetValue("NMapSimple"), LowerColor);
							break;
						case MapStyle.Simple_Hubs:
							AddContent(Language.Current.GetValue("NMapSimpleHubs"), LowerColor);
							break;
						case MapStyle.Realistic:
							AddContent(Language.Current.GetValue("NMapReal"), LowerColor);
							break;
						case MapStyle.Realistic_Hubs:
							AddContent(Language.Current.GetValue("NMapRealHubs"), LowerColor);
							break;
						case MapStyle.EXP1_Tree:
							AddContent(Language.Current.GetValue("NMapTree"), LowerColor);
							break;
						case MapStyle.EXP1_Spokes:
							AddContent(Language.Current.GetValue("NMapSpokes"), LowerColor);
							break;
						case MapStyle.EXP1_Snake:
							AddContent(Language.Current.GetValue("NMapSnake"), LowerColor);
							break;
						case MapStyle.EXP1_Vines:
							AddContent(Language.Current.GetValue("NMapVines"), LowerColor);
							break;
						case MapStyle.EXP1_Grid:
							AddContent(Language.Current.GetValue("NMapGrid"), LowerColor);
							break;
						default:
							// Each MapStyle value needs a case here, because an unlisted style
							// throws when its tip is requested.
							throw new Exception("LobbyMapStyle style " + MSE.Style + " not implemented.");
					}
				}
				break;

			case Tip.LobbyAutoAIProgressAmount:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAutoAIProgAmnt"));
				AddContent(Language.Current.GetValue("DAutoAIProgAmnt"));
				break;

			case Tip.LobbyAutoAIProgressMinutes:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAutoAIProgTime"));
				AddContent(Language.Current.GetValue("DAutoAIProgTime"));
				break;

			// Ship-enable options reach here after the first switch added the shared header and
			// text; these cases only append the option-specific lines in LowerColor.
			case Tip.LobbyAstroTrains:
				AddHeader(Language.Current.GetValue("TAstroTrains"), LowerColor);
				AddContent(Language.Current.GetValue("NAstroTrains"), LowerColor);
				break;

			case Tip.LobbyCloaking:
				AddHeader(Language.Current.GetValue("TCloaking"), LowerColor);
				AddContent(Language.Current.GetValue("NCloaking"), LowerColor);
				break;

			case Tip.LobbyHeavyDefense:
				AddHeader(Language.Current.GetValue("THeavyDefense"), LowerColor);
				AddContent(Language.Current.GetValue("NHeavyDefense1"), LowerColor);
				// This option has three header and text pairs instead of one, drawn from five
				// numbered language keys in order.
				AddHeader(Language.Current.GetValue("NHeavyDefense2"), LowerColor);
				AddContent(Language.Current.GetValue("NHeavyDefense3"), LowerColor);
				AddHeader(Language.Current.GetValue("NHeavyDefense4"), LowerColor);
				AddContent(Language.Current.GetValue("NHeavyDefense5"), LowerColor);
				break;

			case Tip.LobbyMines:
				AddHeader(Language.Current.GetValue("TMines"), LowerColor);
				AddContent(Language.Current.GetValue("NMines"), LowerColor);
				break;

			case Tip.LobbyParasites:
				AddHeader(Language.Current.GetValue("TParasites"), LowerColor);
				AddContent(Language.Current.GetValue("NParasites"), LowerColor);
				break;

			case Tip.LobbyStarships:
				AddHeader(Language.Current.GetValue("TStarships"), LowerColor);
				AddContent(Language.Current.GetValue("NStarships"), LowerColor);
				break;

			case Tip.LobbyTeleporting:
				AddHeader(Language.Current.GetValue("TTeleporting"), LowerColor);
				AddContent(Language.Current.GetValue("NTeleporting"), LowerColor);
				break;

			case Tip.LobbyTractorBeams:
				AddHeader(Language.Current.GetValue("TTractorBeams"), LowerColor);
				AddContent(Language.Current.GetValue("NTractorBeams"), LowerColor);
				break;

			case Tip.LobbyTurrets:
				AddHeader(Language.Current.GetValue("TTurrets"), LowerColor);
				AddContent(Language.Current.GetValue("NTurrets"), LowerColor);
				break;

			case Tip.LobbyAIType:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAIType"));
				AddContent(Language.Current.GetValue("DAIType"));
				// The cast to PlayerSlot is wrapped in a catch-all, so a SourceItem that is null
				// or of another type leaves AIData null instead of throwing.
				AITypeData AIData = null;
				try
				{
					AIData = ((global::AIWar.Windows.Lobby.PlayerSlot)STipData.SourceItem).TypeData;
				}
				catch{}
				// With no slot data the type stays None, and the tip shows only the general AI
				// type header and text.
				AIType Type = AIType.None;
				if (AIData != null)
					Type = AIData.AIType;
				switch (Type)
				{
					case AIType.None:
						break;
					case AIType.Assassin:
						// This AddHeader overload also appends a difficulty line taken from the
						// type's AITypeData, so each named AI type shows its header, difficulty,
						// description, then a ship section.
						AddHeader(Language.Current.GetValue("TAITAssassin"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITAssassin"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Attritioner:
						AddHeader(Language.Current.GetValue("TAITAttritioner"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITAttritioner"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITAttritioner"), LowerColor);
						break;
					case AIType.Backdoor_Hacker:
						AddHeader(Language.Current.GetValue("TAITBackHacker"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITBackHacker"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITBackHacker"), LowerColor);
						break;
					case AIType.Bully:
						AddHeader(Language.Current.GetValue("TAITBully"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITBully"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone" ), LowerColor);
						break;
					case AIType.Counter_Spy:
						AddHeader(Language.Current.GetValue("TAITCounterSpy"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITCounterSpy"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITCounterSpy"), LowerColor);
						break;
					case AIType.Entrenched_Homeworlder:
						AddHeader(Language.Current.GetValue("TAITEntHomeworld"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITEntHomeworld"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITEntHomeworld"), LowerColor);
						break;
					case AIType.Feeding_Parasite:
						AddHeader(Language.Current.GetValue("TAITParasite"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITParasite"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITParasite"), LowerColor);
						break;
					case AIType.Fortress_Baron:
						AddHeader(Language.Current.GetValue("TAITFortress"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITFortress"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITFortress"), LowerColor);
						break;
					case AIType.Mad_Bomber:
						AddHeader(Language.Current.GetValue("TAITMadBomber"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITMadBomber"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITMadBomber"), LowerColor);
						break;
					case AIType.Mine_Enthusiast:
						AddHeader(Language.Current.GetValue("TAITMine"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITMine"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Random_Easier:
						AddHeader(Language.Current.GetValue("TAITRandomEasy"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomEasy"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						// FillWorkingList rebuilds the shared static AITypeData.WorkingList
						// according to its six flags, and the loop reads it right away. Each
						// random option passes a different flag pattern and then lists every type
						// name the list holds.
						AITypeData.FillWorkingList(true, false, false, false,false,false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Random_Moderate:
						AddHeader(Language.Current.GetValue("TAITRandomModer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomModer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						AITypeData.FillWorkingList(false, true, false, false,false, false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Random_Moderate_And_Easier:
						AddHeader(Language.Current.GetValue("TAITRandomModerEasy"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomModerEasy"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						AITypeData.FillWorkingList(true, true, false, false, false, false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Random_Harder:
						AddHeader(Language.Current.GetValue("TAITRandomHard"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomHard"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						AITypeData.FillWorkingList(false, false, true, true, false, false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Random_Harder_Non_Technologist:
						AddHeader(Language.Current.GetValue("TAITRandomHardNonTechno"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomHardNonTechno"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						AITypeData.FillWorkingList(false, false, true, false, false, false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Random_All:
						AddHeader(Language.Current.GetValue("TAITRandomAll"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomAll"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIIncludes"), LowerColor);
						// The all-types option shows a fixed sentence instead of enumerating the
						// working list.
						AddContent(Language.Current.GetValue("NAIIncludesAll"), LowerColor);
						break;
					case AIType.Random_All_Non_Technologist:
						AddHeader(Language.Current.GetValue("TAITRandomAllNonTechno"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRandomAllNonTechno"), LowerColor);
						// This option uses a different header key and then lists whatever
						// FillWorkingList collects for its flag pattern.
						AddHeader(Language.Current.GetValue("TAIIncludesAllExcept"), LowerColor);
						AITypeData.FillWorkingList(false, false, false, false, true, false);
						foreach (AITypeData ATD in AITypeData.WorkingList)
							AddContent(ATD.Name, LowerColor);
						break;
					case AIType.Scorched_Earth:
						AddHeader(Language.Current.GetValue("TAITScorched"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITScorched"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Shadow_Master:
						AddHeader(Language.Current.GetValue("TAITShadow"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITShadow"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITStealth"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITShadow"), LowerColor);
						break;
					case AIType.Sledge_Hammer:
						AddHeader(Language.Current.GetValue("TAITHammer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITHammer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Special_Forces_Captain:
						AddHeader(Language.Current.GetValue("TAITSpecialForces"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITSpecialForces"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Stealth_Master:
						AddHeader(Language.Current.GetValue("TAITStealth"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITStealth"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITStealth"), LowerColor);
						break;
					case AIType.Technologist_Homeworlder:
						AddHeader(Language.Current.GetValue("TAITTechHomeworld"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTechHomeworld"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITEntHomeworld"), LowerColor);
						break;
					case AIType.Technologist_Parasite:
						AddHeader(Language.Current.GetValue("TAITTechParasite"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTechParasite"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITParasite"), LowerColor);
						break;
					case AIType.Technologist_Raider:
						AddHeader(Language.Current.GetValue("TAITTechRaider"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTechRaider"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITRaider"), LowerColor);
						break;
					case AIType.Technologist_Sledge_Hammer:
						AddHeader(Language.Current.GetValue("TAITTechHammer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTechHammer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Technologist_Turtle:
						AddHeader(Language.Current.GetValue("TAITTechTurtle"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTechTurtle"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Teleporter_Turtle:
						AddHeader(Language.Current.GetValue("TAITTeleTurtle"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTeleTurtle"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITTeleTurtle"), LowerColor);
						break;
					case AIType.The_Core:
						AddHeader(Language.Current.GetValue("TAITCore"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITCore"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITCore"), LowerColor);
						break;
					case AIType.The_Tank:
						AddHeader(Language.Current.GetValue("TAITTank"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTank"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITTank"), LowerColor);
						break;
					case AIType.Train_Master:
						AddHeader(Language.Current.GetValue("TAITTrain"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTrain"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITTrain"), LowerColor);
						break;
					case AIType.Turtle:
						AddHeader(Language.Current.GetValue("TAITTurtle"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTurtle"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Vicious_Raider:
						AddHeader(Language.Current.GetValue("TAITRaider"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRaider"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITRaider"), LowerColor);
						break;
					case AIType.Alarmist:
						AddHeader(Language.Current.GetValue("TAITAlarmist"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITAlarmist"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITAlarmist"), LowerColor);
						break;
					case AIType.Raid_Engine:
						AddHeader(Language.Current.GetValue("TAITRaidEngine"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRaidEngine"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITRaidEngine"), LowerColor);
						break;
					case AIType.Camouflager:
						AddHeader(Language.Current.GetValue("TAITCamouflager"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITCamouflager"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Experimentalist:
						AddHeader(Language.Current.GetValue("TAITExperimentalist"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITExperimentalist"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITExperimentalist"), LowerColor);
						break;
					case AIType.StarfleetCommander:
						AddHeader(Language.Current.GetValue("TAITStarfleetCommander"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITStarfleetCommander"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.ZenithDescendant:
						AddHeader(Language.Current.GetValue("TAITZenithDescendant"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITZenithDescendant"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITZenithDescendant"), LowerColor);
						break;
					case AIType.Golemite:
						AddHeader(Language.Current.GetValue("TAITGolemite"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITGolemite"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAITGolemite"), LowerColor);
						break;
					case AIType.SpeedRacer:
						AddHeader(Language.Current.GetValue("TAITSpeedRacer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITSpeedRacer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.Peacemaker:
						AddHeader(Language.Current.GetValue("TAITPeacemaker"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITPeacemaker"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITPeacemaker"), LowerColor);
						break;
					case AIType.RadarJammer:
						AddHeader(Language.Current.GetValue("TAITRadarJammer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITRadarJammer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITRadarJammer"), LowerColor);
						break;
					case AIType.OneWayDoormaster:
						AddHeader(Language.Current.GetValue("TAITOneWayDoormaster"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITOneWayDoormaster"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITOneWayDoormaster"), LowerColor);
						break;
					case AIType.TagTeamer:
						AddHeader(Language.Current.GetValue("TAITTagTeamer"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITTagTeamer"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIUniqueShips"), LowerColor);
						AddContent(Language.Current.GetValue("UAIUniqueNone"), LowerColor);
						break;
					case AIType.ShieldNinny:
						AddHeader(Language.Current.GetValue("TAITShieldNinny"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITShieldNinny"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITShieldNinny"), LowerColor);
						break;
					case AIType.GravDriller:
						AddHeader(Language.Current.GetValue("TAITGravDriller"), LowerColor, Type);
						AddContent(Language.Current.GetValue("NAITGravDriller"), LowerColor);
						AddHeader(Language.Current.GetValue("TAIExtraShips"), LowerColor);
						AddContent(Language.Current.GetValue("EAITGravDriller"), LowerColor);
						break;
					
					default:
						// Any AIType without a case above throws here, so every new AI type needs
						// its own case before its tip can show.
						throw new Exception("LobbyAIType value " + Type + " not implemented.");
				}
				break;
			
			case Tip.LobbyShipType:
				// Unit tips need a prototype, and the window is widened to 800 so the unit's full
				// text fits.
				if (STipData.SourcePrototype == null)
					return false;
				ContentWidth = 800;
				// Without a renderer no lines are added, and the tip is shown as an empty frame.
				if (GameForm.Instance.renderer != null)
				{
					// The unit's own text lines are reused, with each line's drawn text and inner
					// color, so the tip matches the unit description shown elsewhere.
					List<TextLine> LFull = STipData.SourcePrototype.UnitData.GetTextLines(GameForm.Instance.renderer);
					foreach (TextLine I in LFull)
					{
						// Lines tagged "St" or "Wr" are skipped; every other line is copied with
						// its color converted from its packed ARGB integer.
						if (I.Descriptor == "St" || I.Descriptor == "Wr")
							;// Not allowed to print layout
						else
							AddContent(I.DrawnText, Color.FromArgb(I.InnerColor));
					}
				}
				break;

			case Tip.StartGameCheckForUpdates:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TUpdates"));
				AddContent(Language.Current.GetValue("DUpdates"));
				break;

			case Tip.StartGameJoinMultiplayer:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TJoinGame"));
				AddContent(Language.Current.GetValue("DJoinGame"));
				break;

			case Tip.StartGameLoadSaved:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TLoadGame"));
				AddContent(Language.Current.GetValue("DLoadGame"));
				break;

			case Tip.StartGameTutorials:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TTutorials"));
				AddContent(Language.Current.GetValue("DTutorials"));
				break;

			case Tip.StartGameHighScores:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("THighScores"));
				AddContent(Language.Current.GetValue("DHighScores"));
				break;

			case Tip.StartGameAchievements:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TAchievements"));
				AddContent(Language.Current.GetValue("DAchievements"));
				break;

			case Tip.StartGameHostNewGame:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("THostGame"));
				AddContent(Language.Current.GetValue("DHostGame"));
				break;

			case Tip.StartGameQuit:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TQuitGame"));
				AddContent(Language.Current.GetValue("DQuitGame"));
				break;

			case Tip.StartGameProfiles:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TProfiles"));
				AddContent(Language.Current.GetValue("DProfiles"));
				break;

			case Tip.StartGameSettings:
				ContentWidth = 300;
				AddHeader(Language.Current.GetValue("TSettings"));
				AddContent(Language.Current.GetValue("DSettings"));
				break;

            case Tip.UpdatesCheckForUpdates:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TCheckForUpdates"));
                AddContent(Language.Current.GetValue("DCheckForUpdates"));
                break;

            case Tip.UpdatesAIWar:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TUpdatesAIWar"));
                // The text depends on whether the Updates window's AIWar button is enabled at the
                // moment the tip is built, so it can differ between two hovers.
                if (global::AIWar.Windows.Updates.Instance.btnAIWar.Enabled)
                    AddContent(Language.Current.GetValue("DUpdatesAIWar"));
                else
                    AddContent(Language.Current.GetValue("DUpdatesAIWarDis"));
                break;

            case Tip.UpdatesBeta:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TUpdatesBeta"));
                AddContent(Language.Current.GetValue("DUpdatesBeta"));
                break;

            case Tip.UpdatesZenith:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TUpdatesZenith"));
                AddContent(Language.Current.GetValue("DUpdatesZenith"));
                break;

            case Tip.UpdatesReleaseNotes:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TUpdatesReleaseNotes"));
                AddContent(Language.Current.GetValue("DUpdatesReleaseNotes"));
                break;

            case Tip.UpdatesManualInstall:
                ContentWidth = 300;
                AddHeader(Language.Current.GetValue("TUpdatesManualInstall"));
                AddContent(Language.Current.GetValue("DUpdatesManualInstall"));
                break;

			case Tip.SettingsNetworkHelp:
				// Network help gets a wide 750 window, unlike the 300 width most menu tips use.
				ContentWidth = 750;
				AddHeader(Language.Current.GetValue("TNetworkHelp"));
				AddContent(Language.Current.GetValue("DNetworkHelp"));
				break;

			}

			
			// Determine size
			{
				// The panel is as wide as the widest measured line and as tall as all lines
				// stacked, plus the frame on each side. For lines of widths 200 and 286 and
				// heights 20 and 40, Width is 296 and Height is 70. A short tip can therefore be
				// narrower than ContentWidth.
				SizeF SF = new SizeF(0, 0);
				foreach (TipLine TL in lines)
				{
					if (TL.Size.Width > SF.Width)
						SF.Width = TL.Size.Width;
					SF.Height += TL.Size.Height;
				}
				Width = (int)SF.Width + BORDER_2X;
				Height = (int)SF.Height + BORDER_2X;
			}

			// Determine location
			{
				Point ParentLoc = new Point();
				// Coordinates are first computed in the source control's parent client space; a
				// TipSide value not listed here leaves the point at that parent's origin.
				switch (STipData.TipData.Side)
				{
					case TipSide.Top: // Above the source, left aligned
						// Uses the final Height computed above, so the tip's bottom edge sits
						// OUTER_MARGIN above the source.
						ParentLoc.Y = STipData.Source.Top - Height - OUTER_MARGIN;
						ParentLoc.X = STipData.Source.Left;
						break;
					case TipSide.Bottom: // Below the source, left aligned
						ParentLoc.Y = STipData.Source.Bottom + OUTER_MARGIN;
						ParentLoc.X = STipData.Source.Left;
						break;
					case TipSide.Left: // Left of the source, top aligned
						ParentLoc.Y = STipData.Source.Top;
						// Uses the final Width computed above, so the tip's right edge sits
						// OUTER_MARGIN left of the source.
						ParentLoc.X = STipData.Source.Left - Width - OUTER_MARGIN;
						break;
					case TipSide.Right: // Right of the source, top aligned
						ParentLoc.Y = STipData.Source.Top;
						ParentLoc.X = STipData.Source.Right + OUTER_MARGIN;
						break;

				}
				// Converts from the source parent's coordinates to screen coordinates and then
				// into this panel's parent. This is needed because the source can sit inside
				// nested containers while the tip lives directly on the game form.
				ParentLoc = STipData.Source.Parent.PointToScreen(ParentLoc); // Actual screen coords of tip in empty space
				Location = Parent.PointToClient(ParentLoc);
				// The tip must be visible, so keep it inside the game form
				if (this.Top < 0)
				   this.Top = 0;
				if (this.Left < 0)
					this.Left = 0;
				// The bottom and right checks run after the top and left ones, so for a tip larger
				// than the form they take precedence, and Top or Left can end up negative.
				if (this.Bottom > GameForm.Instance.DisplayRectangle.Height)
					this.Top = GameForm.Instance.DisplayRectangle.Height - this.Height;
				if (this.Right > GameForm.Instance.DisplayRectangle.Width)
					this.Left = GameForm.Instance.DisplayRectangle.Width - this.Width;
				// Showing, raising above sibling controls and invalidating happen only after size
				// and location are final, so the first paint uses the new lines and bounds.
				Visible = true;
				BringToFront();
				Invalidate();
				return true;
			}
		}
		/// <summary>
		/// Plain header lines wrap at the full inner width, ContentWidth minus both borders; for a
		/// width of 300 that is 290 pixels.
		/// </summary>
		void AddHeader(string Text)
		{
			lines.Add(new TipLine(Text, ContentWidth - BORDER_2X, HeaderFont));
		}
		void AddHeader(string Text, Color C)
		{
			// Colored headers and all content lines wrap 4 pixels narrower than plain headers; for
			// a width of 300 that is 286 pixels, the same width OnPaint uses for its drawing
			// rectangle.
			lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, HeaderFont, C));
		}
		void AddHeader(string Text, Color C, AIType Type)
		{
			// The dictionary lookup needs an entry for the given type. The difficulty line checks
			// the flags in the order easier, moderate, harder and uses the first one that is set.
			// A type with none of the three set gets no difficulty line.
			AITypeData TD = AITypeData.Dictionary[Type];
			lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, HeaderFont, C));
			if (TD.IsEasier)
				AddContent(Language.Current.GetValue("NAITypeDiffEasy"), C);
			else if (TD.IsModerate)
				AddContent(Language.Current.GetValue("NAITypeDiffModer"), C);
			else if (TD.IsHarder)
				AddContent(Language.Current.GetValue("NAITypeDiffHard"), C);
		}
		/// <summary>
		/// Content lines use the regular font and the same reduced wrap width as colored headers.
		/// </summary>
		void AddContent(string Text)
		{
			lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, ContentFont));
		}
		void AddContent(string Text, Color C)
		{
			lines.Add(new TipLine(Text, ContentWidth - BORDER_2X - 4, ContentFont, C));
		}

		/// <summary>
		/// Hides the panel and forgets the current request, so the same request passed again to
		/// SetScheduledDisplay is no longer ignored as a repeat. Any pending scheduled request is
		/// left in place.
		/// </summary>
		public void StopDisplay()
		{
			Visible = false;
			currentDisplay = null;
			lines.Clear();
		}

		/// <summary>
		/// Frame images are static, so they are loaded once and shared by every TipWindow, and stay
		/// loaded for the life of the process.
		/// </summary>
		static Image BorderN = null, BorderS = null, BorderE = null, BorderW = null, CornerNE = null, CornerNW = null, CornerSE = null, CornerSW = null, Center = null;
		/// <summary>
		/// Paints the frame from nine images: four corners at their own size, four edge strips
		/// tiled between the corners, and a tiled center. The base method is not called, so these
		/// images alone make the background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Loading is keyed on BorderN alone. If it is still null after a load, the whole block
			// runs again on the next paint.
			if (BorderN == null)
			{
				// The images are looked for in the Images\Menu folder under the application base
				// directory. If the north border file is missing there, the code switches to a
				// fixed absolute folder for all nine images.
				string Path = AppDomain.CurrentDomain.BaseDirectory + "Images\\Menu\\";
				if (!System.IO.File.Exists(Path + "TipBorderN.png"))
					Path = "C:\\vcprojs\\AIWar\\bin\\Debug\\Images\\Menu\\";
				BorderN = GameForm.LoadNonGameImage(Path + "TipBorderN.png");
				BorderS = GameForm.LoadNonGameImage(Path + "TipBorderS.png");
				BorderE = GameForm.LoadNonGameImage(Path + "TipBorderE.png");
				BorderW = GameForm.LoadNonGameImage(Path + "TipBorderW.png");
				CornerNE = GameForm.LoadNonGameImage(Path + "TipCornerNE.png");
				CornerNW = GameForm.LoadNonGameImage(Path + "TipCornerNW.png");
				CornerSE = GameForm.LoadNonGameImage(Path + "TipCornerSE.png");
				CornerSW = GameForm.LoadNonGameImage(Path + "TipCornerSW.png");
				Center = GameForm.LoadNonGameImage(Path + "TipCenter.png");
			}
			// Each image is drawn only when it loaded, so a missing file leaves that part
			// unpainted instead of throwing.
			if (CornerNW != null)
				e.Graphics.DrawImage(CornerNW, new Rectangle(new Point(0,0), CornerNW.Size));
			if (CornerNE != null)
				e.Graphics.DrawImage(CornerNE, new Rectangle(new Point(Width - CornerNE.Width,0), CornerNW.Size));
			if (CornerSW != null)
				e.Graphics.DrawImage(CornerSW, new Rectangle(new Point(0, Height - CornerSW.Height), CornerSW.Size));
			if (CornerSE != null)
				e.Graphics.DrawImage(CornerSE, new Rectangle(new Point(Width - CornerNE.Width, Height - CornerSW.Height), CornerSE.Size));

			if (BorderN != null)
			{
				// The origin is moved to the start of each strip before filling, because a
				// TextureBrush tiles from the graphics origin; this makes every strip's pattern
				// begin at its own corner. ResetTransform afterward keeps the next strip's offset
				// from adding to this one.
				e.Graphics.TranslateTransform(BORDER_SIZE, 0);
				using (TextureBrush TB = new TextureBrush(BorderN))
					e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, BORDER_SIZE);
				e.Graphics.ResetTransform();
			}
			if (BorderS != null)
			{
				e.Graphics.TranslateTransform(BORDER_SIZE, Height - BORDER_SIZE);
				using (TextureBrush TB = new TextureBrush(BorderS))
					e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, BORDER_SIZE);
				e.Graphics.ResetTransform();
			}
			if (BorderW != null)
			{
				e.Graphics.TranslateTransform(0, BORDER_SIZE);
				using (TextureBrush TB = new TextureBrush(BorderW))
					e.Graphics.FillRectangle(TB, 0, 0, BORDER_SIZE, Height - BORDER_2X);
				e.Graphics.ResetTransform();
			}
			if (BorderE != null)
			{
				e.Graphics.TranslateTransform(Width - BORDER_SIZE, BORDER_SIZE);
				using (TextureBrush TB = new TextureBrush(BorderE))
					e.Graphics.FillRectangle(TB, 0, 0, BORDER_SIZE, Height - BORDER_2X);
				e.Graphics.ResetTransform();
			}
			// The center tile fills the area inside the frame, which is BORDER_2X smaller in each
			// dimension than the panel.
			if (Center != null)
			{
				e.Graphics.TranslateTransform(BORDER_SIZE, BORDER_SIZE);
				using (TextureBrush TB = new TextureBrush(Center))
					e.Graphics.FillRectangle(TB, 0, 0, Width - BORDER_2X, Height - BORDER_2X);
				e.Graphics.ResetTransform();
			}
		}
		/// <summary>
		/// Draws each stored line in its own color and font, one below another, starting at the
		/// inset from the top left.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// With no lines only the frame painted by OnPaintBackground is visible.
			if (lines.Count == 0)
				return;
			Graphics g = e.Graphics;
			// The rectangle's width equals the wrap width used for colored lines, and its
			// 10000-pixel height keeps tall tips from being clipped by the rectangle; only the
			// control's own bounds limit what is visible.
			RectangleF display = new RectangleF(OUTER_MARGIN, OUTER_MARGIN, ContentWidth - BORDER_2X - 4, 10000);
			foreach (TipLine TL in lines)
			{
				using (SolidBrush B = new SolidBrush(TL.Color))
					g.DrawString(TL.Data, TL.Font, B, display, StringFormat.GenericDefault); // The end performs a line break
				// Each line moves down by the height measured when it was created, which is the
				// same sum SetText used for the panel's Height, so the text fills the sized area
				// exactly.
				display.Y += TL.Size.Height;
			}
		}

		/// <summary>
		/// Queues a request, but ignores it if it matches the one already shown or the one already
		/// pending, using the request's own AreEqual. Otherwise it replaces any earlier pending
		/// request, so the latest request wins.
		/// </summary>
		public void SetScheduledDisplay(ScheduledTipData Disp)
		{
			if (currentDisplay != null && Disp.AreEqual(currentDisplay))
				return;
			if (scheduledDisplay != null && Disp.AreEqual(scheduledDisplay))
				return;
			scheduledDisplay = Disp;
		}
		/// <summary>
		/// Meant to be called repeatedly. A pending request stays queued until its TryExecute
		/// returns true, and only then is it cleared.
		/// </summary>
		public void CheckScheduledDisplay()
		{
			if (scheduledDisplay == null)
				return;
			if (scheduledDisplay.TryExecute())
				scheduledDisplay = null;
		}
	}
}
