/*
 * Stores a player's profile and a scored record of each finished game, both saved through custom
 * ISerializable code. PlayerGameResult's constructor takes a snapshot from the live players and
 * options, and AdjustedScore turns that snapshot into one comparable number.
 * PlayerProfile.LogGameResult uses that number to keep the best result per map seed. Each class
 * writes a SERIALIZATION_VERSION, and its reading constructor fetches the fields added in later
 * versions only when the stored version allows, so older saves keep field defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;

namespace AIWar
{
    #region Player Profile

    [Serializable()]
    public class PlayerProfile : ISerializable
    {
        private const short SERIALIZATION_VERSION = 3;
        public int ProfileIndex;
        public string PlayerName = "";
        public int PreferredColor = Configuration.ColorBlue;
        public Dictionary<int, PlayerGameResult> BestMapResults = new Dictionary<int, PlayerGameResult>();
        public Dictionary<AchievementType, DateTime> CompletedAchievements = new Dictionary<AchievementType, DateTime>();
        /// <summary>
        /// Neither serialization method reads or writes this dictionary, so after loading it starts
        /// empty.
        /// </summary>
        public Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();

        private readonly short loadedSerializationVersion;

        public PlayerProfile(int ProfileIndex, string PlayerName, int PreferredColor)
        {
            this.ProfileIndex = ProfileIndex;
            this.PlayerName = PlayerName;
            this.PreferredColor = PreferredColor;
        }

        public void LogGameResult(PlayerGameResult Result)
        {
            // Keeps one result per map seed. An earlier result is kept only if its AdjustedScore
            // is strictly higher, so a tie replaces it with the new game.
            if (BestMapResults.ContainsKey(Result.MapSeed) == true)
            {
                PlayerGameResult pgr = BestMapResults[Result.MapSeed];
                if (pgr.AdjustedScore > Result.AdjustedScore)
                {
                    //BOO we didn't get the best result, maybe next time...
                    return;
                }
            }
            BestMapResults[Result.MapSeed] = Result;
        }

        #region ToString
        public override string ToString()
        {
            // Reference comparison with the current profile adds the localized "Current" marker
            // after the name.
            return PlayerName + (this == GameForm.Instance.GameSettings.CurrentProfile ? "    " + Language.Current.GetValue("Current") : "");
        }
        #endregion

        #region Serialization

        protected PlayerProfile(SerializationInfo Info, StreamingContext Stream)
        {
            try
            {
                // GetInt16 throws when the key is absent, so a save without a version entry is
                // treated as version 0.
                loadedSerializationVersion = Info.GetInt16("SERIALIZATION_VERSION");
            }
            catch
            {
                loadedSerializationVersion = 0;
            }
            ProfileIndex = Info.GetInt32("ProfileIndex");
            PlayerName = Info.GetString("PlayerName");
            PreferredColor = Info.GetInt32("PreferredColor");
            // Version 2 added the best results and version 3 the achievements. Older saves keep
            // the empty dictionaries set by the field initializers.
            if (loadedSerializationVersion >= 2)
            {
                BestMapResults = (Dictionary<int, PlayerGameResult>)Info.GetValue("BestMapResults", typeof(Dictionary<int, PlayerGameResult>));
            }
            if (loadedSerializationVersion >= 3)
            {
                CompletedAchievements = (Dictionary<AchievementType, DateTime>)Info.GetValue("CompletedAchievements", typeof(Dictionary<AchievementType, DateTime>));
            }
        }
        public void GetObjectData(SerializationInfo Info, StreamingContext Stream)
        {
            Info.AddValue("SERIALIZATION_VERSION", SERIALIZATION_VERSION);
            Info.AddValue("ProfileIndex", ProfileIndex);
            Info.AddValue("PlayerName", PlayerName);
            Info.AddValue("PreferredColor", PreferredColor);
            Info.AddValue("BestMapResults", BestMapResults, typeof(Dictionary<int, PlayerGameResult>));
            Info.AddValue("CompletedAchievements", CompletedAchievements, typeof(Dictionary<AchievementType, DateTime>));
        }
        #endregion
    }

    #endregion

    #region Player Game Result

    [Serializable()]
    public class PlayerGameResult : ISerializable
    {
        private const short SERIALIZATION_VERSION = 4;
        public int MapSeed;
        public CurrentOptions Options;
        public string PlayerNames = "";
        public int TotalTeamScore;
        public int TotalPlayerScore;
        public int TotalPlayers;
        public int TotalGameTime;

        public AIType AIType1 = AIType.Fortress_Baron;
        public AIType AIType2 = AIType.Fortress_Baron;
        public FInt AIDifficulty1 = Mat.One;
        public FInt AIDifficulty2 = Mat.One;
        public FInt HandicapDiff = Mat.Zero;

        public int PlayerKillToLossRatio = 0;
        public int TeamKillToLossRatio = 0;
        public int TotalPlayerKills = 0;
        public ForegroundObjectType MostBuiltPlayerShip;
        public int MostBuiltPlayerShipCount = 0;

        public bool IsVictory;
        public bool IsGameOver;

        public int PScoreOverTime
        {
            get
            {
                // A non-positive game time returns the raw score rather than dividing by zero.
                if (TotalGameTime <= 0)
                    return TotalPlayerScore;
                // Integer score per second, floored at 1: 12000 points over 3600 s gives 3, and
                // 100 points over 3600 s gives 0, raised to 1.
                int result = TotalPlayerScore / TotalGameTime;
                if (result < 1)
                    result = 1;
                return result;
            }
        }

        public int AdjustedScore
        {
            get
            {
                // Worked example, no cheats, victory, 3 points per second, an hour played,
                // difficulties 1, no handicap, fog and wave options unchanged: 30 + 12 + 300 =
                // 342, times 75 is 25650. The cap does not apply, since 3600 s is not under an
                // hour.
                FInt score = PScoreOverTime * 10;

                FInt pkmod;
                if (PlayerKillToLossRatio > 0)
                {
                    // The kill ratio multiplies the score only above 500, where the ratio divided
                    // by 500 exceeds 1. For example, 1000 doubles it.
                    pkmod = (FInt)(PlayerKillToLossRatio) / (FInt)500;
                    if (pkmod > 1)
                        score *= pkmod;
                }

                // One point per full five minutes played, added only once that count is above 1,
                // which means from ten minutes on.
                int timemod = (TotalGameTime / 60 / 5);
                if (timemod > 1)
                    score += timemod;
                if (Options.HasUsedCheats == false && IsVictory == true)
                    score += 300;

                // Cheated games lose the 300 bonus and are divided by 1000 with a floor of 1,
                // instead of being multiplied by 75.
                if (Options.HasUsedCheats == false)
                    score *= 75;
                else
                {
                    score /= 1000;
                    if (score < 1)
                        score = 1;
                }

                score *= this.AIDifficulty1;
                score *= this.AIDifficulty2;

                // Fog types not listed here leave the score unchanged.
                switch (Options.FowType)
                {
                    case FogOfWarType.None:
                        score /= 4;
                        break;
                    case FogOfWarType.PlanetOwnershipAlwaysVisible:
                        score /= 2;
                        break;
                    case FogOfWarType.Extra:
                        score *= 2;
                        break;
                }

                // Only the first matching wave modifier applies, in the order no waves, half
                // waves, double waves.
                if (Options.AIMods.ContainsKey(AIModifier.NoWaves))
                    score /= 50;
                else if (Options.AIMods.ContainsKey(AIModifier.HalfWaves))
                    score /= 25;
                else if (Options.AIMods.ContainsKey(AIModifier.DoubleWaves))
                    score *= 25;

                if (Options.AIMods.ContainsKey(AIModifier.NuclearCommandStations))
                    score *= FInt.FromParts(1, 500);
                if (Options.AIMods.ContainsKey(AIModifier.Schizophrenic))
                    score *= FInt.FromParts(1, 100);
                // HandicapDiff is treated as a percentage: a positive gap divides by its
                // hundredth, and a negative gap multiplies by the hundredth of its size.
                if (HandicapDiff > 0)
                    score /= (HandicapDiff / 100);
                else if (HandicapDiff < 0)
                    score *= (-1 * (HandicapDiff / 100));
                // Games shorter than an hour are capped at 100000.
                if (TotalGameTime < 60 * 60 && score > 100000)
                    score = 100000;

                return score.IntValue;
            }
        }
        
        private readonly short loadedSerializationVersion;

        public PlayerGameResult(int MapSeed, CurrentOptions InGameOptions, Player[] Players, int LocalPlayer, int GameSecond, bool IsGameOver)
        {
            this.MapSeed = MapSeed;
            //Clone SO IT DOESN'T CHANGE
            Options = new CurrentOptions();
            // Round-trips the options through their state string so the stored copy no longer
            // follows later changes to the in-game options.
            Options.ReadStateString(InGameOptions.CreateStateString(), false);

            Player p = Players[LocalPlayer];
            PlayerNames = p.Name;
            TotalGameTime = GameSecond;
            TotalPlayerScore = p.Score;
            TotalTeamScore = p.Score;
            PlayerKillToLossRatio = p.Stats.KillToLossRatio;
            // IsVictory ends up true when the local player, or any other human player, still has
            // at least one command ship home.
            bool isHomeless = (p.CommandShipsHome.Count == 0);
            TotalPlayerKills = p.Stats.TotalShipsKilled;
            // The strict comparison keeps the first ship type met on a tie. With no ships built,
            // the count stays 0 and the type keeps its default.
            foreach (KeyValuePair<ForegroundObjectType , int> pair in p.Stats.ShipsBuilt)
            {
                if (pair.Value > this.MostBuiltPlayerShipCount)
                {
                    this.MostBuiltPlayerShipCount = pair.Value;
                    this.MostBuiltPlayerShip = pair.Key;
                }
            }
            FInt playerHandicap = p.Handicap;

            TotalPlayers = 1;
            FInt botHandicap = 0;
            int botTotalPlayers = 0;
            int teamKills = p.Stats.TotalShipsKilled;
            int teamLoss = p.Stats.TotalShipsLost;
            bool ai1 = true;
            // Players are matched to LocalPlayer by Number, so the local player must have a Number
            // equal to its index in the array.
            foreach (Player otherPlayer in Players)
            {
                if (otherPlayer.Number != LocalPlayer)
                {
                    // Other human players add to the team score, kills, losses, names and the
                    // human handicap average. Types other than Player and AI are ignored.
                    if (otherPlayer.Type == PlayerType.Player)
                    {
                        playerHandicap += otherPlayer.Handicap;
                        ++this.TotalPlayers;
                        teamKills += otherPlayer.Stats.TotalShipsKilled;
                        teamLoss += otherPlayer.Stats.TotalShipsLost;
                        this.TotalTeamScore += otherPlayer.Score;
                        this.PlayerNames += ", " + otherPlayer.Name;
                        if (otherPlayer.CommandShipsHome.Count > 0)
                            isHomeless = false;
                    }
                    else if (otherPlayer.Type == PlayerType.AI)
                    {
                        botHandicap += otherPlayer.Handicap;
                        ++botTotalPlayers;
                        // The first AI fills slot 1, and each later AI overwrites slot 2, so with
                        // three or more AIs, slot 2 holds the last one.
                        if (ai1 == true)
                        {
                            ai1 = false;
                            AIType1 = otherPlayer.AIType;
                            AIDifficulty1 = otherPlayer.AIDifficulty;
                        }
                        else
                        {
                            AIType2 = otherPlayer.AIType;
                            AIDifficulty2 = otherPlayer.AIDifficulty;
                        }
                    }
                }
            }

            // Human and AI handicaps are averaged separately. With no AIs, the AI average stays 0,
            // so the difference is the human average.
            playerHandicap /= TotalPlayers;
            if (botTotalPlayers > 0)
                botHandicap /= botTotalPlayers;
            HandicapDiff = playerHandicap - botHandicap;
            this.IsVictory = !isHomeless;
            this.IsGameOver = IsGameOver;
            // Kills per loss as a percentage: 30 kills over 12 losses gives 250. A team with no
            // losses is recorded as 100.
            if (teamLoss == 0)
                TeamKillToLossRatio = 100;
            else
                TeamKillToLossRatio = ((FInt)teamKills / (FInt)teamLoss * 100).IntValue;
        }

        #region Serialization

        protected PlayerGameResult(SerializationInfo Info, StreamingContext Stream)
        {
            try
            {
                loadedSerializationVersion = Info.GetInt16("SERIALIZATION_VERSION");
            }
            catch
            {
                loadedSerializationVersion = 0;
            }
            MapSeed = Info.GetInt32("MapSeed");
            Options = new CurrentOptions();
            // Options are stored as their state string and rebuilt into a new CurrentOptions
            // object.
            Options.ReadStateString(Info.GetString("Options"), false);
            this.PlayerNames = Info.GetString("PlayerNames");
            this.TotalTeamScore = Info.GetInt32("TotalTeamScore");
            this.TotalPlayerScore = Info.GetInt32("TotalPlayerScore");
            this.TotalPlayers = Info.GetInt32("TotalPlayers");
            this.TotalGameTime = Info.GetInt32("TotalGameTime");
            this.IsVictory = Info.GetBoolean("IsVictory");
            this.AIType1 = (AIType)Info.GetInt32("AIType1");
            this.AIType2 = (AIType)Info.GetInt32("AIType2");
            // Fixed-point values are stored through RawValue and rebuilt from that raw long.
            this.AIDifficulty1 = FInt.Create(Info.GetInt64("AIDifficulty1"), false);
            this.AIDifficulty2 = FInt.Create(Info.GetInt64("AIDifficulty2"), false);
            this.HandicapDiff = FInt.Create(Info.GetInt64("HandicapDiff"), false);

            this.PlayerKillToLossRatio = Info.GetInt32("PlayerKillToLossRatio");
            this.TeamKillToLossRatio = Info.GetInt32("TeamKillToLossRatio");

            // Version 2 added the most built ship, version 3 the player kill count and version 4
            // the game-over flag. Older saves keep the field defaults, so IsGameOver reads as
            // false.
            if (loadedSerializationVersion >= 2)
            {
                this.MostBuiltPlayerShip = (ForegroundObjectType)Info.GetInt32("MostBuiltPlayerShip");
                this.MostBuiltPlayerShipCount = Info.GetInt32("MostBuiltPlayerShipCount");
            }

            if (loadedSerializationVersion >= 3)
            {
                this.TotalPlayerKills = Info.GetInt32("TotalPlayerKills");
            }
            if (loadedSerializationVersion >= 4)
            {
                IsGameOver = Info.GetBoolean("IsGameOver");
            }

        }
        public void GetObjectData(SerializationInfo Info, StreamingContext Stream)
        {
            // Every field is always written under the current version, so a saved result reloads
            // fully.
            Info.AddValue("SERIALIZATION_VERSION", SERIALIZATION_VERSION);
            Info.AddValue("MapSeed", MapSeed);
            Info.AddValue("Options", Options.CreateStateString());
            Info.AddValue("PlayerNames", PlayerNames);
            Info.AddValue("TotalTeamScore", TotalTeamScore);
            Info.AddValue("TotalPlayerScore", TotalPlayerScore);
            Info.AddValue("TotalPlayers", TotalPlayers);
            Info.AddValue("TotalGameTime", TotalGameTime);
            Info.AddValue("IsVictory", IsVictory);
            Info.AddValue("AIType1", (int)AIType1);
            Info.AddValue("AIType2", (int)AIType2);
            Info.AddValue("AIDifficulty1", AIDifficulty1.RawValue);
            Info.AddValue("AIDifficulty2", AIDifficulty2.RawValue);
            Info.AddValue("HandicapDiff", HandicapDiff.RawValue);
            Info.AddValue("PlayerKillToLossRatio", PlayerKillToLossRatio);
            Info.AddValue("TeamKillToLossRatio", TeamKillToLossRatio);
            Info.AddValue("TotalPlayerKills", TotalPlayerKills);
            Info.AddValue("MostBuiltPlayerShip", (int)MostBuiltPlayerShip);
            Info.AddValue("MostBuiltPlayerShipCount", MostBuiltPlayerShipCount);
            Info.AddValue("IsGameOver", IsGameOver);
        }
        #endregion
    }

    #endregion
}
