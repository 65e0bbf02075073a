/*
 * Holds the per-object state of a ForegroundObject, along with the logic that moves it and keeps
 * its derived geometry in step. SetPosition is the main path. It clamps the requested corner and
 * recomputes the centre and lone-unit rectangle. It resolves a player unit's overlap with enemy
 * strong force fields and pushes enemy mobile units out of this unit's own strong field. It then
 * drags tractor-held objects along and requests an AI refresh. The LocationCenter setter routes
 * through SetPosition, while SetPositionOther bypasses all of it. The cloaking and PlayerNumber
 * setters raise IsAIRefreshNeeded when AI-relevant state changes, and PlayerNumber feeds
 * PlayerColor, which derives translucent shades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace AIWar
{
    public partial class ForegroundObject
    {
        private const int SNIPER_SHOT_RANGE_THRESHOLD = 10000000;
        private const int INFINITE_ENGINE_HEALTH = 200000000;
        private const int GAME_SECONDS_BETWEEN_FOLDOUT_CHECKS = 10;
        public const int MAX_COLLISION_RANGE = 20000;
        private const int OLD_TARGET_LIST_THRESHOLD_IN_SECONDS = 10;
        /// <summary>
        /// These three values match the sign convention of a Comparison delegate: a negative result
        /// orders the first ship ahead, a positive result orders the second ship ahead, and zero
        /// leaves them tied.
        /// </summary>
        private const int PREFER_SHIP_1 = -1;
        private const int PREFER_SHIP_2 = 1;
        private const int PREFER_NEITHER_SHIP = 0;
        private const string SERIALIZED_NULL = "-1";

        public const int FgVersionToWrite = 1;
        public FarZoomIcon CurrentFarZoomIcon;
        public Point WorkingScreenCenter;
        public IconGroup WorkingIconGroup;
        public GameImage CamouflageImage;
        public ForegroundObjectAnimator Animator;
        public ForegroundObjectType Type;
        public ActionStatus ActionStatus;
        public bool IsResourceExhausted;
        public Circle FarZoomCircle;
        public Circle LoneUnitRadiusCircle;
        public bool IsSelfBuilding;
        public bool UseAlternateAssistanceDraw;
        public bool UseAlternateTractorDraw;
        private int cloakingRechargeCount;
        private int cloakingPartialCount;
        /// <summary>
        /// Every write is stored, but IsAIRefreshNeeded is raised only when the count crosses
        /// between zero-or-less and positive. It is also raised only for a player unit whose type
        /// has cloaking or that carries at least one cloaking boost. For example, going from 5 to 3
        /// raises nothing, while 1 to 0 or 0 to 4 raises the flag.
        /// </summary>
        public int CloakingRechargeCount { get
        { return cloakingRechargeCount; }
            set
            {
                if ((cloakingRechargeCount > 0) != (value > 0) && IsPlayerUnit && (UnitData.HasCloaking || CloakingBoostedCount > 0))
                {
                    IsAIRefreshNeeded = true;
                }

                cloakingRechargeCount = value;
            }
        }
        /// <summary>
        /// Unlike CloakingRechargeCount, writes are dropped entirely for objects that are not
        /// player units, so such objects keep whatever value the field already held. For player
        /// units the refresh flag follows the same zero-crossing rule as the recharge count.
        /// </summary>
        public int CloakingPartialCount { get
        { return cloakingPartialCount; }
            set
            {
                if (IsPlayerUnit)
                {
                    if ((cloakingPartialCount > 0) != (value > 0) && (UnitData.HasCloaking || CloakingBoostedCount > 0))
                    {
                        IsAIRefreshNeeded = true;
                    }

                    cloakingPartialCount = value;
                }
            }
        }
        public CloakingLevel CloakingLevel;
        public bool IsCamouflaged;
        public bool IsSpecialForces;
        /// <summary>
        /// SetPosition clears this whenever the top-left corner actually changes and never sets it
        /// back to true.
        /// </summary>
        public bool IsSettledAtLocation;
        public bool HasCheckedDestination;
        public bool IsAttackMoving;
        public bool IsFreeRoaming;
        public bool IsAutoExploring;
        public bool IsInstaKilling;
        public ForegroundUnitType UnitData;
        public int ExistedSinceGameSecond;
        public int LastHomeHitSoundGameSecond;
        public int LastShotFiredGameSecond;
        public int LastAISyncCycle;
        public int LastRebuildGameSecond;
        public List<Point> ExtraBeamWeaponPoints;
        public int BeamWeaponCount;
        public int ParalysisCount;

        public int InvisibilityCloakFailCount;

        public int BuildIncrementsSkippedSinceLastBuildIncrement;

        //Player
        private int playerNumber;
        /// <summary>
        /// The raw number is always stored. Only a non-negative value is used directly as an index
        /// into GameForm.Instance.players to resolve Player; it then copies that player's colour
        /// through the PlayerColor setter and requests an AI refresh. A negative value leaves
        /// Player and PlayerColor as they were.
        /// </summary>
        public int PlayerNumber
        {
            get
            {
                return playerNumber;
            }
            set
            {
                playerNumber = value;

                if (value >= 0)
                {
                    this.Player = GameForm.Instance.players[playerNumber];
                    PlayerColor = this.Player.Color;
                    IsAIRefreshNeeded = true;
                }
            }
        }

        public int[] PlayerReclamationAmounts;
        public bool IsPlayerUnit;
        public Player Player;
        public Planet ColdStoragePlanet;
        public Planet WormholeEndpoint;
        public Planet CurrentPlanet;
        public PlanetUnitRollup CurrentRollup;

        public bool HasBeenRemoved;

        //Selection
        private bool isSelected;

        //Health

        /// <summary>
        /// This stores the last health of a Command Station that was prominent on the map. Used
        /// to compute AI progress as the health of the Command Station gets chipped away.
        /// </summary>
        public int HealthRemainingBeforeAIProgressIncrease;
        public int HealthPercentAsInteger;
        /// <summary>
        /// SetPosition reads this in two ways: as the half-side of this unit's lone-unit square
        /// when it creates a force field, and as the reach of an enemy field when another unit is
        /// tested against it.
        /// </summary>
        public int CurrentForceFieldRadius;
        public bool HasAssistableBuildQueue;
        public List<UnitCommand> CurrentCommands;

        /// <summary>
        /// SetPosition sets this to the force-field carrier responsible when a unit whose
        /// explosions equal death is destroyed by force-field contact.
        /// </summary>
        public ForegroundObject ObjectThatTriggeredAreaDamage;

        public int TargetedBy;
        public List<ForegroundObject> TargetedByShots;
        public int NonSniperIncomingShotDamage;
        public int SniperIncomingShotDamage;

        public int IncomingEngineDamage;

        /// <summary>
        /// The current priority object targetted to be killed (targetted as a priority above all others until it is dead).
        /// Always set to a previous BestObjectToKillWorking for ShouldChaseObjectToKill to work.
        /// </summary>
        public ForegroundObject ObjectToKill;
        public int LastTargetSetGameSecond;
        public int LastTotalIncomingShotDamageSetGameSecond;
        public int HasBeenFiringAtSameTargetSinceSecond;
        public int LastShotObjectToKillSetGameSecond;
        public bool FailedToFindAttackTarget;

        /// <summary>
        /// If true, then this object will continue to target ObjectToKill regardless of target preferences
        /// until ObjectToKill is removed from the game (destroyed or outranged).  
        /// </summary>
        public bool ObjectToKillSetByPlayer;
        public bool ShouldChaseObjectToKill;

        /// <summary>
        /// The type to preferrentially target over others; i.e. a scout move command will instruct the unit to attack all nearby Scouts rather than
        /// than joining in combat nearby or carrying on to the destination, etc.
        /// </summary>
        public ForegroundObjectType PreferredTargetType;
        public ForegroundUnitType PreferredTargetUnitType;
        public List<ForegroundObject> BestObjectsToKillWorking;
        public List<ForegroundObject> BestObjectsToKillAll;
        public List<ForegroundObject> BestObjectsToKillInRange;
        public bool IntentionallyOverkilling;
        public ForegroundObject AggregateTargettingDataSource;
        public int LastAggregateTargetCopyGameSecond;
        public int AggregateTargettingDataSubscriberCount;
        public int AggregateTargettingRollAmount_All;
        public int AggregateTargettingRollAmount_InRange;

        //A list used for bubbling back up to the AggregateTargettingDataSource
        public FastDump<ForegroundObject> IsPotentialLeaderInThisAggregateTargettingList;

        //Cooperative Targeting
        public ForegroundObject CoordinatingShip;
        public FastForegroundObjectDump CoordinatedShips;
        public bool IsPreferredInCoordinationGroup;
        public bool WorkingIsEligibleForCoordinationGroup;
        public int LastGameSecondCoordinationGroupReanalyzed;

        //Weapons
        public bool WorkingToBeSkipped;
        public bool IsFadingOut;
        public int AmountToFadeOut;
        public int AmountToFadeIn;
        public int WorkingHitPercent;
        public int WorkingRange;
        public int WorkingQuadRange;
        public int WorkingDistance;
        public int WorkingDistanceComparator;
        public int WorkingDamage;
        public int WorkingDamage10X;
        public int VisibilityDelay;
        public int MoveDegradation;
        public bool DidRender;
        public bool IsViableTarget;
        public List<ForegroundObject> ObjectsShotSoFarInCycle;
        public List<ForegroundObject> TachyonBeamObjects;

        //Cloaking Boost
        /// <summary>
        /// A cloaking boost ship can stack boosts on the same unit
        /// </summary>
        public List<ForegroundObject> CloakingBoostObjects;

        //Repair Boost
        public List<ForegroundObject> MultiRepairObjects;

        //Munitions Boost
        public List<ForegroundObject> MunitionsBoostObjects;

        //Shield Boost
        public List<ForegroundObject> ShieldBoostObjects;

        //Last recorded boosting entity
        public ForegroundObject LastMunitionsBoostedBy;
        public int InternalShieldBoostedCount;
        public int EffectiveShieldBoostedCount;
        public int CloakingBoostedCount;

        //Transport
        public List<ForegroundObject> TransportObjects;
        public bool Unloading;
        public int LastTransportUnloadGameSecond;
        public ForegroundObject ObjectToTransport;
        private ForegroundObject transportingObject;

        //Tractor Beam
        public List<ForegroundObject> TractorBeamObjects;
        public ForegroundObject HeldByTractorBeam;

        //Assistance
        public List<ForegroundObject> AssistingObjects;
        private ForegroundObject objectToAssist;
        public bool IsInAssistanceRange;
        public bool IsFailingToAssist;
        public bool ObjectToAssistSetByPlayer;

        /// <summary>
        /// The Mobile Repair Station selected by the player
        /// </summary>
        public ForegroundObject MobileRepairStation;

        //Used By Wormholes
        public ForegroundObject FadingOutToWormhole;
        private ForegroundObject targetWormhole;
        private bool isWormholeActive;
        private int lastObjectToMoveTowardsGameSecond;
        private ForegroundObject lastObjectToMoveTowards;

        //Guard
        public List<ForegroundObject> GuardingObjects;
        public ForegroundObject ProtectingExoShield;
        public ForegroundObject GuardingObject;

        //Used By Factories
        private ForegroundObjectType nextBuildType;
        public ForegroundUnitType NextBuildUnitData;
        private GameImage BuildImage;

        //Used By Mines
        private int engineDamage;

        /// <summary>
        /// Only fields with this set act as barriers in SetPosition, both when a unit is tested
        /// against enemy fields and when this unit pushes enemies out of its own field.
        /// </summary>
        public bool IsForceFieldOn;
        public bool PlayerHasNegativeEnergy;
        private int damagedMoveSpeed;
        public int OverridingSpeed;
        public int LastSpeedCap;
        public int FormationOffsetX;
        public int FormationOffsetY;
        public int CurrentDistanceToTarget;

        //Protect forcefield
        public ForegroundObject ProtectingForceField; //Elemental or normal forcefields
        public ForegroundObject ProtectingStrongForceField; //Elemental or normal forcefields
        public ForegroundObject ProtectingCounterMissile;
        public ForegroundObject ProtectingCounterDarkMatter;
        public ForegroundObject ProtectingCounterSniper;
        public ForegroundObject ProtectingLaserReducer;
        public ForegroundObject ProtectingCounterAll;

        public List<BuyQueueItem> BuyQueue;

        public bool IsBuyQueueLooping;
        public ControlGroupTracker ControlGroup;

        //Movement
        public bool IsMoving;
        public int LastMovedX;
        public int LastMovedY;

        public int RechargeCount;
        public int FullRechargeCount;

        public int LastPerPlanetTimerStarted;

        public ForegroundObject LargeStepConstruction_ObjectUnderConstruction;
        public int NextBuildFGObjectNumber;

        public int EffectiveMoveSpeed;
        public int EffectiveAcceleration;
        public int ShotDrawOffset;
        public bool ShotSmokeTrail;
        public FInt[] SmokeTrailRotations;
        public int ShotDamage;
        public int ShotEngineDamage;
        public Point ShotFrom;
        public ForegroundObject ShotBy;
        public int ShotAttackRange;
        public string[] ShotSounds;
        public bool ToBeRemoved;
        public bool IsShot;
        public bool IsShotBlocked;
        public Point ShotBlockedCenter;
        public int ShotBlockedRadius;
        public ForegroundObject ShotBlockedForceField;

        /// <summary>
        /// If the object destroyed by the shot only ceased to exist temporarily, mark this as true. I.e. one of the following is true:
        /// 1. The object was destroyed by pickup
        /// 2. The object was absorbed into a wormhole
        /// 3. The object was destroyed by a cataclysm
        /// </summary>
        public bool ToBeRegeneratedOnAnotherPlanet;
        public bool IsPersisted;
        public bool IsExplosion;
        public bool IsResource;
        public bool IsWormhole;

        public bool IsDestinationAIBlocking;

        //Removing
        public bool RemovedAtDestination;
        public bool IsDestinationSetByPlayer;

        //Used by saved game, to indicate what ship a particular attachment points diplayed.
        public int[] LoadingState_ShipAttachmentPointToFGObjectMappings;

        //The currently attached modules
        public ForegroundObject[] Modules;

        //Used by saving and loading - this keeps a record of what type was last attached to a module point on the ship.
        public ForegroundObjectType[] LastModuleTypeToAttachmentPointMappings;

        //If this object is a module, this points to the parent ship
        public ForegroundObject ParentShip;
        public bool WasScrapped;

        #region Class Methods

            /// <summary>
            /// These scratch values and cf are static, so one copy is shared by every instance
            /// rather than held per object.
            /// </summary>
            private static int DoRecalculations_temporaryIndex;
            private static FInt DoRecalculations_temporaryClusterPenaltyBase;
            private static FInt DoRecalculations_temporaryClusterPenaltyRunningTotal;
            private static Comparison<ForegroundObject> cf;
        private int FullRecalculateSkipCount;
        private int CheckSkipCount;
        private int emissionSkipCount;
        public int LastCommandStationLogicSecond;
        public bool NeedsToRetryProtectionsRegardlessOfPerformanceImpact;
        private int GameSecondWhenTargetListWasReceived;
        public bool useAggressiveFocusFiringAlgorithm;
        private int GameSecondOfLast_CheckIfIShouldStopChasing;
        private bool IWasChasingSomethingLastTimeIChecked;
        private int LastChaseObjectToKillGameSecond;
        private int LastChaseObjectToKillHitPercent;
        public bool CursorIsOver;
        private int lastCursorIsOverTurn;
        public int[] LoadedTractorBeamObjects;
        public List<UnitCommand> LoadedUnitCommands;
        public int[] LoadedTransportObjects;
        public Planet LoadedPlanet;

        /// <summary>
        /// Moves the object so its bounds' top-left corner is at X, Y, then updates the centre, the
        /// lone-unit rectangle, force-field contact, tractor-held objects and the AI refresh flag.
        /// The final position can differ from the request, because a player unit overlapping an
        /// enemy strong force field is pushed back to the field's edge.
        /// </summary>
        public void SetPosition(int X, int Y)
        {
            // Clamping to plus or minus two billion leaves about 147 million of headroom below the
            // int limits, so adding half the width or height for the centre cannot overflow unless
            // an object is that large.
            if (X < -2000000000)
            {
                X = -2000000000;
            }

            if (X > 2000000000)
            {
                X = 2000000000;
            }

            if (Y < -2000000000)
            {
                Y = -2000000000;
            }

            if (Y > 2000000000)
            {
                Y = 2000000000;
            }

            // The pre-move centre serves three purposes: judging whether this was a short step,
            // reverting to it when a combined push would still land inside a field, and computing
            // the offset applied to tractor-held objects.
            Point OldCenter = locationCenter;

            // Settlement is cleared only on a real change, so setting the same corner again to
            // refresh derived state leaves IsSettledAtLocation alone.
            if (bounds.X != X || bounds.Y != Y)
            {
                this.IsSettledAtLocation = false;
            }

            bounds.X = X;
            bounds.Y = Y;
            // Integer division rounds the half-size down: a bounds X of 100 with width 51 gives a
            // centre X of 125.
            this.locationCenter = new Point(this.bounds.X + this.bounds.Width / 2, this.bounds.Y + this.bounds.Height / 2);

            if (IsPlayerUnit)
            {
                // The lone-unit rectangle is a square of side twice the radius, centred on the
                // unit; a unit with a force field uses its current field radius instead of its
                // unit-type radius. For example, radius 30 at centre (500, 400) gives the
                // rectangle (470, 370, 60, 60).
                if (UnitData.CreatesForceField)
                {
                    int radius = this.CurrentForceFieldRadius + this.CurrentForceFieldRadius;
                    loneUnitBounds = new Rectangle(this.locationCenter.X - CurrentForceFieldRadius,
                        this.locationCenter.Y - CurrentForceFieldRadius, radius, radius);
                }
                else
                {
                    int radius = UnitData.LoneUnitRadius + UnitData.LoneUnitRadius;
                    loneUnitBounds = new Rectangle(this.locationCenter.X - UnitData.LoneUnitRadius,
                        this.locationCenter.Y - UnitData.LoneUnitRadius, radius, radius);
                }

                // The push-back runs only for units on a planet that are not immune to force
                // fields and have a non-negative player number. Without a rollup there is no list
                // of enemy strong fields to test.
                if (CurrentPlanet != null && !UnitData.IsImmuneToForceFields && PlayerNumber >= 0)
                {
                    if (CurrentRollup != null)
                    {
                        List<ForegroundObject> players = this.CurrentRollup.EnemyStrongForceFields;
                        if (players.Count > 0)
                        {
                            //Check that this unit really, really is inside the force field.
                            int closestLimit;
                            // limiterPoint starts at the requested centre and moves with each
                            // push, so later fields in the same pass are tested against the
                            // already-pushed point.
                            Point limiterPoint = this.LocationCenter;
                            int playersCount = 0;
                            int distance;
                            int furthestRadius = 0;
                            ForegroundObject FirstPlayer = null;
                            ForegroundObject LastPlayer = null;
                            int radius;
                            Point CombinedPoints = new Point(0, 0);

                            // first is true for a short step, under 1000 by
                            // Mat.VeryBasicWrongRange from the old centre. On such a step the scan
                            // stops at the second distinct field centre, and a combined push that
                            // still lands inside a field is undone further down.
                            bool first = Mat.VeryBasicWrongRange(LocationCenter, OldCenter) < 1000;

                            foreach (ForegroundObject player in players)
                            {
                                if (player.IsForceFieldOn)
                                {
                                    closestLimit = UnitData.LoneUnitRadius + player.CurrentForceFieldRadius;
                                    distance = Mat.ApproxDistanceBetweenPointsFast(player.LocationCenter, limiterPoint);

                                    // Overlap means the field centre lies within field radius plus
                                    // this unit's lone-unit radius of the current limiterPoint,
                                    // measured with the approximate distance.
                                    if (distance <= closestLimit)
                                    {
                                        LastPlayer = player;

                                        // The first overlapping field is counted here. A later
                                        // field is counted only when its centre differs from the
                                        // first field's centre, so fields stacked on the first
                                        // one's spot add nothing to the count or the average. The
                                        // first field is not counted twice because the check below
                                        // compares it with itself.
                                        if (FirstPlayer == null)
                                        {
                                            FirstPlayer = player;
                                            playersCount++;
                                            CombinedPoints.X += LastPlayer.LocationCenter.X;
                                            CombinedPoints.Y += LastPlayer.LocationCenter.Y;
                                        }

                                        if (LastPlayer.LocationCenter != FirstPlayer.LocationCenter)
                                        {
                                            playersCount++;
                                            CombinedPoints.X += LastPlayer.LocationCenter.X;
                                            CombinedPoints.Y += LastPlayer.LocationCenter.Y;
                                        }

                                        // radius is the penetration depth, meaning how far the
                                        // unit must move to reach the field's edge. Field radius
                                        // 1000, unit radius 50 and distance 900 give 1000 - 900 +
                                        // 50 = 150; furthestRadius keeps the deepest value seen.
                                        radius = player.CurrentForceFieldRadius - distance + UnitData.LoneUnitRadius;

                                        if (furthestRadius < radius)
                                        {
                                            furthestRadius = radius;
                                        }

                                        // A single-field push happens only while one distinct
                                        // field centre has been counted. On a short step the
                                        // second distinct centre ends the scan; on a longer step
                                        // scanning continues, so every overlapping centre is
                                        // averaged below.
                                        if (playersCount == 1 || first)
                                        {
                                            if (playersCount > 1)
                                            {
                                                break;
                                            }

                                            // The push starts from this unit's centre rather than
                                            // from limiterPoint, so repeated single-field pushes
                                            // do not compound, and each push uses the deepest
                                            // penetration found so far. With the numbers above, a
                                            // unit at (900, 0) beside a field at (0, 0) ends at
                                            // (1050, 0), exactly on the limit.
                                            Point MovingPoint = this.LocationCenter;
                                            FInt angleBetweenPoints = Mat.AngleBetweenPointsRadians(player.LocationCenter, MovingPoint);
                                            MovingPoint.Y += (furthestRadius * Mat.Sin(angleBetweenPoints)).IntValue;
                                            MovingPoint.X += (furthestRadius * Mat.Cos(angleBetweenPoints)).IntValue;
                                            limiterPoint = MovingPoint;
                                        }
                                    }
                                }
                            }

                            if (playersCount > 0)
                            {
                                // With several distinct fields, the point moves outward from the
                                // integer average of their centres by the deepest penetration. For
                                // fields centred at (0, 0) and (2000, 0) the average is (1000, 0),
                                // so a unit at (1000, 300) is pushed away along the Y axis.
                                if (playersCount > 1)
                                {
                                    //Change locationCenter
                                    CombinedPoints.X /= playersCount;
                                    CombinedPoints.Y /= playersCount;

                                    FInt angleBetweenPoints = Mat.AngleBetweenPointsRadians(CombinedPoints,
                                        this.LocationCenter);
                                    Point MovingPoint = this.LocationCenter;
                                    limiterPoint = new Point(MovingPoint.X + (furthestRadius * Mat.Cos(angleBetweenPoints)).IntValue,
                                        this.LocationCenter.Y + (furthestRadius * Mat.Sin(angleBetweenPoints)).IntValue);


                                    // On a short step, if the combined push still leaves the point
                                    // inside any active field, the move is abandoned and the unit
                                    // returns to its old centre.
                                    if (first)
                                    {
                                        foreach (ForegroundObject player in players)
                                        {
                                            if (player.IsForceFieldOn &&
                                                Mat.ApproxDistanceBetweenPointsFast(player.LocationCenter, limiterPoint) <= UnitData.LoneUnitRadius + player.CurrentForceFieldRadius)
                                            {
                                                limiterPoint = OldCenter;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The bounds are rebuilt around the chosen point, so the centre
                                // equals limiterPoint exactly. The lone-unit rectangle here uses
                                // the unit-type radius, even for a unit that creates a force
                                // field.
                                bounds.X = limiterPoint.X - bounds.Width / 2;
                                bounds.Y = limiterPoint.Y - bounds.Height / 2;
                                locationCenter = limiterPoint;

                                int radius2 = UnitData.LoneUnitRadius + UnitData.LoneUnitRadius;
                                loneUnitBounds = new Rectangle(this.locationCenter.X - UnitData.LoneUnitRadius,
                                    this.locationCenter.Y - UnitData.LoneUnitRadius, radius2, radius2);

                                // A unit whose explosions equal death does not survive the
                                // contact: it is credited to the last overlapping field, its
                                // health is zeroed and it is marked for removal.
                                if (LastPlayer != null && IsPlayerUnit && UnitData.ExplosionsEqualsDeath)
                                {
                                    this.ObjectThatTriggeredAreaDamage = LastPlayer;
                                    this.Health = 0;
                                    this.SetToBeRemoved(true, false);
                                }
                            }
                        }
                    }
                }


                {
                    {
                        //Force field collision logic. Don't glide across powerful forcefields, get pushed back.
                        if (UnitData.CreatesForceField && IsForceFieldOn && !UnitData.IsWeakForceField &&
                            CurrentRollup != null)
                        {
                            // Runs only when this unit carries a non-weak force field that is
                            // switched on; it moves enemy mobile units inside the field out to its
                            // edge.
                            List<ForegroundObject> players = this.CurrentRollup.EnemyMobile;
                            foreach (ForegroundObject player in players)
                            {
                                // Only enemies that can move and are not immune are pushed, and a
                                // unit with its own strong field is left alone by this loop, so
                                // two strong fields do not push each other here.
                                if (player.UnitData.MoveSpeed > 0 && !player.UnitData.IsImmuneToForceFields)
                                {
                                    if (!player.UnitData.CreatesForceField || player.UnitData.IsWeakForceField)
                                    {
                                        int limit = player.UnitData.LoneUnitRadius + this.CurrentForceFieldRadius;

                                        // A pushed unit lands exactly limit away from this centre,
                                        // along the line through its own centre. For example, a
                                        // field radius of 800 and an enemy radius of 40 place it
                                        // 840 from this centre.
                                        if (Mat.ApproxDistanceBetweenPointsFast(player.LocationCenter, this.LocationCenter) <= limit)
                                        {
                                            //Get the angle
                                            Point moveOrigin = this.LocationCenter;
                                            FInt angleBetweenPoints = Mat.AngleBetweenPointsRadians(moveOrigin, player.LocationCenter);
                                            moveOrigin.Y += (limit * Mat.Sin(angleBetweenPoints)).IntValue;
                                            moveOrigin.X += (limit * Mat.Cos(angleBetweenPoints)).IntValue;
                                            // The enemy's fields are written directly instead of
                                            // through its SetPosition. As a result its clamping,
                                            // force-field checks, tractor-held objects and AI
                                            // refresh flag are not touched, and no recursive
                                            // push-back follows.
                                            player.locationCenter = moveOrigin;
                                            player.bounds.X = moveOrigin.X - player.bounds.Width / 2;
                                            player.bounds.Y = moveOrigin.Y - player.bounds.Height / 2;
                                            int radius = player.UnitData.LoneUnitRadius + player.UnitData.LoneUnitRadius;
                                            player.loneUnitBounds = new Rectangle(moveOrigin.X - player.UnitData.LoneUnitRadius,
                                                moveOrigin.Y - player.UnitData.LoneUnitRadius, radius, radius);

                                            // This applies the same destruction rule as the
                                            // enemy-field case, credited to this field's carrier.
                                            if (player.IsPlayerUnit && player.UnitData.ExplosionsEqualsDeath)
                                            {
                                                player.ObjectThatTriggeredAreaDamage = this;
                                                player.Health = 0;
                                                player.SetToBeRemoved(true, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-player objects get lone-unit bounds equal to their full bounds and skip all
                // force-field handling.
                loneUnitBounds = bounds;
            }

            {
                // Tractor-held objects follow by the net movement of the centre, measured after
                // any push, so a push-back is passed on to them. Each goes through its own
                // SetPosition and so gets full force-field handling; held objects on another
                // planet are not moved.
                if (this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0)
                {
                    int xOffset = this.locationCenter.X - OldCenter.X;
                    int yOffset = this.locationCenter.Y - OldCenter.Y;

                    foreach (ForegroundObject fgo in this.TractorBeamObjects)
                    {
                        if (fgo.CurrentPlanet == this.CurrentPlanet)
                        {
                            fgo.SetPosition(fgo.Bounds.X + xOffset, fgo.Bounds.Y + yOffset);
                        }
                    }
                }

                // An AI refresh is requested on every call, even when nothing moved.
                IsAIRefreshNeeded = true;
            }
        }


        /// <summary>
        /// Places the bounds directly, without clamping, force-field handling, tractor movement,
        /// settlement change or AI refresh, and sets the lone-unit rectangle equal to the bounds as
        /// for non-player objects.
        /// </summary>
        public void SetPositionOther(int X, int Y)
        {
            bounds.X = X;
            bounds.Y = Y;
            locationCenter = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            loneUnitBounds = bounds;
        }

        private Rectangle loneUnitBounds;

        public Rectangle LoneUnitBounds
        {
            get
            {
                return loneUnitBounds;
            }
        }

        /// <summary>
        /// bounds, locationCenter and loneUnitBounds are kept in step by SetPosition, by
        /// SetPositionOther, and by the force-field push inside another object's SetPosition.
        /// </summary>
        private Rectangle bounds;
        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }
        }

        private Point locationCenter;
        public Point LocationCenter
        {
            get
            {
                return locationCenter;
            }
            set
            {
                // Assigning a centre subtracts half the size and calls SetPosition, so it gets the
                // same clamping and force-field handling. The centre round-trips exactly because
                // the same integer halves are added back: width 51 and centre X 125 give corner
                // 100, then 100 + 25 = 125.
                SetPosition(value.X - this.Bounds.Width / 2, value.Y - this.Bounds.Height / 2);
            }
        }

        //Provides adjusted collision relevant information for moving unit collision
        public Point GetCollisionLocationCenter(ForegroundObject OtherObject)
        {
            //Object collision check in the world checks for source point as this, and destination as the other object.
            //Returns adjusted location center of this ship if the moving ship would pass through this ship's destination
            //point to get to its destination. This prevents moving ships from either inadvertently passing through if they are
            //currently adjacent with respect to just their current location. Has significant impact on
            //stutter of many ships moving to the same destination point next to each other.
            //Compares FG Object number to ensure consistent.
            if (UnitData.CollidesWithDestination && OtherObject.UnitData.CollidesWithDestination &&
               !OtherObject.UnitData.BuiltViaDirectPlacement && EffectiveMoveSpeed > 0 &&
               !Mat.IsPointEmpty(DestinationPoint) && FGObjectNumber < OtherObject.FGObjectNumber &&
               AIWar.Player.AreSameTeam(OtherObject.PlayerNumber, PlayerNumber))
            {
                // Only the lower-numbered ship of a pair can report its destination. For same-team
                // ships 5 and 9, ship 5 may answer with its destination while ship 9 answers with
                // its current centre. This also requires this ship to have speed and a non-empty
                // destination, and the other ship not to have been built by direct placement.
                return DestinationPoint;
            }

            // Every other case, such as different teams, a stationary ship or the higher-numbered
            // ship of a pair, uses the current centre.
            return LocationCenter;
        }
        #endregion
        #region Transient Properties
        /// <summary>
        /// Writes equal to the stored colour are ignored. Otherwise a minor-faction object stores
        /// Configuration.ColorWhite whatever is passed, and the three translucent variants are
        /// derived from the stored colour.
        /// </summary>
        public int PlayerColor
        {
            get
            {
                return playerColor;
            }
            set
            {
                if (playerColor != value)
                {
                    if (this.ActionStatus == AIWar.ActionStatus.MinorFaction)
                    {
                        playerColor = Configuration.ColorWhite;
                    }
                    else
                    {
                        playerColor = value;
                    }

                    // The variants keep the colour's RGB and replace alpha with 50, 100 and 200
                    // out of 255, roughly 20, 39 and 78 percent opacity.
                    playerColorFullTrans = Color.FromArgb(50, Color.FromArgb(playerColor)).ToArgb();
                    playerColorMidTrans = Color.FromArgb(100, Color.FromArgb(playerColor)).ToArgb();
                    playerColorPartTrans = Color.FromArgb(200, Color.FromArgb(playerColor)).ToArgb();
                }
            }
        }
        #endregion
    }
}
