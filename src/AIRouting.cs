/*
 * Builds AI attack waves and reinforcement drops for each AI player, and offers routing helpers
 * over the planet graph. The wave entry points pick a target planet and a source planet. The
 * source is either an enemy planet next to an AI wave gate or the gate nearest non-AI space, and
 * SendReinforcements is the fallback when neither exists. The two wave builders turn difficulty,
 * progression and AI type into a unit count and fill a list of object types from the player's buy
 * categories. Attack waves go out through SendWave as an inbound-wave command, while
 * reinforcements become one AIBuyShip command per unit through AIBuyShipsFromList. Scores and
 * distances live in Working* fields on planets and rollups, so each is only valid right after the
 * pass that wrote it, and all random draws use AILoop.Instance.AIRandom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// Every member is static and keeps no instance state; calls share data only through
	/// AILoop.Instance, the two scratch collections below and the Working* fields on planets and
	/// rollups, so a pass that writes one of those fields must run before the code that reads it.
	/// </summary>
	public class AIRouting
	{
		public static bool LOG_ROUTING = false;

		/// <summary>
		/// Scratch tally of guard types for GetMajorityObjectTypeGuarding; it is cleared at the
		/// start of each call, so its contents mean something only during that call, and two calls
		/// must not run over it at once.
		/// </summary>
		private static Dictionary<ForegroundObjectType, int> guardingObjectTypes = new Dictionary<ForegroundObjectType, int>();
		/// <summary>
		/// Scratch list that FindShortestPathToHumanHomeworld clears and refills on each call; the
		/// same one-call-at-a-time rule applies.
		/// </summary>
		private static List<AIPlanet> temporaryHumanHomeworldList = new List<AIPlanet>();

		#region Create Waves
		//Here's what we do, without pathing:
		//We check the deck and see what we have
		//We count the total in the deck, and we create something
		//We look at the home planets and find if there's one we could win at
		//If we're better than the player, we send each of the waves according to
		// what is the most we have of each. Each party is escorted by a group of planets that are closer.
		//
		//With Pathing, things are a little more complicated:
		//We get each planet in list of home planets
		//We get the first tile that can pass the home planet
		//Our group gets as many points of advantage as it can at that tile, from there until
		// either the player's base is beaten, or until we ran out of forces.
		//
		public static void CreateSchizophrenicWaves(int PlayerNumber, /*MO*/int WaveArrivalTime, int AIProgressionLevel, int AITechLevel, FInt WaveSize, Dictionary<AIModifier, bool> AiMods)
		{
			// Returning early for an empty or non-AI slot means the Last* fields below are only
			// ever written for real AI players.
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if (player == null || player.Type != PlayerType.AI)
				return;
			// LastWaveTechLevel is read later by both wave builders and the command-post code when
			// they size the starship budget.
			player.LastWaveTechLevel = AITechLevel;
			player.LastAIProgress = AIProgressionLevel;

			// Front-line group count is half the human homeworld count, at least one; difficulty
			// 8, 9 or 10 adds one more, and since the three tests are equalities at most one of
			// them fires. Example: 5 human homeworlds give 5 / 2 = 2 groups, or 3 at difficulty 9.
			int numGroups = AILoop.Instance.HumanHomePlanetCount / 2;
			if (numGroups < 1)
				numGroups = 1;

			if (player.AIDifficulty == 8)
				numGroups++;
			if (player.AIDifficulty == 9)
				numGroups++;
			if (player.AIDifficulty == 10)
				numGroups++;
			Dictionary<AIPlanet, List<AIPlanet>>  validEntries = FindValidEnemyPlanetEntryPoints(player);
			//Front Line
			if (validEntries.Count > 0 && !AiMods.ContainsKey(AIModifier.CrossPlanetWaves))
			{
				// Copies the target keys into a list so one can be picked by random index; a
				// turtle-type AI gets an empty map and never reaches this branch.
				List<AIPlanet> soonTobeEntryPoints = new List<AIPlanet>();
				foreach (AIPlanet aP in validEntries.Keys)
				{
					soonTobeEntryPoints.Add(aP);
				}
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				// Each group draws its target independently from the shuffled list, so several
				// groups can land on the same planet.
				for (; numGroups > 0; numGroups--)
				{
					AIPlanet soonTobeEntry = soonTobeEntryPoints[AILoop.Instance.AIRandom.Next(0, soonTobeEntryPoints.Count)];
					// Every list in the map holds at least one planet, because
					// FindValidEnemyPlanetEntryPoints creates a key only right before adding to
					// it, so the random index below is always in range.
					List<AIPlanet> validLandingPlanets = validEntries[soonTobeEntry];
					// Shuffling works in place on the list stored in validEntries; the map is
					// rebuilt on each call, so the reordering does not outlive this method.
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);

					// The target goes in as ToPlanet and the chosen gate planet as FromPlanet.
					// IsReinforcing is false, so the wave buy categories are used, and IsFirst is
					// true for each group, so every group gets the first-drop extras such as
					// starships and anti-starship units.
					CreateMixedWaveToPlanet(player,
						soonTobeEntry,
						validLandingPlanets[AILoop.Instance.AIRandom.Next(0, validLandingPlanets.Count)],
						WaveArrivalTime,
						false,
						AIProgressionLevel,
						AITechLevel,
						WaveSize,
						true);
				}
			}
			else
			{
				bool createdHallWay = false;
				//Hall Way when on harder difficulties
				if (player.AIDifficulty >= 6 || AiMods.ContainsKey(AIModifier.CrossPlanetWaves))
				{
					// CrossPlanetWaves skips the front line above and enables this branch at any
					// difficulty; otherwise it needs difficulty 6 or more.
					List<AIPlanet> validNearly = FindValidNearbyEnemyPlanetEntryPoints(player);
					if (validNearly.Count > 0)
					{
						createdHallWay = true;
						for (; numGroups > 0; numGroups--)
						{
							// The chosen planet is both source and target, so the wave emerges at
							// the gate planet itself rather than across a link; draws are with
							// replacement.
							AIPlanet planet = validNearly[AILoop.Instance.AIRandom.Next(0, validNearly.Count)];

							CreateMixedWaveToPlanet(player,
							planet,
							planet,
							WaveArrivalTime,
							false,
							AIProgressionLevel,
							AITechLevel,
							WaveSize,
							true);
						}
					}
				}
				//Reinforcements when we don't have HallWay waves available
				if (!createdHallWay)
				{
					// Fallback when no hallway wave was made: reinforcements use
					// LastNumberOfReinforcements, the count the previous SendReinforcements call
					// stored.
					SendReinforcements(PlayerNumber, WaveArrivalTime, AIProgressionLevel, AITechLevel, player.LastNumberOfReinforcements, true);
				}
			}
		}

		/// <summary>
		/// Same selection flow as CreateSchizophrenicWaves, but with one group per human homeworld
		/// instead of half, and each group built by CreateHomogenousWaveToPlanet, which repeats a
		/// single type per category. Example: 5 human homeworlds at difficulty 10 give 6 groups.
		/// </summary>
		public static void CreateStandardWaves(int PlayerNumber, /*MO*/int WaveArrivalTime, int AIProgressionLevel, int AITechLevel, FInt WaveSize, Dictionary<AIModifier, bool> AiMods)
		{

			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if (player == null || player.Type != PlayerType.AI)
				return;
			player.LastWaveTechLevel = AITechLevel;
			player.LastAIProgress = AIProgressionLevel;

			int numGroups = AILoop.Instance.HumanHomePlanetCount;
			if (numGroups < 1)
				numGroups = 1;

			if (player.AIDifficulty == 8)
				numGroups++;
			if (player.AIDifficulty == 9)
				numGroups++;
			if (player.AIDifficulty == 10)
				numGroups++;
			Dictionary<AIPlanet, List<AIPlanet>> validEntries = FindValidEnemyPlanetEntryPoints(player);
			//Front Line
			if (validEntries.Count > 0 && !AiMods.ContainsKey(AIModifier.CrossPlanetWaves))
			{
				List<AIPlanet> soonTobeEntryPoints = new List<AIPlanet>();
				foreach (AIPlanet aP in validEntries.Keys)
				{
					soonTobeEntryPoints.Add(aP);
				}
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				Configuration.Randomize(soonTobeEntryPoints, AILoop.Instance.AIRandom);
				for (; numGroups > 0; numGroups--)
				{
					AIPlanet soonTobeEntry = soonTobeEntryPoints[AILoop.Instance.AIRandom.Next(0, soonTobeEntryPoints.Count)];
					List<AIPlanet> validLandingPlanets = validEntries[soonTobeEntry];
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);
					Configuration.Randomize(validLandingPlanets, AILoop.Instance.AIRandom);
					// Target as ToPlanet and a randomly chosen gate planet as FromPlanet;
					// homogenous waves always buy from the wave categories.
					CreateHomogenousWaveToPlanet(player,
						soonTobeEntry,
						validLandingPlanets[AILoop.Instance.AIRandom.Next(0, validLandingPlanets.Count)],
					WaveArrivalTime,
					AIProgressionLevel,
					AITechLevel,
					WaveSize);
				}
			}
			else
			{
				bool createdHallWay = false;
				//Hall Way when on harder difficulties
				if (player.AIDifficulty >= 6 || AiMods.ContainsKey(AIModifier.CrossPlanetWaves))
				{
					List<AIPlanet> validNearly = FindValidNearbyEnemyPlanetEntryPoints(player);
					if (validNearly.Count > 0)
					{
						createdHallWay = true;
						for (; numGroups > 0; numGroups--)
						{
							AIPlanet planet = validNearly[AILoop.Instance.AIRandom.Next(0, validNearly.Count)];

							// Source and target are the same gate planet, as in the mixed version.
							CreateHomogenousWaveToPlanet(player,
							planet,
							planet,
							WaveArrivalTime,
							AIProgressionLevel,
							AITechLevel,
							WaveSize);
						}
					}
				}
				//Reinforcements when we don't have HallWay waves available
				if (!createdHallWay)
				{
					SendReinforcements(PlayerNumber, WaveArrivalTime, AIProgressionLevel, AITechLevel, player.LastNumberOfReinforcements, true);
				}
			}
		}


		/// <summary>
		/// Builds a map from each enemy planet this AI could strike to the planets a wave may leave
		/// from: the target itself when the AI has a wave gate there, plus each linked planet on
		/// the AI's team that has one. A target qualifies only if a non-allied player owns it, it
		/// holds enemy units and it has no enemy warp jammer; Bully and Assassin AIs further keep
		/// only planets of the lowest- or highest-scoring player. A qualifying planet with no
		/// usable gate never becomes a key.
		/// </summary>
		private static  Dictionary<AIPlanet, List<AIPlanet>> FindValidEnemyPlanetEntryPoints(AIPlayer Player)
		{
			Dictionary<AIPlanet, List<AIPlanet>> possibleTargets = new Dictionary<AIPlanet, List<AIPlanet>>();
			// Turtle-style types return an empty map, which sends both wave creators down the
			// hallway or reinforcement path.
			if (Player.AIType == AIType.Turtle || Player.AIType == AIType.ShieldNinny || Player.AIType == AIType.Teleporter_Turtle ||
				 Player.AIType == AIType.Technologist_Turtle)
				return possibleTargets;

			AIUnitRollup roll;
			AIUnitRollup rollD;
			foreach (AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				//teamwork, teamwork, teamwork...
				if (AIPlayer.AreSameTeam(planet.ControllingPlayer, Player.Number) || planet.ControllingPlayer < 0)
					continue;

				// Rollups are indexed by player number; this is the AI's own slot on the planet,
				// whose lists drive every test below.
				roll = planet.Units[Player.Number];
				//Can't attack if we don't have enemyUnits...
				if (roll.EnemyUnits.Count == 0)
					continue;
				//can't attack if there's a jammer there...
				if (roll.EnemyWarpJammers.Count > 0)
					continue;
				// Only Bully and Assassin restrict targets; every other type falls through with
				// the planet still eligible.
				switch (Player.AIType)
				{
					//A bully only attacks the weakest
					case AIType.Bully:
						if (planet.ControllingPlayer != AILoop.Instance.PlayerWithMinScore)
							continue;
						break; 
					//An assassin only attacks the leader
					case AIType.Assassin:
						if (planet.ControllingPlayer != AILoop.Instance.PlayerWithMaxScore)
							continue;
						break;
				}
				//We are an enemy planet, with units, and not a jammer...it's possible
				if (roll.WarpGatesWave.Count > 0)
				{
					if (!possibleTargets.ContainsKey(planet))
						possibleTargets[planet] = new List<AIPlanet>();

					possibleTargets[planet].Add(planet);
				}
				// Linked planets owned by the AI's team that carry a wave gate become additional
				// sources; links to planets of any other owner are ignored.
				foreach (AIPlanet adj in planet.LinkedPlanets)
				{
					if (!AIPlayer.AreSameTeam(adj.ControllingPlayer, Player.Number))
						continue;
					rollD = adj.Units[Player.Number];
					if (rollD.WarpGatesWave.Count == 0)
						continue;
					if (!possibleTargets.ContainsKey(planet))
						possibleTargets[planet] = new List<AIPlanet>();

					possibleTargets[planet].Add(adj);
				}
			}

			return possibleTargets;
		}

		/// <summary>
		/// Used when there is no front line: returns planets holding a wave gate for this AI that
		/// sit the fewest hops from any planet numbered below 8. Distances come from a
		/// breadth-first pass seeded at all of those planets, and the sort reads the
		/// WorkingDistanceFromTargetPlanet values written just before it.
		/// </summary>
		private static List<AIPlanet> FindValidNearbyEnemyPlanetEntryPoints(AIPlayer Player)
		{
			List<AIPlanet> possibleTargets = new List<AIPlanet>();
			if (Player.AIType == AIType.Turtle || Player.AIType == AIType.ShieldNinny || Player.AIType == AIType.Teleporter_Turtle ||
				 Player.AIType == AIType.Technologist_Turtle)
				return possibleTargets;

			AIUnitRollup roll;

			List<AIPlanet> waveGates = new List<AIPlanet>();
			List<AIPlanet> workClosestPlanetsWorking = new List<AIPlanet>();
			foreach (AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				// The gate test uses this AI's rollup slot on every planet, whoever owns it.
				roll = planet.Units[Player.Number];
				//We have something to give it
				if (roll.WarpGatesWave.Count > 0)
				{
					waveGates.Add(planet);
				}

				//Planets not held by the AI
				if (planet.ControllingPlayer < 8)
				{
					// Owner numbers below 8 include negative values, so planets with a negative
					// owner number also seed the distance pass.
					workClosestPlanetsWorking.Add(planet);
				}
			}

			if (waveGates.Count > 0)
			{
				// Overwrites WorkingDistanceFromTargetPlanet on every planet with hop counts from
				// the nearest seed; AllowPlayerPlanets is true, so human-held planets relay the
				// search too.
				FindDistancesFromPlanets(true, workClosestPlanetsWorking.ToArray());

				// Shuffling before the sort mixes the order of gates at equal distance, so ties
				// are not always resolved the same way.
				Configuration.Randomize(waveGates, AILoop.Instance.AIRandom);
				waveGates.Sort(new Comparison<AIPlanet>(delegate(AIPlanet p1, AIPlanet p2)
					{
						return p1.WorkingDistanceFromTargetPlanet.CompareTo(p2.WorkingDistanceFromTargetPlanet);
					}));
				// min is the smallest distance after sorting. The loop keeps every gate at min,
				// then keeps adding farther ones until six are taken: with two gates at distance 1
				// and five at distance 2, the result is both distance-1 gates plus four distance-2
				// gates.
				int min = waveGates[0].WorkingDistanceFromTargetPlanet;
				foreach (AIPlanet planet in waveGates)
				{
					//First 6
					if (planet.WorkingDistanceFromTargetPlanet > min && possibleTargets.Count > 5)
						break;
					possibleTargets.Add(planet);
				}
			}
			
			return possibleTargets;
		}

		/// <summary>
		/// Spends NumberOfReinforcements drops across AI planets that have a reinforce gate and a
		/// command station or post. It first totals enemy firepower per planet, then scores
		/// candidates, and walks them in score order. The walk starts with the IsLikelyToReinforce
		/// subset, then all candidates, then any other team planet, moving on only when a full pass
		/// places nothing. Candidates left unreinforced under heavy enemy firepower still get a
		/// wormhole-post top-up at the end.
		/// </summary>
		public static void SendReinforcements(int PlayerNumber, /*MO*/int ReinforcementsArrivalTime, int AIProgressionLevel, int AITechLevel, int NumberOfReinforcements, bool HasAlreadySentToWave)
		{
			AIPlayer player = AILoop.Instance.players[PlayerNumber];
			if (player == null || player.Type != PlayerType.AI)
				return;
			// Stored so the wave creators can fall back to the same reinforcement count when they
			// find no target.
			player.LastNumberOfReinforcements = NumberOfReinforcements;
			player.LastAIProgress = AIProgressionLevel;
			//Find Enemy firepower...
			AIUnitRollup roll;
			foreach (AIPlanet Planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				roll = Planet.Units[PlayerNumber];

				// WorkingEnemyFirepower is rebuilt from zero on every call by summing
				// BasicFirepowerRating from the rollups of each non-allied, non-null player slot 0
				// through 9 on this planet.
				roll.WorkingEnemyFirepower = Mat.Zero;
				for (int i = 0; i < 10; i++)
				{
					if (AIPlayer.AreSameTeam(PlayerNumber, i))
						continue;

					AIPlayer enemy = AILoop.Instance.players[i];
					if (enemy != null)
						roll.WorkingEnemyFirepower += Planet.Units[i].BasicFirepowerRating;
				}
			}

			//Ok so maybe this is over complicated...we could use startings...
			List<AIPlanet> possibleTargets = new List<AIPlanet>();
			List<AIPlanet> walkUpTargets = new List<AIPlanet>();
			foreach (AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				roll = planet.Units[PlayerNumber];
				// Reset on every planet so WorkingReinforcePriority reflects only this call.
				planet.WorkingReinforcePriority = 0;
				//We have a gate to reinforce with
				if (roll.WarpGatesReinforce.Count > 0)
				{
					//We have something to reinforce
					if (roll.CommandStations.Count > 0 || roll.CommandPostsAll.Count > 0)
					{
						// walkUpTargets is the IsLikelyToReinforce subset of the candidates and is
						// tried first.
						if (planet.IsLikelyToReinforce)
							walkUpTargets.Add(planet);
						if (planet.IsCoreAIPlanet)
							planet.WorkingReinforcePriority += 300;
						if (planet.IsHomePlanet)
							planet.WorkingReinforcePriority += 500;
						// Bonuses add up: core 300, home 500, then 2000 when enemy firepower
						// exceeds 1.5 times the AI's own rating, or else 1000 when it exceeds
						// 30000. Example: a core home planet with own rating 10000 facing 16000
						// scores 300 + 500 + 2000 = 2800, since 16000 > 15000.
						if (roll.WorkingEnemyFirepower > (int)Math.Round((int)roll.BasicFirepowerRating * 1.5))
							planet.WorkingReinforcePriority += 2000;
						else if (roll.WorkingEnemyFirepower > 30000)
							planet.WorkingReinforcePriority += 1000;

						possibleTargets.Add(planet);
					}
				}
			}
			// With no candidate at all, nothing is sent and the final wormhole sweep is skipped as
			// well.
			if (possibleTargets.Count == 0)
				return;
			// Each list is shuffled and then sorted by descending priority, so planets with equal
			// scores come in random order.
			Configuration.Randomize(walkUpTargets, AILoop.Instance.AIRandom);
			Configuration.Randomize(possibleTargets, AILoop.Instance.AIRandom);
			walkUpTargets.Sort(new Comparison<AIPlanet>(delegate(AIPlanet p1, AIPlanet p2)
				{
					return (p2.WorkingReinforcePriority.CompareTo(p1.WorkingReinforcePriority));
				}));

			possibleTargets.Sort(new Comparison<AIPlanet>(delegate(AIPlanet p1, AIPlanet p2)
				{
					return (p2.WorkingReinforcePriority.CompareTo(p1.WorkingReinforcePriority));
				}));

			foreach (AIPlanet planet in possibleTargets)
			{
				// Cleared only on candidates; SendReinforcementsToPlanet sets it again, and the
				// sweep at the end reads it.
				planet.Units[PlayerNumber].WorkingWasReinforced = false;
			}
			int needed = NumberOfReinforcements;

			int prev = needed;

			bool decied = false;
			bool walkDone = false;
			int counter = 0;
			List<AIPlanet> theWork = walkUpTargets;
			// Each pass walks theWork once, sending one drop per planet and a second to planets
			// with priority 2000 or more, so a planet can be reinforced again on later passes.
			// Example: needed 5 with A at 2800 and B at 500: pass one gives A two and B one
			// (needed 2), and pass two gives A two more and stops at 0.
			while (needed > 0)
			{
				foreach (AIPlanet p in theWork)
				{
					if(SendReinforcementsToPlanet(player, p, ReinforcementsArrivalTime, AIProgressionLevel, AITechLevel))
						needed--;
					if(needed <=0)
						break;
					if (p.WorkingReinforcePriority >= 2000)
					{
						if (SendReinforcementsToPlanet(player, p, ReinforcementsArrivalTime, AIProgressionLevel, AITechLevel))
							needed--;
						if (needed <= 0)
							break;
					}
				}
				// A pass that placed nothing widens the set: first to all candidates, then to team
				// planets outside the candidate list, and a stall after that ends the loop.
				if (prev == needed)
				{
					if (walkDone)
						break;
					
					if (decied)
					{
						// homeLess gathers every team planet not already a candidate; each one
						// still has to pass GetCanReinforce inside SendReinforcementsToPlanet
						// before anything is placed.
						List<AIPlanet> homeLess = new List<AIPlanet>();
						foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
						{
							if (AIPlayer.AreSameTeam(p.ControllingPlayer, player.Number) && !possibleTargets.Contains(p))
								homeLess.Add(p);
						}
						walkDone = true;
						Configuration.Randomize(homeLess, AILoop.Instance.AIRandom);
						Configuration.Randomize(homeLess, AILoop.Instance.AIRandom);
						Configuration.Randomize(homeLess, AILoop.Instance.AIRandom);
						theWork = homeLess;

					}
					else
					{
						theWork = possibleTargets;
						decied = true;
					}
				}
				prev = needed;
				counter++;
				// Bounds the loop at 10000 passes regardless of progress.
				if (counter > 10000)
					break;
			}
			// Candidates that got no drop this call but face enemy firepower of at least 30000
			// still get a command-post round, limited to wormhole command posts.
			foreach (AIPlanet p in possibleTargets)
			{
				roll = p.Units[PlayerNumber];
				if (roll.WorkingWasReinforced || roll.WorkingEnemyFirepower < 30000)
					continue;
				SendCommandPostReinforcements(player, p, AIProgressionLevel, AITechLevel, true);
			}

		}
		/// <summary>
		/// Tries one reinforcement on Planet. It returns false only when the rollup's
		/// GetCanReinforce refuses; otherwise it marks the planet as reinforced and returns true.
		/// The number of mixed drops grows with progression and shrinks with the command stations
		/// and posts already present, and acceleration units repeat the whole round.
		/// </summary>
		public static bool SendReinforcementsToPlanet(AIPlayer Player, AIPlanet Planet, /*MO*/int ReinforcementsArrivalTime, int AIProgressionLevel, int AITechLevel)
		{
			AIUnitRollup roll = Planet.Units[Player.Number];
			//Something they can reinforce with...
			if (!roll.GetCanReinforce(Player))
				return false;
			roll.WorkingWasReinforced = true;
			int planets = 1;
			//Additional drop, could be a CC and a CP, both.
			int prog  = (AIProgressionLevel / 10);
			if (prog < 3)
				prog = 3;
			if (prog > 11)
				prog = 11;
			if (Planet.WasOriginallyHomePlanet && Player.AIDifficulty >= 6)
				prog = 11;
			//The CC and CPs would be to much, so these account for the fact that
			// the planet might be specced Defensive.
			int cc = roll.CommandPostsAll.Count + roll.CommandStations.Count;
			if (cc < prog)
				planets += prog - cc;
			// accelerate is the product of AIReinforceBonus over the ReinforceAccelerate units:
			// two units with bonus 2 give 4 full rounds, each of planets drops plus one
			// command-post round. A product below 1 is raised back to 1, so at least one round
			// runs.
			int accelerate = 1;
			foreach (AIUnit u in roll.ReinforceAccelerate)
			{
				accelerate *= u.UnitType.AIReinforceBonus;
			}
			if (accelerate > 1 && GameForm.TestMode)
				AILoop.Instance.SetDebugText(accelerate + "X Reinforce at " + Planet.Name + " (" + roll.ReinforceAccelerate.Count + ")");
			if (accelerate < 1)
				accelerate = 1;

			// Only the very first drop of the whole call passes IsFirst true, so engineers,
			// rebuilders, starships and the other first-drop extras are added once per call, not
			// once per round.
			bool first = true;
			for (int a = 0; a < accelerate; a++)
			{
				for (int i = 0; i < planets; i++)
				{
					CreateMixedWaveToPlanet(Player,
						Planet,
						Planet,
						ReinforcementsArrivalTime,
						true,
						AIProgressionLevel,
						AITechLevel,
						Mat.One,
						first);
					first = false;
				}
				// Runs with LimitToWormholesOnly false, so every command post on the planet gets
				// its own purchase list.
				SendCommandPostReinforcements(Player, Planet, AIProgressionLevel, AITechLevel, false);
			}
			
			return true;
		}
		/// <summary>
		/// Buys extra defenders at each command post on Planet: a handful of ships from the
		/// tech-matched categories, plus chance-based turrets, mines, starships, anti-starship
		/// units and experimentals, each placed at the post and set to guard it. It returns with
		/// nothing bought for a negative player number or when GetCanReinforce fails.
		/// </summary>
		public static void SendCommandPostReinforcements(AIPlayer Player, AIPlanet Planet, int AIProgressionLevel, int TechLevel, bool LimitToWormholesOnly)
		{
			if (Player.Number < 0)
				return;

			AIUnitRollup roll = Planet.Units[Player.Number];
			//Something they can reinforce with...
			if (!roll.GetCanReinforce(Player))
				return;

			Dictionary<BuyCategory, Buy> autoBuyCategories = Player.AIBuyCategoriesBase;

			List<ForegroundObjectType> buyCommands = new List<ForegroundObjectType>();
			List<ForegroundObjectType> buyTurrets = new List<ForegroundObjectType>();
			List<ForegroundObjectType> starBuyCommands = new List<ForegroundObjectType>();
			List<ForegroundObjectType> extraBuy = new List<ForegroundObjectType>();
			List<ForegroundObjectType> minesBuy = new List<ForegroundObjectType>();
			List<ForegroundObjectType> experiBuy;
			// level only picks the category for special-forces posts and comes from the TechLevel
			// argument before the planet adjustments below; at level 1 it is raised to 2 for
			// difficulty 9 and up or for Technologist types.
			int level = TechLevel;
			if (level == 1)
			{
				if (Player.AIDifficulty >= 9)
					level = 2;
				else
				{
					switch (Player.AIType)
					{
						case AIType.Technologist_Homeworlder:
						case AIType.Technologist_Raider:
						case AIType.Technologist_Parasite:
						case AIType.Technologist_Turtle:
						case AIType.Technologist_Sledge_Hammer:
							level = 2;
							break;
					}
				}
			}
			// TechLevel, which picks turrets, star commands and extra starships, is raised to the
			// planet's original tech level and forced to 5 on home or core planets, where the Core
			// categories apply.
			if (Planet.AIOriginalTechLevel > TechLevel)
				TechLevel = Planet.AIOriginalTechLevel;

			if (Planet.IsHomePlanet || Planet.IsCoreAIPlanet)
				TechLevel = 5;

			if (level == 1)
				buyCommands = autoBuyCategories[BuyCategory.I].SubTypes;
			else if (level == 2)
				buyCommands = autoBuyCategories[BuyCategory.II].SubTypes;
			else if (level == 3)
				buyCommands = autoBuyCategories[BuyCategory.III].SubTypes;
			else
				buyCommands = autoBuyCategories[BuyCategory.IV].SubTypes;

			// Tech level 4, and any value other than 1, 2, 3 or 5, lands in the final branch with
			// the IV categories.
			if (TechLevel == 1)
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretI].SubTypes;
				starBuyCommands = autoBuyCategories[BuyCategory.I].SubTypes;
				extraBuy = autoBuyCategories[BuyCategory.StarshipI].SubTypes;
			}
			else if (TechLevel == 2)
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretII].SubTypes;
				starBuyCommands = autoBuyCategories[BuyCategory.II].SubTypes;
				extraBuy = autoBuyCategories[BuyCategory.StarshipII].SubTypes;
			}
			else if (TechLevel == 3)
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretIII].SubTypes;
				starBuyCommands = autoBuyCategories[BuyCategory.III].SubTypes;
				extraBuy = autoBuyCategories[BuyCategory.StarshipIII].SubTypes;
			}
			else if (TechLevel == 5)
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretCore].SubTypes;
				starBuyCommands = autoBuyCategories[BuyCategory.Core].SubTypes;
				extraBuy = autoBuyCategories[BuyCategory.StarshipIV].SubTypes;
			}
			else
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretIV].SubTypes;
				starBuyCommands = autoBuyCategories[BuyCategory.IV].SubTypes;
				extraBuy = autoBuyCategories[BuyCategory.StarshipIV].SubTypes;
			}
			// While enemy snipers are present and fewer than 20 counter-snipers exist, every
			// turret roll draws from the counter-sniper category instead.
			if (roll.EnemySnipers.Count > 0 && roll.CounterSnipers.Count < 20)
			{
				buyTurrets = autoBuyCategories[BuyCategory.TurretCounterSniper].SubTypes;
			}
			experiBuy = autoBuyCategories[BuyCategory.Experimental].SubTypes;
			minesBuy = autoBuyCategories[BuyCategory.Mines].SubTypes;

			// lowChance is a threshold for the turret roll: a turret is added when the Next(0,
			// 100) draw exceeds it, and a value of 0 turns turrets off entirely. extraChance plays
			// the same role for mines and is nonzero only for Mine_Enthusiast; maxMines caps the
			// mines already on the planet.
			int lowChance = 35;
			int extraChance = 0;
			int maxMines = 500;
			switch (Player.AIType)
			{
				case AIType.Vicious_Raider:
				case AIType.Technologist_Raider:
				case AIType.Mad_Bomber:
				case AIType.Stealth_Master:
				case AIType.Shadow_Master:
				case AIType.Camouflager:
					lowChance = 0;
					break;
				case AIType.Sledge_Hammer:
				case AIType.Special_Forces_Captain:
				case AIType.Train_Master:
				case AIType.Technologist_Sledge_Hammer:
					lowChance = 40;
					break;
				case AIType.Alarmist:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.ZenithDescendant:
				case AIType.SpeedRacer:
					lowChance = 10;
					break;
				case AIType.Raid_Engine:
					lowChance = 90;
					break;
				case AIType.Fortress_Baron:
				case AIType.Scorched_Earth:
				case AIType.The_Tank:
				case AIType.The_Core:
				case AIType.Peacemaker:
				case AIType.RadarJammer:
				case AIType.OneWayDoormaster:
					lowChance = 60;
					break;
				case AIType.Mine_Enthusiast:
					lowChance = 60;
					extraChance = 80;
					maxMines = 1000;
					break;
				case AIType.Turtle:
				case AIType.Teleporter_Turtle:
				case AIType.Technologist_Turtle:
				case AIType.ShieldNinny:
				case AIType.GravDriller:
					lowChance = 80;
					break;
			}

			// extra starts at progression / 200, is scaled by the mark multiplier for TechLevel 2
			// to 5, clamped to 1..15, and then passed through AdjustNumberShipsFromAIType as a
			// reinforcement. Example: progression 600 at TechLevel 1 gives 3 picks per normal post
			// and 9 per special-forces post, before the AI-type adjustment.
			FInt extraFlt = (FInt)AIProgressionLevel / 200;
			int extra = extraFlt.IntValue;
			switch (TechLevel)
			{
				case 2:
					extra = ((FInt)extra * ForegroundUnitType.MarkIIShipCapWaveMultiplier).IntValue;
					break;
				case 3:
					extra = ((FInt)extra * ForegroundUnitType.MarkIIIShipCapWaveMultiplier).IntValue;
					break;
				case 4:
					extra = ((FInt)extra * ForegroundUnitType.MarkIVShipCapWaveMultiplier).IntValue;
					break;
				case 5:
					extra = ((FInt)extra * ForegroundUnitType.MarkVShipCapWaveMultiplier).IntValue;
					break;
			}
			int extra2 = 0;

			if (extra > 15)
				extra = 15;
			if (extra < 1)
				extra = 1;

			extra = AdjustNumberShipsFromAIType(Player, Planet, extra, true);

			int antiStarShips = 0;
			//Also, for estra stars, check if there's an anti star...
			if (Player.AIDifficulty >= 5 && roll.EnemyStarships.Count > 0)
			{
				int star = 0;
				foreach (AIUnit u in roll.EnemyStarships)
				{
					star += u.UnitType.ShipLevel;
				}
				star = star / 2;

				if (star > 0)
					antiStarShips = ((Player.AIDifficulty - 4) * star).IntValue;
			}

			int max = Planet.AIOriginalTechLevel;
			if (Player.LastWaveTechLevel > max)
				max = Player.LastWaveTechLevel;
			max *= 3;
			if (Player.AIType == AIType.StarfleetCommander)
				max *= 10;
			max = 1000;
			// Only StarfleetCommander gets extra starship rolls here; extra2 holds the roll count,
			// and each roll adds a starship from the extra category on a draw below 40.
			if (roll.Starships.Count < max && extraBuy.Count > 0 && Player.AIType == AIType.StarfleetCommander)
			{
				if (extra >= 20)
				{
					for (; extra >= 0; extra -= 20)
					{
						extra2++;
					}
				}
				else
					extra2++;
			}

			// countToHave lives across all posts in this call, so turret caps count what earlier
			// posts in the same call already queued.
			List<ForegroundObjectType> toBuy = new List<ForegroundObjectType>();
			Dictionary<ForegroundObjectType, int> countToHave = new Dictionary<ForegroundObjectType, int>();

			foreach (AIUnit pC in roll.CommandPostsAll)
			{
				// Under LimitToWormholesOnly only wormhole command posts are served.
				if (LimitToWormholesOnly && pC.Type != ForegroundObjectType.WormholeCommandPost)
					continue;
				toBuy.Clear();
				// Special-forces posts buy extra * 3 ships from the level-based category; every
				// other post buys extra picks split between the majority guard type and the star
				// command category.
				if (pC.Type == ForegroundObjectType.SpecialForcesCommandPost)
				{
					if (buyCommands.Count > 0)
					{
						for (int i = 0; i < extra * 3; i++)
						{
							toBuy.Add(buyCommands[AILoop.Instance.AIRandom.Next(0, buyCommands.Count)]);
						}
					}
				}
				else if (starBuyCommands.Count > 0)
				{
					// On a draw of 50 or more, a pick copies the most common mobile guard type at
					// this post, upgraded toward TechLevel; with no such type, or on a lower draw,
					// it is a random star command type.
					ForegroundObjectType shipLevel = GetMajorityObjectTypeGuarding(Player, pC, TechLevel);
					for (int i = 0; i < extra; i++)
					{
						if (shipLevel != ForegroundObjectType.None && AILoop.Instance.AIRandom.Next(0, 100) >= 50)
							toBuy.Add(shipLevel);
						else
							toBuy.Add(starBuyCommands[AILoop.Instance.AIRandom.Next(0, starBuyCommands.Count)]);
					}
				}

				// The lowChance > 0 test blocks the turret roll outright, so raider-style types
				// with 0 never get turrets here.
				if ((buyTurrets.Count > 0 && lowChance > 0) && buyTurrets.Count > 0 && AILoop.Instance.AIRandom.Next(0, 100) > lowChance)
				{
					ForegroundObjectType fgType = buyTurrets[AILoop.Instance.AIRandom.Next(0, buyTurrets.Count)];
					bool capped = false;
					// A cap of -1 means unlimited and 0 blocks the type. Otherwise the first
					// lookup seeds the count from the planet's current stock, or 1 if there is
					// none, and each accepted turret adds one. Example: cap 3 with 2 on the planet
					// accepts one turret here, then the next post finds 3 and is capped.
					if (Player.UnitTypes.ContainsKey(fgType) && Player.UnitTypes[fgType].AIPerPlanetShipCap != -1)
					{
						if (Player.UnitTypes[fgType].AIPerPlanetShipCap == 0)
							capped = true;
						if (!countToHave.ContainsKey(fgType))
						{
							if (roll.ShipTypeCounts.ContainsKey(fgType))
								countToHave[fgType] = roll.ShipTypeCounts[fgType];
							else
								countToHave[fgType] = 1;
						}
						if (countToHave[fgType] >= Player.UnitTypes[fgType].AIPerPlanetShipCap)
							capped = true;
						else
							countToHave[fgType]++;

					}

					if (!capped)
						toBuy.Add(fgType);
				}
				// Mine rolls happen only for Mine_Enthusiast, and only while fewer than maxMines
				// mines exist on the planet.
				if ((minesBuy.Count > 0 && extraChance > 0) && roll.Mines.Count < maxMines && AILoop.Instance.AIRandom.Next(0, 100) > extraChance)
				{
					toBuy.Add(minesBuy[AILoop.Instance.AIRandom.Next(0, minesBuy.Count)]);
				}
				if (extra2 > 0)
				{
					for (int i = 0; i < extra2; i++)
					{
						if (AILoop.Instance.AIRandom.Next(0, 100) < 40)
							toBuy.Add(extraBuy[AILoop.Instance.AIRandom.Next(0, extraBuy.Count)]);
					}
				}
				// Adds at most one anti-starship unit per post, and only while the planet has
				// fewer of them than command posts.
				if (antiStarShips > 0 &&
					roll.AntiStarships.Count < roll.CommandPostsAll.Count && AILoop.Instance.AIRandom.Next(0, 100) < antiStarShips)
				{
					toBuy.Add(ForegroundObjectType.AntiStarshipArachnid);
				}
				// Experimentalist AIs add one experimental on a draw below 75 while they have
				// fewer than 300 on the planet.
				if (Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next(0, 100) < 75)
				{
					if (experiBuy.Count > 0 && roll.MyExperimental.Count < 300)
						toBuy.Add(experiBuy[AILoop.Instance.AIRandom.Next(0, experiBuy.Count)]);
				}

				// Ships are placed at the post's center and guard it; AIBuyShipsFromList may
				// append copies for ship-cap multipliers.
				AIBuyShipsFromList(toBuy, Player, Planet.PlanetNumber, pC.LocationCenter, pC.FGObjectNumber);
			}
		}
		/// <summary>
		/// Returns the most common mobile, guard-capable, non-turret ship type guarding
		/// GuardedObject, upgraded until its ship level reaches MinShipLevel. It returns None when
		/// there are no guards, when none qualify, or when an upgrade yields None. If UpgradeType
		/// stops changing the type before the level is reached, the last type is returned even
		/// though it is below MinShipLevel.
		/// </summary>
		public static ForegroundObjectType GetMajorityObjectTypeGuarding(AIPlayer Player, AIUnit GuardedObject, int MinShipLevel)
		{
			if (GuardedObject.ObjectsGuardingThis == null || GuardedObject.ObjectsGuardingThis.Count == 0)
				return ForegroundObjectType.None;

			guardingObjectTypes.Clear();
			foreach (AIUnit A in GuardedObject.ObjectsGuardingThis)
			{
				if (!A.UnitType.CanGuard || A.UnitType.MoveSpeed == 0 || A.UnitType.IsTurret || A.UnitType.ShipLevel <= 0)
					continue;

				if (guardingObjectTypes.ContainsKey(A.Type))
					guardingObjectTypes[A.Type]++;
				else
					guardingObjectTypes[A.Type] = 1;
			}
			ForegroundObjectType maxFound = ForegroundObjectType.None;
			int maxCount = 0;
			// Strict greater-than keeps the first type reached at the highest count, so ties go to
			// whichever type the dictionary enumerates first.
			foreach (KeyValuePair<ForegroundObjectType, int> pair in guardingObjectTypes)
			{
				if (pair.Value > maxCount)
				{
					maxFound = pair.Key;
					maxCount = pair.Value;
				}
			}
			if (maxFound == ForegroundObjectType.None)
				return ForegroundObjectType.None;

			// Player.UnitTypes must contain the chosen type, since its indexer is used without a
			// ContainsKey check.
			ForegroundUnitType type = Player.UnitTypes[maxFound];
			if (type.ShipLevel >= MinShipLevel)
				return maxFound;

			// prev starts at ForegroundObjectType.Length; once prev equals maxFound, UpgradeType
			// has returned its input unchanged and the loop stops.
			ForegroundObjectType prev = ForegroundObjectType.Length;
			while (type.ShipLevel < MinShipLevel && prev != maxFound)
			{
				prev = maxFound;
				maxFound = Player.UpgradeType(maxFound);
				if (maxFound == ForegroundObjectType.None)
					return ForegroundObjectType.None;
				type = Player.UnitTypes[maxFound];
			}

			return maxFound;
		}
		/// <summary>
		/// Builds one mixed-type group for Player: a wave sent from FromPlanet to ToPlanet when
		/// IsReinforcing is false, or units bought directly on ToPlanet when it is true. The unit
		/// count comes from difficulty, progression and AI type, and part of it may become heavy
		/// starships. A randomly chosen wave type splits the rest into bombers, stealth or parasite
		/// ships, or normal ships with turrets and explosives. IsFirst gates the one-off extras
		/// such as engineers, starships and anti-starship units.
		/// </summary>
		public static void CreateMixedWaveToPlanet(
			AIPlayer Player,
			AIPlanet ToPlanet,
			AIPlanet FromPlanet,
			/*MO*/int GameSecondToEmerge,
			bool IsReinforcing,
			int AIProgressionLevel,
			int AITechLevel,
			FInt WaveSize,
			bool IsFirst)
		{
			// The wave runs from FromPlanet to ToPlanet even though callers pass the target first;
			// the rollup is the AI's slot on the target.
			InboundWave Wave = new InboundWave(FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, Player.PlayerNumber);
			AIUnitRollup roll = ToPlanet.Units[Player.Number];

			Dictionary<BuyCategory, Buy> autoBuyCategories = null;

			// Reinforcements buy from the base categories and attack waves from the wave
			// categories; every category lookup below goes through this choice.
			if (IsReinforcing)
				autoBuyCategories = Player.AIBuyCategoriesBase;
			else
				autoBuyCategories = Player.AIBuyCategoriesWave;

			// A reinforcement never goes below the planet's original tech level.
			if (IsReinforcing && ToPlanet.AIOriginalTechLevel > AITechLevel)
				AITechLevel = ToPlanet.AIOriginalTechLevel;

			// AI types add progression, attack-minded ones only for waves and defensive ones only
			// for reinforcements; progression is floored at 1 afterwards.
			switch (Player.AIType)
			{
				case AIType.Assassin:
				case AIType.Bully:
				case AIType.Raid_Engine:
					if (!IsReinforcing)
						AIProgressionLevel += 20;
					break;
				case AIType.Sledge_Hammer:
				case AIType.Technologist_Sledge_Hammer:
					if (!IsReinforcing)
						AIProgressionLevel += 30;
					break;
				case AIType.Experimentalist:
				case AIType.ZenithDescendant:
					if (!IsReinforcing)
						AIProgressionLevel += 40;
					break;
				case AIType.Turtle:
				case AIType.Teleporter_Turtle:
				case AIType.Technologist_Turtle:
				case AIType.Alarmist:
				case AIType.TagTeamer:
					if (IsReinforcing)
						AIProgressionLevel += 30;
					break;
				case AIType.Fortress_Baron:
				case AIType.Camouflager:
				case AIType.ShieldNinny:
					if (IsReinforcing)
						AIProgressionLevel += 20;
					break;
			}
			if (AIProgressionLevel < 1)
				AIProgressionLevel = 1;

			int StarLevelsOfHeavyOne = 0;
			int StarLevelsOfHeavyTwo = 0;
			int StarLevelsOfHeavyThree = 0;
			int StarLevelsOfHeavyFour = 0;
			bool isCore = false;
			// numberToSend combines a difficulty-scaled base, a random draw AIRandom.Next(4,
			// difficulty + 4), and progression / 10 multiplied by difficulty / 10, converted with
			// IntValue.
			FInt waves = FInt.FromParts(1, 500) * Player.AIDifficulty;
			waves += AILoop.Instance.AIRandom.Next(4, Player.AIDifficulty.IntValue + 4);
			FInt waves2 = (FInt)AIProgressionLevel / 10;
			FInt waves3 = (Player.AIDifficulty / 10);
			int numberToSend = (waves + (waves2 * waves3)).IntValue;
			List<ForegroundObjectType> allFGObjects;
			if (IsReinforcing)
			{
				// Reinforcements are scaled by the mark multiplier for tech 2 to 5, then cut to a
				// tenth, rounded and capped at 50. Example: 36 becomes Math.Round(3.6) = 4, and
				// 600 becomes 60 and is capped to 50.
				switch (AITechLevel)
				{
					case 2:
						numberToSend = ((FInt)numberToSend * ForegroundUnitType.MarkIIShipCapWaveMultiplier).IntValue;
						break;
					case 3:
						numberToSend = ((FInt)numberToSend * ForegroundUnitType.MarkIIIShipCapWaveMultiplier).IntValue;
						break;
					case 4:
						numberToSend = ((FInt)numberToSend * ForegroundUnitType.MarkIVShipCapWaveMultiplier).IntValue;
						break;
					case 5:
						numberToSend = ((FInt)numberToSend * ForegroundUnitType.MarkVShipCapWaveMultiplier).IntValue;
						break;
				}
				numberToSend = (int)Math.Round(numberToSend * 0.1);
				if (numberToSend > 50)
					numberToSend = 50;

			}
			else
			{
				// Attack waves gain another progression / 10 at difficulty 8 and a further one at
				// 10, then cap at 250. Example: a base of 26 at difficulty 10 with progression 100
				// becomes 26 + 10 + 10 = 46.
				if (Player.AIDifficulty >= 8)
					numberToSend += (AIProgressionLevel / 10);
				if (Player.AIDifficulty >= 10)
					numberToSend += (AIProgressionLevel / 10);
				if (numberToSend > 250)
					numberToSend = 250;

			}

			numberToSend = AdjustNumberShipsFromAIType(Player, ToPlanet, numberToSend, IsReinforcing);

			if (IsReinforcing)
			{
				// Reinforcements sourced at a core planet, or at a home planet held by a player
				// numbered 8 or higher, use tech 4 and set isCore, which enables core
				// anti-starship picks and core turrets.
				if ((FromPlanet.IsCoreAIPlanet || (FromPlanet.IsHomePlanet &&
					FromPlanet.ControllingPlayer >= 8)))
				{
					AITechLevel = 4;
					isCore = true;
				}
			}
			// Technologist types step tech up by one, capped at 4.
			switch (Player.AIType)
			{
				case AIType.Technologist_Homeworlder:
				case AIType.Technologist_Raider:
				case AIType.Technologist_Parasite:
				case AIType.Technologist_Turtle:
				case AIType.Technologist_Sledge_Hammer:
					AITechLevel++;
					if (AITechLevel > 4)
						AITechLevel = 4;
					break;
			}

			// Starship budget: the higher of the planet's original tech and LastWaveTechLevel,
			// times 3, times a further 10 for StarfleetCommander, and 1000 when the target is not
			// on the AI's team. Heavies are only generated while the rollup's starship count is
			// below it; for example tech 3 gives a cap of 9 on an allied planet.
			int max = ToPlanet.AIOriginalTechLevel;
			if (Player.LastWaveTechLevel > max)
				max = Player.LastWaveTechLevel;
			max *= 3;
			if (Player.AIType == AIType.StarfleetCommander)
				max *= 10;
			if (!AIPlayer.AreSameTeam(ToPlanet.ControllingPlayer, Player.Number))
				max = 1000;

			if (roll.Starships.Count < max)
			{
				// StarfleetCommander trades regular ships for starships: a count under 40 first
				// gets 40 added, then each 20 removed while it is at least 40 buys one heavy at
				// the current tech. Example: 30 becomes 70, then 70 and 50 each buy one, leaving
				// 30 regular ships and 2 starships.
				if (Player.AIType == AIType.StarfleetCommander)
				{
					if (numberToSend < 40)
						numberToSend += 40;
					for (; numberToSend >= 40; numberToSend -= 20)
					{
						switch (AITechLevel)
						{
							case 1:
								StarLevelsOfHeavyOne++;
								break;
							case 2:
								StarLevelsOfHeavyTwo++;
								break;
							case 3:
								StarLevelsOfHeavyThree++;
								break;
							default:
								StarLevelsOfHeavyFour++;
								break;
						}
					}
				}
				else if (Player.AIDifficulty >= 5)
				{
					// Other AIs at difficulty 5 and up make tries rolls against a percent chance,
					// stopping once reinforce heavies are placed. Example: an attack at
					// progression 300 makes 3 tries at 3 percent, capped at 2 heavies; a
					// reinforcement at the same progression makes 3 tries at 1 percent (300 / 200
					// in integers) with a cap of 1.
					int tries = AIProgressionLevel / 100;
					if (tries < 1)
						tries = 1;

					int chance = AIProgressionLevel / (IsReinforcing ? 200 : 100);
					if (chance < 1)
						chance = 1;
					int reinforce = (IsReinforcing ? 1 : 2) + AIProgressionLevel / 600;
					for (; tries > 0 && reinforce > 0; tries--)
					{
						if (AILoop.Instance.AIRandom.Next(0, 100) < chance)
						{
							switch (AITechLevel)
							{
								case 1:
									StarLevelsOfHeavyOne++;
									break;
								case 2:
									StarLevelsOfHeavyTwo++;
									break;
								case 3:
									StarLevelsOfHeavyThree++;
									break;
								case 4:
									StarLevelsOfHeavyFour++;
									break;
							}
							reinforce--;
						}
					}
				}
				// Attack waves at difficulty 7 and up double each heavy count.
				if (Player.AIDifficulty >= 7 && !IsReinforcing)
				{
					StarLevelsOfHeavyOne *= 2;
					StarLevelsOfHeavyTwo *= 2;
					StarLevelsOfHeavyThree *= 2;
					StarLevelsOfHeavyFour *= 2;
				}
			}

			// Per-type probabilities: turrets matter only for reinforcements, since they are
			// zeroed for waves below, explosives appear only for Mad_Bomber, and anti-starship
			// core units appear only when isCore is set.
			double turretChance = .01;
			double explosionsChance = 0;
			double antiStarsChance = isCore ? .2 : 0;
			double parasiteChance = .03;
			double bomberChance = .06;
			double stealthChance = .06;
			switch (Player.AIType)
			{
				case AIType.Fortress_Baron:
				case AIType.Raid_Engine:
					turretChance = 0.05;
					break;
				case AIType.Vicious_Raider:
					parasiteChance = .06;
					bomberChance = .14;
					break;
				case AIType.Mad_Bomber:
					explosionsChance = .4;
					bomberChance = .3;
					break;
				case AIType.Turtle:
				case AIType.Teleporter_Turtle:
				case AIType.Technologist_Turtle:
				case AIType.ShieldNinny:
					turretChance = .08;
					parasiteChance = 0;
					bomberChance = 0;
					break;
				case AIType.Feeding_Parasite:
				case AIType.Technologist_Parasite:
					parasiteChance = .8;
					break;
				case AIType.Stealth_Master:
				case AIType.Shadow_Master:
					stealthChance = .8;
					break;
			}
			if (!IsReinforcing)
				turretChance = 0;


			// These three shares come from numberToSend as it stands now, before any starship
			// shortfall is added back. Example: 40 ships for a core reinforcement give round(40 *
			// 0.2) = 8 core units and, at the default turret chance, round(0.4) = 0 turrets.
			int numberToExplosions = (int)Math.Round(numberToSend * explosionsChance);


			int numberToTurrets = (int)Math.Round(numberToSend * turretChance);


			int numberToCore = (int)Math.Round(numberToSend * antiStarsChance);
			AIWaveType waveType = AIWaveType.Normal;
			// Wave type draws run in order with a fresh draw each: bomber first, stealth only if
			// bomber failed, parasite only if both failed, otherwise Normal.
			if (AILoop.Instance.AIRandom.Next(0, 100) < bomberChance * 100)
			{
				waveType = AIWaveType.Bomber;
			}
			else if (AILoop.Instance.AIRandom.Next(0, 100) < stealthChance * 100)
			{
				waveType = AIWaveType.Stealth;
			}
			else if (AILoop.Instance.AIRandom.Next(0, 100) < parasiteChance * 100)
			{
				waveType = AIWaveType.Parasite;
			}
			List<ForegroundObjectType> LandingObjects = new List<ForegroundObjectType>();
			Dictionary<ForegroundObjectType, int> countToHave = new Dictionary<ForegroundObjectType, int>();
			ForegroundObjectType fgType = ForegroundObjectType.None;
			if (IsFirst)
			{
				// The engineer type starts as the basic drone, moves to tier II for
				// Teleporter_Turtle and tier III for Technologist types, and is tier III on any
				// core, home or tech-upgraded target; each such lookup takes SubTypes[0], so those
				// categories need at least one entry.
				ForegroundObjectType eng = ForegroundObjectType.EngineerDrone;
				switch (Player.AIType)
				{
					case AIType.Teleporter_Turtle:
						eng = autoBuyCategories[BuyCategory.EngineersII].SubTypes[0];
						break;
					case AIType.Technologist_Homeworlder:
					case AIType.Technologist_Raider:
					case AIType.Technologist_Parasite:
					case AIType.Technologist_Turtle:
					case AIType.Technologist_Sledge_Hammer:
						eng = autoBuyCategories[BuyCategory.EngineersIII].SubTypes[0];
						break;
				}
				if (ToPlanet.IsCoreAIPlanet || ToPlanet.IsHomePlanet ||
						ToPlanet.AIUpgradeTechLevelAmount > 0)
					eng = autoBuyCategories[BuyCategory.EngineersIII].SubTypes[0];

				// Engineers and remains rebuilders are topped up only on reinforcement at
				// difficulty 6 and up: an engineer while fewer than 4 are present, and a rebuilder
				// while fewer than 2, or fewer than 6 at difficulty 8 and up.
				if (Player.AIDifficulty >= 6)
				{
					if (IsReinforcing)
					{
						if (roll.Engineers.Count < 4)
							LandingObjects.Add(eng);
						if (roll.RemainsRebuilders.Count < 2)
							LandingObjects.Add(autoBuyCategories[BuyCategory.RemainsRebuilders].SubTypes[0]);
						else if (Player.AIDifficulty >= 8 && roll.RemainsRebuilders.Count < 6)
							LandingObjects.Add(autoBuyCategories[BuyCategory.RemainsRebuilders].SubTypes[0]);
					}
				}



				// Heavies are only placed while the planet holds fewer than tech times 3 of this
				// AI's starships; otherwise the computed heavy counts are dropped. Each tier draws
				// from its own category, and a tier whose category is empty turns its remainder
				// into regular ships at 10, 20, 30 or 40 per heavy.
				if (roll.Starships.Count < AITechLevel * 3)
				{
					allFGObjects = autoBuyCategories[BuyCategory.StarshipI].SubTypes;
					for (; StarLevelsOfHeavyOne > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyOne--)
					{
						LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);

					}
					if (StarLevelsOfHeavyOne > 0)
						numberToSend += StarLevelsOfHeavyOne * 10;
					allFGObjects = autoBuyCategories[BuyCategory.StarshipII].SubTypes;
					for (; StarLevelsOfHeavyTwo > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyTwo--)
					{
						LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
					}
					if (StarLevelsOfHeavyTwo > 0)
						numberToSend += StarLevelsOfHeavyTwo * 20;
					allFGObjects = autoBuyCategories[BuyCategory.StarshipIII].SubTypes;
					for (; StarLevelsOfHeavyThree > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyThree--)
					{
						LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
					}
					if (StarLevelsOfHeavyThree > 0)
						numberToSend += StarLevelsOfHeavyThree * 30;
					// Tier four uses the core starship category only when reinforcing a core or
					// home planet.
					if ((ToPlanet.IsCoreAIPlanet || ToPlanet.IsHomePlanet) && IsReinforcing)
					{
						allFGObjects = autoBuyCategories[BuyCategory.StarshipCore].SubTypes;
					}
					else
					{
						allFGObjects = autoBuyCategories[BuyCategory.StarshipIV].SubTypes;
					}
					for (; StarLevelsOfHeavyFour > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyFour--)
					{
						LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
					}
					if (StarLevelsOfHeavyFour > 0)
						numberToSend += StarLevelsOfHeavyFour * 40;
				}

				// Anti-starship rolls: one roll plus one more for each level above 2 of every
				// enemy starship, each passing below (difficulty - 4) times the summed ship
				// levels, which are not halved here. Example: one level-4 enemy at difficulty 6
				// gives 3 rolls at a threshold of 2 * 4 = 8.
				int antiStarShips = 0;
				int numberOfStarsAsTargets = 1;
				//Also, for estra stars, check if there's an anti star...
				if (Player.AIDifficulty >= 5 && roll.EnemyStarships.Count > 0)
				{
					int star = 0;
					foreach (AIUnit u in roll.EnemyStarships)
					{
						star += u.UnitType.ShipLevel;
						if (u.UnitType.ShipLevel >= 3)
							numberOfStarsAsTargets += u.UnitType.ShipLevel - 2;
					}
					if (star > 0)
					{
						FInt f = (Player.AIDifficulty - 4) * star;
						antiStarShips = f.IntValue;
					}
				}
				// No rolls at all once the planet's anti-starship units reach its command-post
				// count.
				if (antiStarShips > 0)
					if (roll.AntiStarships.Count < roll.CommandPostsAll.Count)
					{
						for (int i = 0; i < numberOfStarsAsTargets; i++)
						{
							if (AILoop.Instance.AIRandom.Next(0, 100) < antiStarShips)
								LandingObjects.Add(ForegroundObjectType.AntiStarshipArachnid);
						}
					}
				// Mad_Bomber adds a bomber starship of the current tier on a draw of 65 or less;
				// tech above 3 uses the IV model.
				if (Player.AIType == AIType.Mad_Bomber && (AILoop.Instance.AIRandom.Next(0, 100) <= 65))
				{
					switch (AITechLevel)
					{
						case 1:
							LandingObjects.Add(ForegroundObjectType.BomberStarship);
							break;
						case 2:
							LandingObjects.Add(ForegroundObjectType.BomberStarshipII);
							break;
						case 3:
							LandingObjects.Add(ForegroundObjectType.BomberStarshipIII);
							break;
						default:
							LandingObjects.Add(ForegroundObjectType.BomberStarshipIV);
							break;
					}

				}

				// Experimentalist adds one experimental on a draw below 80 while fewer than 300
				// exist on the target.
				if (Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next(0, 100) < 80)
				{
					allFGObjects = autoBuyCategories[BuyCategory.Experimental].SubTypes;
					if (allFGObjects.Count > 0 && roll.MyExperimental.Count < 300)
						LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
				}
			}
			// Core units are added on every drop, not only the first; with an empty Core category
			// each missing unit becomes 3 regular ships.
			allFGObjects = autoBuyCategories[BuyCategory.Core].SubTypes;
			for (; numberToCore > 0 && allFGObjects.Count > 0; numberToCore--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			if (numberToCore > 0)
				numberToSend += numberToCore * 3;
			switch (waveType)
			{
				// Bomber waves: a tenth, rounded, goes to regular ships and the rest to bombers of
				// the tech tier, and bombers that cannot be drawn from an empty category join the
				// regular share. Example: 36 gives round(3.6) = 4 regular ships and 32 bombers.
				case AIWaveType.Bomber:
					int explosions = (int)Math.Round(numberToSend * .1);
					int numberLeft = numberToSend - explosions;
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.BomberI].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.BomberII].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.BomberIII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.BomberIV].SubTypes;
							break;
					}
					for (; numberLeft > 0 && allFGObjects.Count > 0; numberLeft--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);

					}
					if (numberLeft > 0)
						explosions += numberLeft;

					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					for (; explosions > 0 && allFGObjects.Count > 0; explosions--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);
					}
					break;
				// Stealth waves spend the whole count on the stealth category; the regular-ship
				// leftover is nonzero only when that category is empty.
				case AIWaveType.Stealth:
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.StealthI].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.StealthII].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.StealthIII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.StealthIV].SubTypes;
							break;
					}
					for (; numberToSend > 0 && allFGObjects.Count > 0; numberToSend--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);

					}

					int leftOver = numberToSend;
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					for (; leftOver > 0 && allFGObjects.Count > 0; leftOver--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);

					}
					break;
				// Parasite waves follow the same pattern as stealth, using the parasite
				// categories.
				case AIWaveType.Parasite:
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteI].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteII].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteIII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteIV].SubTypes;
							break;
					}
					for (; numberToSend > 0 && allFGObjects.Count > 0; numberToSend--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);
					}
					int leftOver2 = numberToSend;
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					for (; leftOver2 > 0 && allFGObjects.Count > 0; leftOver2--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);
					}
					break;
				case AIWaveType.Normal:

					// The regular share is what remains after turrets, explosives and core;
					// numberToCore here is only the unfilled remainder, since the core loop above
					// counted it down.
					int notExplosions = numberToSend - numberToTurrets - numberToExplosions - numberToCore;

					// Turrets come from the core category on a core source; otherwise they come
					// from the tier matching tech, with any tier other than 2, 3 or 4 falling to
					// tier I.
					if (isCore)
					{
						allFGObjects = autoBuyCategories[BuyCategory.TurretCore].SubTypes;
					}
					else
					{
						switch (AITechLevel)
						{
							case 4:
								allFGObjects = autoBuyCategories[BuyCategory.TurretIV].SubTypes;
								break;
							case 3:
								allFGObjects = autoBuyCategories[BuyCategory.TurretIII].SubTypes;
								break;
							case 2:
								allFGObjects = autoBuyCategories[BuyCategory.TurretII].SubTypes;
								break;
							default:
								allFGObjects = autoBuyCategories[BuyCategory.TurretI].SubTypes;
								break;
						}

					}

					//If enemy snipers, only buy counter snipers..
					if (roll.EnemySnipers.Count > 0 && roll.CounterSnipers.Count < 20)
					{
						allFGObjects = autoBuyCategories[BuyCategory.TurretCounterSniper].SubTypes;
					}

					// Turret placement makes at most ten draws per requested turret and skips
					// capped types, so a category of only capped types cannot loop forever.
					// Example: 3 turrets allow 30 draws; any turrets still unplaced join the
					// regular share.
					for (int turretTries = numberToTurrets * 10; numberToTurrets > 0 && allFGObjects.Count > 0 && turretTries > 0; turretTries--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];

						// The first lookup seeds the planet count plus one, each later draw of the
						// type adds one even if the type is then skipped, and the type is skipped
						// once the count reaches the cap. Example: cap 3 with 1 present seeds 2
						// and is placed; the next draw makes 3 and is skipped.
						if (Player.UnitTypes.ContainsKey(fgType) && Player.UnitTypes[fgType].AIPerPlanetShipCap != -1)
						{
							if (Player.UnitTypes[fgType].AIPerPlanetShipCap == 0)
								continue;
							if (!countToHave.ContainsKey(fgType))
							{
								if (ToPlanet.Units[Player.Number].ShipTypeCounts.ContainsKey(fgType))
									countToHave[fgType] = ToPlanet.Units[Player.Number].ShipTypeCounts[fgType] + 1;
								else
									countToHave[fgType] = 1;
							}
							else
								countToHave[fgType]++;
							if (countToHave[fgType] >= Player.UnitTypes[fgType].AIPerPlanetShipCap)
								continue;
						}

						numberToTurrets--;

						LandingObjects.Add(fgType);

					}
					if (numberToTurrets > 0)
						notExplosions += numberToTurrets;

					// Explosives come from the tier for tech; any that cannot be drawn join the
					// regular share.
					switch (AITechLevel)
					{
						case 4:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveIV].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveIII].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveI].SubTypes;
							break;
					}
					for (; numberToExplosions > 0 && allFGObjects.Count > 0; numberToExplosions--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);
					}
					if (numberToExplosions > 0)
						notExplosions += numberToExplosions;

					// Regular ships are drawn one unit at a time, so a mixed wave may hold several
					// types from the tier.
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					for (; allFGObjects.Count > 0 && notExplosions > 0; notExplosions--)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						LandingObjects.Add(fgType);

					}
					break;
			}
			// Reinforcements are bought on the target right away, placed at the first command
			// station, else the first reinforce gate, else the first command post, and set to
			// guard it; with none of these they go to (0, 0) with guard number -1.
			if (IsReinforcing)
			{
				AIUnit toRebuild = null;
				Point loc = new Point(0, 0);
				if (roll.CommandStations.Count > 0)
				{
					toRebuild = roll.CommandStations[0];
					loc = toRebuild.LocationCenter;
				}
				else if (roll.WarpGatesReinforce.Count > 0)
				{
					toRebuild = roll.WarpGatesReinforce[0];
					loc = toRebuild.LocationCenter;
				}
				else if (roll.CommandPostsAll.Count > 0)
				{
					toRebuild = roll.CommandPostsAll[0];
					loc = toRebuild.LocationCenter;
				}

				AIBuyShipsFromList(LandingObjects, Player, ToPlanet.PlanetNumber, loc, toRebuild == null ? -1 : toRebuild.FGObjectNumber);

			}
			else
			{
				// Attack waves are shuffled, tallied into per-type counts on the wave and sent
				// through SendWave.
				Configuration.Randomize(LandingObjects, AILoop.Instance.AIRandom);
				foreach (ForegroundObjectType og in LandingObjects)
				{
					if (!Wave.Units.ContainsKey(og))
						Wave.Units[og] = 1;
					else
						Wave.Units[og]++;
				}
				SendWave(Wave, WaveSize);
			}
		}
		/// <summary>
		/// Attack-only counterpart of CreateMixedWaveToPlanet that fills each category with one
		/// repeated type, so a group is mostly a single ship class. It has no reinforcement,
		/// turret, bomber-wave or IsFirst handling. Starships, the anti-starship roll and the
		/// AI-type extras are added on every call, and the wave type can only be Stealth, Parasite
		/// or Normal.
		/// </summary>
		public static void CreateHomogenousWaveToPlanet(
			AIPlayer Player,
			AIPlanet ToPlanet,
			AIPlanet FromPlanet,
			/*MO*/int GameSecondToEmerge,
			int AIProgressionLevel,
			int AITechLevel,
			FInt WaveSize)
		{
			InboundWave Wave = new InboundWave(FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, Player.PlayerNumber);
			AIUnitRollup roll = ToPlanet.Units[Player.Number];

			Dictionary<BuyCategory, Buy> autoBuyCategories = null;
			autoBuyCategories = Player.AIBuyCategoriesWave;

			// Only Assassin, Bully and the sledge-hammer types get a progression bonus here.
			switch (Player.AIType)
			{
				case AIType.Assassin:
				case AIType.Bully:
					AIProgressionLevel += 20;
					break;
				case AIType.Sledge_Hammer:
				case AIType.Technologist_Sledge_Hammer:
					AIProgressionLevel += 30;
					break;

			}

			int StarLevelsOfHeavyOne = 0;
			int StarLevelsOfHeavyTwo = 0;
			int StarLevelsOfHeavyThree = 0;
			int StarLevelsOfHeavyFour = 0;
			// Same count formula, difficulty 8 and 10 boosts and 250 cap as mixed attack waves.
			FInt waves = FInt.FromParts(1, 500) * Player.AIDifficulty;
			waves += AILoop.Instance.AIRandom.Next(4, Player.AIDifficulty.IntValue + 4);
			FInt waves2 = (FInt)AIProgressionLevel / 10;
			FInt waves3 = (Player.AIDifficulty / 10);
			int numberToSend = (waves + (waves2 * waves3)).IntValue;
			List<ForegroundObjectType> allFGObjects;

			if (Player.AIDifficulty >= 8)
				numberToSend += (AIProgressionLevel / 10);
			if (Player.AIDifficulty >= 10)
				numberToSend += (AIProgressionLevel / 10);
			if (numberToSend > 250)
				numberToSend = 250;

			numberToSend = AdjustNumberShipsFromAIType(Player, ToPlanet, numberToSend, false);

			int max = ToPlanet.AIOriginalTechLevel;
			if (Player.LastWaveTechLevel > max)
				max = Player.LastWaveTechLevel;
			max *= 3;
			if (Player.AIType == AIType.StarfleetCommander)
				max *= 10;
			if (!AIPlayer.AreSameTeam(ToPlanet.ControllingPlayer, Player.Number))
				max = 1000;

			if (roll.Starships.Count < max)
			{
				if (Player.AIType == AIType.StarfleetCommander)
				{
					if (numberToSend < 40)
						numberToSend += 40;
					for (; numberToSend >= 40; numberToSend -= 20)
					{
						switch (AITechLevel)
						{
							case 1:
								StarLevelsOfHeavyOne++;
								break;
							case 2:
								StarLevelsOfHeavyTwo++;
								break;
							case 3:
								StarLevelsOfHeavyThree++;
								break;
							default:
								StarLevelsOfHeavyFour++;
								break;
						}
					}
				}
				else if (Player.AIDifficulty >= 5)
				{
					// Heavy rolls get more tries than in mixed waves: progression / 40, so
					// progression 300 gives 7 tries at 3 percent, still capped at 2 + progression
					// / 600 heavies.
					int tries = AIProgressionLevel / 40;
					if (tries < 1)
						tries = 1;

					int chance = AIProgressionLevel / 100;
					if (chance < 1)
						chance = 1;
					int reinforce = 2 + AIProgressionLevel / 600;
					for (; tries > 0 && reinforce > 0; tries--)
					{
						if (AILoop.Instance.AIRandom.Next(0, 100) < chance)
						{
							switch (AITechLevel)
							{
								case 1:
									StarLevelsOfHeavyOne++;
									break;
								case 2:
									StarLevelsOfHeavyTwo++;
									break;
								case 3:
									StarLevelsOfHeavyThree++;
									break;
								case 4:
									StarLevelsOfHeavyFour++;
									break;
							}
							reinforce--;
						}
					}
				}
				// Doubling at difficulty 7 and up applies to every homogenous wave, since all of
				// them are attacks.
				if (Player.AIDifficulty >= 7)
				{
					StarLevelsOfHeavyOne *= 2;
					StarLevelsOfHeavyTwo *= 2;
					StarLevelsOfHeavyThree *= 2;
					StarLevelsOfHeavyFour *= 2;
				}
			}

			double explosionsChance = 0;
			double antiStarsChance = 0;
			double parasiteChance = 0;
			double stealthChance = 0;
			switch (Player.AIType)
			{
				case AIType.Vicious_Raider:
					parasiteChance = .06;
					break;
				case AIType.Mad_Bomber:
					explosionsChance = .4;
					break;
				case AIType.Turtle:
				case AIType.Teleporter_Turtle:
				case AIType.Technologist_Turtle:
				case AIType.ShieldNinny:
					parasiteChance = 0;
					break;
				case AIType.Feeding_Parasite:
				case AIType.Technologist_Parasite:
					parasiteChance = .8;
					break;
				case AIType.Stealth_Master:
				case AIType.Shadow_Master:
					stealthChance = .8;
					break;

			}

			int numberToExplosions = (int)Math.Round(numberToSend * explosionsChance);
			int numberToCore = (int)Math.Round(numberToSend * antiStarsChance);
			// There is no bomber roll here; stealth is drawn first and parasite only if stealth
			// fails.
			AIWaveType waveType = AIWaveType.Normal;
			if (AILoop.Instance.AIRandom.Next(0, 100) < stealthChance * 100)
			{
				waveType = AIWaveType.Stealth;
			}
			else if (AILoop.Instance.AIRandom.Next(0, 100) < parasiteChance * 100)
			{
				waveType = AIWaveType.Parasite;
			}
			List<ForegroundObjectType> LandingObjects = new List<ForegroundObjectType>();
			ForegroundObjectType fgType = ForegroundObjectType.None;


			// There is no tech-times-3 starship check here: the heavy counts above are placed
			// directly, and empty tiers turn into regular ships as in the mixed builder.
			allFGObjects = autoBuyCategories[BuyCategory.StarshipI].SubTypes;
			for (; StarLevelsOfHeavyOne > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyOne--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);

			}
			if (StarLevelsOfHeavyOne > 0)
				numberToSend += StarLevelsOfHeavyOne * 10;
			allFGObjects = autoBuyCategories[BuyCategory.StarshipII].SubTypes;
			for (; StarLevelsOfHeavyTwo > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyTwo--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			if (StarLevelsOfHeavyTwo > 0)
				numberToSend += StarLevelsOfHeavyTwo * 20;
			allFGObjects = autoBuyCategories[BuyCategory.StarshipIII].SubTypes;
			for (; StarLevelsOfHeavyThree > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyThree--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			if (StarLevelsOfHeavyThree > 0)
				numberToSend += StarLevelsOfHeavyThree * 30;
			allFGObjects = autoBuyCategories[BuyCategory.StarshipIV].SubTypes;
			for (; StarLevelsOfHeavyFour > 0 && allFGObjects.Count > 0; StarLevelsOfHeavyFour--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			if (StarLevelsOfHeavyFour > 0)
				numberToSend += StarLevelsOfHeavyFour * 40;



			// Anti-starship gets a single roll against (difficulty - 4) times the summed enemy
			// ship levels, again only while anti-starship units are fewer than command posts.
			int antiStarShips = 0;
			//Also, for estra stars, check if there's an anti star...
			if (Player.AIDifficulty >= 5 && roll.EnemyStarships.Count > 0)
			{
				int star = 0;
				foreach (AIUnit u in roll.EnemyStarships)
				{
					star += u.UnitType.ShipLevel;
				}
				if (star > 0)
					antiStarShips = ((Player.AIDifficulty - 4) * star).IntValue;
			}
			if (antiStarShips > 0)
				if (roll.AntiStarships.Count < roll.CommandPostsAll.Count)
				{
					if (AILoop.Instance.AIRandom.Next(0, 100) < antiStarShips)
						LandingObjects.Add(ForegroundObjectType.AntiStarshipArachnid);
				}
			if (Player.AIType == AIType.Mad_Bomber && (AILoop.Instance.AIRandom.Next(0, 100) <= 65))
			{
				switch (AITechLevel)
				{
					case 1:
						LandingObjects.Add(ForegroundObjectType.BomberStarship);
						break;
					case 2:
						LandingObjects.Add(ForegroundObjectType.BomberStarshipII);
						break;
					case 3:
						LandingObjects.Add(ForegroundObjectType.BomberStarshipIII);
						break;
					default:
						LandingObjects.Add(ForegroundObjectType.BomberStarshipIV);
						break;
				}

			}
			allFGObjects = autoBuyCategories[BuyCategory.Core].SubTypes;
			for (; numberToCore > 0 && allFGObjects.Count > 0; numberToCore--)
			{
				LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			if (numberToCore > 0)
				numberToSend += numberToCore * 3;

			if (Player.AIType == AIType.Experimentalist && AILoop.Instance.AIRandom.Next(0, 100) < 80)
			{
				allFGObjects = autoBuyCategories[BuyCategory.Experimental].SubTypes;
				if (allFGObjects.Count > 0 && roll.MyExperimental.Count < 300)
					LandingObjects.Add(allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)]);
			}
			switch (waveType)
			{
				case AIWaveType.Stealth:
					// Each category picks one type once and repeats it; for stealth the whole
					// count becomes that type, and the regular tier is used only when the stealth
					// category is empty.
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.StealthI].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.StealthII].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.StealthIII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.StealthIV].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						while (numberToSend > 0)
						{
							numberToSend--;
							LandingObjects.Add(fgType);
						}
					}
					int leftOver = numberToSend;
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						for (; leftOver > 0 && allFGObjects.Count > 0; leftOver--)
						{
							LandingObjects.Add(fgType);
						}
					}
					break;
				case AIWaveType.Parasite:
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteI].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteII].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteIII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.ParasiteIV].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						while (numberToSend > 0 && allFGObjects.Count > 0)
						{
							numberToSend--;
							LandingObjects.Add(fgType);
						}
					}
					int leftOver2 = numberToSend;
					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						while (leftOver2 > 0 && allFGObjects.Count > 0)
						{
							leftOver2--;
							LandingObjects.Add(fgType);
						}
					}
					break;
				case AIWaveType.Normal:

					// Normal homogenous waves use one explosive type for the explosive share,
					// which is nonzero only for Mad_Bomber, and one regular type for the rest, so
					// apart from the extras the group has at most two ship classes.
					int notExplosions = numberToSend - numberToExplosions - numberToCore;

					switch (AITechLevel)
					{
						case 4:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveIV].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveIII].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveII].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.ExplosiveI].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						for (; numberToExplosions > 0 && allFGObjects.Count > 0; numberToExplosions--)
						{
							LandingObjects.Add(fgType);
						}
					}
					if (numberToExplosions > 0)
						notExplosions += numberToExplosions;

					switch (AITechLevel)
					{
						case 1:
							allFGObjects = autoBuyCategories[BuyCategory.I].SubTypes;
							break;
						case 2:
							allFGObjects = autoBuyCategories[BuyCategory.II].SubTypes;
							break;
						case 3:
							allFGObjects = autoBuyCategories[BuyCategory.III].SubTypes;
							break;
						default:
							allFGObjects = autoBuyCategories[BuyCategory.IV].SubTypes;
							break;
					}
					if (allFGObjects.Count > 0)
					{
						fgType = allFGObjects[AILoop.Instance.AIRandom.Next(0, allFGObjects.Count)];
						while (notExplosions > 0)
						{
							notExplosions--;
							LandingObjects.Add(fgType);
						}
					}
					break;
			}
			// Same send path as mixed attack waves: shuffle, tally per type, then SendWave.
			Configuration.Randomize(LandingObjects, AILoop.Instance.AIRandom);
			foreach (ForegroundObjectType og in LandingObjects)
			{
				if (!Wave.Units.ContainsKey(og))
					Wave.Units[og] = 1;
				else
					Wave.Units[og]++;
			}
			SendWave(Wave, WaveSize);
		}

		/// <summary>
		/// Scales a ship count by AI type and purpose and never returns less than 1. Mad_Bomber
		/// reinforcements return exactly 1 unless the planet is an AI-held core or home planet; the
		/// other listed types scale reinforcements or waves by a fixed factor, and unlisted types
		/// keep the count.
		/// </summary>
		public static int AdjustNumberShipsFromAIType(AIPlayer player, AIPlanet planet, int NumberOfShips, bool IsForReinforcement)
		{
			FInt adjust = 1;

			// hasCore needs both a core or home planet and an owner numbered 8 or higher; negative
			// owner numbers count as below 8 here.
			bool hasCore = planet.IsCoreAIPlanet || planet.IsHomePlanet;
			if (planet.ControllingPlayer < 8)
				hasCore = false;
			switch (player.AIType)
			{
				case AIType.Mad_Bomber:
					if (IsForReinforcement)
					{
						if (!hasCore)
							return 1;
						adjust = FInt.FromParts(0, 250);
					}
					else
						adjust = FInt.FromParts(3, 0);
					break;
				case AIType.Assassin:
				case AIType.Bully:
					if (!IsForReinforcement)
						adjust = FInt.FromParts(1, 500);
					break;

				case AIType.The_Tank:
				case AIType.The_Core:
					if (IsForReinforcement)
						adjust = FInt.FromParts(0, 300);
					else
						adjust = FInt.FromParts(0, 500);
					break;
				case AIType.Experimentalist:
				case AIType.Vicious_Raider:
				case AIType.Attritioner:
				case AIType.Technologist_Raider:
				case AIType.StarfleetCommander:
				case AIType.GravDriller:
				case AIType.ZenithDescendant:
					if (IsForReinforcement)
						adjust = FInt.FromParts(0, 300);
					else
						adjust = FInt.FromParts(2, 000);
					break;
				case AIType.SpeedRacer:
				case AIType.Feeding_Parasite:
				case AIType.Technologist_Parasite:
					if (!IsForReinforcement)
						adjust = FInt.FromParts(1, 500);
					break;
			}
			// The scaled count is converted with IntValue and raised to 1 if it comes out below 1,
			// so even a zero input yields 1.
			int num = (NumberOfShips * adjust).IntValue;
			if (num < 1)
				return 1;
			return num;
		}


		#endregion

		#region Utilities
		/// <summary>
		/// Stamps WaveSize on the wave, queues an AddInboundWave command carrying the wave's comma
		/// string, and records the wave in the target planet's InboundWaves when AILoop knows that
		/// planet; a null wave does nothing.
		/// </summary>
		public static void SendWave(InboundWave Wave, FInt WaveSize)
		{
			if (Wave == null) return;
			Wave.WaveSize = WaveSize;
			//Send the command
			GameCommand c = GameCommand.Create(GameCommandType.AddInboundWave, true);
			c.Fill(new object[] { Wave.GetCommaString() });
			AILoop.Instance.RequestCommand(c);

			//Add to the list
			AIPlanet planet = AILoop.Instance.TryGetAIPlanet(Wave.ToPlanetNumber);
			if (planet != null)
				planet.InboundWaves.Add(Wave);
		}

		/// <summary>
		/// Returns the planets to walk from StartPlanet to DestPlanet, excluding the start and
		/// ending with the destination, or an empty list when no route is found. A direct link
		/// returns just DestPlanet; otherwise it labels distances to DestPlanet and greedily steps
		/// to the first linked planet that is closer.
		/// </summary>
		public static List<AIPlanet> FindShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets)
		{
			List<AIPlanet> path = new List<AIPlanet>();
			if (StartPlanet.LinkedPlanets.Contains(DestPlanet))
			{
				path.Add(DestPlanet);
				return path;
			}

			//Find all da distances
			FindDistancesFromPlanets(AllowPlayerPlanets, DestPlanet);

			AIPlanet currentPlanet = StartPlanet;
			AIPlanet prev = currentPlanet;
			while (currentPlanet != DestPlanet)
			{
				//Look for a planet that is closer than Current Planet
				foreach (AIPlanet planet in currentPlanet.LinkedPlanets)
				{
					if (planet.WorkingDistanceFromTargetPlanet < currentPlanet.WorkingDistanceFromTargetPlanet)
					{
						//Switch to it next iteration
						currentPlanet = planet;
						path.Add(planet);
						break;
					}
				}
				// No closer neighbour means no route under the current rules, so the partial path
				// is discarded.
				if (currentPlanet == prev)
				{
					path.Clear();
					return path;
				}
				prev = currentPlanet;
			}
			return path;
		}
		/// <summary>
		/// Breadth-first labelling of hop counts from the nearest starting planet into
		/// WorkingDistanceFromTargetPlanet, with unreached planets left at -1. Each round expands
		/// every non-obstacle planet labelled in the previous round and stops when a round labels
		/// nothing. Example: on a chain A-B-C seeded at A, round one sets B to 1, round two sets C
		/// to 2, and round three finds nothing.
		/// </summary>
		public static void FindDistancesFromPlanets(bool AllowPlayerPlanets, params AIPlanet[] StartingPlanets)
		{
			//Defaults to -1 (no path found)
			Dictionary<int, AIPlanet> allPlanets = AILoop.Instance.globalPlanetsInternal;
			// Every planet is reset first, so no value from an earlier pass survives, even when no
			// start is given.
			foreach (AIPlanet currentPlanet in allPlanets.Values) currentPlanet.WorkingDistanceFromTargetPlanet = -1;
			if (StartingPlanets.Length == 0 || StartingPlanets == null)
				return;

			bool found = false;
			//Start at 0
			foreach (AIPlanet planet in StartingPlanets)
			{
				// Null entries in StartingPlanets are skipped; if all of them are null, everything
				// stays at -1.
				if (planet != null)
				{
					planet.WorkingDistanceFromTargetPlanet = 0;
					found = true;
				}
			}
			if (!found)
				return;

			int level = 0;

			//Keep working until there's no new distances found
			int done = 1;
			while (done > 0)
			{
				level++;
				done = 0;
				//Check at each planet in the game
				foreach (AIPlanet currentPlanet in allPlanets.Values)
				{
					//If it's skippable (asteroid/neutral etc)
					if (currentPlanet.IsObstacle)
						continue;

					//No work to be done
					if (currentPlanet.WorkingDistanceFromTargetPlanet != (level - 1))
						continue;

					foreach (AIPlanet planet in currentPlanet.LinkedPlanets)
					{
						//Already have a working distance
						if (planet.WorkingDistanceFromTargetPlanet >= 0)
							continue;
						// Human-held planets, numbers 0 to 7, are labelled only when
						// AllowPlayerPlanets is true; otherwise they stay at -1 and are never
						// expanded, so routes avoid them.
						if (AllowPlayerPlanets || planet.ControllingPlayer < 0 || planet.ControllingPlayer >= 8)
						{
							planet.WorkingDistanceFromTargetPlanet = level;
							done++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends every human homeworld not already in ListToFill; the list is not cleared first.
		/// </summary>
		public static void FillHumanHomeworldList(List<AIPlanet> ListToFill)
		{
			foreach (AIPlanet planet in AILoop.Instance.globalPlanetsInternal.Values)
			{
				if (IsHumanHomeworld(planet) && !ListToFill.Contains(planet))
					ListToFill.Add(planet);
			}
		}
		/// <summary>
		/// A home planet counts as human when its owner number is 0 to 7; negative owners and
		/// owners 8 and above are excluded.
		/// </summary>
		public static bool IsHumanHomeworld(AIPlanet planet)
		{
			return (planet.IsHomePlanet &&
												 planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8);
		}

		/// <summary>
		/// Runs FindShortestPathBetweenPlanets to each human homeworld with player planets allowed
		/// and keeps the path with the fewest steps, returning null when there are no human
		/// homeworlds. Each try relabels all distances, so WorkingDistanceFromTargetPlanet
		/// afterwards reflects the last homeworld tried, not the chosen one.
		/// </summary>
		public static List<AIPlanet> FindShortestPathToHumanHomeworld(AIPlanet StartPlanet)
		{
			temporaryHumanHomeworldList.Clear();
			FillHumanHomeworldList(temporaryHumanHomeworldList);

			AIPlanet minPlanet = null;
			List<AIPlanet> minPath = null;

			//Find the closest HomeWorld
			List<AIPlanet> s;
			foreach (AIPlanet HomeWorld in temporaryHumanHomeworldList)
			{
				s = FindShortestPathBetweenPlanets(StartPlanet, HomeWorld, true);
				// minPlanet being null marks the first homeworld, which is taken unconditionally;
				// later ones replace it only with a strictly shorter path, so ties keep the
				// earlier one.
				if (minPlanet == null || s.Count < minPath.Count)
				{
					minPlanet = HomeWorld;
					minPath = s;
				}
			}
			return minPath;
		}

		/// <summary>
		/// Joins planet numbers with colons, so planets 3, 7 and 12 give 3:7:12; a null or empty
		/// path gives an empty string.
		/// </summary>
		public static string ConvertPathToString(List<AIPlanet> Path)
		{
			string str = "";
			if (Path != null)
			{
				foreach (AIPlanet p in Path)
				{
					if (str != "")
						str += ":";
					str += p.PlanetNumber;
				}
			}
			return str;
		}

		/// <summary>
		/// Issues one AIBuyShip command per entry after padding the list for ship-cap multipliers,
		/// and the caller's list is modified in the process. Types that use ship cap with a
		/// multiplier other than 1 get the count times ShipCapMultiplier, at least 1, minus the
		/// original count appended as extra copies. Every type in the list must be present in
		/// Player.UnitTypes.
		/// </summary>
		public static void AIBuyShipsFromList(List<ForegroundObjectType> ObjectsToBuild, AIPlayer Player, int PlanetNumber, Point PlacementLocation, int GuardingObjectNumber)
		{
			Configuration.Randomize(ObjectsToBuild, AILoop.Instance.AIRandom);
			//find out how many of each 
			Dictionary<ForegroundObjectType, int> countToHave = new Dictionary<ForegroundObjectType, int>();
			foreach (ForegroundObjectType og in ObjectsToBuild)
			{
				if (!countToHave.ContainsKey(og))
					countToHave[og] = 1;
				else
					countToHave[og]++;
			}
			int num;
			ForegroundUnitType unit;
			foreach (KeyValuePair<ForegroundObjectType, int> pair in countToHave)
			{
				num = pair.Value;
				unit = Player.UnitTypes[pair.Key];

				// Example: 4 copies of a type with multiplier 2 give 8, so 4 more are appended; a
				// multiplier that shrinks the count gives a negative difference and removes
				// nothing.
				if (unit.UsesShipCap && unit.ShipCapMultiplier != 1)
				{
					num = (((FInt)num) * unit.ShipCapMultiplier).IntValue;
				}
				if (num < 1)
					num = 1;
				num -= pair.Value;
				for (int i = 0; i < num; i++)
				{
					ObjectsToBuild.Add(pair.Key);
				}
			}
			// A second shuffle mixes the appended copies in with the rest before the buy commands
			// go out in list order.
			Configuration.Randomize(ObjectsToBuild, AILoop.Instance.AIRandom);
			foreach (ForegroundObjectType f in ObjectsToBuild)
			{
				AIBuyShip(f, Player.Number, PlanetNumber, PlacementLocation, GuardingObjectNumber);
			}
		}
		/// <summary>
		/// Queues a single AIBuyShip command whose fields are -1, the type as an int, player,
		/// planet, placement X and Y, and the guarded object number, for which callers pass -1 when
		/// there is no guard.
		/// </summary>
		public static void AIBuyShip(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, Point PlacementLocation, int GuardingObjectNumber)
		{
			GameCommand c = GameCommand.Create(GameCommandType.AIBuyShip, true);
			c.Fill(new object[] { -1, (int)BuyType, PlayerNumber, PlanetNumber,
				PlacementLocation.X, PlacementLocation.Y, GuardingObjectNumber });

			AILoop.Instance.RequestCommand(c);
		}

		/// <summary>
		/// Queues a ScrapUnits command for Unit, stores the command's AICommand value on the unit
		/// as LastAICommand, and returns that value to the caller.
		/// </summary>
		public static int AIScrapShip(AIUnit Unit)
		{
			GameCommand c = GameCommand.Create(GameCommandType.ScrapUnits, true);
			c.Fill(new object[] { Unit.FGObjectNumber });
			Unit.LastAICommand = c.AICommand;
			AILoop.Instance.RequestCommand(c);
			return c.AICommand;
		}
		#endregion
	}
}
