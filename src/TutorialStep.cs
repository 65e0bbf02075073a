/*
 * Drives one step of a scripted tutorial. Each instance is built for a tutorial number, a level
 * and a step number. ProcessStep picks a routine by tutorial number, and that routine picks a case
 * by step number. A case either sets up the world once and sets IsComplete, or posts instruction
 * lines to the local player's messages and ends with EndMessages and a completion test.
 * EndMessages sets HasSetMessage, so calling ProcessStep again on the same instance re-evaluates
 * the test and refreshes only the status line instead of duplicating the instructions. Shared
 * helpers grant resources, queue inbound waves and place units through
 * GameForm.Instance.AddFgObject, using lazily cached planet and player references.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Holds the step's identity, its outcome flags and cached world references; the three numbers
    /// are assigned only by the constructor within this class.
    /// </summary>
    public class TutorialStep
    {
        /// <summary>
        /// Selects the routine (0 to 3), InternalStepNumber selects the case inside it, and
        /// TutorialLevel only decides which planet EnemyPlanet resolves to.
        /// </summary>
        public int InternalTutorialNumber;
        public int InternalStepNumber;
        public int TutorialLevel;
        /// <summary>
        /// Several steps gate one-time actions such as grants, spawns, waves and teleports on this
        /// being false; nothing in this class assigns it.
        /// </summary>
        public bool IsProcessing;
        /// <summary>
        /// Set to true by setup steps, by one step that posts nothing, and by any step number a
        /// routine has no case for.
        /// </summary>
        public bool IsComplete;
        /// <summary>
        /// Mirrors the last completion test passed to EndMessages, so it can turn false again if a
        /// condition stops holding on a later call.
        /// </summary>
        public bool IsWaitingForEnterKey;

        /// <summary>
        /// Backing fields for the lazily resolved properties below; each is filled on first read
        /// and reused, so later changes to GameForm.Instance.planets or players are not seen by
        /// this instance.
        /// </summary>
        private Player localPlayer;
        private Planet primaryPlanet;
        private Planet enemyPlanet;
        private Planet planetToTake;
        /// <summary>
        /// Set by EndMessages and never reset in this class; once true, only lines tagged "E" are
        /// still accepted, which stops the instructions from being posted again on repeated calls.
        /// </summary>
        private bool HasSetMessage;

        /// <summary>
        /// Key prefix for SetTutorialMessageFromFile; a step sets it before reading numbered lines,
        /// and it stays with the instance between calls.
        /// </summary>
        public string FromFilePrefix = "";

        /// <summary>
        /// Shared public statics; changing one affects the colour of lines posted afterwards by
        /// every step, while lines already posted keep the value they were given.
        /// </summary>
        public static int CommandColor = Configuration.ColorYellow;
        public static int StepColor = Configuration.ColorGold;
        public static int TipColor = Configuration.ColorLime;
        public static string TipPrefix = "     ";
        public static string StepPrefix = "     ";

        /// <summary>
        /// Static scratch lists shared by all instances and cleared at the start of each use, so
        /// their contents only mean anything within a single helper call.
        /// </summary>
        private static List<ForegroundObjectType> randomTypes = new List<ForegroundObjectType>();
        private static List<ForegroundObject> validWormholes = new List<ForegroundObject>();

        /// <summary>
        /// Argument order is tutorial, level, step, which differs from the field declaration order;
        /// swapping the last two would pick the wrong case.
        /// </summary>
        public TutorialStep(int InternalTutorialNumber, int TutorialLevel, int InternalStepNumber)
        {
            this.InternalTutorialNumber = InternalTutorialNumber;
            this.TutorialLevel = TutorialLevel;
            this.InternalStepNumber = InternalStepNumber;
        }

        /// <summary>
        /// Dispatches on the tutorial number. A number outside 0 to 3 returns without touching
        /// IsComplete or IsWaitingForEnterKey.
        /// </summary>
        public void ProcessStep()
        {
            switch (InternalTutorialNumber)
            {
                case 0:
                    ProcessBasicTutorialOne();
                    return;
                case 1:
                    ProcessBasicTutorialTwo();
                    return;
                case 2:
                    ProcessBasicTutorialThree();
                    return;
                case 3:
                    ProcessIntermediateTutorial();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// First basic tutorial: step 0 prepares the map, steps 1 to 14 post lines and a completion
        /// test, and any higher step number marks the step complete.
        /// </summary>
        private void ProcessBasicTutorialOne()
        {
            switch (InternalStepNumber)
            {
                case 0:
                    {
                        // Clears every unit of every player except command stations before the
                        // lone scout is placed at the home station.
                        RemoveAllExistingShips();
                        System.Drawing.Point StationLocation = PrimaryPlanet.OrbitalCommandStation.LocationCenter;
                        AddShip(StationLocation.X, StationLocation.Y, PrimaryPlanet, ForegroundObjectType.ArmoredScout, LocalPlayer.Number);
                        RevealPlanet(EnemyPlanet);
                        // Setup steps set IsComplete instead of calling EndMessages, so they post
                        // no lines and no status line.
                        IsComplete = true;
                        return;
                    }
                case 1:
                    // Each SetTutorialMessageFromFile call below looks up FromFilePrefix joined
                    // with its index, so index 3 here reads the key Bas_1Wel_3; the prefix must be
                    // set before those calls.
                    FromFilePrefix = "Bas_1Wel_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    SetTutorialMessageFromFile(4);
                    // Passing true reports the step done on its first call; nothing is required
                    // except the player moving on.
                    EndMessages(true);
                    return;
                case 2:
                    FromFilePrefix = "Bas_Home_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(TipColor, 2);
                    EndMessages(true);
                    return;
                case 3:
                    FromFilePrefix = "Bas_SelScout_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(StepColor, 2);
                    SetTutorialMessageFromFile(3);
                    // Completes once an ArmoredScout is among the selected units of
                    // GameForm.Instance.CurrentPlanet; units on other planets are not examined.
                    EndMessages(IsTypeSelected(ForegroundObjectType.ArmoredScout));
                    return;
                case 4:
                    FromFilePrefix = "Bas_ZoomOut_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    SetTutorialMessageFromFile(4);
                    SetTutorialMessageFromFile(CommandColor, 5);
                    SetTutorialMessageFromFile(6);
                    // Requires Direct3DWrapper.Zoom to equal MaxZoom exactly; any zoom short of
                    // the maximum keeps the status line at the incomplete text.
                    EndMessages(Direct3DWrapper.Zoom == Direct3DWrapper.MaxZoom);
                    return;
                case 5:
                    FromFilePrefix = "Bas_ZoomInfo_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(TipColor, 2);
                    SetTutorialMessageFromFile(3);
                    SetTutorialMessageFromFile(TipColor, 4);
                    EndMessages(true);
                    return;
                case 6:
                    {
                        FromFilePrefix = "Bas_MovScout_";
                        SetTutorialMessageFromFile(1);
                        // Lines that embed a planet name are assembled from two keys around
                        // EnemyPlanet.Name and passed to SetTutorialMessage directly, so
                        // FromFilePrefix plays no part in them.
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_2b"));
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_MovScout_3b"));
                        SetTutorialMessageFromFile(StepColor, 4);
                        // IsTypeMoving only sees local ships on CurrentPlanet with a destination.
                        // For a moving scout the test measures its destination, and for a still
                        // one its current position.
                        bool IsAtWormhole = IsTypeMoving(ForegroundObjectType.ArmoredScout);
                        if (IsAtWormhole)
                        {
                            ForegroundObject Scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                            // Both branches measure against the wormhole in PrimaryPlanet whose
                            // endpoint is EnemyPlanet, with 1000 as the cutoff: a distance of 1000
                            // passes and 1001 fails. FindWormholeLocationIn gives (0,0) when no
                            // such wormhole exists.
                            int Distance = Mat.ApproxDistanceBetweenPointsFast(Scout.DestinationPoint, FindWormholeLocationIn(PrimaryPlanet, EnemyPlanet));
                            if (Distance > 1000)
                            {
                                IsAtWormhole = false;
                            }
                        }
                        else
                        {
                            ForegroundObject Scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                            int Distance = Mat.ApproxDistanceBetweenPointsFast(Scout.LocationCenter, FindWormholeLocationIn(PrimaryPlanet, EnemyPlanet));
                            // A scout that has already stopped within 1000 of the wormhole also
                            // counts, so the step still completes after the move has finished.
                            if (Distance <= 1000)
                            {
                                IsAtWormhole = true;
                            }
                        }
                        EndMessages(IsAtWormhole);
                        return;
                    }
                case 7:
                    FromFilePrefix = "Bas_GalMap_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(3);
                    // Completes while the galaxy view flag is on; if the view is switched back,
                    // the next call shows the incomplete status again.
                    EndMessages(GameForm.Instance.ShowGalaxyView);
                    return;
                case 8:
                    FromFilePrefix = "Bas_GalInfo_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    EndMessages(GameForm.Instance.ShowGalaxyView);
                    return;
                case 9:
                    FromFilePrefix = "Bas_SwitchView_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    SetTutorialMessageFromFile(4);
                    // The opposite test to the previous two steps: the step completes only while
                    // the galaxy view flag is off.
                    EndMessages(!GameForm.Instance.ShowGalaxyView);
                    return;
                case 10:
                    {
                        FromFilePrefix = "Bas_Scouting_";
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_1b"));
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessageFromFile(3);
                        SetTutorialMessageFromFile(CommandColor, 4);
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5a") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5b") + EnemyPlanet.Name + Language.CurrentTutorialSteps.GetValue("Bas_Scouting_5c"));
                        // Either a local scout on CurrentPlanet with a wormhole command targeting
                        // EnemyPlanet, or a local scout already listed on EnemyPlanet, satisfies
                        // the step. A scout that arrives before the check runs therefore does not
                        // block it.
                        bool IsScouting = IsTypeMovingToPlanet(ForegroundObjectType.ArmoredScout, EnemyPlanet) || IsTypeOnPlanet(ForegroundObjectType.ArmoredScout, EnemyPlanet);
                        EndMessages(IsScouting);
                        return;
                    }
                case 11:
                    FromFilePrefix = "Bas_BackToGalMap_";
                    SetTutorialMessageFromFile(1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    EndMessages(GameForm.Instance.ShowGalaxyView);
                    return;
                case 12:
                    {
                        FromFilePrefix = "Bas_Priority_";
                        SetTutorialMessageFromFile(1);
                        SetTutorialMessageFromFile(CommandColor, 2);
                        // Needs the local player's priority entry for EnemyPlanet to be exactly 9
                        // and the input mode to be anything other than PlanetPriority.
                        bool IsPrioritySet = EnemyPlanet.PlanetPriorities[LocalPlayer.Number] == 9 && GameForm.Instance.InputMode != InputMode.PlanetPriority;
                        EndMessages(IsPrioritySet);
                        return;
                    }
                case 13:
                    {
                        // On calls made while IsProcessing is false, moves the local scout
                        // straight onto EnemyPlanet, at the wormhole leading back to
                        // PrimaryPlanet, and clears its commands. The reference check keeps a
                        // scout that is already there from being moved again.
                        if (!IsProcessing)
                        {
                            ForegroundObject Scout = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.ArmoredScout);
                            if ((object)Scout.CurrentPlanet != (object)EnemyPlanet)
                            {
                                Scout.SetCurrentPlanet(EnemyPlanet, true, true);
                                Scout.LocationCenter = FindWormholeLocationIn(EnemyPlanet, PrimaryPlanet);
                                Scout.ClearCommands(true, false, false);
                            }
                        }
                        FromFilePrefix = "Bas_GoToEnemy_";
                        SetTutorialMessageFromFile(1);
                        SetTutorialMessageFromFile(TipColor, 2);
                        SetTutorialMessageFromFile(CommandColor, 3);
                        // Completes when CurrentPlanet is EnemyPlanet by reference and the galaxy
                        // view is off.
                        bool IsViewingEnemy = (object)EnemyPlanet == (object)GameForm.Instance.CurrentPlanet && !GameForm.Instance.ShowGalaxyView;
                        EndMessages(IsViewingEnemy);
                        return;
                    }
                case 14:
                    FromFilePrefix = "Bas_1Closing_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    EndMessages(true);
                    return;
                default:
                    IsComplete = true;
                    return;
            }
        }

        /// <summary>
        /// Second basic tutorial, covering economy buildings and research; step 0 prepares the map,
        /// step 7 completes silently, and unknown step numbers mark completion.
        /// </summary>
        private void ProcessBasicTutorialTwo()
        {
            switch (InternalStepNumber)
            {
                case 0:
                    // Removes SpaceDock units of any player on every planet before the economy
                    // steps run.
                    RemoveAllShipsOfType(ForegroundObjectType.SpaceDock);
                    IsComplete = true;
                    return;
                case 1:
                    FromFilePrefix = "Bas_2Wel_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    EndMessages(true);
                    return;
                case 2:
                    FromFilePrefix = "Bas_RIndicate_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(4);
                    EndMessages(true);
                    return;
                case 3:
                    FromFilePrefix = "Bas_BuildLab_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    // Inserts the local player's current LastKnowledgePerEvent between two keyed
                    // fragments. The value is read only on the call that posts the lines, because
                    // later calls skip non-status lines.
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3a") + LocalPlayer.LastKnowledgePerEvent + Language.CurrentTutorialSteps.GetValue("Bas_BuildLab_3b"));
                    SetTutorialMessageFromFile(StepColor, 4);
                    // Needs more than one local ScienceLab across all planets, so at least two; a
                    // single lab leaves the step incomplete.
                    EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.ScienceLab).Count > 1);
                    return;
                case 4:
                    FromFilePrefix = "Bas_BuildEng_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(StepColor, 4);
                    // At least five local EngineerDrone units anywhere; four keeps the step
                    // waiting.
                    EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EngineerDrone).Count >= 5);
                    return;
                case 5:
                    FromFilePrefix = "Bas_MetalPoor_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(3);
                    EndMessages(true);
                    return;
                case 6:
                    FromFilePrefix = "Bas_BuildMetl_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(StepColor, 2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    // Any single local MetalHarvester on any planet completes the step.
                    EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MetalHarvester).Count > 0);
                    return;
                // Sets IsComplete without posting anything, so this step passes straight on.
                case 7:
                    IsComplete = true;
                    return;
                case 8:
                    FromFilePrefix = "Bas_BuildCrys_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(StepColor, 4);
                    SetTutorialMessageFromFile(5);
                    // Four or more local CrystalHarvester units anywhere are needed.
                    EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.CrystalHarvester).Count >= 4);
                    return;
                case 9:
                    {
                        if (!IsProcessing)
                        {
                            // Raises the home planet's knowledge record to 2000 and credits the
                            // difference to StoredKnowledge: with 600 recorded, 1400 is added and
                            // the record becomes 2000. A record above 2000 gives a negative
                            // difference and lowers StoredKnowledge.
                            int KnowledgeBonus = 2000 - LocalPlayer.KnowledgeFromPlanets[PrimaryPlanet.PlanetNumber];
                            LocalPlayer.StoredKnowledge += KnowledgeBonus;
                            LocalPlayer.KnowledgeFromPlanets[PrimaryPlanet.PlanetNumber] = 2000;
                        }
                        FromFilePrefix = "Bas_MoveLabs_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        // The figure is formatted with the current culture's group separator, for
                        // example 2,000, and matches the amount granted above.
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_MoveLabs_2a") + 2000.ToString("#,##0") + Language.CurrentTutorialSteps.GetValue("Bas_MoveLabs_2b"));
                        SetTutorialMessageFromFile(CommandColor, 3);
                        SetTutorialMessageFromFile(StepColor, 4);
                        // Two or more local labs carrying a wormhole command anywhere complete the
                        // step; failing that, any positive LastKnowledgePerEvent also counts.
                        bool AreLabsMoving = GetAllShipsOfTypeFromAnyPlanetWithWormholePath(ForegroundObjectType.ScienceLab).Count >= 2;
                        if (!AreLabsMoving)
                        {
                            AreLabsMoving = LocalPlayer.LastKnowledgePerEvent > 0;
                        }
                        EndMessages(AreLabsMoving);
                        return;
                    }
                case 10:
                    FromFilePrefix = "Bas_SelLab_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(CommandColor, 2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    SetTutorialMessageFromFile(4);
                    EndMessages(IsTypeSelected(ForegroundObjectType.ScienceLab));
                    return;
                case 11:
                    FromFilePrefix = "Bas_Research_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(StepColor, 4);
                    // Completes as soon as UnlockedTechTypes holds the UnlockHarvesterExoShield
                    // key, whatever value it maps to.
                    EndMessages(LocalPlayer.UnlockedTechTypes.ContainsKey(TechType.UnlockHarvesterExoShield));
                    return;
                case 12:
                    {
                        if (!IsProcessing)
                        {
                            // Adds one HarvesterExoShield's metal and crystal costs, taken from
                            // the local player's unit table, to stored resources on calls made
                            // while IsProcessing is false.
                            ForegroundUnitType ExoShield = LocalPlayer.UnitTypes[ForegroundObjectType.HarvesterExoShield];
                            LocalPlayer.StoredMetal += ExoShield.MetalCost;
                            LocalPlayer.StoredCrystal += ExoShield.CrystalCost;
                        }
                        FromFilePrefix = "Bas_BuildExo_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(TipColor, 3);
                        SetTutorialMessageFromFile(CommandColor, 4);
                        SetTutorialMessageFromFile(StepColor, 5);
                        EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.HarvesterExoShield).Count > 0);
                        return;
                    }
                case 13:
                    FromFilePrefix = "Bas_BuildReac_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(StepColor, 4);
                    SetTutorialMessageFromFile(TipColor, 5);
                    // Any local EnergyReactor anywhere completes the step.
                    EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EnergyReactor).Count > 0);
                    return;
                case 14:
                    FromFilePrefix = "Bas_2Closing_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    EndMessages(true);
                    return;
                default:
                    IsComplete = true;
                    return;
            }
        }

        /// <summary>
        /// Third basic tutorial. Step 0 seeds neutral planets with player 1 stations and guards,
        /// and the later steps cover military production, a beachhead on PlanetToTake and its
        /// capture.
        /// </summary>
        private void ProcessBasicTutorialThree()
        {
            switch (InternalStepNumber)
            {
                case 0:
                    {
                        // Placement randomness in this setup comes from
                        // GameForm.Instance.GameRandom, not from Configuration.PermanentRandom,
                        // which the raider helper uses.
                        MersenneTwister MapRandom = GameForm.Instance.GameRandom;
                        ForegroundObjectType[] GuardTypes = new ForegroundObjectType[] { ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.Cruiser, ForegroundObjectType.FighterII, ForegroundObjectType.BomberIII };
                        int NeutralPlanetIndex = 0;
                        foreach (Planet P in GameForm.Instance.planets)
                        {
                            if (P.ControllingPlayer < 0)
                            {
                                // Each planet with a negative ControllingPlayer gets a player 1
                                // OrbitalCommandStation at a random point, with both coordinates
                                // from MapRandom.Next(-10000, 10000). A WarpGate then goes at
                                // P.OrbitalCommandStation's centre, which is read after the
                                // station is added.
                                AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), P, ForegroundObjectType.OrbitalCommandStation, 1);
                                AddShip(P.OrbitalCommandStation.LocationCenter.X, P.OrbitalCommandStation.LocationCenter.Y, P, ForegroundObjectType.WarpGate, 1);
                                // Guard types are handed out in planet order: the first neutral
                                // planet gets 20 Fighters, the second 20 Bombers, and so on up to
                                // the fifth with 20 BomberIII. From the sixth neutral planet on,
                                // the index is past the array and no guards are added.
                                if (NeutralPlanetIndex < GuardTypes.Length)
                                {
                                    for (int i = 0; i < 20; i++)
                                    {
                                        AddShip(P.OrbitalCommandStation.LocationCenter.X, P.OrbitalCommandStation.LocationCenter.Y, P, GuardTypes[NeutralPlanetIndex], 1);
                                    }
                                }
                                NeutralPlanetIndex++;
                            }
                        }
                        // EnemyPlanet additionally gets 30 Fighters and 30 Bombers for player 1 at
                        // its station, 60 units in all.
                        for (int i = 0; i < 30; i++)
                        {
                            AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, EnemyPlanet, ForegroundObjectType.Fighter, 1);
                        }
                        for (int i = 0; i < 30; i++)
                        {
                            AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, EnemyPlanet, ForegroundObjectType.Bomber, 1);
                        }
                        // PlanetToTake receives a player 1 AdvancedResearchStation and DataCenter
                        // at its station; a later step waits for player 1's DataCenters list to be
                        // empty.
                        AddShip(PlanetToTake.OrbitalCommandStation.LocationCenter.X, PlanetToTake.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.AdvancedResearchStation, 1);
                        AddShip(PlanetToTake.OrbitalCommandStation.LocationCenter.X, PlanetToTake.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.DataCenter, 1);
                        AddShip(EnemyPlanet.OrbitalCommandStation.LocationCenter.X, EnemyPlanet.OrbitalCommandStation.LocationCenter.Y, PlanetToTake, ForegroundObjectType.AdvancedFactory, 1);
                        IsComplete = true;
                        return;
                    }
                case 1:
                    FromFilePrefix = "Bas_3Wel_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    EndMessages(true);
                    return;
                case 2:
                    {
                        FromFilePrefix = "Bas_BuildMobl_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildMobl_3b"));
                        SetTutorialMessageFromFile(StepColor, 4);
                        SetTutorialMessageFromFile(CommandColor, 5);
                        // Requires at least one local EngineerDrone and at least one local
                        // MobileBuilder, both counted on any planet.
                        bool AreBuilt = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.EngineerDrone).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MobileBuilder).Count > 0;
                        EndMessages(AreBuilt);
                        return;
                    }
                case 3:
                    FromFilePrefix = "Bas_Mission_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(4);
                    EndMessages(true);
                    return;
                case 4:
                    FromFilePrefix = "Bas_PlanetSum_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    EndMessages(true);
                    return;
                case 5:
                    {
                        FromFilePrefix = "Bas_BuildMili_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(CommandColor, 3);
                        SetTutorialMessageFromFile(StepColor, 4);
                        SetTutorialMessageFromFile(CommandColor, 5);
                        SetTutorialMessageFromFile(StepColor, 6);
                        // Requires one of each, a local Fighter, Bomber and MissileShip, anywhere.
                        bool AreBuilt = GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.Fighter).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.Bomber).Count > 0 && GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.MissileShip).Count > 0;
                        EndMessages(AreBuilt);
                        return;
                    }
                case 6:
                    {
                        FromFilePrefix = "Bas_DockLoop_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(CommandColor, 3);
                        SetTutorialMessageFromFile(StepColor, 4);
                        SetTutorialMessageFromFile(CommandColor, 5);
                        SetTutorialMessageFromFile(StepColor, 6);
                        SetTutorialMessageFromFile(7);
                        bool IsLoopSet = false;
                        // Only the first local SpaceDock found is inspected; a null dock or a null
                        // queue leaves IsLoopSet false.
                        ForegroundObject Dock = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.SpaceDock);
                        if (Dock != null && Dock.BuyQueue != null)
                        {
                            bool HasBombers = false;
                            bool HasFighter = false;
                            // Queue entries must match exactly: a Bomber entry scheduling 5 and a
                            // Fighter entry scheduling 1. A Bomber entry of 4 or 6 does not count,
                            // and the queue must also be looping.
                            foreach (BuyQueueItem Item in Dock.BuyQueue)
                            {
                                if (Item.TypeToBuild == ForegroundObjectType.Bomber && Item.NumberScheduled == 5)
                                {
                                    HasBombers = true;
                                }
                                if (Item.TypeToBuild == ForegroundObjectType.Fighter && Item.NumberScheduled == 1)
                                {
                                    HasFighter = true;
                                }
                            }
                            if (HasBombers && HasFighter && Dock.IsBuyQueueLooping)
                            {
                                IsLoopSet = true;
                            }
                        }
                        EndMessages(IsLoopSet);
                        return;
                    }
                case 7:
                    {
                        FromFilePrefix = "Bas_DockPause_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(CommandColor, 3);
                        SetTutorialMessageFromFile(StepColor, 4);
                        bool IsPaused = false;
                        ForegroundObject Dock = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.SpaceDock);
                        // Paused means the first local dock has a queue and IsBuyQueueEnabled is
                        // false.
                        if (Dock != null && Dock.BuyQueue != null && !Dock.IsBuyQueueEnabled)
                        {
                            IsPaused = true;
                        }
                        EndMessages(IsPaused);
                        return;
                    }
                case 8:
                    {
                        if (!IsProcessing)
                        {
                            // Grants 80000 crystal and 80000 metal on each call made while
                            // IsProcessing is false.
                            LocalPlayer.StoredCrystal += 80000;
                            LocalPlayer.StoredMetal += 80000;
                        }
                        FromFilePrefix = "Bas_Beachhead_";
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_1b"));
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2b") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Beachhead_2c"));
                        SetTutorialMessageFromFile(3);
                        // A SpaceDock and a StarshipConstructor owned by the local player must
                        // both be on PlanetToTake; GetAllShipsOfTypeFromPlanet also counts
                        // cold-storage units there.
                        bool IsBeachheadBuilt = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.SpaceDock, PlanetToTake, LocalPlayer.Number).Count > 0 && GetAllShipsOfTypeFromPlanet(ForegroundObjectType.StarshipConstructor, PlanetToTake, LocalPlayer.Number).Count > 0;
                        EndMessages(IsBeachheadBuilt);
                        return;
                    }
                case 9:
                    {
                        if (!IsProcessing)
                        {
                            // Spawns 182 units for player 0 on PlanetToTake: one EnergyReactorII,
                            // one LightStarship, 90 Bombers and 90 MissileShips. They go at the
                            // first local StarshipConstructor found on any planet, or at
                            // PlanetToTake's wormhole from PrimaryPlanet if there is none. A
                            // constructor on another planet still supplies the coordinates.
                            ForegroundObject Constructor = GetShipOfTypeFromAnyPlanet(ForegroundObjectType.StarshipConstructor);
                            System.Drawing.Point SpawnPoint = Constructor != null ? Constructor.LocationCenter : FindWormholeLocationIn(PlanetToTake, PrimaryPlanet);
                            AddShip(SpawnPoint.X, SpawnPoint.Y, PlanetToTake, ForegroundObjectType.EnergyReactorII, 0);
                            AddShip(SpawnPoint.X, SpawnPoint.Y, PlanetToTake, ForegroundObjectType.LightStarship, 0);
                            for (int i = 0; i < 90; i++)
                            {
                                AddShip(SpawnPoint.X, SpawnPoint.Y, PlanetToTake, ForegroundObjectType.Bomber, 0);
                            }
                            for (int i = 0; i < 90; i++)
                            {
                                AddShip(SpawnPoint.X, SpawnPoint.Y, PlanetToTake, ForegroundObjectType.MissileShip, 0);
                            }
                        }
                        FromFilePrefix = "Bas_BuildClny_";
                        SetTutorialMessageFromFile(TipColor, 1);
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessageFromFile(StepColor, 3);
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_BuildClny_4b"));
                        // Any local ColonyShip anywhere completes the step.
                        EndMessages(GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType.ColonyShip).Count > 0);
                        return;
                    }
                case 10:
                    FromFilePrefix = "Bas_CommStn_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    EndMessages(true);
                    return;
                case 11:
                    {
                        FromFilePrefix = "Bas_Attack_";
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Bas_Attack_1a") + PlanetToTake.Name + Language.CurrentTutorialSteps.GetValue("Bas_Attack_1b"));
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(CommandColor, 3);
                        SetTutorialMessageFromFile(StepColor, 4);
                        // Cleared means PlanetToTake's station is gone or belongs to the local
                        // player, and its FgWarpGates list is empty. A surviving player 1 station
                        // blocks the step even when no gates are left.
                        bool IsCleared = (PlanetToTake.OrbitalCommandStation == null || PlanetToTake.OrbitalCommandStation.PlayerNumber == LocalPlayer.Number) && PlanetToTake.FgWarpGates.Count == 0;
                        EndMessages(IsCleared);
                        return;
                    }
                case 12:
                    FromFilePrefix = "Bas_AIProg_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    EndMessages(true);
                    return;
                case 13:
                    FromFilePrefix = "Bas_DataCntr_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    // Reads player 1's DataCenters list directly, whatever planet the centres are
                    // on; the list must be empty.
                    EndMessages(GameForm.Instance.players[1].DataCenters.Count == 0);
                    return;
                case 14:
                    {
                        FromFilePrefix = "Bas_Capture_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(2);
                        // Captured means ControllingPlayer is 0. While that holds, every call, not
                        // only the first, adds the station's MaxHealth to both its
                        // BuildPointsGathered and its Health.
                        bool IsCaptured = PlanetToTake.ControllingPlayer == 0;
                        if (IsCaptured && PlanetToTake.OrbitalCommandStation != null)
                        {
                            PlanetToTake.OrbitalCommandStation.BuildPointsGathered += PlanetToTake.OrbitalCommandStation.UnitData.MaxHealth;
                            PlanetToTake.OrbitalCommandStation.Health += PlanetToTake.OrbitalCommandStation.UnitData.MaxHealth;
                        }
                        EndMessages(IsCaptured);
                        return;
                    }
                case 15:
                    {
                        if (!IsProcessing)
                        {
                            // Takes the first non-None key of UnlockedBonusShipTypes in the
                            // dictionary's enumeration order. With no such key, UnlockedType stays
                            // None and that entry of ShipTypeData.Dictionary supplies the name.
                            ShipType UnlockedType = ShipType.None;
                            foreach (ShipType Candidate in LocalPlayer.UnlockedBonusShipTypes.Keys)
                            {
                                if (Candidate != ShipType.None)
                                {
                                    UnlockedType = Candidate;
                                    break;
                                }
                            }
                            // Here the lines and EndMessages run only while IsProcessing is false;
                            // calls made with it true post nothing and leave IsWaitingForEnterKey
                            // at its last value.
                            FromFilePrefix = "Bas_ARSInfo_";
                            SetTutorialMessageFromFile(TipColor, 1);
                            SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2a") + ShipTypeData.Dictionary[UnlockedType].Name + Language.CurrentTutorialSteps.GetValue("Bas_ARSInfo_2b"));
                            SetTutorialMessageFromFile(TipColor, 3);
                            SetTutorialMessageFromFile(4);
                            EndMessages(true);
                        }
                        return;
                    }
                case 16:
                    FromFilePrefix = "Bas_AdvFactory_";
                    SetTutorialMessageFromFile(TipColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    SetTutorialMessageFromFile(4);
                    EndMessages(true);
                    return;
                case 17:
                    FromFilePrefix = "Bas_3Closing_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    EndMessages(true);
                    return;
                default:
                    IsComplete = true;
                    return;
            }
        }

        /// <summary>
        /// Builds the intermediate galaxy. It empties EnemyPlanet, makes it player 1's core, grants
        /// bonus types, then garrisons each planet by PlanetNumber with stations, command posts,
        /// turrets, fleets and mines. Counts and positions come from GameForm.Instance.GameRandom.
        /// Units are added on top of whatever exists, so a second call would stack a second
        /// garrison.
        /// </summary>
        private void SetUpIntermediateGalaxy()
        {
            MersenneTwister MapRandom = GameForm.Instance.GameRandom;
            // Removes index 0 until the list is empty; this relies on RemoveFgObject taking the
            // unit out of FgPlayerUnits, or the loop would not end.
            while (EnemyPlanet.FgPlayerUnits.Count > 0)
            {
                GameForm.Instance.RemoveFgObject(EnemyPlanet.FgPlayerUnits[0], false);
            }
            // AddShipAtShip reads EnemyPlanet.OrbitalCommandStation's position without a null
            // check, so a station must be registered there once the CoreCommandStation has been
            // added.
            AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), EnemyPlanet, ForegroundObjectType.CoreCommandStation, 1);
            AddShipAtShip(EnemyPlanet.OrbitalCommandStation, ForegroundObjectType.WormholeAI, 1);

            // Player 0 gets one bonus ship type. Player 1 gets four ship types and the four core
            // types that the garrisons on planets 7 and 8 spawn.
            GameForm.Instance.players[0].UnlockBonusShipType(ShipType.Anti_Armor);
            GameForm.Instance.players[1].UnlockBonusShipType(ShipType.Tank);
            GameForm.Instance.players[1].UnlockBonusShipType(ShipType.Spider);
            GameForm.Instance.players[1].UnlockBonusShipType(ShipType.Raptor);
            GameForm.Instance.players[1].UnlockBonusShipType(ShipType.Autocannon);
            GameForm.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);
            GameForm.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
            GameForm.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreDrone);
            GameForm.Instance.players[1].UnlockCoreBonusType(ForegroundObjectType.CoreLeech);

            foreach (Planet P in GameForm.Instance.planets)
            {
                // Records whether this planet was neutral and received a new station; that alone
                // decides whether its wormholes get guard posts after the switch.
                bool HasAddedStation = false;
                if (P.ControllingPlayer < 0)
                {
                    AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), P, ForegroundObjectType.OrbitalCommandStation, 1);
                    AddShipAtShip(P.OrbitalCommandStation, ForegroundObjectType.WarpGate, 1);
                    HasAddedStation = true;
                }
                // Every planet starts at AI tech level 2; the switch overrides it to 4 for planets
                // 1, 7 and 8, to 3 for planet 3, and to 1 for planets 6 and 10.
                P.AIOriginalTechLevel = 2;

                // Counts this planet's posts so that the first few can get special buildings; it
                // restarts at 0 for each planet.
                int PostIndex = 0;
                // Cases use P.PlanetNumber; a planet whose number has no case gets only the
                // station, gate and wormhole posts handled outside the switch.
                switch (P.PlanetNumber)
                {
                    case 1:
                        P.AIOriginalTechLevel = 4;
                        // AddRandomNumberOfShips gives every listed type its own count, while
                        // AddRandomSubsetOfShips first picks a given number of types at random.
                        // Here each of the five types gets a count from MapRandom.Next(15, 25).
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 25, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 4, 6, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.LazerTurret, ForegroundObjectType.TractorBeamTurretII);
                        // Asks for up to 15 posts, but AddCommandPosts stops when the planet's
                        // non-wormhole resources run out.
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 15, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            // The first post gets a DataCenter and AIForceFieldIII, the second an
                            // AdvancedResearchStation, the third an IonCannonIII with
                            // AIForceFieldIII, and the fourth an EnergyReactorII. Every post then
                            // gets a turret subset and a fleet subset.
                            if (PostIndex == 0)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.DataCenter, 1);
                                AddShipAtShip(Post, ForegroundObjectType.AIForceFieldIII, 1);
                            }
                            else if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.AdvancedResearchStation, 1);
                            }
                            else if (PostIndex == 2)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.IonCannonIII, 1);
                                AddShipAtShip(Post, ForegroundObjectType.AIForceFieldIII, 1);
                            }
                            else if (PostIndex == 3)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.EnergyReactorII, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 6, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.LightningTurret, ForegroundObjectType.LazerTurret, ForegroundObjectType.TractorBeamTurretII);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 20, 2, ForegroundObjectType.FighterIV, ForegroundObjectType.BomberIV, ForegroundObjectType.CruiserIV, ForegroundObjectType.SpaceTankIV, ForegroundObjectType.SpiderIV);
                            PostIndex++;
                        }
                        break;
                    case 2:
                        // RaptorII appears twice in the list, so it gets two independent counts
                        // from MapRandom.Next(15, 40) where each other type gets one.
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 8, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.FlyingFortress, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 8, 20, 2, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII);
                            PostIndex++;
                        }
                        // Each wormhole of this planet gets its own batch of Mines set to guard
                        // that wormhole.
                        foreach (ForegroundObject Wormhole in P.FgWormholes)
                        {
                            AddRandomNumberOfShips(Wormhole, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                        }
                        break;
                    case 3:
                        P.AIOriginalTechLevel = 3;
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII, ForegroundObjectType.RaptorIII);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 5, 4, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII);
                        // Only two posts are requested here; the second gets the IonCannonII that
                        // a later intermediate step requires destroyed.
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 2, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.IonCannonII, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 1, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 8, 20, 2, ForegroundObjectType.FighterIII, ForegroundObjectType.BomberIII, ForegroundObjectType.Cruiser, ForegroundObjectType.RaptorIII);
                            PostIndex++;
                        }
                        break;
                    case 4:
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 8, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 12, 4, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII);
                        }
                        break;
                    case 5:
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.RaptorII);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 8, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            // The second post gets an AdvancedFactory and the third a DataCenter.
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.AdvancedFactory, 1);
                            }
                            else if (PostIndex == 2)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.DataCenter, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 8, 16, 3, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII);
                            PostIndex++;
                        }
                        foreach (ForegroundObject Wormhole in P.FgWormholes)
                        {
                            AddRandomNumberOfShips(Wormhole, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                        }
                        break;
                    case 6:
                        P.AIOriginalTechLevel = 1;
                        // Adds a SpecialForcesCommandPost at a random point; the second command
                        // post later gets a ScienceLab and an AIForceFieldII.
                        AddShip(MapRandom.Next(-10000, 10000), MapRandom.Next(-10000, 10000), P, ForegroundObjectType.SpecialForcesCommandPost, 1);
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 5, 15, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.Turret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 3, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.ScienceLab, 1);
                                AddShipAtShip(Post, ForegroundObjectType.AIForceFieldII, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 2, ForegroundObjectType.SniperTurret, ForegroundObjectType.Turret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 8, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            PostIndex++;
                        }
                        break;
                    case 7:
                        P.AIOriginalTechLevel = 4;
                        // Planets 7 and 8 draw from the core types unlocked for player 1 above and
                        // use CoreCommandPost instead of CommandPost.
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 5, 15, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                        AddCommandPosts(P, ForegroundObjectType.CoreCommandPost, 5, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            // Because the test is <= 1, both the first and the second core post
                            // get a DataCenter and an AIForceFieldIII.
                            if (PostIndex <= 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.DataCenter, 1);
                                AddShipAtShip(Post, ForegroundObjectType.AIForceFieldIII, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 8, 2, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                            PostIndex++;
                        }
                        foreach (ForegroundObject Wormhole in P.FgWormholes)
                        {
                            // These wormholes get tractor beam turrets plus two type picks from
                            // CoreTurret and LightningTurret, instead of mines.
                            AddRandomNumberOfShips(Wormhole, 1, MapRandom, 2, 6, ForegroundObjectType.TractorBeamTurretII);
                            AddRandomSubsetOfShips(Wormhole, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.LightningTurret);
                        }
                        break;
                    case 8:
                        P.AIOriginalTechLevel = 4;
                        // Planet 8 gets a FlyingFortress at its station and another at its second
                        // post, with up to 16 core posts.
                        AddShipAtShip(P.OrbitalCommandStation, ForegroundObjectType.FlyingFortress, 1);
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 9, 30, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 4, 8, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                        AddCommandPosts(P, ForegroundObjectType.CoreCommandPost, 16, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.FlyingFortress, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.TractorBeamTurretII);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 15, 30, 3, ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDrone, ForegroundObjectType.CoreLeech);
                            PostIndex++;
                        }
                        foreach (ForegroundObject Wormhole in P.FgWormholes)
                        {
                            AddRandomNumberOfShips(Wormhole, 1, MapRandom, 2, 6, ForegroundObjectType.TractorBeamTurretII);
                            AddRandomSubsetOfShips(Wormhole, 1, MapRandom, 2, 4, 2, ForegroundObjectType.CoreTurret, ForegroundObjectType.LightningTurret);
                        }
                        break;
                    case 9:
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 15, 40, ForegroundObjectType.FighterII, ForegroundObjectType.BomberII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII, ForegroundObjectType.SpaceTankII);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 5, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 8, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            // The second post gets an AdvancedResearchStation, the third a
                            // DataCenter, and every other post, the first included, an
                            // AIForceField.
                            if (PostIndex == 1)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.AdvancedResearchStation, 1);
                            }
                            else if (PostIndex == 2)
                            {
                                AddShipAtShip(Post, ForegroundObjectType.DataCenter, 1);
                            }
                            else
                            {
                                AddShipAtShip(Post, ForegroundObjectType.AIForceField, 1);
                            }
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 3, ForegroundObjectType.SniperTurret, ForegroundObjectType.MissileTurret, ForegroundObjectType.MLRSTurretII, ForegroundObjectType.TractorBeamTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 8, 20, 2, ForegroundObjectType.SpaceTankII, ForegroundObjectType.SpiderII, ForegroundObjectType.MissileShipII, ForegroundObjectType.RaptorII);
                            PostIndex++;
                        }
                        break;
                    case 10:
                        P.AIOriginalTechLevel = 1;
                        // The lightest garrison, with small station and post fleets, but the
                        // planet's wormholes still get mines.
                        AddRandomNumberOfShips(P.OrbitalCommandStation, 1, MapRandom, 3, 6, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank, ForegroundObjectType.Spider);
                        AddRandomSubsetOfShips(P.OrbitalCommandStation, 1, MapRandom, 2, 4, 2, ForegroundObjectType.TractorBeamTurret, ForegroundObjectType.Turret);
                        AddCommandPosts(P, ForegroundObjectType.CommandPost, 4, 1);
                        foreach (ForegroundObject Post in P.CommandPosts)
                        {
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 2, 4, 2, ForegroundObjectType.Turret, ForegroundObjectType.TractorBeamTurret);
                            AddRandomSubsetOfShips(Post, 1, MapRandom, 4, 8, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        }
                        foreach (ForegroundObject Wormhole in P.FgWormholes)
                        {
                            AddRandomNumberOfShips(Wormhole, 1, MapRandom, 15, 40, ForegroundObjectType.Mine);
                        }
                        break;
                }

                // Only planets that were neutral when this iteration began get a
                // WormholeCommandPost on each wormhole. Each post is guarded by one emitter type
                // pick, three turret type picks and one fleet type pick.
                if (HasAddedStation)
                {
                    foreach (ForegroundObject Wormhole in P.FgWormholes)
                    {
                        ForegroundObject WormholePost = AddShipAtShip(Wormhole, ForegroundObjectType.WormholeCommandPost, 1);
                        AddRandomSubsetOfShips(WormholePost, 1, MapRandom, 1, 3, 1, ForegroundObjectType.StealthTachyonBeamEmitter, ForegroundObjectType.TachyonBeamEmitter);
                        AddRandomSubsetOfShips(WormholePost, 1, MapRandom, 2, 3, 3, ForegroundObjectType.Turret, ForegroundObjectType.MLRSTurret, ForegroundObjectType.TractorBeamTurret);
                        AddRandomSubsetOfShips(WormholePost, 1, MapRandom, 4, 6, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                    }
                }
            }
        }

        /// <summary>
        /// Intermediate tutorial. Step 0 builds the galaxy, and most later steps pair a goal on a
        /// numbered planet with periodic raids from AddRandomShipAtWormhole or AddLateGameRaiders;
        /// some queue an inbound wave once.
        /// </summary>
        private void ProcessIntermediateTutorial()
        {
            switch (InternalStepNumber)
            {
                case 0:
                    SetUpIntermediateGalaxy();
                    IsComplete = true;
                    return;
                case 1:
                    FromFilePrefix = "Int_Wel_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(StepColor, 3);
                    SetTutorialMessageFromFile(4);
                    SetTutorialMessageFromFile(TipColor, 5);
                    EndMessages(true);
                    return;
                case 2:
                    FromFilePrefix = "Int_Rules_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(TipColor, 3);
                    SetTutorialMessageFromFile(4);
                    SetTutorialMessageFromFile(TipColor, 5);
                    SetTutorialMessageFromFile(6);
                    SetTutorialMessageFromFile(TipColor, 7);
                    SetTutorialMessageFromFile(8);
                    SetTutorialMessageFromFile(TipColor, 9);
                    SetTutorialMessageFromFile(10);
                    SetTutorialMessageFromFile(TipColor, 11);
                    EndMessages(true);
                    return;
                case 3:
                    {
                        FromFilePrefix = "Int_Start_";
                        SetTutorialMessageFromFile(1);
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessageFromFile(StepColor, 3);
                        SetTutorialMessageFromFile(TipColor, 4);
                        SetTutorialMessageFromFile(CommandColor, 5);
                        SetTutorialMessageFromFile(StepColor, 6);
                        // Harvesters count as built when the home planet has as many crystal
                        // harvesters as crystal deposits and as many metal harvesters as energy
                        // capsules; 4 deposits and 3 crystal harvesters fails.
                        bool AreHarvestersBuilt = PrimaryPlanet.FgCrystalDeposits.Count == PrimaryPlanet.FgCrystalHarvesters.Count && PrimaryPlanet.FgEnergyCapsules.Count == PrimaryPlanet.FgMetalHarvesters.Count;
                        bool AreNeighboursScouted = true;
                        // Unlike AreLinkedPlanetsScouted, this loop excuses no planet held by
                        // player 0; every linked planet needs a positive LastScoutedGameSecond.
                        foreach (Planet Linked in PrimaryPlanet.LinkedPlanets)
                        {
                            if (Linked.LastScoutedGameSecond <= 0)
                            {
                                AreNeighboursScouted = false;
                                break;
                            }
                        }
                        if (!AreHarvestersBuilt || !AreNeighboursScouted)
                        {
                            // While either goal is unmet, a call made when GameSecond is divisible
                            // by 60 may spawn one player 1 raider at home. This needs at least one
                            // local harvester there, and player 1 must have no unit listed on the
                            // planet.
                            if (GameForm.Instance.GameSecond % 60 == 0)
                            {
                                if (PrimaryPlanet.FgCrystalHarvesters.Count > 0 || PrimaryPlanet.FgMetalHarvesters.Count > 0)
                                {
                                    AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
                                }
                            }
                        }
                        EndMessages(AreHarvestersBuilt && AreNeighboursScouted);
                        return;
                    }
                case 4:
                    FromFilePrefix = "Int_Intel1_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel1_2a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_2b"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel1_3a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel1_3b"));
                    SetTutorialMessageFromFile(StepColor, 4);
                    EndMessages(true);
                    // The raid runs after EndMessages whatever the result, so raids continue while
                    // the step waits to be acknowledged.
                    if (GameForm.Instance.GameSecond % 80 == 0)
                    {
                        AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
                    }
                    return;
                case 5:
                    {
                        FromFilePrefix = "Int_Defense_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(TipColor, 3);
                        SetTutorialMessageFromFile(4);
                        SetTutorialMessageFromFile(TipColor, 5);
                        SetTutorialMessageFromFile(CommandColor, 6);
                        // Counts local Turret, MLRSTurret and SniperTurret units on the home
                        // planet together, cold storage included. For example, 12, 5 and 3 make 20
                        // and pass, provided at least 3 TractorBeamTurret units also exist.
                        int TurretCount = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.Turret, PrimaryPlanet, LocalPlayer.Number).Count + GetAllShipsOfTypeFromPlanet(ForegroundObjectType.MLRSTurret, PrimaryPlanet, LocalPlayer.Number).Count + GetAllShipsOfTypeFromPlanet(ForegroundObjectType.SniperTurret, PrimaryPlanet, LocalPlayer.Number).Count;
                        bool AreDefensesBuilt = TurretCount >= 20 && GetAllShipsOfTypeFromPlanet(ForegroundObjectType.TractorBeamTurret, PrimaryPlanet, LocalPlayer.Number).Count >= 3;
                        EndMessages(AreDefensesBuilt);
                        if (GameForm.Instance.GameSecond % 80 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
                        }
                        return;
                    }
                case 6:
                    {
                        FromFilePrefix = "Int_Attack10_";
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_1a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_1b"));
                        SetTutorialMessageFromFile(StepColor, 2);
                        SetTutorialMessageFromFile(TipColor, 3);
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_4a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_4b"));
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack10_5a") + GetPlanet(10).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack10_5b"));
                        // Planet 10 counts as captured once its ControllingPlayer is 0, and the
                        // raids at cap 2 stop at the same moment.
                        bool IsCaptured = GetPlanet(10).ControllingPlayer == 0;
                        if (!IsCaptured && GameForm.Instance.GameSecond % 80 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip);
                        }
                        EndMessages(IsCaptured);
                        return;
                    }
                case 7:
                    {
                        // Queues one wave of 40 Bombers, built with GameSecond + 240, but only if
                        // no wave is pending and IsProcessing is false. The step then waits until
                        // GameForm.Instance.InboundWaves is empty again.
                        if (!IsProcessing && GameForm.Instance.InboundWaves.Count == 0)
                        {
                            InboundWave Wave = new InboundWave(1, 0, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.Bomber, 40);
                            GameForm.Instance.InboundWaves.Add(Wave);
                        }
                        FromFilePrefix = "Int_IncWaveH_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(2);
                        bool AreWavesOver = GameForm.Instance.InboundWaves.Count == 0;
                        if (!AreWavesOver && GameForm.Instance.GameSecond % 80 == 0)
                        {
                            // While the wave is pending, the raider mix uses SpaceTank in place of
                            // Bomber.
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 2, ForegroundObjectType.Fighter, ForegroundObjectType.SpaceTank, ForegroundObjectType.MissileShip);
                        }
                        EndMessages(AreWavesOver);
                        return;
                    }
                case 8:
                    {
                        // No FromFilePrefix is set because every line in this step is built from
                        // two keys around planet 6's name.
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_1b"));
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack6_2a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack6_2b"));
                        bool IsCaptured = GetPlanet(6).ControllingPlayer == 0;
                        // Raids hit both the home planet and planet 6, at cap 4 each, until planet
                        // 6 is captured.
                        if (!IsCaptured && GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        }
                        EndMessages(IsCaptured);
                        return;
                    }
                case 9:
                    {
                        FromFilePrefix = "Int_Scout6_";
                        SetTutorialMessageFromFile(1);
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_3a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3b") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_3c"));
                        SetTutorialMessageFromFile(CommandColor, 4);
                        SetTutorialMessageFromFile(StepColor, 5);
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout6_6a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout6_6b"));
                        // Completes when every planet linked to planet 6 is scouted or held by
                        // player 0.
                        bool AreNeighboursScouted = AreLinkedPlanetsScouted(GetPlanet(6));
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        }
                        EndMessages(AreNeighboursScouted);
                        return;
                    }
                case 10:
                    {
                        if (!IsProcessing && GameForm.Instance.InboundWaves.Count == 0)
                        {
                            // Two waves are queued together, 40 Raptors and 40 SpaceTanks, each
                            // built with GameSecond + 240; the step waits for the whole wave list
                            // to empty.
                            InboundWave Wave = new InboundWave(1, 6, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.Raptor, 40);
                            GameForm.Instance.InboundWaves.Add(Wave);
                            Wave = new InboundWave(2, 6, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.SpaceTank, 40);
                            GameForm.Instance.InboundWaves.Add(Wave);
                        }
                        FromFilePrefix = "Int_IncWaves6_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(2);
                        bool AreWavesOver = GameForm.Instance.InboundWaves.Count == 0;
                        if (!AreWavesOver && GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        }
                        EndMessages(AreWavesOver);
                        return;
                    }
                case 11:
                    {
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_1a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_1b"));
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack9_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack9_2c"));
                        bool IsCaptured = GetPlanet(9).ControllingPlayer == 0;
                        // Requires both the capture of planet 9 and the loss of every player 1
                        // DataCenter on it, cold storage included.
                        bool IsDataCenterGone = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.DataCenter, GetPlanet(9), 1).Count == 0;
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 4, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        }
                        EndMessages(IsCaptured && IsDataCenterGone);
                        return;
                    }
                case 12:
                    {
                        if (!IsProcessing && GameForm.Instance.InboundWaves.Count == 0)
                        {
                            InboundWave Wave = new InboundWave(1, 0, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.Fighter, 50);
                            GameForm.Instance.InboundWaves.Add(Wave);
                            Wave = new InboundWave(2, 6, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.SpaceTank, 50);
                            GameForm.Instance.InboundWaves.Add(Wave);
                        }
                        FromFilePrefix = "Int_IncWaves6H_";
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1a") + GetPlanet(6).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves6H_1b"));
                        SetTutorialMessageFromFile(2);
                        bool AreWavesOver = GameForm.Instance.InboundWaves.Count == 0;
                        if (!AreWavesOver && GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                        }
                        EndMessages(AreWavesOver);
                        return;
                    }
                case 13:
                    {
                        FromFilePrefix = "Int_GateRaid1_";
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_1b"));
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_3b"));
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4b") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_GateRaid1_4c"));
                        SetTutorialMessageFromFile(StepColor, 5);
                        // Completes when player 1 has no WarpGate left on planet 1, cold storage
                        // included.
                        bool IsGateDestroyed = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.WarpGate, GetPlanet(1), 1).Count == 0;
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                        }
                        EndMessages(IsGateDestroyed);
                        return;
                    }
                case 14:
                    FromFilePrefix = "Int_Scout9_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    SetTutorialMessageFromFile(CommandColor, 3);
                    SetTutorialMessageFromFile(4);
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Scout9_5a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Scout9_5b"));
                    // Waits on planets linked to planet 9, where planets held by player 0 are
                    // excused.
                    EndMessages(AreLinkedPlanetsScouted(GetPlanet(9)));
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                    }
                    return;
                case 15:
                    FromFilePrefix = "Int_Intel2_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Intel2_2a") + GetPlanet(2).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2c") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_2d"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_3b"));
                    SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_4a") + GetPlanet(1).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_4b"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Intel2_5a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_5b") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Intel2_5c"));
                    SetTutorialMessageFromFile(StepColor, 6);
                    // The text names several planets, but only planet 3's neighbours are tested.
                    EndMessages(AreLinkedPlanetsScouted(GetPlanet(3)));
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                        AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                    }
                    return;
                case 16:
                    {
                        FromFilePrefix = "Int_Attack3IC_";
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_1a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_1b"));
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_2b"));
                        SetTutorialMessageFromFile(StepColor, 3);
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_4c"));
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack3IC_5c"));
                        // Counts player 1's IonCannonII units on planet 3, which setup placed at
                        // that planet's second command post; the step completes as soon as the
                        // count is 0.
                        bool IsCannonDestroyed = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.IonCannonII, GetPlanet(3), 1).Count == 0;
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                        }
                        EndMessages(IsCannonDestroyed);
                        return;
                    }
                case 17:
                    {
                        FromFilePrefix = "Int_Knowl3_";
                        SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_1c"));
                        SetTutorialMessageFromFile(CommandColor, 2);
                        SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3c") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Knowl3_3d"));
                        // Either a ScienceLab or a ScienceLabII owned locally on planet 3
                        // satisfies the step.
                        bool HasLab = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.ScienceLab, GetPlanet(3), LocalPlayer.Number).Count >= 1;
                        if (!HasLab)
                        {
                            HasLab = GetAllShipsOfTypeFromPlanet(ForegroundObjectType.ScienceLabII, GetPlanet(3), LocalPlayer.Number).Count >= 1;
                        }
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
                            AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
                        }
                        EndMessages(HasLab);
                        return;
                    }
                case 18:
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack4_1a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_1c"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_2a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_2c"));
                    SetTutorialMessage(StepColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_3b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_3c"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack4_4a") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4b") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack4_4c"));
                    // From this step on, AddLateGameRaiders replaces the inline raid calls and
                    // adds planet 4 as a fourth raid site.
                    EndMessages(GetPlanet(4).ControllingPlayer == 0);
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddLateGameRaiders();
                    }
                    return;
                case 19:
                    {
                        // Raises player 1's AITechLevel to 2 on every call of this step, not just
                        // the first.
                        GameForm.Instance.players[1].AITechLevel = 2;
                        if (!IsProcessing && GameForm.Instance.InboundWaves.Count == 0)
                        {
                            // Queues two waves, 100 MissileShipII and 100 FighterII, under the
                            // same conditions as the earlier waves.
                            InboundWave Wave = new InboundWave(3, 4, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.MissileShipII, 100);
                            GameForm.Instance.InboundWaves.Add(Wave);
                            Wave = new InboundWave(3, 9, GameForm.Instance.GameSecond + 240, 1);
                            Wave.Units.Add(ForegroundObjectType.FighterII, 100);
                            GameForm.Instance.InboundWaves.Add(Wave);
                        }
                        FromFilePrefix = "Int_IncWaves49_";
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_IncWaves49_1c"));
                        SetTutorialMessageFromFile(2);
                        SetTutorialMessageFromFile(StepColor, 3);
                        bool AreWavesOver = GameForm.Instance.InboundWaves.Count == 0;
                        if (!AreWavesOver && GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddLateGameRaiders();
                        }
                        EndMessages(AreWavesOver);
                        return;
                    }
                case 20:
                    {
                        FromFilePrefix = "Int_ScoutRem_";
                        SetTutorialMessageFromFile(CommandColor, 1);
                        SetTutorialMessageFromFile(StepColor, 2);
                        SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3a") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3b") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3c") + GetPlanet(4).Name + Language.CurrentTutorialSteps.GetValue("Int_ScoutRem_3d"));
                        bool AreAllScouted = true;
                        foreach (Planet P in GameForm.Instance.planets)
                        {
                            // Every planet must be scouted or held by player 0; a neutral or
                            // player 1 planet with LastScoutedGameSecond of 0 or less blocks the
                            // step.
                            if (P.LastScoutedGameSecond <= 0 && P.ControllingPlayer != 0)
                            {
                                AreAllScouted = false;
                                break;
                            }
                        }
                        EndMessages(AreAllScouted);
                        if (GameForm.Instance.GameSecond % 60 == 0)
                        {
                            AddLateGameRaiders();
                        }
                        return;
                    }
                case 21:
                    FromFilePrefix = "Int_Attack5_";
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_Attack5_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1b") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_1c"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_Attack5_2a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_Attack5_2b"));
                    SetTutorialMessageFromFile(StepColor, 3);
                    // Completes when planet 5's ControllingPlayer is 0.
                    EndMessages(GetPlanet(5).ControllingPlayer == 0);
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddLateGameRaiders();
                    }
                    return;
                case 22:
                    FromFilePrefix = "Int_About_";
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_1a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_1b"));
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_About_2a") + GetPlanet(9).Name + Language.CurrentTutorialSteps.GetValue("Int_About_2b") + GetPlanet(3).Name + Language.CurrentTutorialSteps.GetValue("Int_About_2c"));
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_3a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_3b"));
                    SetTutorialMessageFromFile(StepColor, 4);
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_About_5a") + GetPlanet(5).Name + Language.CurrentTutorialSteps.GetValue("Int_About_5b"));
                    SetTutorialMessageFromFile(StepColor, 6);
                    EndMessages(true);
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddLateGameRaiders();
                    }
                    return;
                case 23:
                    SetTutorialMessage(CommandColor, Language.CurrentTutorialSteps.GetValue("Int_AttackH_1a") + GetPlanet(8).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_1b"));
                    SetTutorialMessage(Language.CurrentTutorialSteps.GetValue("Int_AttackH_2a") + GetPlanet(7).Name + Language.CurrentTutorialSteps.GetValue("Int_AttackH_2b"));
                    // Uses <= 0, so the step also completes when planet 8 becomes neutral with a
                    // negative ControllingPlayer, not only when player 0 takes it.
                    EndMessages(GetPlanet(8).ControllingPlayer <= 0);
                    if (GameForm.Instance.GameSecond % 60 == 0)
                    {
                        AddLateGameRaiders();
                    }
                    return;
                case 24:
                    FromFilePrefix = "Int_Closing_";
                    SetTutorialMessageFromFile(CommandColor, 1);
                    SetTutorialMessageFromFile(2);
                    EndMessages(true);
                    return;
                default:
                    IsComplete = true;
                    return;
            }
        }

        /// <summary>
        /// True when every linked planet has a LastScoutedGameSecond above 0 or is controlled by
        /// player 0; a planet with no links returns true.
        /// </summary>
        private bool AreLinkedPlanetsScouted(Planet Center)
        {
            foreach (Planet Linked in Center.LinkedPlanets)
            {
                if (Linked.LastScoutedGameSecond <= 0 && Linked.ControllingPlayer != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One raid tick at four sites with their own caps and mixes: home at cap 1, planet 4 at
        /// cap 4, planet 6 at cap 3 and planet 9 at cap 4. Each site gets at most one unit per
        /// call.
        /// </summary>
        private void AddLateGameRaiders()
        {
            AddRandomShipAtWormhole(PrimaryPlanet, 1, 1, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
            AddRandomShipAtWormhole(GetPlanet(4), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
            AddRandomShipAtWormhole(GetPlanet(6), 1, 3, ForegroundObjectType.Fighter, ForegroundObjectType.Bomber, ForegroundObjectType.MissileShip, ForegroundObjectType.SpaceTank);
            AddRandomShipAtWormhole(GetPlanet(9), 1, 4, ForegroundObjectType.Spider, ForegroundObjectType.SpaceTank, ForegroundObjectType.Raptor);
        }

        /// <summary>
        /// Resolved from players[LocalPlayerNumber] on first read and cached, so a later change of
        /// LocalPlayerNumber is not picked up by this instance.
        /// </summary>
        public Player LocalPlayer
        {
            get
            {
                if (localPlayer == null)
                {
                    localPlayer = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
                }
                return localPlayer;
            }
        }

        /// <summary>
        /// The home planet is index 0 of GameForm.Instance.planets, cached after the first read.
        /// </summary>
        public Planet PrimaryPlanet
        {
            get
            {
                if (primaryPlanet == null)
                {
                    primaryPlanet = GameForm.Instance.planets[0];
                }
                return primaryPlanet;
            }
        }

        /// <summary>
        /// Not cached, unlike the properties; each call reads the current planets list.
        /// </summary>
        public Planet GetPlanet(int PlanetNumber)
        {
            return GameForm.Instance.planets[PlanetNumber];
        }

        /// <summary>
        /// TutorialLevel 0 resolves to planets[1] and any other level to planets[8]; the choice is
        /// fixed at first read.
        /// </summary>
        public Planet EnemyPlanet
        {
            get
            {
                if (enemyPlanet == null)
                {
                    if (TutorialLevel == 0)
                    {
                        enemyPlanet = GameForm.Instance.planets[1];
                    }
                    else
                    {
                        enemyPlanet = GameForm.Instance.planets[8];
                    }
                }
                return enemyPlanet;
            }
        }

        /// <summary>
        /// planets[2] at every tutorial level.
        /// </summary>
        public Planet PlanetToTake
        {
            get
            {
                if (planetToTake == null)
                {
                    planetToTake = GameForm.Instance.planets[2];
                }
                return planetToTake;
            }
        }

        /// <summary>
        /// Finishes a call's output. It copies the test into IsWaitingForEnterKey, replaces any "E"
        /// status line with a complete or incomplete one, and sets HasSetMessage so that later
        /// non-"E" lines from this instance are dropped.
        /// </summary>
        public void EndMessages(bool AreConditionsComplete)
        {
            IsWaitingForEnterKey = AreConditionsComplete;
            // Steps i back after each RemoveAt so the element shifted into slot i is checked next;
            // with "E" lines at 3 and 4, removing 3 moves 4 into slot 3, which the next pass
            // removes.
            for (int i = 0; i < LocalPlayer.Messages.Count; i++)
            {
                if (LocalPlayer.Messages[i].Descriptor == "E")
                {
                    LocalPlayer.Messages.RemoveAt(i);
                    i--;
                }
            }
            if (AreConditionsComplete)
            {
                SetTutorialMessage("E", Configuration.ColorLightGreen, Language.CurrentTutorialSteps.GetValue("All_Cmplt"));
            }
            else
            {
                SetTutorialMessage("E", Configuration.ColorLightSalmon, Language.CurrentTutorialSteps.GetValue("All_Incmplt"));
            }
            // Set after the status line is posted; that line carries "E", so it passes the
            // HasSetMessage guard on every later call too.
            HasSetMessage = true;
        }

        /// <summary>
        /// Both short overloads post with descriptor "M"; this one passes ColorWhite, the other
        /// forwards the colour constant its caller gives as C.
        /// </summary>
        public void SetTutorialMessageFromFile(int Index)
        {
            SetTutorialMessageFromFile("M", Configuration.ColorWhite, Index);
        }

        public void SetTutorialMessageFromFile(int C, int Index)
        {
            SetTutorialMessageFromFile("M", C, Index);
        }

        /// <summary>
        /// Looks up FromFilePrefix joined with Index in Language.CurrentTutorialSteps, so prefix
        /// Bas_Home_ and index 2 give Bas_Home_2. The HasSetMessage and renderer guards run before
        /// the lookup.
        /// </summary>
        public void SetTutorialMessageFromFile(string Descriptor, int C, int Index)
        {
            if (HasSetMessage && Descriptor != "E")
            {
                return;
            }
            // Nothing is posted without a renderer or while Direct3DWrapper reports the device
            // lost, since TextLine is built against GameForm.Instance.renderer.
            if (GameForm.Instance.renderer == null || Direct3DWrapper.IsDeviceLost)
            {
                return;
            }
            SetTutorialMessage(Descriptor, C, Language.CurrentTutorialSteps.GetValue(FromFilePrefix + Index));
        }

        public void SetTutorialMessage(string Text)
        {
            SetTutorialMessage("M", Configuration.ColorWhite, Text);
        }

        public void SetTutorialMessage(int C, string Text)
        {
            SetTutorialMessage("M", C, Text);
        }

        /// <summary>
        /// Core posting routine: non-"E" lines are refused once EndMessages has run in this
        /// instance, and every accepted line becomes a TextLine appended to LocalPlayer.Messages.
        /// </summary>
        public void SetTutorialMessage(string Descriptor, int C, string Text)
        {
            if (HasSetMessage && Descriptor != "E")
            {
                return;
            }
            if (GameForm.Instance.renderer == null || Direct3DWrapper.IsDeviceLost)
            {
                return;
            }
            TextLine Line = new TextLine(Descriptor, Text, FontType.ChatText, C, Configuration.ColorDarkSlateBlue, GameForm.Instance.renderer);
            // The expiry is set 300 days ahead with IsDisplayUntilSet, which places it far beyond
            // any present time.
            Line.IsDisplayUntilSet = true;
            Line.DisplayUntil = DateTime.Now.AddDays(300d);
            LocalPlayer.Messages.Add(Line);
        }

        /// <summary>
        /// Removes every unit of every player on every planet except those whose ShipType is
        /// Command_Station.
        /// </summary>
        public void RemoveAllExistingShips()
        {
            foreach (Planet P in GameForm.Instance.planets)
            {
                int Index = 0;
                // Index advances only when a unit is kept, because after a removal the next unit
                // takes the same slot; this relies on RemoveFgObject removing the unit from
                // FgPlayerUnits.
                while (P.FgPlayerUnits.Count > Index)
                {
                    ForegroundObject Unit = P.FgPlayerUnits[Index];
                    if (Unit.UnitData.ShipType == ShipType.Command_Station)
                    {
                        Index++;
                    }
                    else
                    {
                        GameForm.Instance.RemoveFgObject(Unit, false);
                    }
                }
            }
        }

        /// <summary>
        /// Same sweep as RemoveAllExistingShips, but it removes units of the given Type, for any
        /// player, and keeps all others.
        /// </summary>
        public void RemoveAllShipsOfType(ForegroundObjectType Type)
        {
            foreach (Planet P in GameForm.Instance.planets)
            {
                int Index = 0;
                while (P.FgPlayerUnits.Count > Index)
                {
                    ForegroundObject Unit = P.FgPlayerUnits[Index];
                    if (Unit.Type != Type)
                    {
                        Index++;
                    }
                    else
                    {
                        GameForm.Instance.RemoveFgObject(Unit, false);
                    }
                }
            }
        }

        /// <summary>
        /// All unit creation here goes through AddFgObject with the next object number and one
        /// fixed flag set; the created object is returned as is.
        /// </summary>
        public ForegroundObject AddShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber)
        {
            return GameForm.Instance.AddFgObject(GameForm.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
        }

        /// <summary>
        /// Places the new unit at AtShip's centre on AtShip's planet; AtShip is dereferenced
        /// without a null check.
        /// </summary>
        public ForegroundObject AddShipAtShip(ForegroundObject AtShip, ForegroundObjectType Type, int PlayerNumber)
        {
            return GameForm.Instance.AddFgObject(GameForm.Instance.GetNextFGObjectNumber(), AtShip.LocationCenter.X, AtShip.LocationCenter.Y, AtShip.CurrentPlanet, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
        }

        /// <summary>
        /// Creates a unit as AddShip does and, if one comes back, sets it to guard ObjectToGuard; a
        /// null result is returned unchanged.
        /// </summary>
        public ForegroundObject AddGuardingShip(int X, int Y, Planet P, ForegroundObjectType Type, int PlayerNumber, ForegroundObject ObjectToGuard)
        {
            ForegroundObject Ship = GameForm.Instance.AddFgObject(GameForm.Instance.GetNextFGObjectNumber(), X, Y, P, Type, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
            if (Ship != null)
            {
                Ship.SetGuardingObject(ObjectToGuard);
            }
            return Ship;
        }

        /// <summary>
        /// Gives the local player an MLRSTurretRemains at (0,0) on P.
        /// </summary>
        public void RevealPlanet(Planet P)
        {
            AddShip(0, 0, P, ForegroundObjectType.MLRSTurretRemains, GameForm.Instance.LocalPlayerNumber);
        }

        /// <summary>
        /// Collects selected units of any player, from GameForm.Instance.CurrentPlanet only.
        /// </summary>
        public List<ForegroundObject> GetSelectedShips()
        {
            List<ForegroundObject> Selected = new List<ForegroundObject>();
            Planet Current = GameForm.Instance.CurrentPlanet;
            foreach (ForegroundObject Unit in Current.FgPlayerUnits)
            {
                if (Unit.IsSelected)
                {
                    Selected.Add(Unit);
                }
            }
            return Selected;
        }

        public bool IsTypeSelected(ForegroundObjectType Type)
        {
            foreach (ForegroundObject Unit in GetSelectedShips())
            {
                if (Unit.Type == Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Local units on CurrentPlanet count as moving when Mat.IsPointEmpty reports their
        /// DestinationPoint as not empty.
        /// </summary>
        public List<ForegroundObject> GetMovingShips()
        {
            List<ForegroundObject> Moving = new List<ForegroundObject>();
            Planet Current = GameForm.Instance.CurrentPlanet;
            foreach (ForegroundObject Unit in Current.FgPlayerUnits)
            {
                if (Unit.PlayerNumber == LocalPlayer.Number && !Mat.IsPointEmpty(Unit.DestinationPoint))
                {
                    Moving.Add(Unit);
                }
            }
            return Moving;
        }

        public bool IsTypeMoving(ForegroundObjectType Type)
        {
            foreach (ForegroundObject Unit in GetMovingShips())
            {
                if (Unit.Type == Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Local units on CurrentPlanet with any Wormhole command; the break adds each unit once
        /// even when it has several.
        /// </summary>
        public List<ForegroundObject> GetShipsWithWormholeTravelPath()
        {
            List<ForegroundObject> Travelling = new List<ForegroundObject>();
            Planet Current = GameForm.Instance.CurrentPlanet;
            foreach (ForegroundObject Unit in Current.FgPlayerUnits)
            {
                if (Unit.PlayerNumber == LocalPlayer.Number && Unit.CurrentCommands != null && Unit.CurrentCommands.Count > 0)
                {
                    foreach (UnitCommand Command in Unit.CurrentCommands)
                    {
                        if (Command.Type == UnitCommandType.Wormhole)
                        {
                            Travelling.Add(Unit);
                            break;
                        }
                    }
                }
            }
            return Travelling;
        }

        /// <summary>
        /// A unit matches when any of its Wormhole commands targets P by reference, not only its
        /// first command.
        /// </summary>
        public bool IsTypeMovingToPlanet(ForegroundObjectType Type, Planet P)
        {
            foreach (ForegroundObject Unit in GetShipsWithWormholeTravelPath())
            {
                if (Unit.Type == Type && Unit.CurrentCommands != null && Unit.CurrentCommands.Count > 0)
                {
                    foreach (UnitCommand Command in Unit.CurrentCommands)
                    {
                        if (Command.Type == UnitCommandType.Wormhole && (object)Command.TargetPlanet == (object)P)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans P's own unit list, so the result does not depend on which planet is current; cold
        /// storage is not included.
        /// </summary>
        public bool IsTypeOnPlanet(ForegroundObjectType Type, Planet P)
        {
            foreach (ForegroundObject Unit in P.FgPlayerUnits)
            {
                if (Unit.PlayerNumber == LocalPlayer.Number && Unit.Type == Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first local unit of the type in planet order and then list order, or null if
        /// there is none.
        /// </summary>
        public ForegroundObject GetShipOfTypeFromAnyPlanet(ForegroundObjectType Type)
        {
            foreach (Planet P in GameForm.Instance.planets)
            {
                foreach (ForegroundObject Unit in P.FgPlayerUnits)
                {
                    if (Unit.PlayerNumber == LocalPlayer.Number && Unit.Type == Type)
                    {
                        return Unit;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gathers local units of the type from every planet's FgPlayerUnits; unlike
        /// GetAllShipsOfTypeFromPlanet, it skips cold-storage units.
        /// </summary>
        public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanet(ForegroundObjectType Type)
        {
            List<ForegroundObject> Ships = new List<ForegroundObject>();
            foreach (Planet P in GameForm.Instance.planets)
            {
                foreach (ForegroundObject Unit in P.FgPlayerUnits)
                {
                    if (Unit.PlayerNumber == LocalPlayer.Number && Unit.Type == Type)
                    {
                        Ships.Add(Unit);
                    }
                }
            }
            return Ships;
        }

        /// <summary>
        /// Takes an explicit player number and scans both FgPlayerUnits and FgColdStorageUnits of
        /// one planet, so it can count player 1 structures as well as local ones.
        /// </summary>
        public List<ForegroundObject> GetAllShipsOfTypeFromPlanet(ForegroundObjectType Type, Planet p, int PlayerNumber)
        {
            List<ForegroundObject> Ships = new List<ForegroundObject>();
            foreach (ForegroundObject Unit in p.FgPlayerUnits)
            {
                if (Unit.PlayerNumber == PlayerNumber && Unit.Type == Type)
                {
                    Ships.Add(Unit);
                }
            }
            foreach (ForegroundObject Unit in p.FgColdStorageUnits)
            {
                if (Unit.PlayerNumber == PlayerNumber && Unit.Type == Type)
                {
                    Ships.Add(Unit);
                }
            }
            return Ships;
        }

        /// <summary>
        /// Galaxy-wide form of the wormhole-path filter, limited to local units of one type.
        /// </summary>
        public List<ForegroundObject> GetAllShipsOfTypeFromAnyPlanetWithWormholePath(ForegroundObjectType Type)
        {
            List<ForegroundObject> Ships = new List<ForegroundObject>();
            foreach (Planet P in GameForm.Instance.planets)
            {
                foreach (ForegroundObject Unit in P.FgPlayerUnits)
                {
                    if (Unit.PlayerNumber == LocalPlayer.Number && Unit.Type == Type && Unit.CurrentCommands != null && Unit.CurrentCommands.Count > 0)
                    {
                        foreach (UnitCommand Command in Unit.CurrentCommands)
                        {
                            if (Command.Type == UnitCommandType.Wormhole)
                            {
                                Ships.Add(Unit);
                                break;
                            }
                        }
                    }
                }
            }
            return Ships;
        }

        /// <summary>
        /// Returns the centre of the first wormhole on ToPlanet whose endpoint is FromPlanet by
        /// reference, or (0,0) if no such wormhole exists.
        /// </summary>
        public System.Drawing.Point FindWormholeLocationIn(Planet ToPlanet, Planet FromPlanet)
        {
            foreach (ForegroundObject Wormhole in ToPlanet.FgWormholes)
            {
                if ((object)Wormhole.WormholeEndpoint == (object)FromPlanet)
                {
                    return Wormhole.LocationCenter;
                }
            }
            return new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// Places one command post at each non-wormhole resource in FgResources order. The request
        /// is a cap, so a planet with 5 such resources asked for 15 gets 5.
        /// </summary>
        public void AddCommandPosts(Planet P, ForegroundObjectType CommandPostType, int NumberCommandPosts, int PlayerNumber)
        {
            int Added = 0;
            foreach (ForegroundObject Resource in P.FgResources)
            {
                if (!Resource.IsWormhole)
                {
                    GameForm.Instance.AddFgObject(GameForm.Instance.GetNextFGObjectNumber(), Resource.LocationCenter.X, Resource.LocationCenter.Y, P, CommandPostType, PlayerNumber, false, false, false, false, false, true, true, ActionStatus.Normal);
                    Added++;
                    // The cap is tested after adding, so a request of 0 still places one post if a
                    // resource exists.
                    if (Added >= NumberCommandPosts)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Every listed type gets its own count from MapRandom.Next(Min, Max), and all units are
        /// shuffled and created as guards of ToGuard at its centre. A null ToGuard returns before
        /// any random draw.
        /// </summary>
        public void AddRandomNumberOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, params ForegroundObjectType[] Types)
        {
            if (ToGuard == null)
            {
                return;
            }
            // Clears the shared static scratch list that AddRandomSubsetOfShips also uses.
            randomTypes.Clear();
            foreach (ForegroundObjectType Type in Types)
            {
                for (int Count = MapRandom.Next(Min, Max); Count > 0; Count--)
                {
                    randomTypes.Add(Type);
                }
            }
            // Shuffles the creation order three times with MapRandom, interleaving the types
            // rather than creating them in blocks.
            Configuration.Randomize(randomTypes, MapRandom);
            Configuration.Randomize(randomTypes, MapRandom);
            Configuration.Randomize(randomTypes, MapRandom);
            foreach (ForegroundObjectType Type in randomTypes)
            {
                AddGuardingShip(ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet, Type, PlayerNumber, ToGuard);
            }
        }

        /// <summary>
        /// Draws NumberOfTypesToAdd types with replacement, then one count per draw, so a type
        /// drawn twice gets two batches. For example, 2 picks from three turret types may both land
        /// on LazerTurret. A value of 0 adds nothing.
        /// </summary>
        public void AddRandomSubsetOfShips(ForegroundObject ToGuard, int PlayerNumber, MersenneTwister MapRandom, int Min, int Max, int NumberOfTypesToAdd, params ForegroundObjectType[] Types)
        {
            if (ToGuard == null)
            {
                return;
            }
            ForegroundObjectType[] ChosenTypes = new ForegroundObjectType[NumberOfTypesToAdd];
            for (int i = 0; i < ChosenTypes.Length; i++)
            {
                ChosenTypes[i] = Types[MapRandom.Next(0, Types.Length)];
            }
            randomTypes.Clear();
            foreach (ForegroundObjectType Type in ChosenTypes)
            {
                for (int Count = MapRandom.Next(Min, Max); Count > 0; Count--)
                {
                    randomTypes.Add(Type);
                }
            }
            Configuration.Randomize(randomTypes, MapRandom);
            Configuration.Randomize(randomTypes, MapRandom);
            Configuration.Randomize(randomTypes, MapRandom);
            foreach (ForegroundObjectType Type in randomTypes)
            {
                AddGuardingShip(ToGuard.LocationCenter.X, ToGuard.LocationCenter.Y, ToGuard.CurrentPlanet, Type, PlayerNumber, ToGuard);
            }
        }

        /// <summary>
        /// Spawns at most one unit for PlayerNumber at a random qualifying wormhole, choosing the
        /// wormhole and type with Configuration.PermanentRandom rather than the map generator.
        /// </summary>
        public void AddRandomShipAtWormhole(Planet TargetPlanet, int PlayerNumber, int ShipCap, params ForegroundObjectType[] Types)
        {
            // With cap 2 and two units of that player already listed on the planet, nothing
            // spawns.
            if (TargetPlanet.Units[PlayerNumber].Units.Count >= ShipCap)
            {
                return;
            }
            validWormholes.Clear();
            foreach (ForegroundObject Wormhole in TargetPlanet.FgWormholes)
            {
                // A wormhole qualifies only if its endpoint is not null and is controlled by
                // PlayerNumber, so raiders enter only from planets that player holds. With none,
                // the method returns with no spawn and no sound.
                if (Wormhole.WormholeEndpoint != null && Wormhole.WormholeEndpoint.ControllingPlayer == PlayerNumber)
                {
                    validWormholes.Add(Wormhole);
                }
            }
            if (validWormholes.Count == 0)
            {
                return;
            }
            ForegroundObject ChosenWormhole = validWormholes[Configuration.PermanentRandom.Next(0, validWormholes.Count)];
            AddShipAtShip(ChosenWormhole, Types[Configuration.PermanentRandom.Next(0, Types.Length)], PlayerNumber);
            // The WarpInEnemy sound plays only after a unit has been requested.
            GameForm.Instance.PlaySound("WarpInEnemy", SoundType.ShipSounds);
        }
    }
}
