/*
 * Defines every achievement, decides when each one is earned during or at the end of a game, and
 * records it on the current player profile and, when enabled, on Steam. Initialize builds one
 * Achievement per AchievementType value, reading expansion, medal level and whether it is checked
 * in game from the enum name. The static Check methods run the per-instance checks:
 * CheckIngameCompletion for running stats such as score, time, kills and planets held, and
 * CheckEndGameCompletion for victory and loss conditions. Any met condition ends in MarkComplete,
 * which writes to the profile, notifies Steam, shows a chat message and plays a sound. The static
 * callers then save settings to disk.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// One achievement's display data and classification, plus the logic that tests its own unlock
    /// condition against the live game held in GameForm.Instance.
    /// </summary>
    public class Achievement
    {
        /// <summary>
        /// Localized display name, or the raw enum name followed by "*" when the achievement
        /// belongs to an expansion that is not available. MarkComplete appends it to the unlock
        /// message.
        /// </summary>
        public string Name = "";
        /// <summary>
        /// Sort key for listing. It equals Name unless the language table has a
        /// "&lt;Type&gt;_AltOrder" entry.
        /// </summary>
        public string OrderName = "";
        public string Description = "";
        /// <summary>
        /// The enum value this instance stands for. It keys the static dictionary and the profile's
        /// completion dictionaries, and its ToString text is the Steam achievement id.
        /// </summary>
        public AchievementType Type;
        /// <summary>
        /// Set only for names ending in "_Silver" or "_Gold". Every other name keeps the enum's
        /// default value.
        /// </summary>
        public AchievementLevel Level;
        /// <summary>
        /// True when the enum name contains "_Ingame". It selects membership in IngameAchievements,
        /// which CheckAllIngameCompletion polls.
        /// </summary>
        public bool IsCheckedIngame;
        /// <summary>
        /// Expansion number parsed from an "EXP&lt;n&gt;_" prefix. It stays 0 for names without
        /// that prefix, which the constructor treats as always available.
        /// </summary>
        public int AssociatedExpansion;
        /// <summary>
        /// Cleared by the constructor when the achievement's expansion is neither Available nor
        /// TrialOnly.
        /// </summary>
        public bool IsToBeDisplayed = true;

        /// <summary>
        /// Lookup of every constructed achievement by type, filled by Initialize.
        /// CheckSpecificIngameCompletion indexes it directly, so calling that before Initialize, or
        /// with None, throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();

        /// <summary>
        /// Subset of the same instances held in Achievements, limited to those with IsCheckedIngame
        /// set, so periodic in-game polling skips the end-of-game-only entries.
        /// </summary>
        public static List<Achievement> IngameAchievements = new List<Achievement>();

        /// <summary>
        /// Builds both static collections from the enum. The constructor reads
        /// Language.CurrentAchievements and GameForm.ExpansionStatuses, so those must be ready
        /// before this runs. Names and visibility are fixed at that moment.
        /// </summary>
        public static void Initialize()
        {
            // Clearing first lets a repeated call rebuild the collections instead of appending
            // duplicate entries to IngameAchievements.
            Achievements.Clear();
            IngameAchievements.Clear();

            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                // None is the placeholder value and gets no Achievement, so Achievements never
                // contains a None key.
                if (type != AchievementType.None)
                {
                    Achievement achievement = new Achievement(type);


                    // The indexer assigns rather than adds, so a repeated key replaces the earlier
                    // entry instead of throwing.
                    Achievements[type] = achievement;

                    if (achievement.IsCheckedIngame)
                        IngameAchievements.Add(achievement);
                }
            }
        }

        /// <summary>
        /// Polls every in-game achievement and writes settings to disk once, and only if at least
        /// one of them reported a new completion. This avoids a disk write on every poll.
        /// </summary>
        public static void CheckAllIngameCompletion()
        {
            bool somethingChanged = false;

            // The loop does not stop at the first success, so several achievements can unlock in
            // one poll and still cost a single save.
            foreach (Achievement achievement in IngameAchievements)
            {
                if (achievement.CheckIngameCompletion())
                    somethingChanged = true;
            }

            if (somethingChanged)
                GameForm.Instance.GameSettings.SaveToDisk();
        }

        /// <summary>
        /// Checks one achievement by type and saves only if it just unlocked. The dictionary lookup
        /// requires Initialize to have run and Type to be anything but None.
        /// </summary>
        public static void CheckSpecificIngameCompletion(AchievementType Type)
        {
            if ( Achievements[Type].CheckIngameCompletion())
                GameForm.Instance.GameSettings.SaveToDisk();
        }

        /// <summary>
        /// Runs at game end over every achievement, not only the in-game ones. It saves
        /// unconditionally, even when nothing unlocked.
        /// </summary>
        public static void CheckAllEndGameCompletion()
        {
            foreach (Achievement achievement in Achievements.Values)
            {
                achievement.CheckIngameCompletion(); // So things that require victory can account for this too...
                // Each end-game check returns early unless the game is over, no cheats were used,
                // no tutorial is running and the achievement is not already recorded.
                achievement.CheckEndGameCompletion();
            }

            // Saves once after the whole loop rather than after each unlock.
            GameForm.Instance.GameSettings.SaveToDisk();
        }

        /// <summary>
        /// Derives all metadata from the enum name. For example, "EXP1_WhatANinny_Gold" gives
        /// AssociatedExpansion 1, Level Gold and IsCheckedIngame false, while
        /// "Kill75K_Ingame_Silver" gives expansion 0, Level Silver and IsCheckedIngame true.
        /// </summary>
        public Achievement(AchievementType Type)
        {
            this.Type = Type;
            string TypeString = Type.ToString();
            

            // The prefix test is case-sensitive and only looks at the start of the name.
            if (TypeString.StartsWith("EXP"))
            {
                // Takes the text before the first underscore and strips "EXP", so
                // "EXP1_SlowDown_Bronze" yields "1" and then 1. A prefix like "EXPx" would make
                // Convert.ToInt32 throw FormatException, so every EXP name needs digits before its
                // first underscore.
                AssociatedExpansion = Convert.ToInt32( TypeString.Split('_')[0].Replace("EXP", "") );
            }

            // Base-game achievements (expansion 0) skip the lookup and count as Available.
            ExpansionsStatus status = ExpansionsStatus.Available;
            if (AssociatedExpansion != 0)
            {
                // An expansion number missing from GameForm.ExpansionStatuses is treated as
                // Missing, which hides the achievement below.
                if (GameForm.ExpansionStatuses.ContainsKey(AssociatedExpansion))
                    status = GameForm.ExpansionStatuses[AssociatedExpansion];
                else
                    status = ExpansionsStatus.Missing;
            }

            // Trial-only expansions still get localized text, so their achievements display
            // normally. Any other status falls to the hidden, unlocalized branch.
            if (status == ExpansionsStatus.Available || status == ExpansionsStatus.TrialOnly)
            {
                // Description uses the key "<Type>_Desc". Both lookups depend on
                // Language.CurrentAchievements as loaded when Initialize ran.
                this.Name = Language.CurrentAchievements.GetValue(TypeString);
                this.Description = Language.CurrentAchievements.GetValue(TypeString + "_Desc");
                OrderName = this.Name;
                // The alternative order key is optional, and Contains is tested first so a missing
                // entry just keeps OrderName equal to Name.
                if (Language.CurrentAchievements.Contains(TypeString + "_AltOrder"))
                    OrderName = Language.CurrentAchievements.GetValue(TypeString + "_AltOrder");
            }
            else
            {
                // The trailing "*" marks the raw enum name used when localized text was not
                // loaded.
                Name = TypeString + "*";
                OrderName = Name;
                IsToBeDisplayed = false;
            }


            // Only the end of the name decides the level. A "_Bronze" suffix or no suffix leaves
            // the default.
            if (TypeString.EndsWith("_Silver"))
                this.Level = AchievementLevel.Silver;
            else if (TypeString.EndsWith("_Gold"))
                this.Level = AchievementLevel.Gold;

            // The substring may appear anywhere in the name, though every name shown here has it
            // just before the level suffix.
            if (TypeString.Contains("_Ingame"))
                this.IsCheckedIngame = true;
        }

        /// <summary>
        /// Evaluates this achievement's end-of-game condition and calls MarkComplete when it holds.
        /// It reports nothing back; CheckAllEndGameCompletion saves regardless. The guards below
        /// make it a no-op outside a finished, cheat-free, non-tutorial game.
        /// </summary>
        public void CheckEndGameCompletion()
        {
            // The local player is looked up by index into players. Only the loss, victory, co-op
            // and planet-count cases below use it directly; the helper methods fetch it again
            // themselves.
            Player LocalPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
            PlayerProfile profile = GameForm.Instance.GameSettings.CurrentProfile;

            // Already recorded on this profile, or no profile or completion dictionary at all,
            // means nothing is left to check.
            if ( IsFullyComplete(profile) )
                return;

            if ( GameForm.Instance.Options.HasUsedCheats )
                return;

            // End-game checks only count once the game is over; mid-game calls fall through here.
            if (!GameForm.Instance.IsGameOver)
                return;

            // Games played as a tutorial never award end-game achievements.
            if (GameForm.Instance.CurrentTutorial != null)
                return;

            switch (Type)
            {
                // Each beaten-AI achievement comes in three tiers sharing one AI type. Bronze
                // passes Mat.Zero as the minimum difficulty, Silver 7 and Gold 9. For example,
                // winning against a Turtle AI set to difficulty 8 satisfies TurtleSoup_Bronze and
                // TurtleSoup_Silver but not TurtleSoup_Gold. Only one tier is tested per call, but
                // the caller loops over all achievements, so every qualifying tier unlocks in the
                // same pass.
                case AchievementType.Detrencher_Bronze:
                    CheckVictoryAgainstAIType(AIType.Entrenched_Homeworlder, Mat.Zero);
                    break;
                case AchievementType.Detrencher_Silver:
                    CheckVictoryAgainstAIType(AIType.Entrenched_Homeworlder, (FInt)7);
                    break;
                case AchievementType.Detrencher_Gold:
                    CheckVictoryAgainstAIType(AIType.Entrenched_Homeworlder, (FInt)9);
                    break;
                case AchievementType.FortBuster_Bronze:
                    CheckVictoryAgainstAIType(AIType.Fortress_Baron, Mat.Zero);
                    break;
                case AchievementType.FortBuster_Silver:
                    CheckVictoryAgainstAIType(AIType.Fortress_Baron, (FInt)7);
                    break;
                case AchievementType.FortBuster_Gold:
                    CheckVictoryAgainstAIType(AIType.Fortress_Baron, (FInt)9);
                    break;
                case AchievementType.BrokenSledge_Bronze:
                    CheckVictoryAgainstAIType(AIType.Sledge_Hammer, Mat.Zero);
                    break;
                case AchievementType.BrokenSledge_Silver:
                    CheckVictoryAgainstAIType(AIType.Sledge_Hammer, (FInt)7);
                    break;
                case AchievementType.BrokenSledge_Gold:
                    CheckVictoryAgainstAIType(AIType.Sledge_Hammer, (FInt)9);
                    break;
                case AchievementType.TurtleSoup_Bronze:
                    CheckVictoryAgainstAIType(AIType.Turtle, Mat.Zero);
                    break;
                case AchievementType.TurtleSoup_Silver:
                    CheckVictoryAgainstAIType(AIType.Turtle, (FInt)7);
                    break;
                case AchievementType.TurtleSoup_Gold:
                    CheckVictoryAgainstAIType(AIType.Turtle, (FInt)9);
                    break;
                case AchievementType.TrainWreck_Bronze:
                    CheckVictoryAgainstAIType(AIType.Train_Master, Mat.Zero);
                    break;
                case AchievementType.TrainWreck_Silver:
                    CheckVictoryAgainstAIType(AIType.Train_Master, (FInt)7);
                    break;
                case AchievementType.TrainWreck_Gold:
                    CheckVictoryAgainstAIType(AIType.Train_Master, (FInt)9);
                    break;
                case AchievementType.WhatADud_Bronze:
                    CheckVictoryAgainstAIType(AIType.Mine_Enthusiast, Mat.Zero);
                    break;
                case AchievementType.WhatADud_Silver:
                    CheckVictoryAgainstAIType(AIType.Mine_Enthusiast, (FInt)7);
                    break;
                case AchievementType.WhatADud_Gold:
                    CheckVictoryAgainstAIType(AIType.Mine_Enthusiast, (FInt)9);
                    break;
                case AchievementType.TankBuster_Bronze:
                    CheckVictoryAgainstAIType(AIType.The_Tank, Mat.Zero);
                    break;
                case AchievementType.TankBuster_Silver:
                    CheckVictoryAgainstAIType(AIType.The_Tank, (FInt)7);
                    break;
                case AchievementType.TankBuster_Gold:
                    CheckVictoryAgainstAIType(AIType.The_Tank, (FInt)9);
                    break;
                case AchievementType.RaidFail_Bronze:
                    CheckVictoryAgainstAIType(AIType.Vicious_Raider, Mat.Zero);
                    break;
                case AchievementType.RaidFail_Silver:
                    CheckVictoryAgainstAIType(AIType.Vicious_Raider, (FInt)7);
                    break;
                case AchievementType.RaidFail_Gold:
                    CheckVictoryAgainstAIType(AIType.Vicious_Raider, (FInt)9);
                    break;
                case AchievementType.TrulyMad_Bronze:
                    CheckVictoryAgainstAIType(AIType.Mad_Bomber, Mat.Zero);
                    break;
                case AchievementType.TrulyMad_Silver:
                    CheckVictoryAgainstAIType(AIType.Mad_Bomber, (FInt)7);
                    break;
                case AchievementType.TrulyMad_Gold:
                    CheckVictoryAgainstAIType(AIType.Mad_Bomber, (FInt)9);
                    break;
                case AchievementType.NotHungry_Bronze:
                    CheckVictoryAgainstAIType(AIType.Feeding_Parasite, Mat.Zero);
                    break;
                case AchievementType.NotHungry_Silver:
                    CheckVictoryAgainstAIType(AIType.Feeding_Parasite, (FInt)7);
                    break;
                case AchievementType.NotHungry_Gold:
                    CheckVictoryAgainstAIType(AIType.Feeding_Parasite, (FInt)9);
                    break;
                case AchievementType.ISawThat_Bronze:
                    CheckVictoryAgainstAIType(AIType.Stealth_Master, Mat.Zero);
                    break;
                case AchievementType.ISawThat_Silver:
                    CheckVictoryAgainstAIType(AIType.Stealth_Master, (FInt)7);
                    break;
                case AchievementType.ISawThat_Gold:
                    CheckVictoryAgainstAIType(AIType.Stealth_Master, (FInt)9);
                    break;
                case AchievementType.CounterThis_Bronze:
                    CheckVictoryAgainstAIType(AIType.Counter_Spy, Mat.Zero);
                    break;
                case AchievementType.CounterThis_Silver:
                    CheckVictoryAgainstAIType(AIType.Counter_Spy, (FInt)7);
                    break;
                case AchievementType.CounterThis_Gold:
                    CheckVictoryAgainstAIType(AIType.Counter_Spy, (FInt)9);
                    break;
                case AchievementType.ElectricTurtleSoup_Bronze:
                    CheckVictoryAgainstAIType(AIType.Teleporter_Turtle, Mat.Zero);
                    break;
                case AchievementType.ElectricTurtleSoup_Silver:
                    CheckVictoryAgainstAIType(AIType.Teleporter_Turtle, (FInt)7);
                    break;
                case AchievementType.ElectricTurtleSoup_Gold:
                    CheckVictoryAgainstAIType(AIType.Teleporter_Turtle, (FInt)9);
                    break;
                case AchievementType.CaughtInTheAct_Bronze:
                    CheckVictoryAgainstAIType(AIType.Backdoor_Hacker, Mat.Zero);
                    break;
                case AchievementType.CaughtInTheAct_Silver:
                    CheckVictoryAgainstAIType(AIType.Backdoor_Hacker, (FInt)7);
                    break;
                case AchievementType.CaughtInTheAct_Gold:
                    CheckVictoryAgainstAIType(AIType.Backdoor_Hacker, (FInt)9);
                    break;
                case AchievementType.BrokenLegs_Bronze:
                    CheckVictoryAgainstAIType(AIType.Assassin, Mat.Zero);
                    break;
                case AchievementType.BrokenLegs_Silver:
                    CheckVictoryAgainstAIType(AIType.Assassin, (FInt)7);
                    break;
                case AchievementType.BrokenLegs_Gold:
                    CheckVictoryAgainstAIType(AIType.Assassin, (FInt)9);
                    break;
                case AchievementType.PickOnSomeoneElse_Bronze:
                    CheckVictoryAgainstAIType(AIType.Bully, Mat.Zero);
                    break;
                case AchievementType.PickOnSomeoneElse_Silver:
                    CheckVictoryAgainstAIType(AIType.Bully, (FInt)7);
                    break;
                case AchievementType.PickOnSomeoneElse_Gold:
                    CheckVictoryAgainstAIType(AIType.Bully, (FInt)9);
                    break;
                case AchievementType.TheGlowSlowlyDies_Bronze:
                    CheckVictoryAgainstAIType(AIType.Attritioner, Mat.Zero);
                    break;
                case AchievementType.TheGlowSlowlyDies_Silver:
                    CheckVictoryAgainstAIType(AIType.Attritioner, (FInt)7);
                    break;
                case AchievementType.TheGlowSlowlyDies_Gold:
                    CheckVictoryAgainstAIType(AIType.Attritioner, (FInt)9);
                    break;
                case AchievementType.IAmBadlyBurned_Bronze:
                    CheckVictoryAgainstAIType(AIType.Scorched_Earth, Mat.Zero);
                    break;
                case AchievementType.IAmBadlyBurned_Silver:
                    CheckVictoryAgainstAIType(AIType.Scorched_Earth, (FInt)7);
                    break;
                case AchievementType.IAmBadlyBurned_Gold:
                    CheckVictoryAgainstAIType(AIType.Scorched_Earth, (FInt)9);
                    break;
                case AchievementType.TurnOnTheLights_Bronze:
                    CheckVictoryAgainstAIType(AIType.Shadow_Master, Mat.Zero);
                    break;
                case AchievementType.TurnOnTheLights_Silver:
                    CheckVictoryAgainstAIType(AIType.Shadow_Master, (FInt)7);
                    break;
                case AchievementType.TurnOnTheLights_Gold:
                    CheckVictoryAgainstAIType(AIType.Shadow_Master, (FInt)9);
                    break;
                case AchievementType.ManDown_Bronze:
                    CheckVictoryAgainstAIType(AIType.Special_Forces_Captain, Mat.Zero);
                    break;
                case AchievementType.ManDown_Silver:
                    CheckVictoryAgainstAIType(AIType.Special_Forces_Captain, (FInt)7);
                    break;
                case AchievementType.ManDown_Gold:
                    CheckVictoryAgainstAIType(AIType.Special_Forces_Captain, (FInt)9);
                    break;
                case AchievementType.TechnoHouse_Bronze:
                    CheckVictoryAgainstAIType(AIType.Technologist_Homeworlder, Mat.Zero);
                    break;
                case AchievementType.TechnoHouse_Silver:
                    CheckVictoryAgainstAIType(AIType.Technologist_Homeworlder, (FInt)7);
                    break;
                case AchievementType.TechnoHouse_Gold:
                    CheckVictoryAgainstAIType(AIType.Technologist_Homeworlder, (FInt)9);
                    break;
                case AchievementType.TechnoDancer_Bronze:
                    CheckVictoryAgainstAIType(AIType.Technologist_Raider, Mat.Zero);
                    break;
                case AchievementType.TechnoDancer_Silver:
                    CheckVictoryAgainstAIType(AIType.Technologist_Raider, (FInt)7);
                    break;
                case AchievementType.TechnoDancer_Gold:
                    CheckVictoryAgainstAIType(AIType.Technologist_Raider, (FInt)9);
                    break;
                case AchievementType.FancyHammer_Bronze:
                    CheckVictoryAgainstAIType(AIType.Technologist_Sledge_Hammer, Mat.Zero);
                    break;
                case AchievementType.FancyHammer_Silver:
                    CheckVictoryAgainstAIType(AIType.Technologist_Sledge_Hammer, (FInt)7);
                    break;
                case AchievementType.FancyHammer_Gold:
                    CheckVictoryAgainstAIType(AIType.Technologist_Sledge_Hammer, (FInt)9);
                    break;
                case AchievementType.IvoryTower_Bronze:
                    CheckVictoryAgainstAIType(AIType.Technologist_Turtle, Mat.Zero);
                    break;
                case AchievementType.IvoryTower_Silver:
                    CheckVictoryAgainstAIType(AIType.Technologist_Turtle, (FInt)7);
                    break;
                case AchievementType.IvoryTower_Gold:
                    CheckVictoryAgainstAIType(AIType.Technologist_Turtle, (FInt)9);
                    break;
                case AchievementType.UltimateLeech_Bronze:
                    CheckVictoryAgainstAIType(AIType.Technologist_Parasite, Mat.Zero);
                    break;
                case AchievementType.UltimateLeech_Silver:
                    CheckVictoryAgainstAIType(AIType.Technologist_Parasite, (FInt)7);
                    break;
                case AchievementType.UltimateLeech_Gold:
                    CheckVictoryAgainstAIType(AIType.Technologist_Parasite, (FInt)9);
                    break;
                case AchievementType.PeeledAndRoasted_Bronze:
                    CheckVictoryAgainstAIType(AIType.The_Core, Mat.Zero);
                    break;
                case AchievementType.PeeledAndRoasted_Silver:
                    CheckVictoryAgainstAIType(AIType.The_Core, (FInt)7);
                    break;
                case AchievementType.PeeledAndRoasted_Gold:
                    CheckVictoryAgainstAIType(AIType.The_Core, (FInt)9);
                    break;
                // Minor-faction achievements need a win with the faction merely enabled in the
                // game options. No difficulty threshold applies.
                case AchievementType.AreWeNotOnTheSameSide_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.HumanMarauders);
                    break;
                case AchievementType.LookAtMyFriends_Bronze:
                    CheckVictoryWithMinorFaction(AIMinorFaction.HumanResistanceFighters);
                    break;
                case AchievementType.TemperTantrums_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.HumanColonyRebellions);
                    break;
                // Any finished game the local player did not win counts, at any difficulty.
                case AchievementType.FirstLoss:
                    if (!LocalPlayer.HasWon)
                        MarkComplete();
                    break;
                // Needs a loss plus at least one AI opponent at difficulty 10 or higher. The inner
                // break only leaves the foreach; the outer break ends the case.
                case AchievementType.First10Loss:
                    if (LocalPlayer.HasWon)
                        break;

                    // Human players and AIs below 10 are skipped, so the first AI at 10 or above
                    // triggers the unlock and stops the scan.
                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10)
                            continue;

                        MarkComplete();
                        break;
                    }
                    break;
                // Any win at all counts, regardless of opponents or difficulty.
                case AchievementType.FirstVictory_Silver:
                    if (LocalPlayer.HasWon)
                        MarkComplete();
                    break;
                // Same scan as First10Loss but requires a win: one AI at difficulty 10 or more is
                // enough.
                case AchievementType.First10Victory_Gold:
                    if (!LocalPlayer.HasWon)
                        break;

                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10)
                            continue;

                        MarkComplete();
                        break;
                    }
                    break;
                // Requires a win and at least two AI players at difficulty 10 or higher. For
                // example, AIs at 10 and 9 give count 1 and fail, while 10 and 10 give count 2 and
                // pass.
                case AchievementType.FirstDouble10Victory_Gold:
                    if (!LocalPlayer.HasWon)
                        break;

                    // C# scopes this variable to the whole switch block. The later Full10 cases
                    // reuse it and must reset it to 0 before counting.
                    int count = 0;

                    // Counts all qualifying AIs rather than stopping early, since the threshold is
                    // only compared after the loop.
                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10)
                            continue;

                        count++;
                    }

                    if (count >= 2)
                        MarkComplete();
                    break;
                // Unlike the First10 cases, this one also rejects games where any AI has a
                // negative handicap or any non-AI player has a positive one. Either case returns
                // immediately without checking the win.
                case AchievementType.Full10Victory_Gold:
                    // Check Handicaps
                    foreach (Player player in GameForm.Instance.players)
                    {
                        // For AIs, a handicap of 0 or more is acceptable; a negative value ends
                        // the whole method.
                        if (player.Type == PlayerType.AI)
                        {
                            if (player.Handicap >= 0)
                                continue;
                            else
                                return;
                        }
                        else
                        {
                            // Non-AI players may have 0 or a negative handicap, but any positive
                            // value disqualifies the game. Return rather than break is needed so
                            // the code after the loop is skipped too.
                            if (player.Handicap > 0)
                                return; // No need to keep checking further...
                        }
                    }

                    // The handicap scan runs before the win test, so a disqualifying handicap
                    // returns even when the player lost.
                    if (!LocalPlayer.HasWon)
                        break;

                    // Reset because the variable still holds whatever an earlier case would have
                    // left; only one case runs per call, but C# requires the assignment here.
                    count = 0;

                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10)
                            continue;

                        count++;
                    }

                    // One AI at difficulty 10 or more is enough, combined with the handicap rules
                    // above.
                    if (count >= 1)
                        MarkComplete();
                    break;
                // Identical handicap rules to Full10Victory_Gold, but with the two-AI threshold of
                // FirstDouble10Victory_Gold.
                case AchievementType.Full10DoubleVictory_Gold:
                    // Check Handicaps
                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type == PlayerType.AI)
                        {
                            if (player.Handicap >= 0)
                                continue;
                            else
                                return;
                        }
                        else
                        {
                            if (player.Handicap > 0)
                                return; // No need to keep checking further...
                        }
                    }

                    // A disqualifying handicap has already returned by now; this only rejects
                    // losses.
                    if (!LocalPlayer.HasWon)
                        break;

                    count = 0;

                    foreach (Player player in GameForm.Instance.players)
                    {
                        if (player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10)
                            continue;

                        count++;
                    }

                    // For example, three AIs at 10, 10 and 8 with acceptable handicaps give count
                    // 2 and unlock; one AI at 10 gives count 1 and does not.
                    if (count >= 2)
                        MarkComplete();
                    break;
                // Unlocks when the finished game had at least one other human player besides the
                // local one, whether the game was won or lost.
                case AchievementType.FirstCoOpGameComplete:
                    foreach (Player player in GameForm.Instance.players)
                    {
                        // Matching on Number rather than reference excludes the local player even
                        // if the list holds a separate object for them.
                        if (player.Type == PlayerType.Player && player.Number != LocalPlayer.Number)
                        {
                            MarkComplete();
                            break;
                        }
                    }
                    break;
                // These names contain "_Ingame", so they sit in IngameAchievements. Their
                // condition lives only here, though, so in-game polling finds no case for them and
                // they are decided at end game. A win is required, then the map must have exactly
                // the named number of non-obstacle planets.
                case AchievementType.Win10Planets_Ingame_Bronze:
                    if (LocalPlayer.HasWon)
                        CheckPlanetCount(10);
                    break;
                case AchievementType.Win40Planets_Ingame_Silver:
                    if (LocalPlayer.HasWon)
                        CheckPlanetCount(40);
                    break;
                case AchievementType.Win80Planets_Ingame_Silver:
                    if (LocalPlayer.HasWon)
                        CheckPlanetCount(80);
                    break;
                case AchievementType.Win100Planets_Ingame_Gold:
                    if (LocalPlayer.HasWon)
                        CheckPlanetCount(100);
                    break;
                case AchievementType.Win120Planets_Ingame_Gold:
                    if (LocalPlayer.HasWon)
                        CheckPlanetCount(120);
                    break;


                // EXPANSION 1

                case AchievementType.EXP1_GoBackWhereYouCameFrom_Bronze:
                    // Expansion 1 AI types follow the same three-tier pattern as above: Bronze
                    // Mat.Zero, Silver 7 and Gold 9.
                    CheckVictoryAgainstAIType(AIType.ZenithDescendant, Mat.Zero);
                    break;
                case AchievementType.EXP1_GoBackWhereYouCameFrom_Silver:
                    CheckVictoryAgainstAIType(AIType.ZenithDescendant, (FInt)7);
                    break;
                case AchievementType.EXP1_GoBackWhereYouCameFrom_Gold:
                    CheckVictoryAgainstAIType(AIType.ZenithDescendant, (FInt)9);
                    break;

                case AchievementType.EXP1_WhatANinny_Bronze:
                    CheckVictoryAgainstAIType(AIType.ShieldNinny, Mat.Zero);
                    break;
                case AchievementType.EXP1_WhatANinny_Silver:
                    CheckVictoryAgainstAIType(AIType.ShieldNinny, (FInt)7);
                    break;
                case AchievementType.EXP1_WhatANinny_Gold:
                    CheckVictoryAgainstAIType(AIType.ShieldNinny, (FInt)9);
                    break;
                case AchievementType.EXP1_DoISeemHeavierToYou_Bronze:
                    CheckVictoryAgainstAIType(AIType.GravDriller, Mat.Zero);
                    break;
                case AchievementType.EXP1_DoISeemHeavierToYou_Silver:
                    CheckVictoryAgainstAIType(AIType.GravDriller, (FInt)7);
                    break;
                case AchievementType.EXP1_DoISeemHeavierToYou_Gold:
                    CheckVictoryAgainstAIType(AIType.GravDriller, (FInt)9);
                    break;
                case AchievementType.EXP1_DoNotOpenThatDoor_Bronze:
                    CheckVictoryAgainstAIType(AIType.OneWayDoormaster, Mat.Zero);
                    break;
                case AchievementType.EXP1_DoNotOpenThatDoor_Silver:
                    CheckVictoryAgainstAIType(AIType.OneWayDoormaster, (FInt)7);
                    break;
                case AchievementType.EXP1_DoNotOpenThatDoor_Gold:
                    CheckVictoryAgainstAIType(AIType.OneWayDoormaster, (FInt)9);
                    break;
                case AchievementType.EXP1_SkeweredLizard_Bronze:
                    CheckVictoryAgainstAIType(AIType.Camouflager, Mat.Zero);
                    break;
                case AchievementType.EXP1_SkeweredLizard_Silver:
                    CheckVictoryAgainstAIType(AIType.Camouflager, (FInt)7);
                    break;
                case AchievementType.EXP1_SkeweredLizard_Gold:
                    CheckVictoryAgainstAIType(AIType.Camouflager, (FInt)9);
                    break;
                case AchievementType.EXP1_ILikeTryingNewThings_Bronze:
                    CheckVictoryAgainstAIType(AIType.Experimentalist, Mat.Zero);
                    break;
                case AchievementType.EXP1_ILikeTryingNewThings_Silver:
                    CheckVictoryAgainstAIType(AIType.Experimentalist, (FInt)7);
                    break;
                case AchievementType.EXP1_ILikeTryingNewThings_Gold:
                    CheckVictoryAgainstAIType(AIType.Experimentalist, (FInt)9);
                    break;
                case AchievementType.EXP1_CaptainWeAreTakingDamage_Bronze:
                    CheckVictoryAgainstAIType(AIType.StarfleetCommander, Mat.Zero);
                    break;
                case AchievementType.EXP1_CaptainWeAreTakingDamage_Silver:
                    CheckVictoryAgainstAIType(AIType.StarfleetCommander, (FInt)7);
                    break;
                case AchievementType.EXP1_CaptainWeAreTakingDamage_Gold:
                    CheckVictoryAgainstAIType(AIType.StarfleetCommander, (FInt)9);
                    break;
                case AchievementType.EXP1_SlowDown_Bronze:
                    CheckVictoryAgainstAIType(AIType.SpeedRacer, Mat.Zero);
                    break;
                case AchievementType.EXP1_SlowDown_Silver:
                    CheckVictoryAgainstAIType(AIType.SpeedRacer, (FInt)7);
                    break;
                case AchievementType.EXP1_SlowDown_Gold:
                    CheckVictoryAgainstAIType(AIType.SpeedRacer, (FInt)9);
                    break;
                case AchievementType.EXP1_Kumbaya_Bronze:
                    CheckVictoryAgainstAIType(AIType.Peacemaker, Mat.Zero);
                    break;
                case AchievementType.EXP1_Kumbaya_Silver:
                    CheckVictoryAgainstAIType(AIType.Peacemaker, (FInt)7);
                    break;
                case AchievementType.EXP1_Kumbaya_Gold:
                    CheckVictoryAgainstAIType(AIType.Peacemaker, (FInt)9);
                    break;
                case AchievementType.EXP1_YouGuysAreMean_Bronze:
                    CheckVictoryAgainstAIType(AIType.TagTeamer, Mat.Zero);
                    break;
                case AchievementType.EXP1_YouGuysAreMean_Silver:
                    CheckVictoryAgainstAIType(AIType.TagTeamer, (FInt)7);
                    break;
                case AchievementType.EXP1_YouGuysAreMean_Gold:
                    CheckVictoryAgainstAIType(AIType.TagTeamer, (FInt)9);
                    break;
                case AchievementType.EXP1_PipeDown_Bronze:
                    CheckVictoryAgainstAIType(AIType.Alarmist, Mat.Zero);
                    break;
                case AchievementType.EXP1_PipeDown_Silver:
                    CheckVictoryAgainstAIType(AIType.Alarmist, (FInt)7);
                    break;
                case AchievementType.EXP1_PipeDown_Gold:
                    CheckVictoryAgainstAIType(AIType.Alarmist, (FInt)9);
                    break;
                case AchievementType.EXP1_BulletproofVest_Bronze:
                    CheckVictoryAgainstAIType(AIType.Raid_Engine, Mat.Zero);
                    break;
                case AchievementType.EXP1_BulletproofVest_Silver:
                    CheckVictoryAgainstAIType(AIType.Raid_Engine, (FInt)7);
                    break;
                case AchievementType.EXP1_BulletproofVest_Gold:
                    CheckVictoryAgainstAIType(AIType.Raid_Engine, (FInt)9);
                    break;
                case AchievementType.EXP1_TheBiggerTheyAre_Bronze:
                    CheckVictoryAgainstAIType(AIType.Golemite, Mat.Zero);
                    break;
                case AchievementType.EXP1_TheBiggerTheyAre_Silver:
                    CheckVictoryAgainstAIType(AIType.Golemite, (FInt)7);
                    break;
                case AchievementType.EXP1_TheBiggerTheyAre_Gold:
                    CheckVictoryAgainstAIType(AIType.Golemite, (FInt)9);
                    break;
                case AchievementType.EXP1_IHateRaspberry_Bronze:
                    CheckVictoryAgainstAIType(AIType.RadarJammer, Mat.Zero);
                    break;
                case AchievementType.EXP1_IHateRaspberry_Silver:
                    CheckVictoryAgainstAIType(AIType.RadarJammer, (FInt)7);
                    break;
                case AchievementType.EXP1_IHateRaspberry_Gold:
                    CheckVictoryAgainstAIType(AIType.RadarJammer, (FInt)9);
                    break;


                // Expansion 1 minor factions use the same win-with-faction-enabled rule as the
                // base-game ones.
                case AchievementType.EXP1_DiscountsNotAccepted_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.ZenithTraders);
                    break;
                case AchievementType.EXP1_ForgetTheIndigenous_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.ZenithMiners);
                    break;
                case AchievementType.EXP1_PowerOfTheSunInMyHand_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.ZenithDysonSphere);
                    break;
                case AchievementType.EXP1_Insatiable_Silver:
                    CheckVictoryWithMinorFaction(AIMinorFaction.ZenithDevourer);
                    break;
            }
        }

        /// <summary>
        /// Tests running-game thresholds for this achievement and returns true only when this call
        /// unlocked it. CheckAllIngameCompletion and CheckSpecificIngameCompletion use that result
        /// to decide whether to save. There is no IsGameOver check, so it works both mid-game and
        /// from CheckAllEndGameCompletion. Achievements without a case here return false.
        /// </summary>
        public bool CheckIngameCompletion()
        {
            Player LocalPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
            PlayerProfile profile = GameForm.Instance.GameSettings.CurrentProfile;

            // Returning false for already-completed achievements keeps callers from saving again
            // for an achievement that is already recorded.
            if (IsFullyComplete(profile))
                return false;

            if (GameForm.Instance.Options.HasUsedCheats)
                return false;

            // Each case compares a local-player stat or the game clock against a fixed bound, so
            // an unlock stays permanent even if the stat later drops below it.
            switch (Type)
            {
                // Score thresholds use >=, so reaching exactly 500000 points already unlocks the
                // bronze tier.
                case AchievementType.PointsFiveHundredK_Ingame_Bronze:
                    if (LocalPlayer.Score >= 500000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.PointsOneMillion_Ingame_Silver:
                    if (LocalPlayer.Score >= 1000000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.PointsFiveMillion_Ingame_Silver:
                    if (LocalPlayer.Score >= 5000000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.PointsTenMillion_Ingame_Gold:
                    if (LocalPlayer.Score >= 10000000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // GameSecond must strictly exceed the bound: 3600 is 60 × 60, so a clock at
                // exactly one hour does not yet unlock. Later bounds scale the same way; for
                // example, 129600 is 36 × 3600.
                case AchievementType.TimeOneHour_Ingame_Bronze:
                    if (GameForm.Instance.GameSecond > 3600)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.TimeFiveHours_Ingame_Bronze:
                    if (GameForm.Instance.GameSecond > 18000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.TimeTenHours_Ingame_Bronze:
                    if (GameForm.Instance.GameSecond > 36000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.TimeFifteenHours_Ingame_Silver:
                    if (GameForm.Instance.GameSecond > 54000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.TimeTwentyFourHours_Ingame_Gold:
                    if (GameForm.Instance.GameSecond > 86400)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.TimeThirtySixHours_Ingame_Gold:
                    if (GameForm.Instance.GameSecond > 129600)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // Compares stored, unspent knowledge at the moment of the check, not the total
                // ever earned.
                case AchievementType.ExtremeKSaver_Ingame_Gold:
                    if (LocalPlayer.StoredKnowledge >= 50000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                // Both stockpiles must be at or above 600000 at the same time. Either one alone is
                // not enough.
                case AchievementType.MaxedOutResources_Ingame_Gold:
                    if (LocalPlayer.StoredMetal >= 600000 && LocalPlayer.StoredCrystal >= 600000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // Tests net energy with >=, so a surplus of exactly 50000 qualifies.
                case AchievementType.Energy50kExcess_Ingame_Bronze:
                    if (LocalPlayer.NetEnergy >= 50000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Energy150kExcess_Ingame_Silver:
                    if (LocalPlayer.NetEnergy >= 150000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Energy300kExcess_Ingame_Silver:
                    if (LocalPlayer.NetEnergy >= 300000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Energy2mExcess_Ingame_Gold:
                    if (LocalPlayer.NetEnergy >= 2000000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;


                // Ship statistics use a strict >, so exactly 30000 kills do not unlock; 30001 do.
                case AchievementType.Kill30K_Ingame_Bronze:
                    if (LocalPlayer.Stats.TotalShipsKilled > 30000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Kill75K_Ingame_Silver:
                    if (LocalPlayer.Stats.TotalShipsKilled > 75000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Kill200K_Ingame_Gold:
                    if (LocalPlayer.Stats.TotalShipsKilled > 200000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // Same strict comparison as the kill tiers, applied to the local player's ships
                // lost.
                case AchievementType.Lose30K_Ingame_Bronze:
                    if (LocalPlayer.Stats.TotalShipsLost > 30000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Lose75K_Ingame_Silver:
                    if (LocalPlayer.Stats.TotalShipsLost > 75000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Lose200K_Ingame_Gold:
                    if (LocalPlayer.Stats.TotalShipsLost > 200000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // Reclaim tiers compare with >, so 1000 reclaimed ships are not enough for bronze.
                case AchievementType.Reclaim1K_Ingame_Bronze:
                    if (LocalPlayer.Stats.TotalShipsReclaimed > 1000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Reclaim5K_Ingame_Silver:
                    if (LocalPlayer.Stats.TotalShipsReclaimed > 5000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Reclaim15K_Ingame_Gold:
                    if (LocalPlayer.Stats.TotalShipsReclaimed > 15000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Reclaim30K_Ingame_Gold:
                    if (LocalPlayer.Stats.TotalShipsReclaimed > 30000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // TotalShipsSold drives the scrap tiers. For example, 100 sold ships fail Scrap100
                // and 101 pass.
                case AchievementType.Scrap100_Ingame_Bronze:
                    if (LocalPlayer.Stats.TotalShipsSold > 100)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Scrap1000_Ingame_Bronze:
                    if (LocalPlayer.Stats.TotalShipsSold > 1000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Scrap10000_Ingame_Silver:
                    if (LocalPlayer.Stats.TotalShipsSold > 10000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;
                case AchievementType.Scrap20000_Ingame_Gold:
                    if (LocalPlayer.Stats.TotalShipsSold > 20000)
                    {
                        MarkComplete();
                        return true;
                    }
                    break;

                // CheckPlanetControl calls MarkComplete itself, so these cases only pass its
                // result up.
                case AchievementType.Control2Planets_Ingame_Bronze:
                    if ( CheckPlanetControl(2) )
                        return true;
                    break;
                case AchievementType.Control5Planets_Ingame_Bronze:
                    if (CheckPlanetControl(5))
                        return true;
                    break;
                case AchievementType.Control15Planets_Ingame_Bronze:
                    if (CheckPlanetControl(15))
                        return true;
                    break;
                case AchievementType.Control25Planets_Ingame_Silver:
                    if (CheckPlanetControl(25))
                        return true;
                    break;
                case AchievementType.Control35Planets_Ingame_Silver:
                    if (CheckPlanetControl(35))
                        return true;
                    break;
                case AchievementType.Control50Planets_Ingame_Gold:
                    if (CheckPlanetControl(50))
                        return true;
                    break;
                case AchievementType.Control80Planets_Ingame_Gold:
                    if (CheckPlanetControl(80))
                        return true;
                    break;
                case AchievementType.Control110Planets_Ingame_Gold:
                    if (CheckPlanetControl(110))
                        return true;
                    break;
            }

            // Reached for types without a case here and for thresholds not yet met.
            return false;
        }

        /// <summary>
        /// Counts planets held by the local player's team that were not originally home planets,
        /// and unlocks as soon as the count reaches NeededPlanetCount. For example, with a
        /// threshold of 2 it returns true on the second qualifying planet and stops scanning.
        /// Captured AI home worlds and the player's own starting world are both excluded.
        /// </summary>
        public bool CheckPlanetControl(int NeededPlanetCount)
        {
            int count = 0;
            foreach (Planet planet in GameForm.Instance.planets)
            {
                // Team membership rather than the exact owner is tested, so planets an ally
                // controls also count toward the local player's total.
                if ( !planet.WasOriginallyHomePlanet
                  && Player.AreSameTeam(planet.ControllingPlayer, GameForm.Instance.LocalPlayerNumber)
                   )
                {
                    count++;

                    if (count >= NeededPlanetCount)
                    {
                        MarkComplete();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlocks only when the map's non-obstacle planet count equals ExactPlanetCount exactly.
        /// For example, for 40, a map with 40 such planets unlocks, while 39 or 41 does not. The
        /// scan leaves early once the count passes the target, since it can then never match.
        /// </summary>
        public void CheckPlanetCount(int ExactPlanetCount)
        {
            int count = 0;
            foreach (Planet planet in GameForm.Instance.planets)
            {
                if (!planet.IsObstacle)
                {
                    count++;

                    if (count > ExactPlanetCount) // Obstacles don't count
                        return;
                }
            }
            // Reached only when the count never went above the target, so this test just rejects
            // maps with fewer planets.
            if (count == ExactPlanetCount)
                MarkComplete();
        }

        /// <summary>
        /// Unlocks if the local player won and at least one AI player of the given type had a
        /// difficulty at or above the threshold. One qualifying AI is enough even when others of
        /// that type were easier.
        /// </summary>
        public void CheckVictoryAgainstAIType(AIType AI, FInt Difficulty)
        {
            Player LocalPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];

            if (!LocalPlayer.HasWon)
                return;

            foreach (Player player in GameForm.Instance.players)
            {
                // The three skip conditions together exclude humans, other AI types and AIs below
                // the threshold.
                if (player.Type != PlayerType.AI || player.AIType != AI || player.AIDifficulty < Difficulty)
                    continue;

                MarkComplete();
                // Break stops after the first match so MarkComplete runs at most once per call.
                break;
            }
        }

        /// <summary>
        /// Unlocks when the local player won with the given minor faction present as a key in the
        /// game options. The value stored under that key is not inspected.
        /// </summary>
        public void CheckVictoryWithMinorFaction(AIMinorFaction MinorFaction)
        {
            Player LocalPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];

            if (!LocalPlayer.HasWon)
                return;

            if (GameForm.Instance.Options.AIMinorFactions.ContainsKey(MinorFaction))
                MarkComplete();
        }

        /// <summary>
        /// Tells callers whether to skip checking. A missing profile or a missing completion
        /// dictionary counts as complete, so no checks or unlocks happen without somewhere to
        /// record them. Only CompletedAchievements is consulted, not the Steam dictionary.
        /// </summary>
        private bool IsFullyComplete(PlayerProfile profile)
        {
            if (profile == null || profile.CompletedAchievements == null)
                return true;

            if (!profile.CompletedAchievements.ContainsKey(this.Type))
                return false;

            return true;
        }

        /// <summary>
        /// Records the unlock for the local player and announces it. Each dictionary is written
        /// only if the type is not already present, but the chat message and sound follow whenever
        /// the name check passes. Callers avoid repeated announcements by testing IsFullyComplete
        /// first.
        /// </summary>
        private void MarkComplete()
        {
            PlayerProfile profile = GameForm.Instance.GameSettings.CurrentProfile;
            Player currentPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];

            // Only record achievements on the profile of the player who is actually playing...
            if (!profile.PlayerName.Equals( currentPlayer.Name ))
                return;

            // The first completion time is kept. A later call for the same type leaves the stored
            // DateTime.Now value unchanged.
            if (profile != null && profile.CompletedAchievements != null
                && !profile.CompletedAchievements.ContainsKey(this.Type))
                profile.CompletedAchievements[this.Type] = DateTime.Now;

            // Steam unlocks are tracked in their own dictionary, so an achievement already in
            // CompletedAchievements can still be sent to Steam once achievements are running
            // there.
            if (Steamworks.IsRunningAchievements && profile != null && profile.CompletedAchievementsSteam != null
                && !profile.CompletedAchievementsSteam.ContainsKey(this.Type))
            {
                // The type is marked before calling Steam, so it is not sent again for this
                // profile.
                profile.CompletedAchievementsSteam[this.Type] = true;
                // The enum name, such as "Kill30K_Ingame_Bronze", is the Steam achievement id.
                // SetAchievement is followed straight away by FinishSetAchievements so each unlock
                // is sent as soon as it happens.
                Steamworks.SetAchievement(this.Type.ToString());
                Steamworks.FinishSetAchievements();
            }

            // The message goes to the local player's message list as the localized
            // "AchievementUnlocked" text followed by Name, drawn in gold on dark slate gray.
            currentPlayer.Messages.Add(new TextLine("", Language.Current.GetValue("AchievementUnlocked") + this.Name, FontType.ChatText, Configuration.ColorGold, Configuration.ColorDarkSlateGray, GameForm.Instance.renderer));
            // Using PlaySoundIfNotPlaying means several achievements unlocking in one pass do not
            // start overlapping copies of the sound.
            GameForm.Instance.PlaySoundIfNotPlaying("Achievement", SoundType.Interface);
        }
    }
}
