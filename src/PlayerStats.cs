/*
 * Keeps one player's running game statistics (resources gathered and spent, ship counts by outcome
 * and unit type, when each tech was first logged) and a list of timed snapshots for charts, and
 * turns all of it into one delimited string and back. Game code calls the Log methods as events
 * happen, and they read GameForm.Instance for the clock and an export flag. LogPlayerSnapshot
 * samples a Player and the planet list into a PlayerSnapshot, and PrepareSnapshotsForGraph later
 * fills each snapshot's per-interval deltas. GetCommaString nests separators: commas between
 * top-level fields, "@" between entries, "^" between key and count, and "%" inside each snapshot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace AIWar
{
	/// <summary>
	/// Holds cumulative counters as public fields so the comma-string reader can set them directly;
	/// the per-category Military, Defensive and Economic fields stay zero until
	/// CalculateMilitaryDefensiveEconomicTotals runs.
	/// </summary>
	public class PlayerStats
	{
		#region Game stats
		public long MetalGathered;
		public long CrystalGathered;
		public long KnowledgeGathered;

		public int BestMetalRate;
		public int BestCrystalRate;
		public int BestKnowledgeRate;

		public long MetalSpent;
		public long CrystalSpent;
		public long KnowledgeSpent;

		public int TotalShipsBuilt;
		public int TotalShipsKilled;
		public int TotalShipsLost;
		public int TotalShipsSold;
		public int TotalShipsGiven;
		public int TotalShipsReceived;
		public int TotalShipsReclaimed;

		public int MilitaryShipsBuilt;
		public int DefensiveShipsBuilt;
		public int EconomicShipsBuilt;

		public int MilitaryShipsKilled;
		public int DefensiveShipsKilled;
		public int EconomicShipsKilled;

		public int MilitaryShipsLost;
		public int DefensiveShipsLost;
		public int EconomicShipsLost;

		/// <summary>
		/// Gets the kill to loss ratio, as an easy to read percent.
		/// </summary>
		public int KillToLossRatio
		{
			get
			{
				// With no losses the ratio would divide by zero, so 100 is returned.
				if (TotalShipsLost == 0)
				{
					return 100;
				}
				else
				{
					// Worked in FInt and converted with IntValue; for example 3 kills and 2 losses
					// give 3 / 2 * 100 = 150, so values above 100 mean more kills than losses.
					return ((FInt)TotalShipsKilled / (FInt)TotalShipsLost * 100).IntValue;
				}
			}
		}

		/// <summary>
		/// Gets the percent of surviving ships that were built, as an easy to read percent.
		/// </summary>
		public int PercentSurvivingShips
		{
			get
			{
				// With nothing built the division would be by zero, so 100 is returned.
				if (TotalShipsBuilt == 0)
				{
					return 100;
				}
				else
				{
					// For example 10 built and 4 lost give (10 - 4) / 10 * 100 = 60; the result
					// goes below zero when TotalShipsLost is larger than TotalShipsBuilt.
					return ((FInt)(TotalShipsBuilt - TotalShipsLost) / (FInt)TotalShipsBuilt * 100).IntValue;
				}
			}
		}

		/// <summary>
		/// Note: This assumes the pseudo algorithms of Military, Defensive, and Economic ships is valid!
		/// </summary>
		public void CalculateMilitaryDefensiveEconomicTotals (Player p)
		{
			// Totals are reset before summing, so calling this more than once does not
			// double-count.
			MilitaryShipsBuilt = 0;
			DefensiveShipsBuilt = 0;
			EconomicShipsBuilt = 0;
			ForegroundUnitType ut;
			// Each unit type key is looked up in p.UnitTypes to classify it: mines and remains are
			// skipped, zero attack counts as economic, positive attack with zero move speed counts
			// as defensive, and everything else, including mobile attackers, counts as military.
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsBuilt)
			{
				ut = p.UnitTypes[item.Key];
				if (ut.ShipType == ShipType.Mine || ut.ShipType == ShipType.Remains)
				{
					continue;
				}
				if (ut.AttackPower == 0)
				{
					// It's a tech building.
					EconomicShipsBuilt += item.Value;
				}
				else if (ut.AttackPower > 0 && ut.MoveSpeed == 0)
				{
					// For example a unit with attack 50 and move speed 0 that was built 4 times
					// adds 4 here.
					DefensiveShipsBuilt += item.Value;
				}
				else
				{
					MilitaryShipsBuilt += item.Value;
				}
			}

			// Same classification as the built loop, applied to the per-type kill counts.
			MilitaryShipsKilled = 0;
			DefensiveShipsKilled = 0;
			EconomicShipsKilled = 0;
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsKilled)
			{
				ut = p.UnitTypes[item.Key];
				if (ut.ShipType == ShipType.Mine || ut.ShipType == ShipType.Remains)
				{
					continue;
				}
				if (ut.AttackPower == 0)
				{
					// It's a tech building.
					EconomicShipsKilled += item.Value;
				}
				else if (ut.AttackPower > 0 && ut.MoveSpeed == 0)
				{
					DefensiveShipsKilled += item.Value;
				}
				else
				{
					MilitaryShipsKilled += item.Value;
				}
			}

			// Same classification again, applied to the per-type loss counts.
			MilitaryShipsLost = 0;
			DefensiveShipsLost = 0;
			EconomicShipsLost = 0;
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsLost)
			{
				ut = p.UnitTypes[item.Key];
				if (ut.ShipType == ShipType.Mine || ut.ShipType == ShipType.Remains)
				{
					continue;
				}
				if (ut.AttackPower == 0)
				{
					// It's a tech building.
					EconomicShipsLost += item.Value;
				}
				else if (ut.AttackPower > 0 && ut.MoveSpeed == 0)
				{
					DefensiveShipsLost += item.Value;
				}
				else
				{
					MilitaryShipsLost += item.Value;
				}
			}

		}

		/// <summary>
		/// Per-type counts keyed by unit type; entries appear only once that type has been logged,
		/// and each value is a running count.
		/// </summary>
		public Dictionary<ForegroundObjectType, int> ShipsBuilt = new Dictionary<ForegroundObjectType, int>();
		public Dictionary<ForegroundObjectType, int> ShipsKilled = new Dictionary<ForegroundObjectType, int>();
		/// <summary>
		/// Counts kills by the type of the killer, filled from the second argument of
		/// LogKilledShip.
		/// </summary>
		public Dictionary<ForegroundObjectType, int> ShipsKilledBy = new Dictionary<ForegroundObjectType, int>();
		public Dictionary<ForegroundObjectType, int> ShipsLost = new Dictionary<ForegroundObjectType, int>();
		/// <summary>
		/// Maps each tech to the game second at which LogTechTime first saw it.
		/// </summary>
		public Dictionary<TechType, int> TechTimes = new Dictionary<TechType, int>();
		#endregion

		#region Resource charting
		/// <summary>
		/// Snapshots in the order LogPlayerSnapshot added them, which PrepareSnapshotsForGraph
		/// relies on to compute deltas.
		/// </summary>
		public List<PlayerSnapshot> snapShots = new List<PlayerSnapshot>();
		#endregion
		
		#region Methods
		public void LogBuiltShip (ForegroundObjectType ShipType)
		{
			// While a unit-relative chart export is running, nothing is counted, so those events
			// leave the stats unchanged.
			if (GameForm.Instance.IsExportingUnitRelativeChart)
				return;
			// A missing key is seeded with 0 so the increment below can use the indexer.
			if (! ShipsBuilt.ContainsKey (ShipType))
				ShipsBuilt [ShipType] = 0;
			ShipsBuilt [ShipType] ++;
			TotalShipsBuilt ++;
		}
		
		public void LogKilledShip (ForegroundObjectType KilledType, ForegroundObjectType KillerType)
		{
			if (GameForm.Instance.IsExportingUnitRelativeChart)
				return;
			if (! ShipsKilled.ContainsKey (KilledType))
				ShipsKilled [KilledType] = 0;
			// One kill updates three counters: the killed type's count, the overall kill total,
			// and the killer type's count.
			ShipsKilled [KilledType] ++;
			TotalShipsKilled ++;
			if (! ShipsKilledBy.ContainsKey (KillerType))
				ShipsKilledBy [KillerType] = 0;
			ShipsKilledBy [KillerType] ++;
		}
		
		public void LogLostShip (ForegroundObjectType ShipType)
		{
			if (GameForm.Instance.IsExportingUnitRelativeChart)
				return;
			if (! ShipsLost.ContainsKey (ShipType))
				ShipsLost [ShipType] = 0;
			ShipsLost [ShipType] ++;
			TotalShipsLost ++;
		}
		
		/// <summary>
		/// These four only bump a total; they keep no per-type dictionary and do not check the
		/// export flag.
		/// </summary>
		public void LogSoldShip ()
		{
			TotalShipsSold ++;
		}

		public void LogGivenShip ()
		{
			TotalShipsGiven ++;
		}

		public void LogReceivedShip ()
		{
			TotalShipsReceived ++;
		}

		public void LogReclaimedShip ()
		{
			TotalShipsReclaimed ++;
		}

		public void LogTechTime (TechType Tech)
		{
			// Only the first call for a tech records a time; later calls leave it as is.
			if (TechTimes.ContainsKey (Tech))
				return;
			
			TechTimes [Tech] = GameForm.Instance.GameSecond;
		}
		#endregion
		
		#region Charting methods
		public void LogPlayerSnapshot (Player p)
		{
			PlayerSnapshot s = new PlayerSnapshot ();
			s.GameSecond = GameForm.Instance.GameSecond;
			// Rates and stores held as FInt on the player are cut to ints through IntValue, while
			// knowledge values are copied as they are.
			s.MetalPerSecond = p.MetalInPerEvent.IntValue;
			s.CrystalPerSecond = p.CrystalInPerEvent.IntValue;
			s.KnowledgePerSecond = p.LastKnowledgePerEvent;
			s.StoredMetal = p.StoredMetal.IntValue;
			s.StoredCrystal = p.StoredCrystal.IntValue;
			s.StoredKnowledge = p.StoredKnowledge;
			s.NetEnergy = p.NetEnergy;
			s.TotalShips = p.AllShips.Count;
			s.MarkIShips = p.MarkIShips.Count;
			s.MarkIIShips = p.MarkIIShips.Count;
			s.MarkIIIShips = p.MarkIIIShips.Count;
			s.MarkIVShips = p.MarkIVShips.Count;
			s.MarkVShips = p.MarkVShips.Count;
			// These are the cumulative totals at this moment; per-interval values come from
			// PrepareSnapshotsForGraph.
			s.TotalShipsBuilt = TotalShipsBuilt;
			s.TotalShipsKilled = TotalShipsKilled;
			s.TotalShipsLost = TotalShipsLost;
			s.NumberTechnologies = p.UnlockedTechTypes.Count;
			s.Score = p.Score;
			s.AIProgress = p.AIProgressionLevelEffective;
			// Get planets held by this player + total planets scouted or held by the local player's team
			s.PlanetsHeld = 0;
			s.TotalExploredPlanets = 0;
			foreach (Planet planet in GameForm.Instance.planets)
			{
				// PlanetsHeld counts planets whose controller number equals this player's number.
				if (planet.ControllingPlayer == p.Number)
					s.PlanetsHeld ++;
				// A planet counts as explored when it has a scout time of zero or more or its
				// controller is on the local player's team, whichever player this snapshot is for.
				if (planet.LastScoutedGameSecond >= 0
				    || Player.AreSameTeam(planet.ControllingPlayer, GameForm.Instance.LocalPlayerNumber))
				{
					s.TotalExploredPlanets ++;
				}
			}
			snapShots.Add (s);
		}
		
		public void PrepareSnapshotsForGraph ()
		{
			// Starts from a fresh snapshot whose totals are zero, so the first delta equals the
			// first snapshot's totals.
			PlayerSnapshot lastssnap = new PlayerSnapshot ();
			foreach (PlayerSnapshot ssnap in snapShots)
			{
				// For example cumulative totals of 5 then 12 give NewShipsBuilt of 5 then 7.
				ssnap.NewShipsBuilt = ssnap.TotalShipsBuilt - lastssnap.TotalShipsBuilt;
				ssnap.NewShipsKilled = ssnap.TotalShipsKilled - lastssnap.TotalShipsKilled;
				ssnap.NewShipsLost = ssnap.TotalShipsLost - lastssnap.TotalShipsLost;
				lastssnap = ssnap;
			}
		}

		public string GetCommaString ()
		{
			StringBuilder builtShips = new StringBuilder ();
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsBuilt)
			{
				// A separator goes in only when the builder already has text, so entries are
				// joined as "3^2@7^1" with no leading or trailing "@"; an empty dictionary yields
				// an empty field.
				if (builtShips.ToString () != "")
					builtShips.Append ("@");
				builtShips.Append (((int)item.Key) + "^" + item.Value);
			}
			StringBuilder killedShips = new StringBuilder ();
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsKilled)
			{
				if (killedShips.ToString () != "")
					killedShips.Append ("@");
				killedShips.Append (((int)item.Key) + "^" + item.Value);
			}
			StringBuilder lostShips = new StringBuilder ();
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsLost)
			{
				if (lostShips.ToString () != "")
					lostShips.Append ("@");
				lostShips.Append (((int)item.Key) + "^" + item.Value);
			}
			StringBuilder techTimes = new StringBuilder ();
			foreach (KeyValuePair<TechType, int> item in TechTimes)
			{
				if (techTimes.ToString () != "")
					techTimes.Append ("@");
				techTimes.Append (((int)item.Key) + "^" + item.Value);
			}
			StringBuilder shipsKilledBy = new StringBuilder ();
			foreach (KeyValuePair<ForegroundObjectType, int> item in ShipsKilledBy)
			{
				if (shipsKilledBy.ToString () != "")
					shipsKilledBy.Append ("@");
				shipsKilledBy.Append (((int)item.Key) + "^" + item.Value);
			}
			StringBuilder percents = new StringBuilder ();
			// Each snapshot becomes its own "%"-separated string, and snapshots are joined with
			// "@".
			foreach (PlayerSnapshot ssnap in snapShots)
			{
				if (percents.ToString () != "")
					percents.Append ("@");
				percents.Append (ssnap.PercentString ());
			}
			
			// Field order fixes the indexes that ReadCommaString uses: 0 to 14 the counters, 15 to
			// 17 built, killed and lost entries, 18 reclaimed, 19 tech times, 20 killed-by, 21
			// snapshots.
			return MetalGathered + "," + CrystalGathered + "," + KnowledgeGathered + "," +
				BestMetalRate + "," + BestCrystalRate + "," + BestKnowledgeRate + "," +
				MetalSpent + "," + CrystalSpent + "," + KnowledgeSpent + "," +
				TotalShipsBuilt + "," + TotalShipsKilled + "," + TotalShipsLost + "," +
				TotalShipsSold + "," + TotalShipsGiven + "," + TotalShipsReceived + "," +
				builtShips.ToString () + "," + killedShips.ToString () + "," + lostShips.ToString ()
				+ "," + TotalShipsReclaimed + "," + techTimes.ToString () + "," + shipsKilledBy.ToString ()
				+ "," + percents.ToString ();
		}
		
		public static PlayerStats ReadCommaString (string CommaString)
		{
			// An empty string gives null rather than a PlayerStats with zeros.
			if (CommaString == "")
				return null;
			// Fields are found by position, so none of the values may contain a comma.
			string[] Pieces = CommaString.Split(',');
			PlayerStats ps = new PlayerStats ();
			ps.MetalGathered = Convert.ToInt64(Pieces[0]);
			ps.CrystalGathered = Convert.ToInt64(Pieces[1]);
			ps.KnowledgeGathered = Convert.ToInt64(Pieces[2]);
			ps.BestMetalRate = Convert.ToInt32(Pieces[3]);
			ps.BestCrystalRate = Convert.ToInt32(Pieces[4]);
			ps.BestKnowledgeRate = Convert.ToInt32(Pieces[5]);
			ps.MetalSpent = Convert.ToInt64(Pieces[6]);
			ps.CrystalSpent = Convert.ToInt64(Pieces[7]);
			ps.KnowledgeSpent = Convert.ToInt64(Pieces[8]);
			ps.TotalShipsBuilt = Convert.ToInt32(Pieces[9]);
			ps.TotalShipsKilled = Convert.ToInt32(Pieces[10]);
			ps.TotalShipsLost = Convert.ToInt32(Pieces[11]);
			ps.TotalShipsSold = Convert.ToInt32(Pieces[12]);
			ps.TotalShipsGiven = Convert.ToInt32(Pieces[13]);
			ps.TotalShipsReceived = Convert.ToInt32(Pieces[14]);
			// Reclaimed sits at index 18, after the three ship-list fields, matching where
			// GetCommaString writes it.
			ps.TotalShipsReclaimed = Convert.ToInt32(Pieces[18]);
			// An empty field means the dictionary had no entries when written, so it is left
			// empty.
			if (Pieces[15] != "")
			{
				string[] BuiltPieces = Pieces[15].Split('@');
				if (BuiltPieces.Length > 0)
				{
					foreach (string p in BuiltPieces)
					{
						string[] BuiltShip = p.Split('^');
						// Each "^" pair is parsed as the integer unit type and its count; a
						// repeated key keeps the last count read.
						ps.ShipsBuilt [(ForegroundObjectType)Convert.ToInt32 (BuiltShip [0])] =
								Convert.ToInt32 (BuiltShip [1]);
					}
				}
			}
			if (Pieces[16] != "")
			{
				string[] KilledPieces = Pieces[16].Split('@');
				if (KilledPieces.Length > 0)
				{
					foreach (string p in KilledPieces)
					{
						string[] KilledShip = p.Split('^');
						ps.ShipsKilled [(ForegroundObjectType)Convert.ToInt32 (KilledShip [0])] =
								Convert.ToInt32 (KilledShip [1]);
					}
				}
			}
			if (Pieces[17] != "")
			{
				string[] LostPieces = Pieces[17].Split('@');
				if (LostPieces.Length > 0)
				{
					foreach (string p in LostPieces)
					{
						string[] LostShip = p.Split('^');
						ps.ShipsLost [(ForegroundObjectType)Convert.ToInt32 (LostShip [0])] =
								Convert.ToInt32 (LostShip [1]);
					}
				}
			}
			// Fields 19 to 21 are read only when the string has that many fields, so shorter
			// strings still load with those collections left empty; fields 0 to 18 are required.
			if (Pieces.Length > 19 && Pieces[19] != "")
			{
				string[] TechTimePieces = Pieces[19].Split('@');
				if (TechTimePieces.Length > 0)
				{
					foreach (string p in TechTimePieces)
					{
						string[] TechTime = p.Split('^');
						ps.TechTimes [(TechType)Convert.ToInt32 (TechTime [0])] =
								Convert.ToInt32 (TechTime [1]);
					}
				}
			}
			if (Pieces.Length > 20 && Pieces[20] != "")
			{
				string[] KilledByPieces = Pieces[20].Split('@');
				if (KilledByPieces.Length > 0)
				{
					foreach (string p in KilledByPieces)
					{
						string[] KilledByShip = p.Split('^');
						ps.ShipsKilledBy [(ForegroundObjectType)Convert.ToInt32 (KilledByShip [0])] =
								Convert.ToInt32 (KilledByShip [1]);
					}
				}
			}
			if (Pieces.Length > 21 && Pieces[21] != "")
			{
				string[] SnapshotPieces = Pieces[21].Split('@');
				if (SnapshotPieces.Length > 0)
				{
					foreach (string p in SnapshotPieces)
					{
						// The delta fields are not part of the stored string, so
						// PrepareSnapshotsForGraph is needed again before graphing loaded
						// snapshots.
						ps.snapShots.Add (PlayerSnapshot.ReadPercentString (p));
					}
				}
			}
			return ps;
		}
		#endregion
	}
	
	/// <summary>
	/// One timed sample of a player's economy, fleet and planet counts, plus per-interval ship
	/// deltas that are filled in after sampling.
	/// </summary>
	public class PlayerSnapshot
	{
		public int GameSecond;
		public int MetalPerSecond;
		public int CrystalPerSecond;
		public int KnowledgePerSecond;
		public int StoredMetal;
		public int StoredCrystal;
		public int StoredKnowledge;
		public int NetEnergy;
		public int NumberTechnologies;
		public int Score;
		public int PlanetsHeld;
		public int TotalShips;
		public int MarkIShips;
		public int MarkIIShips;
		public int MarkIIIShips;
		public int MarkIVShips;
		public int MarkVShips;
		public int TotalShipsBuilt;
		public int TotalShipsKilled;
		public int TotalShipsLost;
		public int AIProgress;
		public int TotalExploredPlanets;
		
		/// <summary>
		/// Set only by PrepareSnapshotsForGraph and never written to the percent string.
		/// </summary>
		public int NewShipsBuilt;
		public int NewShipsKilled;
		public int NewShipsLost;
		
		/// <summary>Returns the time of this snapshot in the format:
		/// 0.333 = 20 minutes</summary>
		public double PartialHour
		{
			get
			{
				// For example GameSecond 5400 gives 1.5.
				return ((double)GameSecond / 3600);
			}
		}
		
		public string PercentString ()
		{
			// Order differs from the field declarations: GameSecond sits at index 15 and
			// MarkVShips at 19, and ReadPercentString must use the same indexes.
			return MetalPerSecond + "%" + CrystalPerSecond + "%" + KnowledgePerSecond + "%"
				+ StoredMetal + "%" + StoredCrystal + "%" + StoredKnowledge + "%" + NetEnergy + "%"
				+ TotalShips + "%" + MarkIShips + "%" + MarkIIShips + "%" + MarkIIIShips + "%" + MarkIVShips
				+ "%" + TotalShipsBuilt + "%" + TotalShipsKilled + "%" + TotalShipsLost + "%" + GameSecond +
				"%" + NumberTechnologies + "%" + Score + "%" + PlanetsHeld + "%" + MarkVShips + "%" +
				AIProgress + "%" + TotalExploredPlanets;
		}
		/// <summary>
		/// Each index is read only when present, so a string with fewer numbers loads with the
		/// later fields left at zero; an empty string returns null.
		/// </summary>
		public static PlayerSnapshot ReadPercentString (string PercentString)
		{
			if (PercentString == "")
				return null;
			string[] Numbers = PercentString.Split ('%');
			PlayerSnapshot ps = new PlayerSnapshot ();
			if (Numbers.Length > 0)
				ps.MetalPerSecond = Convert.ToInt32 (Numbers [0]);
			if (Numbers.Length > 1)
				ps.CrystalPerSecond = Convert.ToInt32 (Numbers [1]);
			if (Numbers.Length > 2)
				ps.KnowledgePerSecond = Convert.ToInt32 (Numbers [2]);
			if (Numbers.Length > 3)
				ps.StoredMetal = Convert.ToInt32 (Numbers [3]);
			if (Numbers.Length > 4)
				ps.StoredCrystal = Convert.ToInt32 (Numbers [4]);
			if (Numbers.Length > 5)
				ps.StoredKnowledge = Convert.ToInt32 (Numbers [5]);
			if (Numbers.Length > 6)
				ps.NetEnergy = Convert.ToInt32 (Numbers [6]);
			if (Numbers.Length > 7)
				ps.TotalShips = Convert.ToInt32 (Numbers [7]);
			if (Numbers.Length > 8)
				ps.MarkIShips = Convert.ToInt32 (Numbers [8]);
			if (Numbers.Length > 9)
				ps.MarkIIShips = Convert.ToInt32 (Numbers [9]);
			if (Numbers.Length > 10)
				ps.MarkIIIShips = Convert.ToInt32 (Numbers [10]);
			if (Numbers.Length > 11)
				ps.MarkIVShips = Convert.ToInt32 (Numbers [11]);
			if (Numbers.Length > 12)
				ps.TotalShipsBuilt = Convert.ToInt32 (Numbers [12]);
			if (Numbers.Length > 13)
				ps.TotalShipsKilled = Convert.ToInt32 (Numbers [13]);
			if (Numbers.Length > 14)
				ps.TotalShipsLost = Convert.ToInt32 (Numbers [14]);
			if (Numbers.Length > 15)
				ps.GameSecond = Convert.ToInt32 (Numbers [15]);
			if (Numbers.Length > 16)
				ps.NumberTechnologies = Convert.ToInt32 (Numbers [16]);
			if (Numbers.Length > 17)
				ps.Score = Convert.ToInt32 (Numbers [17]);
			if (Numbers.Length > 18)
				ps.PlanetsHeld = Convert.ToInt32 (Numbers [18]);
			if (Numbers.Length > 19)
				ps.MarkVShips = Convert.ToInt32 (Numbers [19]);
			if (Numbers.Length > 20)
				ps.AIProgress = Convert.ToInt32 (Numbers [20]);
			if (Numbers.Length > 21)
				ps.TotalExploredPlanets = Convert.ToInt32 (Numbers [21]);
			return ps;
		}
	}
}
