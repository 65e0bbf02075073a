/*
 * Keeps one foldout unit per other human player on the planet of a captured unit that folds out. A
 * shared per-player working array is cleared, then filled with the first matching foldout each
 * player owns on the planet. Each other human player without one gets a new foldout, and extra
 * foldouts are marked for removal.
 */
using System;
using System.Windows.Forms;

namespace AIWar {

    public partial class ForegroundObject {

        private void EnsureOneFoldoutPerHumanPlayerForCapturable() {
            if (this == null) return; // sanity check
            if (CurrentPlanet == null) return; // sanity check
            if (Player == null) return; // sanity check
            if (Player.Type == PlayerType.AI) return; // only operate for human players
            if (!IsPlayerUnit) return; // sanity check
            // Units with no foldout type have nothing to maintain.
            if (UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured == ForegroundObjectType.None) return; // skip

            // Flush working array
            for (int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++) workingPlayerHasThisFoldoutOnThisPlanet[i] = null;

            // Assign items in the planet's foldout list
            foreach (ForegroundObject fg in CurrentPlanet.FgFoldouts)
                if (fg.Type == UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured) {
                    // The array is indexed by player number; the first foldout found is kept and
                    // any later one is removed.
                    if (workingPlayerHasThisFoldoutOnThisPlanet[fg.PlayerNumber] == null)
                        workingPlayerHasThisFoldoutOnThisPlanet[fg.PlayerNumber] = fg;
                    else fg.SetToBeRemoved(true, false);
                }

            // Add missing foldouts for each human player
            foreach (Player p in GameForm.Instance.players)
                if (p.Number != PlayerNumber && p.Type == PlayerType.Player) {

                    // The new foldout is placed at this unit's center.
                    if (workingPlayerHasThisFoldoutOnThisPlanet[p.Number] == null)

                        Cheats.BuyShip(UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured, p.Number, CurrentPlanet.PlanetNumber, LocationCenter);
                    
                } else if (p.Number == PlayerNumber || p.Type != PlayerType.Player) {
                    // Foldouts belonging to this unit's owner or to a non-human player are
                    // removed.
                    if (workingPlayerHasThisFoldoutOnThisPlanet[p.Number] != null)
                        workingPlayerHasThisFoldoutOnThisPlanet[p.Number].SetToBeRemoved(true, false);
                }
        }
    }
}
