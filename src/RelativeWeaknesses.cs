using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Collects, for one defender type, how well each same-level attacker ship type did against it,
    /// then ranks them.
    /// </summary>
    public class RelativeWeaknesses
    {
        public ForegroundObjectType DefenderType;
        private ForegroundUnitType defenderUnitType;

        /// <summary>
        /// AgainstTypes and AgainstTypesList always hold the same entries, because both are added
        /// together.
        /// </summary>
        public Dictionary<ShipType, RelativeWeakness> AgainstTypes = new Dictionary<ShipType, RelativeWeakness>();

        public List<RelativeWeakness> AgainstTypesList = new List<RelativeWeakness>();

        public RelativeWeaknesses(ForegroundObjectType DefenderType)
        {
            this.DefenderType = DefenderType;
            // The defender type must exist in FgPrototypes and have UnitData, or construction
            // fails.
            this.defenderUnitType = DatabaseContent.FgPrototypes[DefenderType].UnitData;
        }

        public void AddAgainstType(ForegroundObjectType AttackerType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
        {
            //Reminder abilities are only on the attacker, not the defender, we're looking for how badly
            //a defender can defend against an attacker - not how a defender can defend. 
            ForegroundUnitType temp = DatabaseContent.FgPrototypes[AttackerType].UnitData;

            // Only attackers of the same relative ship level as the defender are compared.
            if (temp.RelativeShipLevel != defenderUnitType.RelativeShipLevel)
            {
                return;
            }

            //This shouldn't happen (no one was left after fight), but it never
            // hurts to protect your self!
            if (AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= GameForm.MAX_RELATIVE_TIME)
            {
                return;
            }

            //Only the first result per attacker ship type is kept.
            if (AgainstTypes.ContainsKey(temp.ShipType))
            {
                return;
            }

            //Ignore trains that took too long.
            if(temp.ShipType == ShipType.Astro_Train && AttackerTimeTaken > 60)
            {
                return;
            }

            //Ignore star ships and turrets in this calculation.
            if (temp.IsStarship || temp.IsTurret)
            {
                return;
            }


            RelativeWeakness weakness = new RelativeWeakness();
            weakness.DefenderType = DefenderType;
            weakness.AttackerType = temp.ShipType;
            weakness.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
            weakness.AttackerTimeTaken = AttackerTimeTaken;

            // The map is filled first; Add would throw on a duplicate, but the ContainsKey check
            // above prevents that.
            AgainstTypes.Add(weakness.AttackerType, weakness);
            AgainstTypesList.Add(weakness);
        }

        /// <summary>
        /// Call after all AddAgainstType calls. Entries added later keep Rank 0 until this runs
        /// again.
        /// </summary>
        public void RankAgainstTypes()
        {
            // Attackers with more health left come first; ties go to the faster one. For example,
            // (80%, 30) comes before (80%, 45), which comes before (50%, 10).
            AgainstTypesList.Sort(delegate(RelativeWeakness rw1, RelativeWeakness rw2)
            {
                // higher health is better, less time is better
                int result = rw2.AttackerHealthPercentRemaining.CompareTo(rw1.AttackerHealthPercentRemaining);
                if (result == 0)
                {
                    return rw1.AttackerTimeTaken.CompareTo(rw2.AttackerTimeTaken);
                }
                return result;
            });

            // Ranks start at 1 and are always distinct, even for exact ties, whose order the sort
            // leaves unspecified.
            int i = 1;
            foreach(RelativeWeakness rw in AgainstTypesList)
            {
                rw.Rank = i;
                i++;
            }
        }
    }

    public class RelativeWeakness
    {
        public ForegroundObjectType DefenderType;
        public ShipType AttackerType;
        public int AttackerHealthPercentRemaining;
        public int AttackerTimeTaken;
        public int Rank;
    }
}
