/*
 * Builds one descriptor per AI minor faction and offers a filtered list of them for selection.
 * Each descriptor records whether the faction belongs to expansion 1 and holds a display name.
 * Initialize runs once: it creates every entry into List and Dictionary, then sorts List.
 * FillWorkingList must come after Initialize. Each call rebuilds WorkingList from List, keeping
 * only enabled entries whose expansion is usable and also turned on in the options. All lists are
 * static and shared, so every caller sees the same contents.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public class AIMinorFactionData
    {
		/// <summary>
		/// Cleared and refilled by FillWorkingList; holds the filtered, sorted subset of List.
		/// </summary>
		public static List<AIMinorFactionData> WorkingList = new List<AIMinorFactionData>();
        public static List<AIMinorFactionData> List = new List<AIMinorFactionData>();

        public static Dictionary<AIMinorFaction, AIMinorFactionData> Dictionary = new Dictionary<AIMinorFaction, AIMinorFactionData>();
        /// <summary>
        /// Guards Initialize so that a second call does not add duplicate entries to List.
        /// </summary>
        private static bool HasInitialized = false;

        public int AssociatedExpansion;
        public string Name = "";
        public AIMinorFaction Type = AIMinorFaction.Length;
        
        public bool IsEnabled = true;
        

        public AIMinorFactionData(AIMinorFaction Type)
        {
            this.Type = Type;

			// Only the four Zenith factions are tied to expansion 1; every other faction keeps 0,
			// meaning no expansion.
			switch (Type)
			{
				case AIMinorFaction.ZenithTraders:
				case AIMinorFaction.ZenithMiners:
				case AIMinorFaction.ZenithDysonSphere:
				case AIMinorFaction.ZenithDevourer:
					AssociatedExpansion = 1;
					break;
			}

            // The status is read once here, so Name reflects the expansion state at construction
            // time; FillWorkingList checks the status again on every call.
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

            if (ThisExpansionStatus == ExpansionsStatus.Available
                || ThisExpansionStatus == ExpansionsStatus.TrialOnly)
            {
                Name = Language.CurrentMinorFactions.GetValue(Type.ToString());
            }
            else
            {
                // A faction whose expansion is missing, or in any status other than Available or
                // TrialOnly, gets its raw enum name with a trailing asterisk instead of a
                // localized name.
                Name = Type.ToString() + "*";
            }
        }

        public static void Initialize()
        {
            if (HasInitialized == true)
                return;

            HasInitialized = true;

            AIMinorFactionData AMD;

            for (AIMinorFaction AI = AIMinorFaction.HumanMarauders; AI < AIMinorFaction.Length; ++AI)
            {
                AMD = new AIMinorFactionData(AI);
                List.Add(AMD);
                Dictionary[AI] = AMD;
            }

            SortListOfMinorFactions(List);
        }

        private static void SortListOfMinorFactions(List<AIMinorFactionData> ListToSort)
        {
            // Orders by expansion first, so factions with 0 come before expansion 1 factions.
            // Within each group, entries are ordered by Name.
            ListToSort.Sort((s1, s2) =>
            {
                int Value = s1.AssociatedExpansion.CompareTo(s2.AssociatedExpansion);

                if (Value != 0)
                    return Value;

                return s1.Name.CompareTo(s2.Name);
            });
        }

        public static void FillWorkingList()
        {
            WorkingList.Clear();
            
            bool IsExpansionEnabled = false;

            foreach (AIMinorFactionData AMD in List)
            {
                if (AMD.IsEnabled == false)
                    continue;

                if (AMD.AssociatedExpansion > 0)
                {
                    // Reset for each expansion entry because the flag is declared outside the loop
                    // and would otherwise carry over from the previous entry.
                    IsExpansionEnabled = false;

                    if (GameForm.ExpansionStatuses.ContainsKey(AMD.AssociatedExpansion))
                    {
                        ExpansionsStatus ES = GameForm.ExpansionStatuses[AMD.AssociatedExpansion];

                        if (ES == ExpansionsStatus.TrialOnly
                            || ES == ExpansionsStatus.Available)
                        {
                            IsExpansionEnabled = true;
                        }
                    }

                    // An expansion entry survives only if its status is TrialOnly or Available and
                    // its expansion number is also a key in the options' EnabledExpansions.
                    if (IsExpansionEnabled == false
                        || GameForm.Instance.Options.EnabledExpansions.ContainsKey(AMD.AssociatedExpansion) == false)
                    {
                        continue;
                    }
                }

                WorkingList.Add(AMD);
            }

            SortListOfMinorFactions(WorkingList);
        }
    }
}
