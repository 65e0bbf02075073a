/*
 * Generates the resource and decorative objects on each non-obstacle planet of a new map, and
 * plays or stops named sounds for the form. PopulateJunk walks the planets twice. The first walk
 * places energy capsules with scattered junk and links wormholes. The second walk places crystal
 * deposits ringed by rocks, keeping each one clear of objects already on the planet. All
 * randomness comes from generators seeded with MapRandomSeed, so the same seed gives the same
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
    public partial class GameForm : Form
    {
        /// <summary>
        /// Returns the entry of energyImages that currentEnergyImage selects, so every caller sees
        /// the picture change when that index changes.
        /// </summary>
        public static GameImage energyImage
        {
            get
            {
                return energyImages[currentEnergyImage];
            }
        }
        public static GameImage gatherPointImage
        {
            get
            {
                return gatherPointImages[currentGatherPointImage];
            }
        }

        /// <summary>
        /// PopulateMinor adds the small junk and rock objects around each cluster. CallNumber 1 is
        /// the main pass; a higher value marks the extra pass, which skips wormholes and coloring
        /// and draws cluster counts only from subrnd.
        /// </summary>
        public void PopulateJunk(bool PopulateMinor, int CallNumber)
        {
            int startingHumanPlayers = Options.OriginalStartingHumanPlayers;
            // The three generators share one seed but advance independently: rnd drives major
            // placement, subrnd the player-based extra counts, and subsubrnd the minor decoration
            // and coloring. Because minor objects draw only from subsubrnd, turning PopulateMinor
            // off leaves capsule, wormhole and deposit positions unchanged.
            MersenneTwister rnd = new MersenneTwister(MapRandomSeed);
            MersenneTwister subrnd = new MersenneTwister(MapRandomSeed);
            MersenneTwister subsubrnd = new MersenneTwister(MapRandomSeed);

            int crystalClusters;
            int crystalsInCluster;
            int whichRock;
            Point pos;
            Point j;

            ForegroundObject j2;

            FInt rot = Mat.Zero;

            bool needToFindLocation = false;

            int numTries = 0;

            bool IsHomePlanet = false;

            List<ForegroundObject> ExistingObjects = new List<ForegroundObject>();

            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;

                IsHomePlanet = p.WasOriginallyHomePlanet;

                // Wormholes keep clear of this list, which holds only the planet's capsules and
                // wormholes, never minor junk.
                ExistingObjects.Clear();

                //crystal capsules
                if (CallNumber > 1)
                    crystalClusters = subrnd.Next(0, startingHumanPlayers);
                else if (IsHomePlanet)
                    crystalClusters = rnd.Next(4, 10);
                else
                {
                    // On ordinary planets, a base count from rnd is raised by a subrnd draw
                    // bounded by the original number of starting human players.
                    crystalClusters = rnd.Next(0, 5);
                    if (startingHumanPlayers > 1)
                        crystalClusters += subrnd.Next(0, startingHumanPlayers);
                }

                for (int crystalClusterNumber = 0; crystalClusterNumber < crystalClusters; crystalClusterNumber++)
                {
                    pos = Mat.GetRandomPointFromCircleCenter(rnd, new Point(0, 0), Configuration.MinJunkPlacement, Configuration.MaxJunkPlacement);

                    crystalsInCluster = rnd.Next(20, 150);

                    // Cluster spread grows with its crystal count. For example, 100 crystals times
                    // a factor of 10 gives a radius of 1000 around pos, and both the capsule and
                    // its junk land inside that radius.
                    int radius = crystalsInCluster * rnd.Next(5, 20);

                    j = Mat.GetRandomPointFromCircleCenter(rnd, pos, 0, radius);

                    rot = Mat.DegreesToRadiansF(rnd.Next(0, 360));

                    j2 = DatabaseContent.GetNewReusableObject(j.X, j.Y, p, ForegroundObjectType.EnergyCapsule);

                    ExistingObjects.Add(j2);

                    if (PopulateMinor)
                    {
                        for (int crystal = 0; crystal < crystalsInCluster; crystal++)
                        {
                            // The drawn number builds a Junk enum member name; Enum.Parse throws
                            // if no member has that name.
                            whichRock = subsubrnd.Next(1, 39);

                            j = Mat.GetRandomPointFromCircleCenter(subsubrnd, pos, 0, radius);

                            rot = Mat.DegreesToRadiansF(subsubrnd.Next(0, 360));

                            j2 = DatabaseContent.GetNewReusableObject(j.X, j.Y, p, (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Junk" + whichRock));

                            j2.Rotation = rot;
                        }
                    }
                }

                // Wormholes are placed only in the main pass, so the extra pass does not link
                // planets again.
                if (CallNumber <= 1)
                {
                    //wormholes
                    foreach (Planet p2 in p.LinkedPlanets)
                    {
                        needToFindLocation = true;

                        j = new Point(0, 0);
                        numTries = 0;

                        while (needToFindLocation)
                        {
                            j = Mat.GetRandomPointFromCircleCenter(rnd, new Point(0, 0), Configuration.MinWormholePlacement, Configuration.MaxWormholePlacement);

                            needToFindLocation = false;

                            foreach (ForegroundObject fg in ExistingObjects)
                            {
                                // The spacing rule relaxes as numTries grows, which is what lets
                                // the loop end. Another wormhole must be 12000 away on tries 0–2,
                                // 6000 on tries 3–4, 1200 on tries 5–9 and 600 after that, while a
                                // capsule needs only 200. For example, a point 800 from a wormhole
                                // is rejected on try 7 but accepted on try 10.
                                if (Mat.ApproxDistanceBetweenPointsMidspeed(fg.LocationCenter, j) < (fg.Type == ForegroundObjectType.Wormhole ? (numTries < 3 ? 12000 : numTries < 5 ? 6000 : (numTries < 10 ? 1200 : 600)) : 200))
                                {
                                    needToFindLocation = true;
                                    break;
                                }
                            }
                            numTries++;
                        }

                        j2 = DatabaseContent.GetNewReusableObject(j.X, j.Y, p, ForegroundObjectType.Wormhole);
                        j2.WormholeEndpoint = p2;

                        ExistingObjects.Add(j2);
                    }
                }

                // Processes pending window messages between planets so the form keeps responding
                // during generation.
                Application.DoEvents();
            }


            //crystal deposits

            foreach (Planet p in planets)
            {
                if (p.IsObstacle)
                    continue;

                IsHomePlanet = p.WasOriginallyHomePlanet;

                ExistingObjects.Clear();

                // Deposits must avoid the planet's current wormholes and capsules, so the list is
                // refilled from the planet's own collections.
                foreach (ForegroundObject q in p.FgWormholes)
                    ExistingObjects.Add(q);
                foreach (ForegroundObject q in p.FgEnergyCapsules)
                    ExistingObjects.Add(q);

                if (CallNumber > 1)
                    crystalClusters = subrnd.Next(0, startingHumanPlayers);
                else if (IsHomePlanet)
                {
                    // Home planets are topped up toward twelve objects. With 7 capsules the base
                    // is 5, and rnd draws from 5 upward. The count is never below 2, so a planet
                    // with 11 capsules still gets at least two deposits.
                    crystalClusters = 12 - p.FgEnergyCapsules.Count;
                    crystalClusters = rnd.Next(crystalClusters, crystalClusters + 2);
                    if (crystalClusters < 2)
                        crystalClusters = 2;
                }
                else
                {
                    crystalClusters = rnd.Next(0, 5);
                    if (startingHumanPlayers > 1)
                        crystalClusters += subrnd.Next(0, startingHumanPlayers);
                }
                
                for (int crystalClusterNumber = 0; crystalClusterNumber < crystalClusters; crystalClusterNumber++)
                {
                    needToFindLocation = true;

                    pos = new Point(0, 0);
                    numTries = 0;

                    while (needToFindLocation)
                    {
                        pos = Mat.GetRandomPointFromCircleCenter(rnd, new Point(0, 0), Configuration.MinCrystalPlacement, Configuration.MaxCrystalPlacement);
                        
                        needToFindLocation = false;
                        
                        foreach (ForegroundObject fg in ExistingObjects)
                        {
                            // This uses the same relaxing scheme as wormholes, but against every
                            // existing object: 6000 at first, 3000 from try 3, 1200 from try 5,
                            // and 600 from try 10.
                            if (Mat.ApproxDistanceBetweenPointsMidspeed(fg.LocationCenter, pos) < (numTries < 3 ? 6000 : (numTries < 5 ? 3000 : (numTries < 10 ? 1200 : 600))))
                            {
                                needToFindLocation = true;
                                break;
                            }
                        }
                        numTries++;
                    }

                    crystalsInCluster = rnd.Next(20, 50);

                    // Unlike capsules, a deposit sits exactly at pos, and its rocks fall in a
                    // tighter circle. For example, 30 crystals times 4 gives a radius of 120.
                    int radius = crystalsInCluster * rnd.Next(3, 6);

                    j = pos;

                    j2 = DatabaseContent.GetNewReusableObject(j.X, j.Y, p, ForegroundObjectType.CrystalDeposit);

                    ExistingObjects.Add(j2);

                    if (PopulateMinor)
                    {
                        for (int crystal = 0; crystal < crystalsInCluster; crystal++)
                        {
                            whichRock = subsubrnd.Next(1, 13);

                            j = Mat.GetRandomPointFromCircleCenter(subsubrnd, pos, 0, radius);

                            rot = Mat.DegreesToRadiansF(subsubrnd.Next(0, 360));

                            j2 = DatabaseContent.GetNewReusableObject(j.X, j.Y, p, (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Rock" + whichRock));

                            j2.Rotation = rot;
                        }
                    }

                }
                Application.DoEvents();
            }

            // Colors and starfield styles are assigned once, at the end of the main pass, and only
            // when minor content is populated.
            if (PopulateMinor && CallNumber == 1)
            {
                List<Planet> pToRandomize = new List<Planet>();
                foreach (Planet p in planets)
                {
                    if (p.IsObstacle)
                        continue;
                    pToRandomize.Add(p);
                }
                // The same list goes through Randomize four times with subsubrnd, and the
                // resulting order decides which planet gets which color and style.
                Configuration.Randomize(pToRandomize, subsubrnd);
                Configuration.Randomize(pToRandomize, subsubrnd);
                Configuration.Randomize(pToRandomize, subsubrnd);
                Configuration.Randomize(pToRandomize, subsubrnd);

                int style = subsubrnd.Next(1, 14000000);

                // Only the first planet gets a random color; the loop then calls SetNextColor on
                // each planet in list order.
                if (pToRandomize.Count > 0)
                    pToRandomize[0].SetRandomColor(subsubrnd);

                foreach (Planet p in pToRandomize)
                {
                    p.SetNextColor();

                    p.StarfieldStyle = style;
                    // Consecutive planets get consecutive style numbers, wrapping from 14000000
                    // back to 1. For example, a start of 13999999 yields 13999999, 14000000, 1, 2.
                    style++;
                    if (style > 14000000)
                        style = 1;
                    Application.DoEvents();

                }

                Starfield.PopulateGalaxyFlavorImages();

                // Recursion goes at most one level. The second call, with CallNumber 2, reseeds
                // the generators, adds extra capsules and deposits per planet, and then fails the
                // CallNumber == 1 check above.
                if (CallNumber < 2 && startingHumanPlayers >= 3)
                {
                    PopulateJunk(PopulateMinor, CallNumber + 1);
                }
            }
        }

        /// <summary>
        /// Returns quietly when the name is empty, sound is disabled or a unit relative chart is
        /// being exported. An unknown name throws with a localized message that names the file.
        /// </summary>
        public void PlaySound(string Filename, SoundType Type)
        {
            if (Filename == "" || GameSettings.DisableSound || IsExportingUnitRelativeChart)
                return;
            if (sounds.ContainsKey(Filename))
                sounds[Filename].Play(Type);
            else
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
        }

        /// <summary>
        /// Uses the same guards and lookup as PlaySound and passes the type to the group's Play.
        /// </summary>
        public void PlaySoundIfNotPlaying(string Filename, SoundType Type)
        {
            if (Filename == "" || GameSettings.DisableSound || IsExportingUnitRelativeChart)
                return;
            if (sounds.ContainsKey(Filename))
            {
                GameSoundGroup g = sounds[Filename];

                g.Play(Type);
            }
            else
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
        }

        /// <summary>
        /// Unlike the play methods, this ignores DisableSound and the export flag, so a sound can
        /// be stopped under any settings. Stop is followed by ResetToStart on the same group.
        /// </summary>
        public void StopSound(string Filename)
        {
            if (Filename == "")
                return;
            if (sounds.ContainsKey(Filename))
            {
                sounds[Filename].Stop();
                sounds[Filename].ResetToStart();
            }
            else
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
        }
    }
}
