using System;
using System.Collections.Generic;

namespace AIWar
{
    // Gives auto-exploring ships a wormhole path to the nearest unexplored planet.
    // The number of checks is limited per game second.
    public static class AutoExploration
    {
        const int MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND = 10;
        static int GameSecondOfLastAutoExploreCheck;
        static int AutoExploreChecksThisGameSecond = 0;

        public static void CheckForNewAutoExplorationCommands(ForegroundObject ship)
        {
            // Once ten checks have run in the current game second, further calls return here until
            // GameSecond moves on, which resets the counter below.
            if ( GameForm.Instance.GameSecond <= GameSecondOfLastAutoExploreCheck && AutoExploreChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND )
                return;

            if (GameForm.Instance.GameSecond != GameSecondOfLastAutoExploreCheck)
            {
                GameSecondOfLastAutoExploreCheck = GameForm.Instance.GameSecond;
                AutoExploreChecksThisGameSecond = 0;
            }

            // Counted before the wormhole test, so a ship already in transit still uses up one of
            // the ten checks.
            AutoExploreChecksThisGameSecond++;

            // If a ship is in a wormhole, do nothing.
            if (ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 && ship.CurrentCommands[0].Type == UnitCommandType.Wormhole)
                return;

            // Send the ship towards the nearest unexplored planet; if there is none, stop auto-exploring.
            System.Collections.Generic.List<Planet> pathToPlanet = GameForm.Instance.GetPathToNearestUnexploredPlanet(ship);
            // An empty path means no unexplored planet is reachable, so auto-exploring ends.
            if (pathToPlanet.Count > 0)
                GameForm.Instance.SetWormholePathForShip(ship, pathToPlanet);
            else
                ship.IsAutoExploring = false;
        }
    }
}
