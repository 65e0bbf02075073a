/*
 * Builds one descriptor per AI type and lets the setup screen pick from a filtered, ordered list.
 * Each descriptor records the type's expansion, a technologist flag, one difficulty tier or a
 * random flag, trial availability, a display name and a sort index. Initialize runs once and fills
 * the private List and the public Dictionary. FillWorkingList must come after it. Each call clears
 * the shared WorkingList and refills it by checking, in order, trial mode, expansion availability,
 * the per-game disabled set and the caller's tier switches. It then sorts the result with the same
 * ordering as List.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public class AITypeData
    {
        public static List<AITypeData> WorkingList = new List<AITypeData>();
        /// <summary>
        /// Private; outside this class the entries are reached through Dictionary or the filtered
        /// WorkingList.
        /// </summary>
        private static List<AITypeData> List = new List<AITypeData>();

        public static Dictionary<AIType, AITypeData> Dictionary = new Dictionary<AIType, AITypeData>();
        private static bool HasInitialized = false;

        public AIType AIType;
        public int AssociatedExpansion;
        public string Name = "";
        public bool IsEasier = false;
        public bool IsModerate = false;
        public bool IsHarder = false;
        public bool IsTechnologist = false;
        public bool IsRandom = false;
        public bool IsAvailableInTrial = false;
        /// <summary>
        /// Sort key that places the random choices in between the concrete tiers; the last switch
        /// in the constructor sets it.
        /// </summary>
        public int OrderIndex;

        public AITypeData(AIType Type)
        {
            AIType = Type;

			// Fourteen types are tied to expansion 1; all other types keep 0.
			switch (AIType)
			{
				case AIType.Raid_Engine:
				case AIType.Alarmist:
				case AIType.Camouflager:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.ZenithDescendant:
				case AIType.Golemite:
				case AIType.SpeedRacer:
				case AIType.Peacemaker:
				case AIType.RadarJammer:
				case AIType.OneWayDoormaster:
				case AIType.TagTeamer:
				case AIType.ShieldNinny:
				case AIType.GravDriller:

					
					AssociatedExpansion = 1;
					break;
			}

			// The technologist flag is independent of tier. All seven technologist types also fall
			// in the harder tier below, and Raid_Engine is in addition an expansion type.
			switch (AIType)
			{
				case AIType.Technologist_Homeworlder:
				case AIType.Technologist_Raider:
				case AIType.Technologist_Parasite:
				case AIType.Technologist_Turtle:
				case AIType.Technologist_Sledge_Hammer:
				case AIType.The_Core:
				case AIType.Raid_Engine:
					
					IsTechnologist = true;
					break;
			}

			// Each value appears in exactly one group. A concrete type therefore gets exactly one
			// of IsEasier, IsModerate or IsHarder, and a random choice gets only IsRandom. Here
			// only the easier tier is marked as available in trial.
			switch (AIType)
			{
				
				case AIType.Entrenched_Homeworlder:
				case AIType.Fortress_Baron:
				case AIType.Sledge_Hammer:
				case AIType.Turtle:
				case AIType.Train_Master:
				case AIType.Mine_Enthusiast:
				case AIType.The_Tank:

				case AIType.ZenithDescendant:
				case AIType.OneWayDoormaster:
				case AIType.ShieldNinny:
				case AIType.GravDriller:

					IsEasier = true;
					IsAvailableInTrial = true;
					break;
				case AIType.Vicious_Raider:
				case AIType.Assassin:
				case AIType.Bully:
				case AIType.Mad_Bomber:
				case AIType.Feeding_Parasite:
				case AIType.Stealth_Master:
				case AIType.Teleporter_Turtle:
				case AIType.Counter_Spy:
				case AIType.Backdoor_Hacker:

				case AIType.Camouflager:
				case AIType.Experimentalist:
				case AIType.StarfleetCommander:
				case AIType.SpeedRacer:
				case AIType.Peacemaker:
				case AIType.TagTeamer:

					IsModerate = true;
					break;
				case AIType.Technologist_Homeworlder:
				case AIType.Technologist_Raider:
				case AIType.Special_Forces_Captain:
				case AIType.Scorched_Earth:
				case AIType.Shadow_Master:
				case AIType.Attritioner:

				case AIType.Technologist_Parasite:
				case AIType.Technologist_Turtle:
				case AIType.Technologist_Sledge_Hammer:
				case AIType.The_Core:
				case AIType.Raid_Engine:

				case AIType.Alarmist:
				case AIType.Golemite:
				case AIType.RadarJammer:
					IsHarder = true;
					break;
				case AIType.Random_Easier:
				case AIType.Random_Moderate:
				case AIType.Random_Harder:
				case AIType.Random_All:
				case AIType.Random_Moderate_And_Easier:
				case AIType.Random_Harder_Non_Technologist:
				case AIType.Random_All_Non_Technologist:
					IsRandom = true;
					break;
				// Any value that Initialize's loop reaches but that is in none of these groups
				// makes the constructor throw. A new AIType value must therefore be added to one
				// group, or Initialize fails.
				default:
					throw new Exception(AIType + " is not assigned a difficulty.");
			}

            ExpansionsStatus ThisExpansionStatus = ExpansionsStatus.Available;

            if (AssociatedExpansion > 0)
            {
                if (GameForm.ExpansionStatuses.ContainsKey(AssociatedExpansion))
                {
                    ThisExpansionStatus = GameForm.ExpansionStatuses[AssociatedExpansion];
                }
                else
                {
                    ThisExpansionStatus = ExpansionsStatus.Missing;
                }
            }

            // Types from a missing or unavailable expansion show their enum name with an asterisk
            // instead of a localized name.
            if (ThisExpansionStatus == ExpansionsStatus.Available
                || ThisExpansionStatus == ExpansionsStatus.TrialOnly)
            {
                Name = Language.CurrentAITypes.GetValue(AIType.ToString());
            }
            else
            {
                Name = AIType.ToString() + "*";
            }

            // Random choices get fixed indices just before the tier they draw from: 0 comes before
            // easier (1), 5 and 6 before moderate (7), 10 and 11 before harder (12), and 15 and 16
            // come last. Random_Easier is the only random choice made available in trial.
            switch (AIType)
            {
                case AIType.Random_Easier:
                    OrderIndex = 0;
                    IsAvailableInTrial = true;
                    break;

                case AIType.Random_Moderate:
                    OrderIndex = 5;
                    break;
                case AIType.Random_Moderate_And_Easier:
                    OrderIndex = 6;
                    break;

                case AIType.Random_Harder:
                    OrderIndex = 10;
                    break;
                case AIType.Random_Harder_Non_Technologist:
                    OrderIndex = 11;
                    break;

                case AIType.Random_All_Non_Technologist:
                    OrderIndex = 15;
                    break;
                case AIType.Random_All:
                    OrderIndex = 16;
                    break;

                // A concrete type has exactly one tier flag set, so at most one of these three
                // assignments takes effect.
                default:

                    if (IsEasier == true)
                    {
                        OrderIndex = 1;

                    }

                    if (IsModerate == true)
                    {
                        OrderIndex = 7;

                    }

                    if (IsHarder == true)
                    {
                        OrderIndex = 12;
                    }

                    break;
            }

           
            
        }

        public static void Initialize()
        {
            if (HasInitialized == true)
                return;

            HasInitialized = true;

            AITypeData AD;

            // Creates an entry for every value from Entrenched_Homeworlder up to, but not
            // including, Length.
            for (AIType AI = AIType.Entrenched_Homeworlder; AI < AIType.Length; ++AI)
            {
                AD = new AITypeData(AI);
                List.Add(AD);
                Dictionary[AI] = AD;
            }

            SortListOfAITypes(List);
        }

        private static void SortListOfAITypes(List<AITypeData> ListToSort)
        {
            // For equal OrderIndex, false sorts before true. Non-technologists therefore come
            // before technologists, e.g. Scorched_Earth comes before Technologist_Raider, though
            // both have index 12. Name breaks any remaining ties.
            ListToSort.Sort((s1, s2) =>
            {
                int Value = s1.OrderIndex.CompareTo(s2.OrderIndex);

                if (Value != 0)
                    return Value;
                
                Value = s1.IsTechnologist.CompareTo(s2.IsTechnologist);
                
                if (Value != 0)
                    return Value;

                return s1.Name.CompareTo(s2.Name);
            });
        }

        public static void FillWorkingList(bool Easier, bool Moderate, bool Harder, bool Technologist, bool TechnologistOnly, bool Random)
        {
            WorkingList.Clear();

            bool IsExpansionEnabled = false;

            foreach (AITypeData AD in List)
            {
                // In trial mode only entries flagged IsAvailableInTrial remain: the easier tier
                // and Random_Easier.
                if (GameForm.IsTrialMode == true && AD.IsAvailableInTrial == false)
                    continue;

                if (AD.AssociatedExpansion > 0)
                {
                    // Reset for each expansion entry so that a true value from an earlier entry
                    // does not carry over.
                    IsExpansionEnabled = false;

                    if (GameForm.ExpansionStatuses.ContainsKey(AD.AssociatedExpansion))
                    {
                        ExpansionsStatus ES = GameForm.ExpansionStatuses[AD.AssociatedExpansion];

                        if (ES == ExpansionsStatus.TrialOnly
                            || ES == ExpansionsStatus.Available)
                        {
                            IsExpansionEnabled = true;
                        }
                    }

                    // An expansion type is kept only if its expansion is usable and is also
                    // switched on in the options.
                    if (IsExpansionEnabled == false
                        || GameForm.Instance.Options.EnabledExpansions.ContainsKey(AD.AssociatedExpansion) == false)
                    {
                        continue;
                    }
                }

                // Types switched off in the game settings are dropped regardless of the tier
                // switches.
                if (GameForm.Instance.GameSettings.IsAITypeDisabled(AD.AIType) == true)
                    continue;

                // TechnologistOnly overrides the five tier switches and keeps only the seven
                // technologist types. Random choices are never technologists, so they are dropped
                // as well.
                if (TechnologistOnly == true)
                {
                    if (AD.IsTechnologist == false)
                        continue;
                }
                else
                {

                    // An entry is removed if any flag it carries has its switch off. Raid_Engine
                    // is both harder and technologist, so it stays only when Harder and
                    // Technologist are both true. Random choices depend on Random alone, so
                    // Random_Easier stays even when Easier is false.
                    if ((Easier == false && AD.IsEasier == true)
                        || (Moderate == false && AD.IsModerate == true)
                        || (Harder == false && AD.IsHarder == true)
                        || (Technologist == false && AD.IsTechnologist == true)
                        || (Random == false && AD.IsRandom == true))
                    {
                        continue;
                    }
                }

                WorkingList.Add(AD);
            }

            SortListOfAITypes(WorkingList);
        }

    }
}
