/*
 * Sets an object up from its type and its owner's unit data, and keeps health, engine damage and
 * the values derived from them in step, so that the targeting sees the damage still in flight. It
 * also keeps the links between objects two-sided (target, assist, guard, transport, tractor beam):
 * each setter updates both ends, and most of them raise IsAIRefreshNeeded when something changes.
 * Commands form a queue, and CheckExecCommands acts only on its front entry. DoRecalculations
 * refreshes the derived state, RemovalEventCleanup unwinds the links when the object goes, and
 * ReadStateString rebuilds an object from a saved line, holding references as numbers until every
 * object exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    public partial class ForegroundObject
    {
        #region Shared caches and scratch lists
        public static Dictionary<ForegroundObjectType, ForegroundObjectAnimator> TypeAnimators = new Dictionary<ForegroundObjectType, ForegroundObjectAnimator>();
        public static List<FarZoomIcon> AllFarZoomIcons = new List<FarZoomIcon>();
        /// <summary>
        /// Keyed by player colour, then by object type, so there is one far zoom icon for each
        /// colour and type pair.
        /// </summary>
        private static Dictionary<int, Dictionary<ForegroundObjectType, FarZoomIcon>> ColorTypeFarZoomIcons = new Dictionary<int, Dictionary<ForegroundObjectType, FarZoomIcon>>();
        private static GameImage[] ShipLevelImages;
        private static GameImage[] ControlGroupImages;
        /// <summary>
        /// Being static, these scratch collections are shared by all objects, so code that fills
        /// one has to finish with it before the next use fills it again.
        /// </summary>
        private static List<GameImage> ShipLevelImagesToDraw = new List<GameImage>();
        private static List<ForegroundObject> SameDestinationObjects = new List<ForegroundObject>();
        private static List<ForegroundObject> SameDestinationSet = new List<ForegroundObject>();
        private static Dictionary<long, Point> SameDestinationLastPoints = new Dictionary<long, Point>();
        /// <summary>
        /// One slot per player index, up to Configuration.MAX_PLAYERS.
        /// </summary>
        private static ForegroundObject[] workingPlayerHasThisFoldoutOnThisPlanet = new ForegroundObject[Configuration.MAX_PLAYERS];
        private static List<ForegroundObject> objectsToRecheck = new List<ForegroundObject>();
        private static List<ForegroundObject> objectsToMakeMove = new List<ForegroundObject>();
        private static ForegroundObject[] objectsInTheLineOfFire;
        private static ForegroundObject[] objectsInTheLineOfFireSortedByRange;
        private static List<ForegroundObject> forcefieldsInvolvedInBeam;
        #endregion

        #region Core state
        /// <summary>
        /// This stays -1 until SetUp gives the object its number. Saved links between objects are
        /// written as these numbers, and the Loaded... fields below hold them while a game is
        /// loading.
        /// </summary>
        public int FGObjectNumber = -1;
        public FInt Rotation;
        public int MoveSpeed;
        public FInt OtherRotationSpeed;
        public int RemainingLifespan = -1;
        public FInt DrawScale = Mat.One;
        /// <summary>
        /// 255 means fully shown: FarZoomIcon's Fade scales the alpha by FadeInAmount/255 and
        /// returns the colour untouched from 255 up.
        /// </summary>
        public int FadeInAmount = 255;
        public string ShotType;
        public GameImage SmokeTrailImage;
        /// <summary>
        /// Holds the Reason of the latest SetObjectToKill or SetObjectToAssist call, but only while
        /// GameForm.Instance.DebugOutputOn is set.
        /// </summary>
        public string DebugText = "";
        /// <summary>
        /// Raised when something the AI weighs has changed: a new tenth of health, the engine
        /// becoming damaged or whole, a target, an order, cloaking, speed or force field.
        /// </summary>
        public bool IsAIRefreshNeeded;

        /// <summary>
        /// (0, 0) stands for no point here: ClearDestination stores it as the destination, and
        /// ClearCommands stores it as the wait and attack-move points.
        /// </summary>
        public Point DestinationPoint;
        public Point WaitPoint;
        public Point AttackMovePoint;
        public Point GatherPoint;
        public Point BeamWeaponPoint;
        /// <summary>
        /// ClearDestination(true) puts this back to 1 when it stops the unit.
        /// </summary>
        public int CurrentAcceleration;
        private Point lastDest;

        /// <summary>
        /// Compared with GetEffectiveBuildPointsToReplicate to tell when a replicator can copy
        /// itself. The save writes it as a raw value (field 07).
        /// </summary>
        public FInt BuildPointsGathered;
        /// <summary>
        /// DoRecalculations turns this into the effective amount below: zero for an immune type,
        /// otherwise this amount capped at the type's MaximumPersonalMunitionsBoost.
        /// </summary>
        public FInt InternalMunitionsBoostedAmount;
        public FInt EffectiveMunitionsBoostedAmount;
        /// <summary>
        /// The cluster modifier from the latest full DoRecalculations; it is left as it was on runs
        /// that skip that step.
        /// </summary>
        public FInt LastAttackModifier;
        public int LastDamagedGameSecond;
        public int LastEnergyProduced;
        public int LastOtherTargetSearchCycle;
        public int LastProtectionsTargetSearchCycle;
        public int LastTractorTargetSearchCycle;

        //Damage expected from the shots in flight (SetShotObjectToKill keeps the incoming totals)
        public int HealthAfterNonSniperShots;
        /// <summary>
        /// Lower than HealthAfterNonSniperShots by the sniper damage, because it counts every shot
        /// being tracked.
        /// </summary>
        public int HealthAfterSniperShots;
        public int EngineHealthAfterShots;
        /// <summary>
        /// Mat.One for a type with no engine health, and Mat.Zero once the expected engine health
        /// reaches zero.
        /// </summary>
        public FInt EngineHealthPercentageAfterShots;
        /// <summary>
        /// Records which incoming total this shot was added to, so that SetShotObjectToKill takes
        /// its damage back off that same total.
        /// </summary>
        private bool isSniperShot;

        //Scratch values of the targeting, tug and collision searches
        public Point WorkingCollisionPoint;
        public Point WorkingDestination;
        public FInt WorkingHealthPercent;
        public FInt WorkingShotsToKill;

        //Loading: numbers of the objects referred to, resolved once all objects are read (GameForm.UDPCommunication)
        public int LoadedObjectToKillNumber = -1;
        /// <summary>
        /// -1 when the save had no such field, so no link is to be restored.
        /// </summary>
        public int LoadedObjectToAssistNumber = -1;
        public int LoadedGuardingObjectNumber = -1;
        public int LoadedObjectToTransportNumber = -1;

        private int playerColor;
        private int playerColorFullTrans;
        private int playerColorMidTrans;
        private int playerColorPartTrans;
        /// <summary>
        /// Starts on, and a loaded object has it off only when field 09 is present.
        /// </summary>
        private bool isBuyQueueEnabled = true;
        private int health;
        /// <summary>
        /// The energy cycle this unit last charged its use to, so DoRecalculations adds the use to
        /// Player.NextNegativeEnergy once per cycle, however often it runs; -1 before the first
        /// charge.
        /// </summary>
        private int lastEnergyCycle = -1;
        #endregion

        #region Constructors
        /// <summary>
        /// An object to be filled by ReadStateString.
        /// </summary>
        public ForegroundObject()
        {
        }

        /// <summary>
        /// An object of Type centred on X, Y, not yet on a planet. IsPersisted: it goes into save games even if it is not a unit.
        /// </summary>
        public ForegroundObject(int FGObjectNumber, int X, int Y, int PlayerNumber, ForegroundObjectType Type, ActionStatus AStatus, bool IsPersisted)
        {
            // SetUp has to come first: bounds, which turns the centre into a top left, is known
            // only once the type is set up. A 40 by 40 object centred on 100, 100 gets its top
            // left at 80, 80.
            SetUp(FGObjectNumber, PlayerNumber, Type, AStatus, IsPersisted);
            SetPositionOther(X - bounds.Width / 2, Y - bounds.Height / 2);
        }

        /// <summary>
        /// Type, owner and unit data (the owner's unit type; for no owner, the game's), then the art and sizes of the type.
        /// </summary>
        private void SetUp(int FGObjectNumber, int PlayerNumber, ForegroundObjectType Type, ActionStatus AStatus, bool IsPersisted)
        {
            this.FGObjectNumber = FGObjectNumber;
            this.Type = Type;
            this.ActionStatus = AStatus;
            this.IsPersisted = IsPersisted;
            this.PlayerNumber = PlayerNumber;
            // UnitData stays null when the type is in neither table. The object then is not a
            // player unit, and the health, speed, force field and module setup below are skipped.
            if (Player != null)
                Player.UnitTypes.TryGetValue(Type, out UnitData);
            else
                DatabaseContent.UnitTypes.TryGetValue(Type, out UnitData);
            IsPlayerUnit = UnitData != null;
            // The current second for a new object; ReadStateString replaces it with the saved
            // second after calling SetUp.
            ExistedSinceGameSecond = GameForm.Instance.GameSecond;
            if (IsPlayerUnit)
            {
                // All three speeds start equal. EngineDamage lowers damagedMoveSpeed, and
                // DoRecalculations derives EffectiveMoveSpeed from it.
                MoveSpeed = UnitData.MoveSpeed;
                EffectiveMoveSpeed = MoveSpeed;
                damagedMoveSpeed = MoveSpeed;
                // Goes through the setter, so the value is capped at MaxHealth and
                // HealthPercentAsInteger is set. Starting from 0, it does not count as damage.
                Health = UnitData.StartingHealth;
                HealthRemainingBeforeAIProgressIncrease = UnitData.AIProgressPlusOneForRepairAmount;
                CurrentForceFieldRadius = UnitData.MaxForceFieldRadius;
                IsForceFieldOn = UnitData.CreatesForceField;
                CloakingLevel = UnitData.HasCloaking ? CloakingLevel.Full : CloakingLevel.None;
                CurrentCommands = new List<UnitCommand>();
                if (UnitData.ShipAttachmentPoints != null)
                {
                    // One slot per attachment point. The loading map starts at -1 in every slot,
                    // meaning no module, and field 42 of a save fills it from the front.
                    int count = UnitData.ShipAttachmentPoints.Length;
                    Modules = new ForegroundObject[count];
                    LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[count];
                    LoadingState_ShipAttachmentPointToFGObjectMappings = new int[count];
                    for (int i = 0; i < count; i++)
                        LoadingState_ShipAttachmentPointToFGObjectMappings[i] = -1;
                }
            }
            InitializeType();
            if (IsPlayerUnit)
            {
                LoneUnitRadiusCircle = new Circle(UnitData.LoneUnitRadius);
                // Half the far zoom image's width, or 0 when there is no animator or image. The
                // circle is made only after InitializeType has set the type's art.
                FarZoomCircle = new Circle(Animator == null || Animator.FarZoomImage == null ? 0 : Animator.FarZoomImage.Width / 2);
            }
        }
        #endregion

        #region Properties
        public int Health
        {
            get
            {
                return health;
            }
            set
            {
                if (IsPlayerUnit)
                {
                    // Only player units are capped; any other object stores the value as given.
                    if (value > UnitData.MaxHealth)
                        value = UnitData.MaxHealth;
                    // Only a drop in health counts as damage, so healing or an unchanged value
                    // leaves the last damaged second alone.
                    if (value < health)
                        LastDamagedGameSecond = GameForm.Instance.GameSecond;
                    // Computed in long so that value * 100 cannot overflow: 350 of 1000 gives 35,
                    // and a type with MaxHealth 0 gives 0.
                    int percent = UnitData.MaxHealth > 0 ? (int)((long)value * 100 / UnitData.MaxHealth) : 0;
                    // The AI is told only when the tens digit changes: going from 35 to 29 raises
                    // the flag, while going from 35 to 31 does not.
                    if (percent / 10 != HealthPercentAsInteger / 10)
                        IsAIRefreshNeeded = true;
                    HealthPercentAsInteger = percent;
                }
                health = value;
                // Keeps the after-shots values in step with every change of health.
                RecalculateHealthAfter();
            }
        }

        public int EngineDamage
        {
            get
            {
                return engineDamage;
            }
            set
            {
                // Clamped to the range 0 to EngineHealth for player units; other objects are
                // clamped only at 0.
                if (value < 0)
                    value = 0;
                if (IsPlayerUnit && value > UnitData.EngineHealth)
                    value = UnitData.EngineHealth;
                // The AI is told only when the engine turns from whole to damaged, or back, not
                // for every change in the amount.
                if ((engineDamage > 0) != (value > 0))
                    IsAIRefreshNeeded = true;
                engineDamage = value;
                if (IsPlayerUnit)
                    damagedMoveSpeed = (UnitData.MoveSpeed * EngineHealthRemaining).IntValue;
                RecalculateHealthAfter();
            }
        }

        /// <summary>
        /// The share of the engine left (1: undamaged).
        /// </summary>
        public FInt EngineHealthRemaining
        {
            get
            {
                // A type with no engine health counts as undamaged, and this check also keeps the
                // division below from dividing by zero.
                if (!IsPlayerUnit || UnitData.EngineHealth <= 0)
                    return Mat.One;
                return (FInt)(UnitData.EngineHealth - engineDamage) / UnitData.EngineHealth;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }

        /// <summary>
        /// Whether the local player can give this (selected) unit orders.
        /// </summary>
        public bool CanBeSelected
        {
            get
            {
                // A unit aboard a transport fails the CurrentPlanet test, because going aboard
                // takes it off its planet.
                return IsPlayerUnit && !ToBeRemoved && Health > 0 && CurrentPlanet != null && PlayerNumber == GameForm.Instance.LocalPlayerNumber
                    && ActionStatus == ActionStatus.Normal && UnitData.CanBeIssuedPlayerCommands;
            }
        }

        public bool IsBuyQueueEnabled
        {
            get
            {
                return isBuyQueueEnabled;
            }
            set
            {
                // Raises the AI flag only on an actual change.
                if (isBuyQueueEnabled != value)
                    IsAIRefreshNeeded = true;
                isBuyQueueEnabled = value;
            }
        }

        /// <summary>
        /// False for a unit that needs the supply of its planet and has none there.
        /// </summary>
        public bool HasSupply
        {
            get
            {
                // An object that is not a player unit always counts as supplied. Without a rollup,
                // only a type with self supply has supply.
                return !IsPlayerUnit || UnitData.ProvidesSelfSupply || (CurrentRollup != null && CurrentRollup.HasSupply);
            }
        }

        public ForegroundObject ObjectToAssist
        {
            get
            {
                return objectToAssist;
            }
        }

        /// <summary>
        /// The transport this unit is aboard. Going aboard takes the unit off its planet.
        /// </summary>
        public ForegroundObject TransportingObject
        {
            get
            {
                return transportingObject;
            }
            set
            {
                if (transportingObject == value)
                    return;
                if (transportingObject != null && transportingObject.TransportObjects != null)
                    transportingObject.TransportObjects.Remove(this);
                transportingObject = value;
                IsAIRefreshNeeded = true;
                if (value == null)
                    return;
                if (value.TransportObjects == null)
                    value.TransportObjects = new List<ForegroundObject>();
                if (!value.TransportObjects.Contains(this))
                    value.TransportObjects.Add(this);
                isSelected = false;
                if (CurrentPlanet != null)
                    SetCurrentPlanet(null, true, true);
            }
        }

        /// <summary>
        /// The wormhole the unit's first order (a wormhole order) takes it through; looked up once a game second.
        /// </summary>
        public ForegroundObject ObjectToMoveTowards
        {
            get
            {
                int gameSecond = GameForm.Instance.GameSecond;
                // The lookup is kept for the rest of the game second unless that wormhole is being
                // removed. Changes to the command queue clear targetWormhole, so a new order is
                // looked up at once.
                if (targetWormhole != null && lastObjectToMoveTowardsGameSecond == gameSecond && !targetWormhole.ToBeRemoved)
                    return targetWormhole;
                targetWormhole = null;
                lastObjectToMoveTowardsGameSecond = gameSecond;
                if (CurrentCommands != null && CurrentCommands.Count > 0)
                {
                    UnitCommand command = CurrentCommands[0];
                    // Only a wormhole order to another planet gives a target; the result is null
                    // otherwise, including when the unit is already at the order's planet.
                    if (command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null && command.TargetPlanet != CurrentPlanet)
                        targetWormhole = GetWormholeToPlanet(command.TargetPlanet);
                }
                return targetWormhole;
            }
        }

        /// <summary>
        /// A wormhole that ships are going through right now.
        /// </summary>
        public bool IsWormholeActive
        {
            get
            {
                // Scans the planet's player units for any that are fading out into this wormhole;
                // it is false off a planet.
                if (CurrentPlanet != null)
                    foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
                        if (fg.FadingOutToWormhole == this)
                            return true;
                return false;
            }
        }

        public ForegroundObjectType ObjectType
        {
            get
            {
                return Type;
            }
        }
        #endregion

        #region Movement
        /// <summary>
        /// Sends the unit to Destination. IsSetByPlayer marks it as the player's order; IsExact keeps the point from being
        /// spread among the other units bound for it (TryProtections), as for a wormhole or a transport.
        /// </summary>
        public void SetDestination(Point Destination, bool IsSetByPlayer, bool IsExact)
        {
            // This only ever sets the flag; ClearDestination is what clears it.
            if (IsSetByPlayer)
                IsDestinationSetByPlayer = true;
            HasCheckedDestination = IsExact;
            SetDestinationInner(Destination, true);
        }

        /// <summary>
        /// Sets the point alone; RecalculateHeading makes the next move work out its direction afresh.
        /// </summary>
        public void SetDestinationInner(Point Destination, bool RecalculateHeading)
        {
            // The AI is told only about a changed point, and only for player units.
            if (DestinationPoint != Destination)
            {
                DestinationPoint = Destination;
                if (IsPlayerUnit)
                    IsAIRefreshNeeded = true;
            }
            // An empty point leaves a settled unit settled.
            if (!Mat.IsPointEmpty(Destination))
                IsSettledAtLocation = false;
            if (RecalculateHeading)
            {
                LastMovedX = 0;
                LastMovedY = 0;
            }
        }

        /// <summary>
        /// No destination any more; StopAtOnce also ends the current movement and its speed.
        /// </summary>
        public void ClearDestination(bool StopAtOnce)
        {
            // StopAtOnce also decides whether the heading is worked out afresh.
            SetDestinationInner(new Point(0, 0), StopAtOnce);
            IsDestinationSetByPlayer = false;
            IsDestinationAIBlocking = false;
            HasCheckedDestination = false;
            if (StopAtOnce)
            {
                // Stopping at once also resets the acceleration to its starting 1.
                IsMoving = false;
                CurrentAcceleration = 1;
            }
        }

        public ForegroundObject GetWormholeToPlanet(Planet Destination)
        {
            if (CurrentPlanet == null || Destination == null)
                return null;
            // Returns the first wormhole here that leads to Destination and is not being removed,
            // or null if there is none.
            foreach (ForegroundObject wormhole in CurrentPlanet.FgWormholes)
                if (wormhole.WormholeEndpoint == Destination && !wormhole.ToBeRemoved)
                    return wormhole;
            return null;
        }

        public int DistanceFrom(ForegroundObject Other)
        {
            // Measures between the two centres, not the edges.
            return Mat.ApproxDistanceBetweenPointsFast(LocationCenter, Other.LocationCenter);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Queues a command (AtFront: before the others; ReplaceOthers: instead of them).
        /// </summary>
        public void AddCommand(UnitCommand Command, bool AtFront, bool ReplaceOthers)
        {
            if (CurrentCommands == null)
                CurrentCommands = new List<UnitCommand>();
            // Replacing clears the queue, wormhole orders included, but keeps the unit's targets.
            if (ReplaceOthers)
                ClearCommands(true, false, false);
            // A command that was removed earlier comes back to life when it is added again.
            Command.ToBeRemoved = false;
            if (AtFront)
                CurrentCommands.Insert(0, Command);
            else
                CurrentCommands.Add(Command);
            // Clears the cached wormhole so that ObjectToMoveTowards looks it up again for the new
            // queue.
            targetWormhole = null;
            IsAIRefreshNeeded = true;
        }

        public void RemoveCommand(UnitCommand Command)
        {
            // The command is marked removed even when it is not in this queue, so anything holding
            // it sees it as done.
            Command.ToBeRemoved = true;
            if (CurrentCommands != null && CurrentCommands.Remove(Command))
            {
                targetWormhole = null;
                IsAIRefreshNeeded = true;
            }
        }

        /// <summary>
        /// Drops the queued commands (the wormhole path only with IncludeWormholeCommands). ClearTargets also ends what the
        /// unit was doing (target, assist, transport, wait and attack-move point); FreeRoam then lets it roam free from here.
        /// </summary>
        public void ClearCommands(bool IncludeWormholeCommands, bool ClearTargets, bool FreeRoam)
        {
            if (CurrentCommands != null)
            {
                // Walks backwards because RemoveCommand shrinks the list being walked.
                for (int i = CurrentCommands.Count - 1; i >= 0; i--)
                {
                    if (IncludeWormholeCommands || CurrentCommands[i].Type != UnitCommandType.Wormhole)
                        RemoveCommand(CurrentCommands[i]);
                }
            }
            targetWormhole = null;
            if (ClearTargets)
            {
                // Going through the setters lets the old target and the assisted unit update their
                // own counts and lists.
                SetObjectToKill(null, false, "cc", false);
                SetObjectToAssist(null, "cc");
                ObjectToTransport = null;
                WaitPoint = new Point(0, 0);
                AttackMovePoint = new Point(0, 0);
                IsAttackMoving = false;
                IsFreeRoaming = false;
            }
            // This runs after the ClearTargets reset, so when both flags are given the unit ends
            // up free roaming, anchored at where it stands now.
            if (FreeRoam)
            {
                IsFreeRoaming = true;
                AttackMovePoint = LocationCenter;
            }
        }

        public void ClearCommandsExceptType(UnitCommandType Type)
        {
            if (CurrentCommands != null)
                for (int i = CurrentCommands.Count - 1; i >= 0; i--)
                    if (CurrentCommands[i].Type != Type)
                        RemoveCommand(CurrentCommands[i]);
        }

        public void ClearCommandsOfType(UnitCommandType Type)
        {
            if (CurrentCommands != null)
                for (int i = CurrentCommands.Count - 1; i >= 0; i--)
                    if (CurrentCommands[i].Type == Type)
                        RemoveCommand(CurrentCommands[i]);
        }

        /// <summary>
        /// Drops the first commands that are done and starts the next one: an assist or transport order sets the unit's
        /// target (moves, attacks and wormhole paths are carried out by CheckWaypoints, TryAttack and ObjectToMoveTowards).
        /// </summary>
        public void CheckExecCommands()
        {
            while (CurrentCommands != null && CurrentCommands.Count > 0)
            {
                UnitCommand command = CurrentCommands[0];
                // Passes this unit to the front command so it can judge whether it is done, and if
                // so mark it ToBeRemoved.
                command.CheckCompletion(this, true);
                if (command.ToBeRemoved)
                {
                    // A finished command is dropped, and the loop goes on to the new front
                    // command.
                    RemoveCommand(command);
                    continue;
                }
                // The target is set only when it differs, so the unit's assist state is not reset
                // on every check.
                if (command.Type == UnitCommandType.Assist && ObjectToAssist != command.TargetObject)
                    SetObjectToAssist(command.TargetObject, "cmd", true);
                else if (command.Type == UnitCommandType.GetInTransport && ObjectToTransport == null)
                    ObjectToTransport = command.TargetObject;
                // Only the front live command is acted on in each call.
                return;
            }
        }
        #endregion

        #region Targets
        /// <summary>
        /// The unit to attack (null: none). Reason is shown over the unit in debug mode; ShouldChase: follow it.
        /// </summary>
        public void SetObjectToKill(ForegroundObject Target, bool IsSetByPlayer, string Reason, bool ShouldChase)
        {
            // The old target's TargetedBy count drops before the new one's rises, so setting the
            // same target again changes no count.
            if (ObjectToKill != Target)
            {
                if (ObjectToKill != null)
                    ObjectToKill.TargetedBy--;
                if (Target != null)
                    Target.TargetedBy++;
                ObjectToKill = Target;
                // A new target restarts the count of how long the unit has fired at the same
                // target.
                HasBeenFiringAtSameTargetSinceSecond = 0;
                LastTargetSetGameSecond = GameForm.Instance.GameSecond;
                IsAIRefreshNeeded = true;
            }
            // These flags are recomputed on every call, even for the same target, and a null
            // target clears both of them.
            ObjectToKillSetByPlayer = Target != null && IsSetByPlayer;
            ShouldChaseObjectToKill = Target != null && ShouldChase;
            if (GameForm.Instance.DebugOutputOn)
                DebugText = Reason;
        }

        /// <summary>
        /// The first target of the sorted target list that is still worth a shot; the unit chases it if it roams or is the AI's.
        /// </summary>
        public void SetBestObjectToKill()
        {
            foreach (ForegroundObject target in BestObjectsToKillWorking)
            {
                // Skips targets that are dead, leaving, or on another planet.
                if (target.Health <= 0 || target.ToBeRemoved || target.CurrentPlanet != CurrentPlanet)
                    continue;
                // A fully cloaked target is taken only when this unit insta-kills cloaked ships
                // and the target's type can be killed that way.
                if (target.CloakingLevel == CloakingLevel.Full && (!UnitData.InstaKillsCloakedShips || !target.UnitData.CanBeCloakingInstaKilled))
                    continue;
                // Skips a target that the shots in flight will already overkill: with
                // AttackPowerOuter 50, an expected health of -60 is skipped, while -40 is still
                // taken.
                if ((UnitData.ShotIsSniper ? target.HealthAfterSniperShots : target.HealthAfterNonSniperShots) < -UnitData.AttackPowerOuter)
                    continue;
                // When no entry passes these tests, the current target is left as it was.
                SetObjectToKill(target, false, "best", IsAttackMoving || IsFreeRoaming || (Player != null && Player.Type == PlayerType.AI));
                return;
            }
        }

        /// <summary>
        /// Aims this shot at Target (null: at nothing). A shot that is not blocked is counted in the target's damage to come
        /// until it lands or goes: long shots (snipers) apart from the others.
        /// </summary>
        public void SetShotObjectToKill(ForegroundObject Target, bool IsBlocked, int Damage, int EngineDamage, ForegroundObject BlockingForceField)
        {
            // Undoes this shot's earlier share of damage. It does so only when the shot is in the
            // old target's list, so clearing the shot twice takes nothing off twice.
            if (ObjectToKill != null && ObjectToKill.TargetedByShots != null && ObjectToKill.TargetedByShots.Remove(this))
            {
                if (isSniperShot)
                    ObjectToKill.SniperIncomingShotDamage -= ShotDamage;
                else
                    ObjectToKill.NonSniperIncomingShotDamage -= ShotDamage;
                ObjectToKill.IncomingEngineDamage -= ShotEngineDamage;
                ObjectToKill.RecalculateHealthAfter();
            }
            // A shot sets ObjectToKill directly, so shots never enter the TargetedBy counts that
            // SetObjectToKill keeps.
            ObjectToKill = Target;
            IsShotBlocked = IsBlocked;
            ShotDamage = Damage;
            ShotEngineDamage = EngineDamage;
            ShotBlockedForceField = BlockingForceField;
            if (Target == null)
                return;
            LastShotObjectToKillSetGameSecond = GameForm.Instance.GameSecond;
            // Blocked shots, and shots that do no damage, are aimed but never counted in the
            // target's incoming damage.
            if (IsBlocked || (Damage <= 0 && EngineDamage <= 0))
                return;
            // Computed in long so the squared distance cannot overflow;
            // SNIPER_SHOT_RANGE_THRESHOLD is therefore a squared distance. Offsets of 3000 and
            // 4000 give 25,000,000.
            long x = (long)Target.LocationCenter.X - LocationCenter.X, y = (long)Target.LocationCenter.Y - LocationCenter.Y;
            isSniperShot = x * x + y * y > SNIPER_SHOT_RANGE_THRESHOLD;
            if (Target.TargetedByShots == null)
                Target.TargetedByShots = new List<ForegroundObject>();
            Target.TargetedByShots.Add(this);
            if (isSniperShot)
                Target.SniperIncomingShotDamage += Damage;
            else
                Target.NonSniperIncomingShotDamage += Damage;
            Target.IncomingEngineDamage += EngineDamage;
            // Stamps the second at which the target's incoming totals last grew.
            Target.LastTotalIncomingShotDamageSetGameSecond = GameForm.Instance.GameSecond;
            Target.RecalculateHealthAfter();
        }

        /// <summary>
        /// Health and engine health once the shots in flight have landed: the near ones (HealthAfterNonSniperShots), and
        /// all of them (HealthAfterSniperShots, for snipers, whose shots land last).
        /// </summary>
        public void RecalculateHealthAfter()
        {
            // Health 100 with 30 near damage and 50 sniper damage in flight gives 70 here and 20
            // on the next line.
            HealthAfterNonSniperShots = health - NonSniperIncomingShotDamage;
            HealthAfterSniperShots = HealthAfterNonSniperShots - SniperIncomingShotDamage;
            if (!IsPlayerUnit)
                return;
            EngineHealthAfterShots = UnitData.EngineHealth - engineDamage - IncomingEngineDamage;
            if (UnitData.EngineHealth <= 0)
                EngineHealthPercentageAfterShots = Mat.One;
            else
                EngineHealthPercentageAfterShots = EngineHealthAfterShots <= 0 ? Mat.Zero : (FInt)EngineHealthAfterShots / UnitData.EngineHealth;
        }

        public void SetObjectToAssist(ForegroundObject Target, string Reason)
        {
            SetObjectToAssist(Target, Reason, false);
        }

        /// <summary>
        /// The unit to repair, build up or tow (null: none); the target keeps a list of its helpers.
        /// </summary>
        public void SetObjectToAssist(ForegroundObject Target, string Reason, bool IsSetByPlayer)
        {
            // The two-sided link changes only for a new target, and the old target loses this unit
            // from its helper list first.
            if (objectToAssist != Target)
            {
                if (objectToAssist != null && objectToAssist.AssistingObjects != null)
                    objectToAssist.AssistingObjects.Remove(this);
                objectToAssist = Target;
                if (Target != null)
                {
                    if (Target.AssistingObjects == null)
                        Target.AssistingObjects = new List<ForegroundObject>();
                    // The Contains check keeps the helper list free of duplicates.
                    if (!Target.AssistingObjects.Contains(this))
                        Target.AssistingObjects.Add(this);
                }
                // The unit is taken as out of range of a new target until that is checked again.
                IsInAssistanceRange = false;
                IsAIRefreshNeeded = true;
            }
            // Recomputed on every call, and a null target clears it.
            ObjectToAssistSetByPlayer = Target != null && IsSetByPlayer;
            if (GameForm.Instance.DebugOutputOn)
                DebugText = Reason;
        }

        /// <summary>
        /// The unit this one guards (null: none). An exo-shield guarding a unit of its kinds protects it.
        /// </summary>
        public void SetGuardingObject(ForegroundObject Target)
        {
            // Setting the same target again does nothing, not even the AI flag.
            if (GuardingObject == Target)
                return;
            if (GuardingObject != null)
            {
                if (GuardingObject.GuardingObjects != null)
                    GuardingObject.GuardingObjects.Remove(this);
                // The exo-shield link is cleared only when this unit was the one holding it.
                if (GuardingObject.ProtectingExoShield == this)
                    GuardingObject.ProtectingExoShield = null;
            }
            GuardingObject = Target;
            if (Target != null)
            {
                if (Target.GuardingObjects == null)
                    Target.GuardingObjects = new List<ForegroundObject>();
                Target.GuardingObjects.Add(this);
                // Any player unit whose type lists the guarded unit's type becomes that unit's
                // protecting exo-shield, replacing any earlier one.
                if (IsPlayerUnit && UnitData.ExoShieldTypes.ContainsKey(Target.Type))
                    Target.ProtectingExoShield = this;
            }
            IsAIRefreshNeeded = true;
        }

        public void AddTractorBeamObject(ForegroundObject Target)
        {
            // An object is held by only one beam at a time, so another holder lets go of it first.
            if (Target.HeldByTractorBeam != null && Target.HeldByTractorBeam != this)
                Target.HeldByTractorBeam.RemoveTractorBeamObject(Target);
            if (TractorBeamObjects == null)
                TractorBeamObjects = new List<ForegroundObject>();
            if (!TractorBeamObjects.Contains(Target))
                TractorBeamObjects.Add(Target);
            Target.HeldByTractorBeam = this;
            Target.IsAIRefreshNeeded = true;
            IsAIRefreshNeeded = true;
        }

        public void RemoveTractorBeamObject(ForegroundObject Target)
        {
            if (TractorBeamObjects != null)
                TractorBeamObjects.Remove(Target);
            // Clears the holder only when it is this object, so a target already taken by another
            // beam keeps that holder.
            if (Target.HeldByTractorBeam == this)
                Target.HeldByTractorBeam = null;
            Target.IsAIRefreshNeeded = true;
            IsAIRefreshNeeded = true;
        }

        /// <summary>
        /// The nearest working unit of the team here that repairs all around it, for a tug to tow damaged ships to.
        /// </summary>
        public void FindMobileRepairStation()
        {
            MobileRepairStation = null;
            if (CurrentRollup == null)
                return;
            // Starts at int.MaxValue so that the first fitting unit is taken; when two are equally
            // near, the first one in the list is kept.
            int nearest = int.MaxValue;
            foreach (ForegroundObject fg in CurrentRollup.AlliedUnits)
            {
                // Only a working repairer counts: one that is alive, staying, fully built,
                // switched on, and not this unit itself.
                if (fg == this || !fg.UnitData.RepairsAllNearby || fg.Health <= 0 || fg.ToBeRemoved || fg.IsSelfBuilding || !fg.IsBuyQueueEnabled)
                    continue;
                int distance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fg.LocationCenter);
                if (distance < nearest)
                {
                    nearest = distance;
                    MobileRepairStation = fg;
                }
            }
        }
        #endregion

        #region Building and replication
        /// <summary>
        /// Adds Amount of Type to the build queue (onto its last entry if that is the same type); a negative Amount takes
        /// unbuilt ones of the type off, from the back.
        /// </summary>
        public void AdjustBuyQueue(ForegroundObjectType Type, int Amount)
        {
            if (BuyQueue == null)
                BuyQueue = new List<BuyQueueItem>();
            if (Amount > 0)
            {
                // Merges only into the last entry: adding A1 to [A3, B2] gives [A3, B2, A1], while
                // adding B1 gives [A3, B3].
                BuyQueueItem last = BuyQueue.Count > 0 ? BuyQueue[BuyQueue.Count - 1] : null;
                if (last != null && last.TypeToBuild == Type)
                    last.NumberScheduled += Amount;
                else
                    BuyQueue.Add(new BuyQueueItem(Type, Amount));
                return;
            }
            // Takes only unbuilt copies, from the back. For Amount -4 on [A5 with 2 built, B1,
            // A3], A3 loses 3 and goes, B is skipped, and A5 drops to 4. An Amount of 0 does
            // nothing.
            for (int i = BuyQueue.Count - 1; i >= 0 && Amount < 0; i--)
            {
                BuyQueueItem item = BuyQueue[i];
                if (item.TypeToBuild != Type)
                    continue;
                int taken = Math.Min(-Amount, item.NumberScheduled - item.NumberBuilt);
                item.NumberScheduled -= taken;
                Amount += taken;
                // An entry goes once nothing is left in it to build.
                if (item.NumberScheduled <= item.NumberBuilt)
                    BuyQueue.RemoveAt(i);
            }
        }

        /// <summary>
        /// Build points a replicator needs for a copy: more the more of its type its player has.
        /// </summary>
        public FInt GetEffectiveBuildPointsToReplicate()
        {
            FInt points = (FInt)UnitData.ReplicatesAtPointCount;
            // The unit itself is not counted, so a player with one of the type pays the base
            // price.
            int others = Player == null ? 0 : Player.GetUnitTypeCount(Type) - 1;
            if (others > 0 && UnitData.ReplicationCostScalingFactor > 0)
                points = points * (Mat.One + UnitData.ReplicationCostScalingFactor * others);
            return points;
        }

        public bool HasEnoughBuildPointsToReplicate()
        {
            return BuildPointsGathered >= GetEffectiveBuildPointsToReplicate();
        }

        public bool HasEnoughHealthToReplicate()
        {
            // Compares percentages without dividing, in long: 300 of 1000 against a minimum of 25
            // is 30000 >= 25000, so it is true.
            return (long)Health * 100 >= (long)UnitData.MaxHealth * UnitData.ReplicationHealthPercentMinimum;
        }

        private void SetNextBuildType(ForegroundObjectType BuildType)
        {
            nextBuildType = BuildType;
            BuildImage = null;
            ForegroundObject prototype;
            // The image is taken from the prototype's animator, and stays null for None or for a
            // type with no prototype or animator.
            if (BuildType != ForegroundObjectType.None && DatabaseContent.FgPrototypes.TryGetValue(BuildType, out prototype) && prototype.Animator != null)
                BuildImage = prototype.Animator.Image;
        }
        #endregion

        #region Recalculations
        /// <summary>
        /// Once a game second: the unit's energy use, then what its state and surroundings make of it — speed, cloaking,
        /// force field, boosts, what it builds; Full also works out the cluster attack modifier (counting its kind here).
        /// </summary>
        public void DoRecalculations(bool Full)
        {
            // Only owned player units are recalculated.
            if (!IsPlayerUnit || Player == null)
                return;
            // Cleared on every run; only the non-AI branch below can set it.
            PlayerHasNegativeEnergy = false;
            if (Player.Type != PlayerType.AI)
            {
                // The energy use is charged once per energy cycle, at the low-power rate while the
                // build queue is switched off.
                if (lastEnergyCycle != Player.NextEnergyCycle)
                {
                    lastEnergyCycle = Player.NextEnergyCycle;
                    Player.NextNegativeEnergy += IsBuyQueueEnabled ? UnitData.EnergyUse : UnitData.LowPowerEnergyUse;
                }
                PlayerHasNegativeEnergy = Player.NetEnergy < 0 && !UnitData.IsUnaffectedByNegativeEnergy;
            }

            // The speed is the lowest of the damaged speed and any positive caps, with 0 meaning
            // no cap: damaged 80, overriding 60 and no last cap give 60.
            int speed = damagedMoveSpeed;
            if (OverridingSpeed > 0 && OverridingSpeed < speed)
                speed = OverridingSpeed;
            if (LastSpeedCap > 0 && LastSpeedCap < speed)
                speed = LastSpeedCap;
            if (EffectiveMoveSpeed != speed)
            {
                EffectiveMoveSpeed = speed;
                IsAIRefreshNeeded = true;
            }
            // A bigger unit accelerates more slowly: a LoneUnitRadius of 300 gives 1, 150 gives 2,
            // and 50 gives 3. A unit that cannot move gets 0.
            EffectiveAcceleration = speed <= 0 ? 0 : (UnitData.LoneUnitRadius >= 256 ? 1 : (UnitData.LoneUnitRadius >= 100 ? 2 : 3));
            IsCamouflaged = UnitData.UsesCamouflageWhenNotMoving && !IsMoving;

            CloakingLevel cloaking = CloakingLevel.None;
            // There has to be a cloak source, no recharge pending, the unit built, and the
            // invisibility timer, in seconds, not used up in cycles; a timer of 0 sets no limit.
            if ((UnitData.HasCloaking || CloakingBoostedCount > 0 || (CurrentRollup != null && CurrentRollup.AlliedPlanetaryCloakers.Count > 0))
                && CloakingRechargeCount <= 0 && !IsSelfBuilding
                && (UnitData.InvisibilityCloakTimer <= 0 || InvisibilityCloakFailCount < UnitData.InvisibilityCloakTimer * Configuration.CyclesPerSecond))
                cloaking = CloakingPartialCount > 0 ? CloakingLevel.Partial : CloakingLevel.Full;
            if (CloakingLevel != cloaking)
            {
                CloakingLevel = cloaking;
                IsAIRefreshNeeded = true;
            }

            if (UnitData.CreatesForceField)
            {
                // The field is on only when the unit is built, not paralysed, switched on, and its
                // player's energy is not negative.
                bool isOn = !IsSelfBuilding && ParalysisCount <= 0 && IsBuyQueueEnabled && !PlayerHasNegativeEnergy;
                if (IsForceFieldOn != isOn)
                {
                    IsForceFieldOn = isOn;
                    IsAIRefreshNeeded = true;
                }
            }

            // A type immune to shield boosting always gets 0, whatever the count.
            int shieldBoost = UnitData.ImmuneToShieldBoosting ? 0 : InternalShieldBoostedCount;
            if (EffectiveShieldBoostedCount != shieldBoost)
            {
                EffectiveShieldBoostedCount = shieldBoost;
                IsAIRefreshNeeded = true;
            }
            EffectiveMunitionsBoostedAmount = UnitData.ImmuneToMunitionsBoosting ? Mat.Zero : Mat.Min(InternalMunitionsBoostedAmount, UnitData.MaximumPersonalMunitionsBoost);

            ForegroundObjectType building = NextBuildUnitData == null ? ForegroundObjectType.None : NextBuildUnitData.Type;
            // The build image is reworked only when the type being built changes.
            if (nextBuildType != building)
                SetNextBuildType(building);

            if (Full && CurrentRollup != null && (UnitData.ClusterAttackPenalty > 0 || UnitData.ClusterAttackBonus > 0))
            {
                // as the AI reckons it (ForegroundUnitType.GetAttackPowerAgainstThis(AIUnit))
                DoRecalculations_temporaryIndex = CurrentRollup.GetCountForFGTypeForThisPlayer(Type) - 1;
                // The index is the number of others of its type here. With none, the base is zero.
                // A penalty takes precedence over a bonus: a penalty of 1 with four others gives
                // 1/4, raised to the cap if the cap is higher, while a bonus of 0.1 with three
                // others gives 1.3, lowered to the bonus cap.
                if (DoRecalculations_temporaryIndex <= 0)
                    DoRecalculations_temporaryClusterPenaltyBase = Mat.Zero;
                else if (UnitData.ClusterAttackPenalty > 0)
                    DoRecalculations_temporaryClusterPenaltyBase = Mat.Max(UnitData.ClusterAttackPenalty / DoRecalculations_temporaryIndex, UnitData.ClusterAttackPenaltyCap);
                else
                    DoRecalculations_temporaryClusterPenaltyBase = Mat.Min(Mat.One + UnitData.ClusterAttackBonus * DoRecalculations_temporaryIndex, UnitData.ClusterAttackBonusCap);
                LastAttackModifier = DoRecalculations_temporaryClusterPenaltyBase;
            }

            // The foldout check runs only on game seconds that are multiples of
            // GAME_SECONDS_BETWEEN_FOLDOUT_CHECKS.
            if (UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured != ForegroundObjectType.None
                && GameForm.Instance.GameSecond % GAME_SECONDS_BETWEEN_FOLDOUT_CHECKS == 0)
                EnsureOneFoldoutPerHumanPlayerForCapturable();
        }
        #endregion

        #region Removal
        public void SetToBeRemoved(bool Value)
        {
            SetToBeRemoved(Value, false);
        }

        /// <summary>
        /// Marks the object for removal at the end of the cycle. WasKilled: the unit was destroyed, which changes the AI
        /// progress by what its type says.
        /// </summary>
        public void SetToBeRemoved(bool Value, bool WasKilled)
        {
            // Unmarking, or marking an object a second time, only sets the flag, so what follows
            // runs once, on the first marking.
            if (!Value || ToBeRemoved)
            {
                ToBeRemoved = Value;
                return;
            }
            ToBeRemoved = true;
            if (!IsPlayerUnit || Player == null)
                return;
            IsAIRefreshNeeded = true;
            // Explodes only when its health is gone and it was not killed by an enemy.
            if (UnitData.ExplosionsEqualsDeath && Health <= 0 && !WasKilled && CurrentRollup != null)
            {
                // It went off (on its target, or on the force field that set it off): it hurts every enemy whose hull is in reach
                Explode();
                // The reach is the explosion range plus each enemy's LoneUnitRadius, so big hulls
                // are caught from further out.
                foreach (ForegroundObject enemy in CurrentRollup.GetEnemyAutoUnitsForObject(this, false))
                    TryHitTargetWithAreaDamage(enemy, UnitData.ExplosionRange + enemy.UnitData.LoneUnitRadius, false, false, -1);
                TryHitTargetWithAreaDamage(ObjectThatTriggeredAreaDamage, 0, false, false, -1);
            }
            // No AI progress changes for removals that are not kills, nor while the unit chart is
            // being exported.
            if (!WasKilled || GameForm.Instance.IsExportingUnitRelativeChart)
                return;
            if (Player.Type == PlayerType.AI && Player.CommandShipsHome.Contains(this))
                GameForm.Instance.AddJournalEntry(JournalEntryType.AI_HOME_COMMAND_STATION_DESTROYED);
            // PositiveAIProgressionOnDeath 10 and KillNegativeAIProgression 0 give 10, and an AI
            // unit with an AI-only 5 gives 15.
            int change = UnitData.PositiveAIProgressionOnDeath - UnitData.KillNegativeAIProgression;
            if (Player.Type == PlayerType.AI)
                change += UnitData.PositiveAIProgressionOnDeathAIOnly;
            if (change != 0)
                Player.IncrementAIProgression(change, Language.Current.GetValue("AIPChangeDescription_Destroyed") + " " + UnitData.ShortName);
        }

        /// <summary>
        /// The object has left the game (GameForm.RemoveFgObject): it lets go of everything it held and everything that
        /// held it, and leaves its planet. With TriggerEvents (destroyed) the ships aboard and the modules go with it;
        /// otherwise (replaced) the ships aboard are set down where it was.
        /// </summary>
        public void RemovalEventCleanup(bool TriggerEvents)
        {
            // The flags are set first, so the calls below already see the object as gone.
            HasBeenRemoved = true;
            ToBeRemoved = true;
            isSelected = false;
            // A shot takes back its incoming damage, while a unit drops its target so that the
            // target's TargetedBy count falls.
            if (IsShot)
            {
                SetShotObjectToKill(null, false, 0, 0, null);
                ShotBy = null;
                ShotBlockedRadius = 0;
                ShotBlockedCenter = new Point(0, 0);
                IsInstaKilling = false;
            }
            else
                SetObjectToKill(null, false, "rm", false);
            ClearCommands(true, false, false);
            SetGuardingObject(null);
            // Each call removes the guard from this list, so the loop ends when the list is empty;
            // the same holds for the helper and tractor beam loops.
            if (GuardingObjects != null)
                while (GuardingObjects.Count > 0)
                    GuardingObjects[0].SetGuardingObject(null);
            SetObjectToAssist(null, "rm");
            if (AssistingObjects != null)
                while (AssistingObjects.Count > 0)
                    AssistingObjects[0].SetObjectToAssist(null, "rm");
            ObjectToTransport = null;
            if (TractorBeamObjects != null)
                while (TractorBeamObjects.Count > 0)
                    RemoveTractorBeamObject(TractorBeamObjects[0]);
            if (HeldByTractorBeam != null)
                HeldByTractorBeam.RemoveTractorBeamObject(this);
            // The setter removes this unit from its carrier's list.
            TransportingObject = null;
            if (TransportObjects != null)
            {
                while (TransportObjects.Count > 0)
                {
                    ForegroundObject carried = TransportObjects[0];
                    // The unit is taken off the list and its field is cleared directly, without
                    // the setter, which would try to remove it from the list again.
                    TransportObjects.RemoveAt(0);
                    carried.transportingObject = null;
                    // A destroyed carrier, or one that is not on a planet, takes the units aboard
                    // with it; otherwise they are set down at its centre.
                    if (TriggerEvents || CurrentPlanet == null)
                        GameForm.Instance.RemoveFgObject(carried, TriggerEvents);
                    else
                    {
                        carried.SetCurrentPlanet(CurrentPlanet, true, true);
                        carried.LocationCenter = LocationCenter;
                    }
                }
            }
            if (ParentShip != null)
            {
                // Clears this module's slot in its parent, so the parent does not remove it a
                // second time.
                int index = Array.IndexOf(ParentShip.Modules, this);
                if (index >= 0)
                    ParentShip.Modules[index] = null;
                ParentShip = null;
            }
            if (Modules != null)
            {
                for (int i = 0; i < Modules.Length; i++)
                {
                    ForegroundObject module = Modules[i];
                    if (module == null)
                        continue;
                    // The slot and the module's ParentShip are cleared before the module is
                    // removed, so its own cleanup finds no parent to change.
                    Modules[i] = null;
                    module.ParentShip = null;
                    GameForm.Instance.RemoveFgObject(module, TriggerEvents);
                }
            }
            if (AggregateTargettingDataSource != null)
            {
                // Keeps the source's subscriber count in step as this unit leaves.
                AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
                AggregateTargettingDataSource = null;
            }
            if (ColdStoragePlanet != null)
                RemoveFromColdStorage();
            // Leaving the planet comes last, because the units set down above are placed on
            // CurrentPlanet.
            SetCurrentPlanet(null, true, true);
        }
        #endregion

        #region Sounds
        /// <summary>
        /// One of the shot's sounds (a local effect, so not from the game's random numbers).
        /// </summary>
        public string GetShotSound()
        {
            if (ShotSounds == null || ShotSounds.Length == 0)
                return "";
            // A single sound is used without drawing a random number.
            return ShotSounds[ShotSounds.Length == 1 ? 0 : Configuration.PermanentRandom.Next(0, ShotSounds.Length)];
        }
        #endregion

        #region State string
        /// <summary>
        /// Reads back what CreateStateString wrote: "|"-separated fields, each a two-digit prefix and its values (":"-joined;
        /// a build queue entry is "type,scheduled,built", a command "type,planet,x,y,unit"). Objects referred to are kept
        /// as numbers (Loaded...) until all objects are read.
        /// </summary>
        public void ReadStateString(string Line, int Version)
        {
            // Rejects lines written by a newer format version.
            if (Version > FgVersionToWrite)
                throw new Exception("Unknown unit state version " + Version + "!");
            // An empty line leaves the object blank.
            if (Line.Length == 0)
                return;
            string[] fields = Line.Split('|');
            ActionStatus status = ActionStatus.Normal;
            // Field 36 is read ahead of the others because SetUp needs the status before any field
            // is applied.
            foreach (string field in fields)
                if (field.StartsWith("36"))
                    status = (ActionStatus)Convert.ToInt32(field.Substring(2));
            // The first field holds the number, x, y, planet, type, player and existing-since
            // second, after a two-character prefix.
            int[] first = ReadInts(fields[0].Substring(2));
            SetUp(first[0], first[5], (ForegroundObjectType)first[4], status, true);
            // The saved position is the top left, so it is set directly, not centred as the
            // constructor does.
            SetPositionOther(first[1], first[2]);
            // A planet index of -1 means no planet.
            LoadedPlanet = first[3] >= 0 ? GameForm.Instance.planets[first[3]] : null;
            ExistedSinceGameSecond = first[6];
            for (int f = 1; f < fields.Length; f++)
            {
                string value = fields[f].Substring(2);
                // Prefixes not listed here, such as 36 read above, are skipped.
                switch (fields[f].Substring(0, 2))
                {
                    case "01": LoadedGuardingObjectNumber = Convert.ToInt32(value); break;
                    case "02":
                        int[] cloaking = ReadInts(value);
                        CloakingPartialCount = cloaking[0];
                        CloakingRechargeCount = cloaking[1];
                        break;
                    case "03": Rotation = FInt.Create(Convert.ToInt64(value), false); break;
                    case "04":
                        // After the setter, a saved health below the starting health would count
                        // as fresh damage, so the second is reset; field 18, if present, then sets
                        // the saved second.
                        Health = Convert.ToInt32(value);
                        LastDamagedGameSecond = 0;
                        break;
                    case "05":
                        RechargeCount = Convert.ToInt32(value);
                        FullRechargeCount = RechargeCount;
                        break;
                    // Flag fields mean true just by being present; their values are not read.
                    case "06": IsSelfBuilding = true; break;
                    case "07": BuildPointsGathered = FInt.Create(Convert.ToInt64(value), false); break;
                    case "08":
                        ForegroundObjectType buildType = (ForegroundObjectType)Convert.ToInt32(value);
                        SetNextBuildType(buildType);
                        // Looks the build type up in the owner's own table; it is left as it was
                        // when there is no owner.
                        if (Player != null)
                            Player.UnitTypes.TryGetValue(buildType, out NextBuildUnitData);
                        break;
                    case "09": isBuyQueueEnabled = false; break;
                    case "10":
                        BuyQueue = new List<BuyQueueItem>();
                        foreach (string item in value.Split(':'))
                            BuyQueue.Add(BuyQueueItem.ReadCommaString(item));
                        break;
                    case "11":
                        ControlGroup = new ControlGroupTracker();
                        foreach (int group in ReadInts(value))
                            ControlGroup[group] = true;
                        break;
                    case "12": IsBuyQueueLooping = true; break;
                    case "13": GatherPoint = ReadPoint(value); break;
                    case "14": LoadedObjectToKillNumber = Convert.ToInt32(value); break;
                    case "15": LoadedObjectToAssistNumber = Convert.ToInt32(value); break;
                    case "16": LoadedTractorBeamObjects = ReadInts(value); break;
                    case "17": LastShotFiredGameSecond = Convert.ToInt32(value); break;
                    case "18": LastDamagedGameSecond = Convert.ToInt32(value); break;
                    case "19": DestinationPoint = ReadPoint(value); break;
                    case "20": IsSpecialForces = true; break;
                    case "21": IsDestinationAIBlocking = true; break;
                    // Goes through the setter, which clamps the value and lowers the damaged
                    // speed.
                    case "22": EngineDamage = Convert.ToInt32(value); break;
                    case "23": IsSettledAtLocation = true; break;
                    case "24": IsAttackMoving = true; break;
                    case "25": IsDestinationSetByPlayer = true; break;
                    case "26": AttackMovePoint = ReadPoint(value); break;
                    case "27":
                        LoadedUnitCommands = new List<UnitCommand>();
                        foreach (string command in value.Split(':'))
                            LoadedUnitCommands.Add(UnitCommand.ReadCommaString(command));
                        break;
                    case "28": ParalysisCount = Convert.ToInt32(value); break;
                    case "29": OverridingSpeed = Convert.ToInt32(value); break;
                    case "30": IsFreeRoaming = true; break;
                    case "31": LoadedTransportObjects = ReadInts(value); break;
                    case "32": LoadedObjectToTransportNumber = Convert.ToInt32(value); break;
                    case "33": WaitPoint = ReadPoint(value); break;
                    case "34": NextBuildFGObjectNumber = Convert.ToInt32(value); break;
                    case "35": PreferredTargetType = (ForegroundObjectType)Convert.ToInt32(value); break;
                    case "37": ToBeRegeneratedOnAnotherPlanet = true; break;
                    case "38": LastPerPlanetTimerStarted = Convert.ToInt32(value); break;
                    case "39": InvisibilityCloakFailCount = Convert.ToInt32(value); break;
                    case "40":
                        int[] offset = ReadInts(value);
                        FormationOffsetX = offset[0];
                        FormationOffsetY = offset[1];
                        break;
                    case "41": BuildIncrementsSkippedSinceLastBuildIncrement = Convert.ToInt32(value); break;
                    case "42":
                        int[] modules = ReadInts(value);
                        // Copies no more than the slots the type has. The mapping arrays exist
                        // only for types with attachment points, as made in SetUp.
                        Array.Copy(modules, LoadingState_ShipAttachmentPointToFGObjectMappings, Math.Min(modules.Length, LoadingState_ShipAttachmentPointToFGObjectMappings.Length));
                        break;
                    case "43":
                        int[] moduleTypes = ReadInts(value);
                        for (int i = 0; i < moduleTypes.Length && i < LastModuleTypeToAttachmentPointMappings.Length; i++)
                            LastModuleTypeToAttachmentPointMappings[i] = (ForegroundObjectType)moduleTypes[i];
                        break;
                    case "44": Unloading = true; break;
                    case "45": LastTransportUnloadGameSecond = Convert.ToInt32(value); break;
                }
            }
        }

        /// <summary>
        /// "4:-1:7" gives {4, -1, 7}. Convert.ToInt32 throws FormatException on a piece that is not
        /// a number, including the single empty piece of an empty string.
        /// </summary>
        private static int[] ReadInts(string Values)
        {
            string[] pieces = Values.Split(':');
            int[] numbers = new int[pieces.Length];
            for (int i = 0; i < pieces.Length; i++)
                numbers[i] = Convert.ToInt32(pieces[i]);
            return numbers;
        }

        /// <summary>
        /// "120:45" gives the point 120, 45. It needs at least two numbers, and any beyond two are
        /// ignored.
        /// </summary>
        private static Point ReadPoint(string Values)
        {
            int[] xy = ReadInts(Values);
            return new Point(xy[0], xy[1]);
        }
        #endregion
    }
}
