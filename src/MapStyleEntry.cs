/*
 * Describes one map style for display. The style's expansion number is read from the enum name. A
 * style whose expansion is not Available or TrialOnly gets an asterisked raw name and is marked
 * disabled.
 */
using System;

namespace AIWar
{
    public class MapStyleEntry
    {
        public MapStyle Style;
        public int AssociatedExpansion;
        public string Text;
        public bool IsEnabled = true;

        public MapStyleEntry(MapStyle Style)
        {
            this.Style = Style;
            string sStyle = Style.ToString();

            // Only names beginning with EXP carry an expansion. The text before the first
            // underscore, minus EXP, is parsed, so a name like EXP1_Something yields 1; other
            // names keep 0.
            if (sStyle.StartsWith("EXP") == true)
            {
                AssociatedExpansion = Convert.ToInt32(sStyle.Split('_')[0].Replace("EXP", ""));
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

            if (ThisExpansionStatus == ExpansionsStatus.Available
                || ThisExpansionStatus == ExpansionsStatus.TrialOnly)
            {
                Text = Language.CurrentMapStyles.GetValue(sStyle);
            }
            else
            {
                Text = sStyle + "*";
                // Unlike the other descriptors, an unavailable style is also flagged as disabled
                // here.
                IsEnabled = false;
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
