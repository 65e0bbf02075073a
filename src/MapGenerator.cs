/*
 * Builds a seeded galaxy map of linked planets in GameForm.Instance.planets. The constructor
 * clears the game and places planets and obstacles with a layout method chosen by Style. It then
 * repairs the link graph: it drops links that pass through a third planet's blocking radius,
 * reconnects stranded planets, and adds extra links. Finally it picks up to eight starting
 * positions and gives each a different bonus ship type. The placement methods share mutable fields
 * such as lastPoint, planetNumber and hitCount, so they rely on running one after another on a
 * single instance. The static helpers compute hop distances over the link graph in layered
 * breadth-first rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// All generation runs inside the constructor and there is no other public instance method, so
    /// the fields only carry state between the steps of one run.
    /// </summary>
    public class MapGenerator
    {
        /// <summary>
        /// Upper bounds for base galaxy coordinates. Every placement method keeps points between 40
        /// and these values, and shrinks that range by an extra margin for large obstacles.
        /// </summary>
        public const int GALAXY_MAP_MAX_X_BASE_COORDINATE = 984;
        public const int GALAXY_MAP_MAX_Y_BASE_COORDINATE = 726;

        /// <summary>
        /// Scratch values for the collision scans. minDistanceBetween holds the running minimum
        /// while RenderMethodOriginal looks for link targets.
        /// </summary>
        int distanceBetween = 0;
        int minDistanceBetween = 0;

        /// <summary>
        /// Link candidates collected during RenderMethodOriginal's collision scan. Each new closest
        /// record pushes the earlier ones down, so the second and third slots hold earlier record
        /// holders, not necessarily the second and third nearest planets.
        /// </summary>
        Planet shortestDistPlanet;
        Planet shortestDistPlanet2;
        Planet shortestDistPlanet3;
        /// <summary>
        /// Anchor for step-based placement. The tree, line and grid methods build each new point
        /// from it, and each successful placement copies the new point back into it. A nested call
        /// therefore also moves the anchor for its caller.
        /// </summary>
        Point lastPoint = new Point(-1, -1);
        /// <summary>
        /// Image variant passed to AddPlanet. It is reset to 1 on each try and is only changed for
        /// asteroid belts and interstellar gas.
        /// </summary>
        int imageTypeAddendum = 1;
        /// <summary>
        /// The shared planet list from GameForm.Instance. Every collision scan, repair pass and
        /// link step reads it.
        /// </summary>
        List<Planet> planets;
        Point randPoint;
        /// <summary>
        /// Number handed to the next AddPlanet call. It rises by one for each placed planet or
        /// obstacle and is compared against NumberOfPlanets to stop placement.
        /// </summary>
        int planetNumber = 0;
        bool hadHit;
        /// <summary>
        /// Count of rejected tries since the last successful placement. It is reset only on
        /// success, so rejections carry over between nested tree calls and between methods, and the
        /// give-up thresholds see the running total.
        /// </summary>
        int hitCount = 0;
        PlanetType pType;
        Planet p;
        /// <summary>
        /// Seeded generator behind every random choice, including names and bonus ship types. The
        /// number and order of draws therefore decide which map a given seed produces; adding or
        /// moving a draw changes every map.
        /// </summary>
        MersenneTwister mapRandom;
        /// <summary>
        /// Obstacles placed so far. PreRenderObstacles and RenderMethodOriginal add to it.
        /// </summary>
        List<Planet> obstacles = new List<Planet>();
        /// <summary>
        /// Edge margin for the current try: 70 for a black hole, 190 for an asteroid belt, 40 for
        /// gas, otherwise 0.
        /// </summary>
        int extraOffset;
        /// <summary>
        /// In RenderMethodOriginal, planets that already have this many links or more are never
        /// picked as link targets.
        /// </summary>
        int maxPlanetLinks;
        /// <summary>
        /// Whether the planet just placed uses its random BaseGalaxyRotation as GalaxyRotation;
        /// otherwise GalaxyRotation is Mat.Zero.
        /// </summary>
        bool rotates;
        int MapSeed;
        /// <summary>
        /// Placement target. Each obstacle raises it by one, so obstacles do not use up the number
        /// of planets requested.
        /// </summary>
        int NumberOfPlanets;
        MapStyle Style;
        bool IsFirstOnClient;

        /// <summary>
        /// Runs the whole generation. MapStyle picks the layout method, and three local flags pick
        /// which repair passes run afterwards.
        /// </summary>
        public MapGenerator(int MapSeed, int NumberOfPlanets, MapStyle Style, bool IsFirstOnClient)
        {
            this.MapSeed = MapSeed;
            this.NumberOfPlanets = NumberOfPlanets;
            this.Style = Style;
            this.IsFirstOnClient = IsFirstOnClient;
            planets = GameForm.Instance.planets;
            GameForm.Instance.ClearEntireGame(false, false);
            // The generator is seeded before any layout step, so every later draw depends only on
            // MapSeed and on the order of calls.
            mapRandom = new MersenneTwister(MapSeed);

            // Sets the link cap used by RenderMethodOriginal. A roll below 5 from Next(0, 100)
            // raises the cap by one.
            maxPlanetLinks = mapRandom.Next(3, 4);
            if (mapRandom.Next(0, 100) < 5)
                maxPlanetLinks++;

            // connectAtEnd enables the pass that trims links between heavily linked planets.
            // hubsAtEnd enables both the lonely-link pass and the hub pass. lonelyLinkAtEnd is
            // passed as Recalculate to EnsureAllPlanetsConnectedTo and decides whether hop
            // distances are fully recomputed after each reconnection.
            bool connectAtEnd = true;
            bool hubsAtEnd = true;
            bool lonelyLinkAtEnd = true;

            switch (Style)
            {
                // Simple and Realistic keep the trimming pass and both hub passes.
                case MapStyle.Simple:
                case MapStyle.Realistic:
                    lonelyLinkAtEnd = false;
                    RenderMethodOriginal();
                    break;
                // The hub variants skip trimming, so their planets may keep more than four links.
                case MapStyle.Simple_Hubs:
                case MapStyle.Realistic_Hubs:
                    lonelyLinkAtEnd = false;
                    connectAtEnd = false;
                    RenderMethodOriginal();
                    break;
                // Tree places obstacles first, then grows trees repeatedly. Each pass jumps the
                // anchor to a random point and grows from the newest non-obstacle planet. When the
                // list is empty or ends with an obstacle, a single unlinked planet is placed first
                // so the tree has a root to link to.
                case MapStyle.EXP1_Tree:
                    connectAtEnd = false;
                    hubsAtEnd = false;
                    PreRenderObstacles();
                    // Equals the number of obstacles just placed, because PreRenderObstacles
                    // raises planetNumber once per obstacle.
                    int oldPlanetNumber = planetNumber;
                    while(planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet startPlanet = null;
                        while (startPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                startPlanet = planets[planets.Count - 1];
                                if (startPlanet.IsObstacle)
                                    startPlanet = null;
                            }
                            else
                                startPlanet = null;

                            if(startPlanet == null)
                                RenderMethodTree(1, 0, null);
                        }
                        // Grows a random number of branches from the start planet with a random
                        // depth budget. Each branch planet can grow its own sub-branches until the
                        // depth budget runs out.
                        RenderMethodTree(mapRandom.Next(2, 8), mapRandom.Next(2, 18), startPlanet);
                    }
                    break;
                // Spokes uses the same loop with more branches per start planet. Inside
                // RenderMethodTree, the Spokes style also draws nested branch counts from Next(0,
                // 12), and a count of 0 leaves that planet without children.
                case MapStyle.EXP1_Spokes:
                    connectAtEnd = false;
                    hubsAtEnd = false;
                    PreRenderObstacles();
                    oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet startPlanet = null;
                        while (startPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                startPlanet = planets[planets.Count - 1];
                                if (startPlanet.IsObstacle)
                                    startPlanet = null;
                            }
                            else
                                startPlanet = null;

                            if (startPlanet == null)
                                RenderMethodTree(1, 0, null);
                        }
                        RenderMethodTree(mapRandom.Next(5, 20), mapRandom.Next(0,1), startPlanet);
                    }
                    break;
                // Snake grows chains with RenderMethodLine and no side branches.
                case MapStyle.EXP1_Snake:
                    connectAtEnd = false;
                    hubsAtEnd = false;
                    PreRenderObstacles();
                    oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet startPlanet = null;
                        while (startPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                startPlanet = planets[planets.Count - 1];
                                if (startPlanet.IsObstacle)
                                    startPlanet = null;
                            }
                            else
                                startPlanet = null;

                            if (startPlanet == null)
                                RenderMethodLine(startPlanet, 0);
                        }
                        RenderMethodLine(startPlanet, 0);
                    }
                    break;
                // Vines is Snake with side trees. The BranchesEvery value drawn from Next(4, 10)
                // makes the line start small fans once enough planets are on it.
                case MapStyle.EXP1_Vines:
                    connectAtEnd = false;
                    hubsAtEnd = false;
                    PreRenderObstacles();
                    oldPlanetNumber = planetNumber;
                    while (planetNumber < NumberOfPlanets + oldPlanetNumber)
                    {
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                        Planet startPlanet = null;
                        while (startPlanet == null)
                        {
                            if (planets.Count > 0)
                            {
                                startPlanet = planets[planets.Count - 1];
                                if (startPlanet.IsObstacle)
                                    startPlanet = null;
                            }
                            else
                                startPlanet = null;

                            if (startPlanet == null)
                                RenderMethodLine(startPlanet, mapRandom.Next(4, 10));
                        }
                        RenderMethodLine(startPlanet, mapRandom.Next(4, 10));
                    }
                    break;
                // Grid places obstacles, then lays out a row-by-row lattice and links it by
                // distance in one call.
                case MapStyle.EXP1_Grid:
                    connectAtEnd = false;
                    hubsAtEnd = false;
                    PreRenderObstacles();
                    RenderMethodGrid();
                    break;
            }

            // With nothing placed there is nothing to repair. The seed, the names and the bonus
            // types are then left unset.
            if (planets.Count == 0)
                return;

            // Drops every link whose straight segment crosses the blocking circle of any third
            // planet, obstacle or not. Each pair is tested once, from the planet with the higher
            // or equal PlanetNumber. Matching links are collected first and removed after the scan
            // of planet.LinkedPlanets, so that collection does not change while it is being
            // enumerated.
            List<Planet> linksToRemove = new List<Planet>();
            foreach (Planet planet in planets)
            {
                linksToRemove.Clear();
                foreach (Planet linked in planet.LinkedPlanets)
                {
                    if (linked.PlanetNumber <= planet.PlanetNumber)
                    {
                        foreach (Planet obstacle in planets)
                        {
                            if (obstacle == planet || obstacle == linked)
                                continue;
                            if (Mat.LineIntersectsCircle(linked.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, obstacle.GalaxyLocationOriginalCenter, obstacle.GalaxyBlockingRadius))
                            {
                                linksToRemove.Add(linked);
                                break;
                            }
                        }
                    }
                }
                foreach (Planet removing in linksToRemove)
                {
                    planet.RemoveLinkedPlanet(removing);
                }
            }

            // The anchor for connectivity and starting positions is the last non-obstacle planet
            // in the list that has at least one link. If there is none, it is the last
            // non-obstacle planet. It stays null only when every planet is an obstacle.
            Planet connectedTo = null;
            for (int i = planets.Count - 1; i >= 0; i--)
            {
                if (!planets[i].IsObstacle && planets[i].LinkedPlanets.Count > 0)
                {
                    connectedTo = planets[i];
                    break;
                }
            }
            if (connectedTo == null)
            {
                for (int i = planets.Count - 1; i >= 0; i--)
                {
                    if (!planets[i].IsObstacle)
                    {
                        connectedTo = planets[i];
                        break;
                    }
                }
            }

            // First reconnect pass, without ForceLink. Stranded planets are only linked over
            // unblocked segments, and any planet still stranded keeps a distance of -1.
            EnsureAllPlanetsConnectedTo(obstacles, connectedTo, Style, false, lonelyLinkAtEnd);

            bool blocked = false;

            // Lonely links only attach to planets with at most extraChance links. A roll below 1
            // from Next(0, 100) raises that limit from one to two.
            int extraChance = 1;
            if (mapRandom.Next(0, 100) < 1)
                extraChance++;

            #region Add Lonely Links
            // Gives each weakly linked non-obstacle planet one more link, to the nearest eligible
            // planet with an unblocked segment. Hub styles treat up to 4 links as weak; the other
            // styles treat up to 1 as weak. Only Simple, Realistic and their hub variants reach
            // this code, because hubsAtEnd is false for every EXP1 style.
            if (hubsAtEnd)
            {
                foreach (Planet planet in planets)
                {
                    if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                    {
                        if (planet.LinkedPlanets.Count > 4)
                            continue;
                        if (planet.IsObstacle)
                            continue;
                    }
                    else
                    {
                        if (planet.LinkedPlanets.Count > 1 || planet.IsObstacle)
                            continue;
                    }

                    Planet addLink = null;
                    foreach (Planet otherPlanet in planets)
                    {
                        // Candidates must be non-obstacles with few links. WorkingInt caches each
                        // candidate's distance so that a farther candidate is skipped without
                        // running the blocking test.
                        if (otherPlanet.IsObstacle || otherPlanet.LinkedPlanets.Count > extraChance || otherPlanet == planet)
                            continue;
                        otherPlanet.WorkingInt = Mat.ApproxDistanceBetweenPointsMidspeed(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter);
                        // Example: if the current pick is 120 away, a candidate at 150 is skipped.
                        // A candidate at 90 replaces the pick only if no other planet's blocking
                        // circle lies on its segment.
                        if (addLink != null && addLink.WorkingInt <= otherPlanet.WorkingInt)
                            continue;
                        blocked = false;
                        foreach (Planet other2 in planets)
                        {
                            if (other2 == planet || other2 == otherPlanet)
                                continue;
                            if (Mat.LineIntersectsCircle(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, other2.GalaxyLocationOriginalCenter, other2.GalaxyBlockingRadius))
                            {
                                blocked = true;
                                break;
                            }
                        }

                        if (!blocked)
                        {
                            addLink = otherPlanet;
                        }
                    }
                    if (addLink != null)
                    {
                        addLink.AddLinkedPlanet(planet);
                    }
                }
            }
            #endregion

            #region Remove links to planets with more than 4 links
            // Only plain Simple and Realistic run this. For each non-obstacle planet with more
            // than four links, the link to its first neighbour that also has more than four is
            // removed through that neighbour. Each planet therefore loses at most one link per
            // sweep.
            if (connectAtEnd)
            {
                bool removed = true;
                while (removed)
                {
                    removed = false;
                    foreach (Planet planet in planets)
                    {
                        if (planet.LinkedPlanets.Count > 4 && !planet.IsObstacle)
                        {
                            Planet remove = null;
                            foreach (Planet link in planet.LinkedPlanets)
                            {
                                if (link.LinkedPlanets.Count > 4)
                                {
                                    remove = link;
                                    break;
                                }
                            }
                            if (remove != null)
                                remove.RemoveLinkedPlanet(planet);
                        }
                    }
                }
            }
            #endregion

            // Second reconnect pass, with ForceLink. Any planet still unreachable is linked to the
            // reachable planet with the fewest links, even when the segment is blocked.
            EnsureAllPlanetsConnectedTo(obstacles, connectedTo, Style, true, lonelyLinkAtEnd);

            // Refreshes hop distances from the anchor after all relinking. The dead-end fallback
            // of the starting-position walk below reads these distances.
            FindDistancesFromFirstPlanet(connectedTo);
            
            // Marks up to eight starting positions by walking outward from the anchor. Each step
            // marks the unmarked non-obstacle neighbours of the current planet, then moves to the
            // newly marked one with the most links. Example: an anchor with three free neighbours
            // brings the count to 4, and the walk continues from whichever of those three has the
            // most links.
            int maxStart = 1;

            Planet startingPositionPlanet = connectedTo;
            if (connectedTo != null)
                connectedTo.IsValidStartingPosition = true;
            Planet maxLinkedPlanet = startingPositionPlanet;

            while (maxStart < 8 && startingPositionPlanet != null)
            {
                maxLinkedPlanet = null;

                foreach (Planet curr in startingPositionPlanet.LinkedPlanets)
                {
                    // The cap can be reached partway through a neighbour list, which leaves the
                    // remaining neighbours unmarked.
                    if (maxStart >= 8)
                        break;
                    if (!curr.IsValidStartingPosition && !curr.IsObstacle)
                    {
                        curr.IsValidStartingPosition = true;
                        maxStart++;
                        if (maxLinkedPlanet == null || curr.LinkedPlanets.Count > maxLinkedPlanet.LinkedPlanets.Count)
                        {
                            maxLinkedPlanet = curr;
                        }
                    }
                }
                // At a dead end the walk jumps to the unmarked non-obstacle planet with the
                // smallest DistanceFromFirstPlanet, marks it, and continues from there. If no such
                // planet is left, the walk ends.
                if (maxLinkedPlanet == null)
                {
                    foreach (Planet curr in GameForm.Instance.planets)
                    {
                        if (!curr.IsObstacle && !curr.IsValidStartingPosition)
                        {
                            if (maxLinkedPlanet == null || curr.DistanceFromFirstPlanet < maxLinkedPlanet.DistanceFromFirstPlanet)
                            {
                                maxLinkedPlanet = curr;
                            }
                        }
                    }
                    if (maxLinkedPlanet != null)
                    {
                        maxLinkedPlanet.IsValidStartingPosition = true;
                        maxStart++;
                    }
                }
                startingPositionPlanet = maxLinkedPlanet;
            }

            #region Hubs
            // Gives starting positions one extra link each: in hub styles those with up to 6
            // links, in other styles those with up to 3. The target is a non-obstacle planet that
            // is not a starting position. Lower AIStrengthLevel is preferred, then the nearer
            // planet among equals, and the segment must not cross another planet's blocking
            // circle.
            if (hubsAtEnd)
            {
                foreach (Planet planet in planets)
                {
                    if (Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
                    {
                        if (planet.LinkedPlanets.Count > 6)
                            continue;
                        if (!planet.IsValidStartingPosition)
                            continue;
                    }
                    else
                    {
                        if (planet.LinkedPlanets.Count > 3 || !planet.IsValidStartingPosition)
                            continue;
                    }

                    Planet addLink = null;
                    foreach (Planet otherPlanet in planets)
                    {
                        if (otherPlanet.IsObstacle || otherPlanet == planet)
                            continue;
                        if (otherPlanet.IsValidStartingPosition)
                            continue;
                        otherPlanet.WorkingInt = Mat.ApproxDistanceBetweenPointsMidspeed(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter);
                        // A candidate is tested for blocking only when it beats the current pick.
                        // A blocked candidate leaves the pick unchanged, even if an earlier one
                        // was worse.
                        if (addLink == null || addLink.AIStrengthLevel > otherPlanet.AIStrengthLevel || (addLink.AIStrengthLevel == otherPlanet.AIStrengthLevel && addLink.WorkingInt > otherPlanet.WorkingInt))
                        {
                            blocked = false;
                            foreach (Planet other2 in planets)
                            {
                                if (other2 == planet || other2 == otherPlanet)
                                    continue;
                                if (Mat.LineIntersectsCircle(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, other2.GalaxyLocationOriginalCenter, other2.GalaxyBlockingRadius))
                                {
                                    blocked = true;
                                    break;
                                }
                            }

                            if (!blocked)
                            {
                                addLink = otherPlanet;
                            }
                        }
                    }
                    if (addLink != null)
                    {
                        addLink.AddLinkedPlanet(planet);
                    }
                }
            }
            #endregion

            // Names are drawn after all layout draws, from the same generator, so they also follow
            // the seed.
            foreach (Planet planet in planets)
            {
                planet.SetRandomName(mapRandom);
            }

            // Each starting position gets a type from BonusShipTypes. The draw is repeated until
            // the type has not been given to another starting position and is not disabled, so no
            // two starting positions share a bonus type.
            Dictionary<ShipType, bool> takenTypes = new Dictionary<ShipType, bool>();
            ShipType randomType = ShipType.None;
            foreach (Planet planet in planets)
            {
                if (planet.IsValidStartingPosition)
                {
                    randomType = DatabaseContent.BonusShipTypes[mapRandom.Next(0, DatabaseContent.BonusShipTypes.Length)];
                    while (takenTypes.ContainsKey(randomType) || DatabaseContent.IsShipTypeDisabled(randomType, false))
                    {
                        randomType = DatabaseContent.BonusShipTypes[mapRandom.Next(0, DatabaseContent.BonusShipTypes.Length)];
                    }
                    takenTypes[randomType] = true;
                    planet.StartingBonusShipType = randomType;
                }
            }
            // Records the seed that produced this map on the game.
            GameForm.Instance.MapRandomSeed = MapSeed;
            // Any client that generates its own map must rebroadcast planet control to any joinees
            if (IsFirstOnClient && !GameForm.Instance.IsGameHost)
                GameForm.Instance.QueryAllPlanetControl();
        }

        /// <summary>
        /// Lays planets on a 48-unit lattice. Each try steps 48 to the right of lastPoint; past the
        /// right edge it wraps to column 40, and past the bottom edge it goes to (40, 40). Tries
        /// that fall within a planet's placement radius plus 24 are rejected. After more than 8
        /// rejections in a row the anchor jumps to a random point, and more than 500 ends
        /// placement. Afterwards every planet is linked to nearby planets by distance.
        /// </summary>
        private void RenderMethodGrid()
        {
            lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
            while (planetNumber < NumberOfPlanets)
            {
                randPoint = new Point(lastPoint.X + 48, lastPoint.Y);
                // Example: lastPoint (960, 300) gives (1008, 300). The wrap turns it into (40,
                // 300) and lowers lastPoint to row 348. A later try uses that row only if this try
                // is rejected, because a placement copies randPoint into lastPoint.
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                {
                    randPoint.X = 40;
                    lastPoint.Y += 48;
                }
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                {
                    randPoint.Y = 40;
                    randPoint.X = 40;
                }

                hadHit = false;
                imageTypeAddendum = 1;

                // Collision detection
                // Collide with previously created planets
                if (!hadHit)
                {
                    distanceBetween = 0;
                    foreach (Planet currPlanet in planets)
                    {

                        distanceBetween = Mat.ApproxDistanceBetweenPointsMidspeed(randPoint, currPlanet.GalaxyLocationOriginalCenter);
                        if (distanceBetween < currPlanet.GalaxyPlacementRadius + 24)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }

                //generate valid coords now
                if (hadHit)
                {
                    if (hitCount > 500) //catastrophic failure
                        break;
                    if (hitCount > 8) //give up on current area
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    // Redraws Next(1, 17) as a PlanetType until the result is not a black hole, an
                    // asteroid belt or interstellar gas.
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                            pType = (PlanetType)(mapRandom.Next(1, 17));
                    p = GameForm.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);

                    // Only obstacles keep their random rotation as GalaxyRotation. Other planets
                    // get Mat.Zero but still store the BaseGalaxyRotation draw, which keeps the
                    // number of draws the same.
                    if (!p.IsObstacle)
                        rotates = false;

                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF(mapRandom.Next(0, 360));
                    p.GalaxyRotation = (rotates) ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;

                    hitCount = 0;
                }
            }

            // Linking works on a copy of the list, so the copy can be re-sorted by distance for
            // each planet without reordering planets itself.
            List<Planet> otherPlanets = new List<Planet>();
            foreach(Planet p in planets)
            {
                otherPlanets.Add(p);
            }

            foreach (Planet p in planets)
            {
                foreach (Planet o in otherPlanets)
                {
                    if (o != p)
                        o.WorkingInt = Mat.ApproxDistanceBetweenPointsMidspeed(p.GalaxyLocationOriginalCenter, o.GalaxyLocationOriginalCenter);
                }
                // Sorts ascending by the WorkingInt values just written, so links are added
                // nearest first.
                otherPlanets.Sort(delegate(Planet p1, Planet p2) { return (p1.WorkingInt.CompareTo(p2.WorkingInt)); });
                foreach (Planet o in otherPlanets)
                {
                    // Stops at the first neighbour farther than 200, or farther than 40 if that
                    // neighbour already has more than 5 links. Example: a lattice neighbour 48
                    // away with 6 links ends the scan; with 5 links it is linked and the scan goes
                    // on.
                    if ((o.WorkingInt > 40 && o.LinkedPlanets.Count > 5) || o.WorkingInt > 200)
                        break;
                    p.AddLinkedPlanet(o);
                }
            }
        }

        /// <summary>
        /// Grows a chain from LastPlanet. Each try steps 48 units from lastPoint at a random
        /// whole-degree angle and clamps the point into the map. The point is accepted only if it
        /// clears every planet's placement radius plus 24, and the segment from LastPlanet to it
        /// crosses no other planet's blocking circle. Each accepted planet links to the previous
        /// one and becomes the next parent. The method runs until NumberOfPlanets is reached or
        /// more than 500 tries in a row are rejected.
        /// </summary>
        private void RenderMethodLine(Planet LastPlanet, int BranchesEvery)
        {
            int branchCount = 0;

            while (planetNumber < NumberOfPlanets)
            {
                FInt RandomAngle = mapRandom.Next(0, 360);
                int posXChange, posYChange;

                // Example: an angle of 0 gives a step of (48, 0), and an angle of 90 gives roughly
                // (0, 48), with IntValue truncating the fixed-point result.
                FInt xChange = 48 * Mat.Cos(Mat.PI * RandomAngle / 180);
                FInt yChange = 48 * Mat.Sin(Mat.PI * RandomAngle / 180);
                posXChange = xChange.IntValue;
                posYChange = yChange.IntValue;
                randPoint = new Point(lastPoint.X + posXChange, lastPoint.Y + posYChange);

                hadHit = false;
                imageTypeAddendum = 1;

                // Clamping can pull a point back onto an existing planet near the edge; the
                // collision test below then rejects it.
                if (randPoint.X < 40)
                    randPoint.X = 40;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
                if (randPoint.Y < 40)
                    randPoint.Y = 40;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

                // Collision detection
                // Collide with previously created planets
                if (!hadHit)
                {
                    distanceBetween = 0;
                    foreach (Planet currPlanet in planets)
                    {
                        distanceBetween = Mat.ApproxDistanceBetweenPointsMidspeed(randPoint, currPlanet.GalaxyLocationOriginalCenter);
                        if (distanceBetween < currPlanet.GalaxyPlacementRadius + 24)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }

                // Make sure it doesn't block path to parent
                if (!hadHit)
                {
                    // The segment to the parent must not cross another planet. Otherwise the
                    // constructor's pruning of crossed links would remove the link about to be
                    // made.
                    if (LastPlanet != null)
                    {
                        foreach (Planet currPlanet in planets)
                        {
                            if (currPlanet != LastPlanet && Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, currPlanet.GalaxyLocationOriginalCenter, currPlanet.GalaxyBlockingRadius))
                            {
                                hadHit = true;
                                hitCount++;
                                break;
                            }
                        }
                    }
                }

                //generate valid coords now
                if (hadHit)
                {
                    // More than 500 rejections since the last success ends the chain. More than 8
                    // moves the anchor to a random point while the parent stays the same, so the
                    // next planet may sit far from the planet it links to.
                    if (hitCount > 500) //catastrophic failure
                        return;
                    if (hitCount > 8) //give up on current area
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                        pType = (PlanetType)(mapRandom.Next(1, 17));
                    p = GameForm.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);

                    if (!p.IsObstacle)
                        rotates = false;

                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF(mapRandom.Next(0, 360));
                    p.GalaxyRotation = (rotates) ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;
                    hitCount = 0;
                    
                    if(LastPlanet != null)
                        LastPlanet.AddLinkedPlanet(p);
                    // The new planet becomes the parent of the next one, which is what makes a
                    // chain rather than a star.
                    LastPlanet = p;
                    branchCount++;
                    // branchCount is not reset within a call. From the BranchesEvery-th planet on,
                    // every new planet starts a fan of between 1 and BranchesEvery children, one
                    // level deep.
                    if (BranchesEvery > 0 && branchCount >= BranchesEvery)
                    {
                        if (planetNumber < NumberOfPlanets)
                        {
                            // The fan planets link to p, and lastPoint is left at the last of
                            // them. The chain's next planet is therefore placed near that point
                            // but still links to p.
                            RenderMethodTree(mapRandom.Next(1, BranchesEvery), 0, p);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Places Branches planets around lastPoint, each linked to LastPlanet, or unlinked when it
        /// is null. It uses the same 48-unit step, clamping and collision rules as
        /// RenderMethodLine. Only accepted planets count toward Branches; rejected tries repeat.
        /// After each accepted planet with depth left, the method recurses with that planet as
        /// parent and one less depth, so the tree has at most DepthRemaining levels below this one.
        /// </summary>
        private void RenderMethodTree(int Branches, int DepthRemaining, Planet LastPlanet)
        {
            int tryBranches = 0;
            while (tryBranches < Branches)
            {
                // Checked on every try, so all levels of the recursion stop once the target count
                // is reached.
                if (planetNumber >= NumberOfPlanets)
                    return;
                FInt RandomAngle = mapRandom.Next(0, 360);
                int posXChange, posYChange;

                FInt xChange = 48 * Mat.Cos(Mat.PI * RandomAngle / 180);
                FInt yChange = 48 * Mat.Sin(Mat.PI * RandomAngle / 180);
                posXChange = xChange.IntValue;
                posYChange = yChange.IntValue;
                randPoint = new Point(lastPoint.X + posXChange, lastPoint.Y + posYChange);

                hadHit = false;
                imageTypeAddendum = 1;

                if (randPoint.X < 40)
                    randPoint.X = 40;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE;
                if (randPoint.Y < 40)
                    randPoint.Y = 40;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE;

                // Collision detection
                // Collide with previously created planets
                if (!hadHit)
                {
                    distanceBetween = 0;
                    foreach (Planet currPlanet in planets)
                    {
                        distanceBetween = Mat.ApproxDistanceBetweenPointsMidspeed(randPoint, currPlanet.GalaxyLocationOriginalCenter);
                        if (distanceBetween < currPlanet.GalaxyPlacementRadius + 24)
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }

                // Make sure it doesn't block path to parent
                if (!hadHit)
                {
                    if (LastPlanet != null)
                    {
                        foreach (Planet currPlanet in planets)
                        {
                            if (currPlanet != LastPlanet && Mat.LineIntersectsCircle(LastPlanet.GalaxyLocationOriginalCenter, randPoint, currPlanet.GalaxyLocationOriginalCenter, currPlanet.GalaxyBlockingRadius))
                            {
                                hadHit = true;
                                hitCount++;
                                break;
                            }
                        }
                    }
                }

                //generate valid coords now
                if (hadHit)
                {
                    // Trees allow more total rejections (1000) but jump the anchor sooner, after
                    // more than 4.
                    if (hitCount > 1000) //catastrophic failure
                        return;
                    if (hitCount > 4) //give up on current area
                        lastPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                }
                else
                {
                    rotates = true;
                    pType = PlanetType.BlackHole;
                    while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                        pType = (PlanetType)(mapRandom.Next(1, 17));
                    p = GameForm.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);

                    if (!p.IsObstacle)
                        rotates = false;

                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF(mapRandom.Next(0, 360));
                    p.GalaxyRotation = (rotates) ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;
                    hitCount = 0;

                    if (LastPlanet != null)
                        LastPlanet.AddLinkedPlanet(p);
                    tryBranches++;
                    // The recursion moves lastPoint to the end of the subtree. The next sibling is
                    // therefore tried near there, but it still links to LastPlanet and must pass
                    // the path check against it.
                    if (planetNumber < NumberOfPlanets && DepthRemaining > 0)
                    {
                        // Under Spokes each child draws its branch count from Next(0, 12); under
                        // other styles from Next(2, 5).
                        if (Style == MapStyle.EXP1_Spokes)
                        {
                            RenderMethodTree(mapRandom.Next(0,12), DepthRemaining - 1, p);
                        }
                        else
                        {
                            RenderMethodTree(mapRandom.Next(2, 5), DepthRemaining - 1, p);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Places black holes, asteroid belts and interstellar gas at uniform random points before
        /// the ordinary layout. Each loop rolls which type to try: a black hole at most twice, an
        /// asteroid belt once, gas up to four times. The odds for each type shrink as
        /// NumberOfPlanets grows. When a roll picks nothing, triedCount rises, and the method
        /// returns after more than 200 such rolls in a row.
        /// </summary>
        private void PreRenderObstacles()
        {
            bool renderBlackhole = false;
            bool renderAsteroids = false;
            bool renderGas = false;
            int blackholeCount = 0;
            int asteroidCount = 0;
            int gasCount = 0;
            int triedCount = 0;
            while (true)
            {
                hadHit = false;
                imageTypeAddendum = 1;
                // Example: with NumberOfPlanets at 80, a black hole needs Next(0, 80) to give 9 or
                // less, an asteroid belt 18 or less, and gas 56 or less. Each type is rolled only
                // if the earlier types were not picked.
                renderBlackhole = (blackholeCount > 1 ? false : (mapRandom.Next(0, NumberOfPlanets) > 9 ? false : true));
                renderAsteroids = (renderBlackhole ? false : (asteroidCount == 0 ? (mapRandom.Next(0, NumberOfPlanets) > 18 ? false : true) : false));
                renderGas = (renderBlackhole || renderAsteroids ? false : (gasCount > 3 ? false : (mapRandom.Next(0, NumberOfPlanets) > 56 ? false : true)));
                extraOffset = (renderBlackhole ? 70 : (renderAsteroids ? 190 : (renderGas ? 40 : 0)));

                // The type counters rise as soon as a type is chosen, before its position is
                // tested, so a rejected position still uses up that type's quota.
                if (renderBlackhole)
                {
                    pType = PlanetType.BlackHole;
                    blackholeCount++;
                }
                else if (renderAsteroids)
                {
                    pType = PlanetType.AsteroidBelt;
                    imageTypeAddendum = mapRandom.Next(1, 9);
                    asteroidCount++;
                    rotates = false;
                }
                else if (renderGas)
                {
                    pType = PlanetType.InterstellarGas;
                    imageTypeAddendum = mapRandom.Next(1, 2);
                    gasCount++;
                }
                else
                {
                    triedCount++;
                    if (triedCount > 200)
                        return;
                    continue;
                }
                // Any chosen type resets the empty-roll counter, so only consecutive empty rolls
                // lead to the return.
                triedCount = 0;
                // Generate random galaxy coords
                randPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                
                // Example: an asteroid belt has a margin of 190, so its X lands between 230 and
                // 794 and its Y between 230 and 536.
                if (randPoint.X < 40 + extraOffset)
                    randPoint.X = 40 + extraOffset;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
                if (randPoint.Y < 40 + extraOffset)
                    randPoint.Y = 40 + extraOffset;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;

                // Collision detection
                // Collide with previously created planets
                if (!hadHit)
                {
                    distanceBetween = 0;
                    minDistanceBetween = 1000000;
                    foreach (Planet currPlanet in planets)
                    {
                        distanceBetween = Mat.ApproxDistanceBetweenPointsMidspeed(randPoint, currPlanet.GalaxyLocationOriginalCenter);
                        // Required clearance grows with the obstacle type: the existing planet's
                        // placement radius plus 120 for a black hole, 80 for an asteroid belt, and
                        // 30 for gas.
                        if (distanceBetween < currPlanet.GalaxyPlacementRadius + (renderBlackhole ? 120 : (renderAsteroids ? 80 : (renderGas ? 30 : 24))))
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                    }
                }

                //generate valid coords now
                if (hadHit)
                {
                    // Rejected tries add to hitCount, and more than 1000 since the last success
                    // ends obstacle placement.
                    if (hitCount > 1000) //catastrophic failure
                        return;
                }
                else
                {
                    // rotates is set to true at this point, so every obstacle placed here keeps
                    // its random rotation.
                    rotates = true;
                    p = GameForm.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);
                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF(mapRandom.Next(0, 360));
                    p.GalaxyRotation = (rotates) ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;
                    hitCount = 0;
                    obstacles.Add(p);
                    // Raising the target along with planetNumber keeps obstacles from counting
                    // toward the planets requested.
                    NumberOfPlanets++;
                }
            }
        }

        /// <summary>
        /// Places planets and obstacles for the Simple, Realistic and hub styles. Each try either
        /// takes a uniform random point or, while a branch is active, steps 48 units from
        /// lastPoint. It rolls for an obstacle type the way PreRenderObstacles does, clamps by that
        /// type's margin, and rejects points too close to existing planets. Realistic styles link
        /// each new planet to candidates found during the collision scan, and a final pass links
        /// the other styles by distance.
        /// </summary>
        private void RenderMethodOriginal()
        {
            int branches = 0;
            bool newBranchRequired = false;
            bool renderBlackhole = false;
            bool renderAsteroids = false;
            bool renderGas = false;
            int blackholeCount = 0;
            int asteroidCount = 0;
            int gasCount = 0;
            while (planetNumber < NumberOfPlanets)
            {
                // Branch mode keeps consecutive planets close together and forms clusters; random
                // mode scatters planets over the whole map.
                if (newBranchRequired)
                {
                    FInt RandomAngle = mapRandom.Next(0, 360);
                    int posXChange, posYChange;

                    FInt xChange = 48 * Mat.Cos(Mat.PI * RandomAngle / 180);
                    FInt yChange = 48 * Mat.Sin(Mat.PI * RandomAngle / 180);
                    posXChange = xChange.IntValue;
                    posYChange = yChange.IntValue;
                    randPoint = new Point(lastPoint.X + posXChange, lastPoint.Y + posYChange);
                }
                else
                {
                    // Generate random galaxy coords
                    randPoint = new Point(mapRandom.Next(40, GALAXY_MAP_MAX_X_BASE_COORDINATE), mapRandom.Next(40, GALAXY_MAP_MAX_Y_BASE_COORDINATE));
                }
                hadHit = false;
                imageTypeAddendum = 1;
                // Unlike PreRenderObstacles, these counters only rise after a successful
                // placement, so a type can be rolled again after its position is rejected.
                renderBlackhole = (blackholeCount > 1 ? false : (mapRandom.Next(0, NumberOfPlanets) > 9 ? false : true));
                renderAsteroids = (renderBlackhole ? false : (asteroidCount == 0 ? (mapRandom.Next(0, NumberOfPlanets) > 18 ? false : true) : false));
                renderGas = (renderBlackhole || renderAsteroids ? false : ( gasCount > 3 ? false : (mapRandom.Next(0, NumberOfPlanets) > 56 ? false : true)));
                extraOffset = (renderBlackhole ? 70 : (renderAsteroids ? 190 : (renderGas ? 40 : 0)));

                if (randPoint.X < 40 + extraOffset)
                    randPoint.X = 40 + extraOffset;
                if (randPoint.X > GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset)
                    randPoint.X = GALAXY_MAP_MAX_X_BASE_COORDINATE - extraOffset;
                if (randPoint.Y < 40 + extraOffset)
                    randPoint.Y = 40 + extraOffset;
                if (randPoint.Y > GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset)
                    randPoint.Y = GALAXY_MAP_MAX_Y_BASE_COORDINATE - extraOffset;

                // Cleared on each try, so link candidates always come from the current scan only.
                shortestDistPlanet = null;
                shortestDistPlanet2 = null;
                shortestDistPlanet3 = null;

                // Collision detection
                // Collide with previously created planets
                if (!hadHit)
                {
                    distanceBetween = 0;
                    minDistanceBetween = 1000000;
                    foreach (Planet currPlanet in planets)
                    {
                        distanceBetween = Mat.ApproxDistanceBetweenPointsMidspeed(randPoint, currPlanet.GalaxyLocationOriginalCenter);
                        if (distanceBetween < currPlanet.GalaxyPlacementRadius + (renderBlackhole ? 120 : (renderAsteroids ? 80 : (renderGas ? 30 : 24))))
                        {
                            hadHit = true;
                            hitCount++;
                            break;
                        }
                        // Finds link candidates in the same scan. A non-obstacle with fewer than
                        // maxPlanetLinks links that is closer than any seen so far becomes
                        // shortestDistPlanet and shifts the earlier records down. Example:
                        // eligible planets at 300, 100, 200 and 50, in list order, end with 50,
                        // 100 and 300 in the three slots; the one at 200 is never kept.
                        if (distanceBetween < minDistanceBetween && !currPlanet.IsObstacle && currPlanet.LinkedPlanets.Count < maxPlanetLinks)
                        {
                            minDistanceBetween = distanceBetween;
                            shortestDistPlanet3 = shortestDistPlanet2;
                            shortestDistPlanet2 = shortestDistPlanet;
                            shortestDistPlanet = currPlanet;
                        }
                    }
                }

                //generate valid coords now
                if (hadHit)
                {

                    // Random-point mode gives up after more than 100000 rejections. Branch mode
                    // falls back to random points after more than 1000, and hitCount keeps
                    // counting toward the larger limit.
                    if (!newBranchRequired)
                    {
                        if (hitCount > 100000) //catastrophic failure
                            break;
                    }
                    else
                    {
                        if (hitCount > 1000) //give up on current area
                            newBranchRequired = false;
                    }
                }
                else
                {
                    rotates = true;
                    if (renderBlackhole)
                    {
                        pType = PlanetType.BlackHole;
                        blackholeCount++;
                    }
                    else if (renderAsteroids)
                    {
                        pType = PlanetType.AsteroidBelt;
                        imageTypeAddendum = mapRandom.Next(1, 9);
                        asteroidCount++;
                        rotates = false;
                    }
                    else if (renderGas)
                    {
                        pType = PlanetType.InterstellarGas;
                        imageTypeAddendum = mapRandom.Next(1, 2);
                        gasCount++;
                    }
                    else
                    {
                        pType = PlanetType.BlackHole;
                        while (pType == PlanetType.BlackHole || pType == PlanetType.AsteroidBelt || pType == PlanetType.InterstellarGas)
                            pType = (PlanetType)(mapRandom.Next(1, 17));
                    }
                    p = GameForm.Instance.AddPlanet(planetNumber, randPoint.X, randPoint.Y, pType, imageTypeAddendum);

                    if (!p.IsObstacle)
                        rotates = false;

                    p.BaseGalaxyRotation = Mat.DegreesToRadiansF(mapRandom.Next(0, 360));
                    p.GalaxyRotation = (rotates) ? p.BaseGalaxyRotation : Mat.Zero;
                    lastPoint = randPoint;
                    planetNumber++;
                    // branches counts the planets left in the current run. It starts at 0, so the
                    // first placement already draws a run length from Next(1, 16). It also decides
                    // branch mode, which is on when Next(0, 100) gives 30 or less.
                    branches--;
                    hitCount = 0;

                    if (branches <= 0)
                    {
                        newBranchRequired = mapRandom.Next(0, 100) <= 30;
                        branches = mapRandom.Next(1, 16);
                    }
                    // Obstacles raise the target so they do not count toward the requested
                    // planets, and they get no links at this point.
                    if (p.IsObstacle)
                    {
                        obstacles.Add(p);
                        NumberOfPlanets++;
                    }
                    else if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                    {
                        // The nearest candidate is always linked. The second and third are linked
                        // only when their own rolls come up above 0.
                        if (shortestDistPlanet != null)
                        {
                            p.AddLinkedPlanet(shortestDistPlanet);
                        }
                        if (shortestDistPlanet2 != null && mapRandom.Next(0, 1) > 0)
                        {
                            p.AddLinkedPlanet(shortestDistPlanet2);
                        }
                        if (shortestDistPlanet3 != null && mapRandom.Next(0, 2) > 0)
                        {
                            p.AddLinkedPlanet(shortestDistPlanet3);
                        }
                    }
                }
            }

            #region Guarantee a few links
            
            // Plain Realistic keeps only its scan-based links. The other three styles get distance
            // links here, including Realistic_Hubs, which also has scan links.
            if (Style == MapStyle.Simple || Style == MapStyle.Simple_Hubs || Style == MapStyle.Realistic_Hubs)
            {
                List<Planet> otherPlanets = new List<Planet>();
                foreach (Planet p in planets)
                {
                    otherPlanets.Add(p);
                }
                int nums = 0;

                foreach (Planet p in planets)
                {
                    // Planets already at 5 links (Simple) or 8 links (hub styles) are skipped.
                    if (Style == MapStyle.Simple)
                    {
                        if (p.LinkedPlanets.Count >= 5)
                            continue;
                    }
                    else
                    {
                        if (p.LinkedPlanets.Count >= 8)
                            continue;
                    }
                    foreach (Planet o in otherPlanets)
                    {
                        if (o != p)
                            o.WorkingInt = Mat.ApproxDistanceBetweenPointsMidspeed(p.GalaxyLocationOriginalCenter, o.GalaxyLocationOriginalCenter);
                    }
                    otherPlanets.Sort(delegate(Planet p1, Planet p2) { return (p1.WorkingInt.CompareTo(p2.WorkingInt)); });
                    nums = 0;
                    // Walks the sorted copy nearest first and adds links until one of three things
                    // happens: 4 entries (Simple) or 8 entries have been looked at, the planet
                    // reaches its link cap, or the next entry is more than 100 away.
                    foreach (Planet o in otherPlanets)
                    {
                        nums++;
                        if (Style == MapStyle.Simple)
                        {
                            if (nums > 4)
                                break;
                            if (p.LinkedPlanets.Count >= 5)
                                break;
                        }
                        else
                        {
                            if (nums > 8 || p.LinkedPlanets.Count >= 8)
                                break;
                        }
                        if (o.WorkingInt > 100)
                            break;
                        p.AddLinkedPlanet(o);
                    }
                }
            }
            #endregion
        }

        #region Map Helper Methods

        /// <summary>
        /// Writes into DistanceFromOtherPlanet the hop count from the nearest of StartingPlanets
        /// for every planet reachable over links, ignoring ownership. Planets that are not reached
        /// keep -1. HasFriendlyPathToOtherPlanet is set only on the starting planets.
        /// </summary>
        public static void FindDistancesFromOtherPlanetsNeutral(params Planet[] StartingPlanets)
        {
            List<Planet> localplanets = GameForm.Instance.planets;
            foreach (Planet planet in localplanets)
            {
                planet.DistanceFromOtherPlanet = -1;
                planet.HasFriendlyPathToOtherPlanet = false;
            }
            foreach (Planet planet in StartingPlanets)
            {
                planet.DistanceFromOtherPlanet = 0;
                planet.HasFriendlyPathToOtherPlanet = true;
            }
            int count = 0;
            int modCount = 1;
            int minCount = count + 3;
            // Round count labels the unlabeled neighbours of planets labeled count - 1, so each
            // round adds one hop. The loop ends after a round with no new labels, but never before
            // three rounds.
            while (modCount > 0 || count < minCount)
            {
                count++;
                modCount = 0;
                foreach (Planet planet in localplanets)
                {
                    // Obstacles can receive a distance from a neighbour but never pass one on.
                    if (planet.IsObstacle)
                        continue;
                    if (planet.DistanceFromOtherPlanet == count - 1)
                    {
                        foreach (Planet link in planet.LinkedPlanets)
                        {
                            if (link.DistanceFromOtherPlanet < 0)
                            {
                                link.DistanceFromOtherPlanet = count;
                                modCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes hop counts from StartingPlanets in two stages. The first stage only walks
        /// through planets that are unowned or held by the local player's team, and, unless
        /// AllowLinksNotVisibleToLocalTeam is set, known to the local team; planets it reaches get
        /// HasFriendlyPathToOtherPlanet. The second stage ignores ownership and labels the
        /// remaining planets, leaving their friendly flag false.
        /// </summary>
        public static void FindDistancesFromOtherPlanets(bool AllowLinksNotVisibleToLocalTeam, params Planet[] StartingPlanets)
        {
            List<Planet> localplanets = GameForm.Instance.planets;
            foreach (Planet planet in localplanets)
            {
                planet.DistanceFromOtherPlanet = -1;
                planet.HasFriendlyPathToOtherPlanet = false;
            }
            foreach (Planet planet in StartingPlanets)
            {
                planet.DistanceFromOtherPlanet = 0;
                planet.HasFriendlyPathToOtherPlanet = true;
            }
            int count = 0;
            int modCount = 1;
            int localPlayer = GameForm.Instance.LocalPlayerNumber;
            while (modCount > 0)
            {
                count++;
                modCount = 0;
                foreach (Planet planet in localplanets)
                {
                    if (planet.IsObstacle)
                        continue;
                    // A ControllingPlayer above 0 marks an owned planet. A planet owned outside
                    // the local team neither spreads nor receives a first-stage distance.
                    if (planet.ControllingPlayer > 0 && !Player.AreSameTeam(planet.ControllingPlayer, localPlayer))
                        continue;
                    if (!AllowLinksNotVisibleToLocalTeam)
                    {
                        if (!planet.KnownToLocalTeam())
                            continue;
                    }

                    if (planet.DistanceFromOtherPlanet == count - 1)
                    {
                        foreach (Planet link in planet.LinkedPlanets)
                        {
                            if (link.ControllingPlayer > 0 && !Player.AreSameTeam(link.ControllingPlayer, localPlayer))
                                continue;
                            if (link.DistanceFromOtherPlanet < 0)
                            {
                                link.DistanceFromOtherPlanet = count;
                                link.HasFriendlyPathToOtherPlanet = true;
                                modCount++;
                            }
                        }
                    }
                }
            }

            // The second stage restarts at round 1 and re-walks the existing labels, so a planet
            // at distance d only spreads in round d + 1. The minimum round count keeps the loop
            // from stopping early. Example: stage one reached distance 5, and no planet at
            // distance 0 to 4 has an unlabeled neighbour. Round 1 then finds nothing, and without
            // the minimum the loop would end before round 6 reaches an enemy planet next to a
            // distance-5 planet.
            int minCount = count + 3;

            count = 0;
            modCount = 1;

            while (modCount > 0 || count < minCount)
            {
                count++;
                modCount = 0;
                foreach (Planet planet in localplanets)
                {
                    if (planet.IsObstacle)
                        continue;
                    // Visibility still limits the second stage; ownership no longer does.
                    if (!AllowLinksNotVisibleToLocalTeam)
                    {
                        if (!planet.KnownToLocalTeam())
                            continue;
                    }

                    if (planet.DistanceFromOtherPlanet == count - 1)
                    {
                        foreach (Planet link in planet.LinkedPlanets)
                        {
                            if (link.DistanceFromOtherPlanet < 0)
                            {
                                link.DistanceFromOtherPlanet = count;
                                modCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes hop counts from StartingPlanet into DistanceFromFirstPlanet, with -1 for
        /// unreachable planets. A null start returns before the reset, so earlier values stay in
        /// place.
        /// </summary>
        public static void FindDistancesFromFirstPlanet(Planet StartingPlanet)
        {
            if (StartingPlanet == null)
                return;
            List<Planet> localplanets = GameForm.Instance.planets;
            foreach (Planet planet in localplanets)
            {
                planet.DistanceFromFirstPlanet = -1;
            }
            StartingPlanet.DistanceFromFirstPlanet = 0;
            int count = 0;
            int modCount = 1;
            // Uses layered rounds, each scanning the whole list, so the cost grows with the number
            // of planets times the greatest distance.
            while (modCount > 0)
            {
                count++;
                modCount = 0;
                foreach (Planet planet in localplanets)
                {
                    if (planet.IsObstacle)
                        continue;
                    if (planet.DistanceFromFirstPlanet == count - 1)
                    {
                        foreach (Planet link in planet.LinkedPlanets)
                        {
                            if (link.DistanceFromFirstPlanet < 0)
                            {
                                link.DistanceFromFirstPlanet = count;
                                modCount++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links every non-obstacle planet that has no path to ConnectedTo onto the reachable part
        /// of the graph. Realistic styles pick the nearest reachable planet with an unblocked
        /// segment. Simple, Simple_Hubs, Spokes and Tree pick the reachable planet with the fewest
        /// links and an unblocked segment. Other styles make no pick at this step. With ForceLink,
        /// a planet left without a pick is joined to the reachable planet with the fewest links,
        /// regardless of blocking.
        /// </summary>
        public static void EnsureAllPlanetsConnectedTo(List<Planet> Obstacles, Planet ConnectedTo, MapStyle Style, bool ForceLink, bool Recalculate)
        {
            List<Planet> localplanets = GameForm.Instance.planets;
            //Ensure all planets are connected to One-Source Planets
            FindDistancesFromFirstPlanet(ConnectedTo);

            Planet closestPlanet;
            bool blocked = false;
            foreach (Planet planet in localplanets)
            {
                // Planets are handled in list order, so a planet linked earlier in this pass
                // counts as reachable for later ones.
                if (planet.DistanceFromFirstPlanet < 0 && !planet.IsObstacle)
                {
                    closestPlanet = null;
                    if (Style == MapStyle.Realistic || Style == MapStyle.Realistic_Hubs)
                    {
                        foreach (Planet otherPlanet in localplanets)
                        {
                            if (!otherPlanet.IsObstacle && otherPlanet.DistanceFromFirstPlanet >= 0 && otherPlanet != planet)
                            {
                                otherPlanet.WorkingInt = Mat.ApproxDistanceBetweenPointsMidspeed(planet.GalaxyLocationOriginalCenter, otherPlanet.GalaxyLocationOriginalCenter);
                                // Distance alone decides here. A closer candidate replaces the
                                // pick only if no third planet's blocking circle lies on the
                                // segment.
                                if (closestPlanet == null || closestPlanet.WorkingInt > otherPlanet.WorkingInt)
                                {
                                    blocked = false;
                                    foreach (Planet other2 in localplanets)
                                    {
                                        if (other2 == planet || other2 == otherPlanet)
                                            continue;
                                        if (Mat.LineIntersectsCircle(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, other2.GalaxyLocationOriginalCenter, other2.GalaxyBlockingRadius))
                                        {
                                            blocked = true;
                                            break;
                                        }
                                    }

                                    if (!blocked)
                                    {
                                        closestPlanet = otherPlanet;
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        switch (Style)
                        {
                            case MapStyle.Simple:
                            case MapStyle.Simple_Hubs:
                            case MapStyle.EXP1_Spokes:
                            case MapStyle.EXP1_Tree:
                                // Recomputed before each stranded planet, because a link made
                                // earlier in this pass may already have brought this planet in
                                // through its cluster. Without Recalculate, that earlier link does
                                // not mark the cluster.
                                FindDistancesFromFirstPlanet(ConnectedTo);
                                if (planet.DistanceFromFirstPlanet >= 0)
                                {
                                    continue;
                                }

                                foreach (Planet otherPlanet in localplanets)
                                {

                                    if (!otherPlanet.IsObstacle && otherPlanet.DistanceFromFirstPlanet >= 0 && otherPlanet != planet)
                                    {
                                        // The candidate with fewer links wins, and ties keep the
                                        // earlier planet in list order.
                                        if (closestPlanet == null || closestPlanet.LinkedPlanets.Count > otherPlanet.LinkedPlanets.Count)
                                        {
                                            blocked = false;
                                            foreach (Planet other2 in localplanets)
                                            {
                                                if (other2 == planet || other2 == otherPlanet)
                                                    continue;
                                                if (Mat.LineIntersectsCircle(otherPlanet.GalaxyLocationOriginalCenter, planet.GalaxyLocationOriginalCenter, other2.GalaxyLocationOriginalCenter, other2.GalaxyBlockingRadius))
                                                {
                                                    blocked = true;
                                                    break;
                                                }
                                            }

                                            if (!blocked)
                                            {
                                                closestPlanet = otherPlanet;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    if (closestPlanet == null)
                    {
                        // Forced links skip the blocking test, so they can cross other planets.
                        if (ForceLink)
                        {
                            foreach (Planet otherPlanet in localplanets)
                            {
                                if (!otherPlanet.IsObstacle && otherPlanet.DistanceFromFirstPlanet >= 0 && otherPlanet != planet)
                                {
                                    if (closestPlanet == null || closestPlanet.LinkedPlanets.Count > otherPlanet.LinkedPlanets.Count)
                                    {
                                        closestPlanet = otherPlanet;
                                    }
                                }
                            }
                        }
                    }

                    if (closestPlanet != null)
                    {
                        closestPlanet.AddLinkedPlanet(planet);
                        // With Recalculate, the whole graph is walked again, which also marks the
                        // stranded planet's own cluster as reachable. Without it, only this planet
                        // gets closest's distance plus one, and its linked neighbours are not
                        // updated at this point.
                        if (Recalculate)
                            FindDistancesFromFirstPlanet(ConnectedTo);
                        else
                            planet.DistanceFromFirstPlanet = closestPlanet.DistanceFromFirstPlanet + 1;
                    }
                    else
                    {
                        // A planet with no pick keeps -1, so the caller's later ForceLink pass can
                        // still join it.
                        planet.DistanceFromFirstPlanet = -1;
                    }
                }
            }
        }

        #endregion
    }
}
