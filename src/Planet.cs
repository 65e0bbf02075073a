/*
 * Planet holds one node of the galaxy map: its position and obstacle geometry, its two-way links
 * to other planets, who controls it and who knows that, what the local player last saw there, and
 * per-type lists of the units on it, with one PlanetUnitRollup per player slot. The constructor
 * fills the per-player arrays and can set geometry from the type. ReadStateString restores the
 * saved fields, keeping links as planet numbers in LinkedPlanetIds. Naming and colouring draw from
 * static tables, and the colour cursor is one static field shared by every planet.
 * SetControllingPlayer, OwnerSort and ReadStateString index GameForm.Instance.players, so the
 * players must exist first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace AIWar
{
	public class Planet
	{
		/// <summary>
		/// A name is a start, an optional middle and an end, e.g. "Bel" + "ia" + "nus" gives
		/// "Belianus", or "Cor" + "don" gives "Cordon".
		/// </summary>
		private static readonly string[] NameStarts = { "Ar", "Bel", "Cor", "Dra", "El", "Fen", "Gal", "Hal", "Ir", "Jor", "Kel", "Lor", "Mar",
			"Nor", "Or", "Pel", "Quen", "Ras", "Sol", "Tor", "Ul", "Vel", "Wyr", "Xan", "Yor", "Zel" };
		private static readonly string[] NameMiddles = { "a", "e", "i", "o", "u", "ae", "ia", "or", "an", "el" };
		private static readonly string[] NameEnds = { "ra", "nus", "tis", "don", "mir", "lon", "th", "ria", "vos", "kar", "sen", "tia" };
		/// <summary>
		/// SetNextColor walks this palette by index, wrapping with a modulo of its length.
		/// </summary>
		private static readonly int[] Colors = { Configuration.ColorPowderBlue, Configuration.ColorLightGreen, Configuration.ColorSalmon,
			Configuration.ColorPlum, Configuration.ColorLightYellow, Configuration.ColorTurquoise, Configuration.ColorBeige, Configuration.ColorLightBlue };
		/// <summary>
		/// Static, so it is one cursor for all planets and not one per planet.
		/// </summary>
		private static int nextColorIndex;

		public int PlanetNumber;
		public PlanetType Type;
		public int ImageTypeAddendum;
		public string Name = "";
		/// <summary>
		/// Pixel width of Name in the MediumInfo font, set by SetName; it is left unchanged while
		/// there is no renderer.
		/// </summary>
		public int NameWidth;
		public string Notes = "";
		public int Color;
		public int StarfieldStyle;

		// galaxy map
		public Point GalaxyLocationOriginalCenter;
		/// <summary>
		/// Starts equal to the original centre in the constructor and in ReadStateString; only the
		/// original centre is saved.
		/// </summary>
		public Point GalaxyLocationCenter;
		/// <summary>
		/// Both radii come from SetGalaxyGeometryFromType; for every type the placement radius is
		/// larger than the blocking radius.
		/// </summary>
		public int GalaxyPlacementRadius;
		public int GalaxyBlockingRadius;
		public FInt BaseGalaxyRotation = Mat.Zero;
		public FInt GalaxyRotation = Mat.Zero;
		public bool IsObstacle;
		public List<Planet> LinkedPlanets = new List<Planet>();
		/// <summary>Links read from a state string, resolved into LinkedPlanets once all planets are there.</summary>
		public List<int> LinkedPlanetIds = new List<int>();

		// map generation scratch
		public int WorkingInt;
		public int DistanceFromFirstPlanet = -1;
		public int DistanceFromOtherPlanet = -1;
		public bool HasFriendlyPathToOtherPlanet;
		public bool IsValidStartingPosition;

		// control
		public int ControllingPlayer = -1;
		/// <summary>
		/// White goes with ControllingPlayer -1; SetControllingPlayer and ReadStateString keep the
		/// two in step.
		/// </summary>
		public int ControllingPlayerColor = Configuration.ColorWhite;
		public int PlayerHomePlanet = -1;
		public bool WasOriginallyHomePlanet;
		public ShipType StartingBonusShipType = ShipType.None;
		public int AIStrengthLevel;
		public int AIOriginalTechLevel;
		public bool IsDestroyed;
		public int WhiteoutAmount;
		public ForegroundObject OrbitalCommandStation;
		/// <summary>
		/// Indexed by player: the controller that player last learned of, -1 for none; only
		/// SetControllingPlayer and ReadStateString write it.
		/// </summary>
		public int[] LastKnownControllingPlayers = new int[Configuration.MAX_PLAYERS];
		public int[] PlanetPriorities = new int[Configuration.MAX_PLAYERS];
		/// <summary>
		/// -1 means never scouted; any value of 0 or more makes KnownToLocalTeam true.
		/// </summary>
		public int LastScoutedGameSecond = -1;
		public List<Flare> Flares = new List<Flare>();

		// what the local player last did or saw here
		public bool HasLastLocalPlayerPositions;
		public Point LastLocalPlayerViewportCenter;
		public FInt LastLocalPlayerZoom = Mat.One;
		public int LastLocalPlayerCommandHit = -1;
		public int LocalPlayerLastFiredOn = -1;
		public int LocalPlayerLastInstaKilled = -1;
		public ForegroundObjectType LocalPlayerLastInstaKilledByType = ForegroundObjectType.None;
		public int FindCount;
		public int TransportFindCount;

		// units here, kept by ForegroundObject.SetCurrentPlanet
		public PlanetUnitRollup[] Units = new PlanetUnitRollup[Configuration.MAX_PLAYERS];
		public List<ForegroundObject> FgPlayerUnits = new List<ForegroundObject>();
		public List<ForegroundObject> FgColdStorageUnits = new List<ForegroundObject>();
		public List<ForegroundObject> FgOther = new List<ForegroundObject>();
		public List<ForegroundObject> FgOtherMoving = new List<ForegroundObject>();
		public List<ForegroundObject> FgResources = new List<ForegroundObject>();
		public List<ForegroundObject> FgEnergyCapsules = new List<ForegroundObject>();
		public List<ForegroundObject> FgCrystalDeposits = new List<ForegroundObject>();
		public List<ForegroundObject> FgWormholes = new List<ForegroundObject>();
		public List<ForegroundObject> FgHarvesters = new List<ForegroundObject>();
		public List<ForegroundObject> FgMetalHarvesters = new List<ForegroundObject>();
		public List<ForegroundObject> FgCrystalHarvesters = new List<ForegroundObject>();
		public List<ForegroundObject> FgMetalProducers = new List<ForegroundObject>();
		public List<ForegroundObject> FgCrystalProducers = new List<ForegroundObject>();
		public List<ForegroundObject> FgEnergyProducers = new List<ForegroundObject>();
		public List<ForegroundObject> FgEnergyReactorsI = new List<ForegroundObject>();
		public List<ForegroundObject> FgEnergyReactorsII = new List<ForegroundObject>();
		public List<ForegroundObject> FgEnergyReactorsIII = new List<ForegroundObject>();
		public List<ForegroundObject> FgWarpGates = new List<ForegroundObject>();
		public List<ForegroundObject> FgWarpGatesWave = new List<ForegroundObject>();
		public List<ForegroundObject> FgWarpGatesReinforce = new List<ForegroundObject>();
		public List<ForegroundObject> FgWarpJammers = new List<ForegroundObject>();
		public List<ForegroundObject> FgGravitations = new List<ForegroundObject>();
		public List<ForegroundObject> FgGravityDrills = new List<ForegroundObject>();
		public List<ForegroundObject> FgCapturablesBad = new List<ForegroundObject>();
		public List<ForegroundObject> FgCapturablesGood = new List<ForegroundObject>();
		public List<ForegroundObject> FgFoldouts = new List<ForegroundObject>();
		public List<ForegroundObject> FgEventFlareCreators = new List<ForegroundObject>();
		public List<ForegroundObject> FgPlanetaryCloakers = new List<ForegroundObject>();
		public List<ForegroundObject> FgAlarms = new List<ForegroundObject>();
		public List<ForegroundObject> FgMiningGolems = new List<ForegroundObject>();
		public List<ForegroundObject> FgRebellingColonies = new List<ForegroundObject>();
		public List<ForegroundObject> FgTraders = new List<ForegroundObject>();
		public List<ForegroundObject> FgDevourers = new List<ForegroundObject>();
		public List<ForegroundObject> CommandPosts = new List<ForegroundObject>();
		public List<ForegroundObject> ForceFieldGenerators = new List<ForegroundObject>();
		public List<ForegroundObject> CounterMissiles = new List<ForegroundObject>();
		public List<ForegroundObject> CounterNegativeEnergy = new List<ForegroundObject>();
		public List<ForegroundObject> CounterSniper = new List<ForegroundObject>();
		/// <summary>The lists of player units that collision checks and the minimap go through.</summary>
		public List<ForegroundObject>[] AllUnitLists;

		public Planet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum, bool SetGalaxyGeometry)
		{
			this.PlanetNumber = PlanetNumber;
			this.GalaxyLocationOriginalCenter = new Point(GalaxyX, GalaxyY);
			this.GalaxyLocationCenter = GalaxyLocationOriginalCenter;
			this.Type = Type;
			this.ImageTypeAddendum = ImageTypeAddendum;
			for (int i = 0; i < Configuration.MAX_PLAYERS; i++)
			{
				// One rollup per player slot, each pointing back to this planet.
				Units[i] = new PlanetUnitRollup(this, i);
				LastKnownControllingPlayers[i] = -1;
				PlanetPriorities[i] = -1;
			}
			// The array holds the same list objects, so later adds to FgPlayerUnits or
			// FgColdStorageUnits show through it.
			AllUnitLists = new List<ForegroundObject>[] { FgPlayerUnits, FgColdStorageUnits };
			// When false, IsObstacle stays false and both radii stay 0 until
			// SetGalaxyGeometryFromType runs, as ReadStateString does.
			if (SetGalaxyGeometry)
				SetGalaxyGeometryFromType();
		}

		private void SetGalaxyGeometryFromType()
		{
			// Set first so that only the default branch, the ordinary planets, clears it.
			IsObstacle = true;
			switch (Type)
			{
				case PlanetType.BlackHole:
					GalaxyPlacementRadius = 120;
					GalaxyBlockingRadius = 100;
					break;
				case PlanetType.AsteroidBelt:
					GalaxyPlacementRadius = 80;
					GalaxyBlockingRadius = 64;
					break;
				case PlanetType.InterstellarGas:
					GalaxyPlacementRadius = 30;
					GalaxyBlockingRadius = 24;
					break;
				default:
					IsObstacle = false;
					GalaxyPlacementRadius = 24;
					GalaxyBlockingRadius = 16;
					break;
			}
		}

		/// <summary>Links are two-way: both planets list each other.</summary>
		public void AddLinkedPlanet(Planet Other)
		{
			// Self-links and repeats are ignored; only this side is checked, so the two lists must
			// already agree.
			if (Other == this || LinkedPlanets.Contains(Other))
				return;
			LinkedPlanets.Add(Other);
			Other.LinkedPlanets.Add(this);
		}

		/// <summary>
		/// Removing a link that is not there does nothing, as List.Remove just returns false.
		/// </summary>
		public void RemoveLinkedPlanet(Planet Other)
		{
			LinkedPlanets.Remove(Other);
			Other.LinkedPlanets.Remove(this);
		}

		/// <summary>
		/// Changes who controls the planet. The old and the new controller's teams learn of it.
		/// </summary>
		public void SetControllingPlayer(int PlayerNumber)
		{
			// Kept so that the losing controller's team is told too.
			int oldController = ControllingPlayer;
			ControllingPlayer = PlayerNumber;
			// Any number other than a negative one must be a valid index into players.
			ControllingPlayerColor = PlayerNumber >= 0 ? GameForm.Instance.players[PlayerNumber].Color : Configuration.ColorWhite;
			for (int i = 0; i < LastKnownControllingPlayers.Length; i++)
			{
				// AreSameTeam is false for negative numbers. So on release (-1), only the old
				// controller's team records -1. Players on neither team keep what they knew.
				if (Player.AreSameTeam(oldController, i) || Player.AreSameTeam(PlayerNumber, i))
					LastKnownControllingPlayers[i] = PlayerNumber;
			}
		}

		public int OwnerSort
		{
			get
			{
				// 2 × MAX_PLAYERS is no smaller than any OwnershipNumberSort, whose largest value
				// is MAX_PLAYERS + 1 + (MAX_PLAYERS - 1).
				if (ControllingPlayer < 0)
					return Configuration.MAX_PLAYERS * 2;
				return GameForm.Instance.players[ControllingPlayer].OwnershipNumberSort;
			}
		}

		/// <summary>
		/// Whether the local player's team has explored this planet (or fog of war is off).
		/// </summary>
		public bool KnownToLocalTeam()
		{
			GameForm game = GameForm.Instance;
			// Known if fog of war is off, if the planet was ever scouted, or if the local player's
			// team controls it.
			return game.Options.FowType == FogOfWarType.None || LastScoutedGameSecond >= 0 || Player.AreSameTeam(ControllingPlayer, game.LocalPlayerNumber);
		}

		public bool LocalTeamCanSeeLinkTo(Planet Other)
		{
			// A link is drawn if the option shows unscouted links or if either end is known.
			return GameForm.Instance.Options.ShowsNonScoutedWormholeLinks || KnownToLocalTeam() || Other.KnownToLocalTeam();
		}

		private void SetName(string NewName)
		{
			Name = NewName;
			// Without a form or renderer the width cannot be measured, so the old NameWidth stays.
			if (GameForm.Instance != null && GameForm.Instance.renderer != null)
				NameWidth = GameForm.Instance.renderer.MeasureText(Name, FontType.MediumInfo).Width;
		}

		/// <summary>
		/// Makes up a name from syllables, avoiding the names of the other planets.
		/// </summary>
		public void SetRandomName(MersenneTwister Random)
		{
			string name = "";
			// At most 20 attempts; if every candidate was taken, the last one is used anyway.
			for (int tries = 0; tries < 20; tries++)
			{
				name = NameStarts[Random.Next(0, NameStarts.Length)] + (Random.Next(0, 2) == 0 ? NameMiddles[Random.Next(0, NameMiddles.Length)] : "")
					+ NameEnds[Random.Next(0, NameEnds.Length)];
				bool isTaken = false;
				// Each attempt checks every planet's name, skipping this planet's own old name.
				foreach (Planet other in GameForm.Instance.planets)
					if (other != this && other.Name == name)
						isTaken = true;
				if (!isTaken)
					break;
			}
			SetName(name);
		}

		/// <summary>
		/// Starts the planet colours at a random place in the palette; SetNextColor then walks through it.
		/// </summary>
		public void SetRandomColor(MersenneTwister Random)
		{
			// Picks the start of the walk; the SetNextColor call colours this planet and moves the
			// cursor on. E.g. a start of 6 gives this planet colour 6, then the next calls give 7,
			// then 0.
			nextColorIndex = Random.Next(0, Colors.Length);
			SetNextColor();
		}

		public void SetNextColor()
		{
			Color = Colors[nextColorIndex];
			nextColorIndex = (nextColorIndex + 1) % Colors.Length;
		}

		/// <summary>
		/// Takes the planet out of the game: nobody gets supply from it any more.
		/// </summary>
		public void DestroyPlanet(bool RemoveResources, bool DestroyUnits, bool DoWhiteout, bool ReleaseControl, bool PlaySound)
		{
			// Set whatever the other flags say.
			IsDestroyed = true;
			if (RemoveResources)
			{
				// Goes through copies, so the loops do not depend on whether removal edits these
				// lists.
				foreach (ForegroundObject resource in FgEnergyCapsules.ToArray())
					GameForm.Instance.RemoveFgObject(resource, false);
				foreach (ForegroundObject resource in FgCrystalDeposits.ToArray())
					GameForm.Instance.RemoveFgObject(resource, false);
			}
			if (DestroyUnits)
			{
				foreach (ForegroundObject unit in FgPlayerUnits.ToArray())
					unit.SetToBeRemoved(true, false);
			}
			if (DoWhiteout)
				WhiteoutAmount = 5;
			if (ReleaseControl)
				SetControllingPlayer(-1);
			// The sound plays only while this planet is the one being viewed.
			if (PlaySound && GameForm.Instance.CurrentPlanet == this)
				GameForm.Instance.PlaySound("NuclearExplosion3", SoundType.Explosion);
		}

		/// <summary>
		/// '~'-separated; no values give "".
		/// </summary>
		private static string JoinInts(IEnumerable<int> Values)
		{
			StringBuilder sb = new StringBuilder();
			foreach (int value in Values)
			{
				if (sb.Length > 0)
					sb.Append('~');
				sb.Append(value);
			}
			return sb.ToString();
		}

		private static int[] SplitInts(string Joined)
		{
			// RemoveEmptyEntries turns "" into an empty array, so empty lists from JoinInts read
			// back empty.
			string[] pieces = Joined.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
			int[] values = new int[pieces.Length];
			for (int i = 0; i < pieces.Length; i++)
				values[i] = Convert.ToInt32(pieces[i]);
			return values;
		}

		/// <summary>
		/// The planet for the save file / network sync: ';'-separated fields, lists '~'-separated, the notes
		/// base64-encoded, the name last.
		/// </summary>
		public string CreateStateString()
		{
			List<int> linkIds = new List<int>();
			foreach (Planet linked in LinkedPlanets)
				linkIds.Add(linked.PlanetNumber);
			// The field order here must match the indexes in ReadStateString: 0 for the number up
			// to 19 for the name. Notes are base64, so a ';' in them cannot split the string.
			return PlanetNumber + ";" + GalaxyLocationOriginalCenter.X + ";" + GalaxyLocationOriginalCenter.Y + ";" + (int)Type + ";" +
				ImageTypeAddendum + ";" + ControllingPlayer + ";" + PlayerHomePlanet + ";" + WasOriginallyHomePlanet + ";" + IsDestroyed + ";" +
				LastScoutedGameSecond + ";" + (int)StartingBonusShipType + ";" + AIStrengthLevel + ";" + AIOriginalTechLevel + ";" +
				BaseGalaxyRotation.RawValue + ";" + GalaxyRotation.RawValue + ";" + JoinInts(linkIds) + ";" +
				JoinInts(LastKnownControllingPlayers) + ";" + JoinInts(PlanetPriorities) + ";" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Notes)) + ";" +
				Name.Replace("\n", " ").Replace("|", "/");
		}

		public void ReadStateString(string StateString)
		{
			// The name may itself hold ';', so pieces 19 and beyond all belong to it.
			string[] pieces = StateString.Split(';');
			PlanetNumber = Convert.ToInt32(pieces[0]);
			GalaxyLocationOriginalCenter = new Point(Convert.ToInt32(pieces[1]), Convert.ToInt32(pieces[2]));
			GalaxyLocationCenter = GalaxyLocationOriginalCenter;
			Type = (PlanetType)Convert.ToInt32(pieces[3]);
			ImageTypeAddendum = Convert.ToInt32(pieces[4]);
			// The constructor may have skipped geometry, so it is set here from the restored type.
			SetGalaxyGeometryFromType();
			ControllingPlayer = Convert.ToInt32(pieces[5]);
			// The players must be loaded before planets with a controller.
			ControllingPlayerColor = ControllingPlayer >= 0 ? GameForm.Instance.players[ControllingPlayer].Color : Configuration.ColorWhite;
			PlayerHomePlanet = Convert.ToInt32(pieces[6]);
			WasOriginallyHomePlanet = Convert.ToBoolean(pieces[7]);
			IsDestroyed = Convert.ToBoolean(pieces[8]);
			LastScoutedGameSecond = Convert.ToInt32(pieces[9]);
			StartingBonusShipType = (ShipType)Convert.ToInt32(pieces[10]);
			AIStrengthLevel = Convert.ToInt32(pieces[11]);
			AIOriginalTechLevel = Convert.ToInt32(pieces[12]);
			BaseGalaxyRotation = FInt.Create(Convert.ToInt64(pieces[13]), false);
			GalaxyRotation = FInt.Create(Convert.ToInt64(pieces[14]), false);
			LinkedPlanetIds.Clear();
			// Only the numbers are read here; LinkedPlanets is not touched.
			LinkedPlanetIds.AddRange(SplitInts(pieces[15]));
			// CopyTo overwrites from index 0. Fewer saved values leave the rest as they were, and
			// more values than MAX_PLAYERS make CopyTo throw.
			SplitInts(pieces[16]).CopyTo(LastKnownControllingPlayers, 0);
			SplitInts(pieces[17]).CopyTo(PlanetPriorities, 0);
			Notes = Encoding.UTF8.GetString(Convert.FromBase64String(pieces[18]));
			// Joins the split name back together, e.g. "Ar;on" split into "Ar" and "on" becomes
			// "Ar;on" again.
			SetName(string.Join(";", pieces, 19, pieces.Length - 19));
		}
	}
}
