/*
 * Mirrors each player unit's game state on the AI side so AI code can reason about units without
 * touching live objects. On the host, SendStateToAI copies a ForegroundObject into an AIUnitData
 * snapshot and queues it as a "Unit" AICommand keyed by the object's number. Later, ReadStateAtAI
 * applies such a snapshot to an AIUnit and resolves planet, guard and target numbers into
 * references through AILoop. Setting PlanetNumber moves the unit between per-player planet
 * rollups, and RecalculateIsProtectedBy and the attack helpers read those rollups and the resolved
 * UnitType, so they depend on ReadStateAtAI having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace AIWar
{
    public class AIUnit : IAIData 
    {
        #region Constructors

        /// <summary>
        ///     Default constructor.
        /// </summary>
        public AIUnit(int FGObjectNumber)
        {
            // Only the object number is set here; owner, type, planet and UnitType keep their
            // defaults until the first ReadStateAtAI call fills them in.
            this.FGObjectNumber = FGObjectNumber;
        }

        #endregion

        #region Fields (Public)

        /// <summary>
        /// -1 marks a number not yet assigned; the same sentinel is used by the other *Number
        /// fields below.
        /// </summary>
        public int FGObjectNumber = -1;
        public int PlayerNumber = -1;
        public ForegroundObjectType Type;

        private int planetNumber = -1;
        public int PlanetNumber 
        {
            get { return planetNumber; }
            set 
            {
                // Returning early on an unchanged value avoids a needless remove-and-add in the
                // rollup.
                if (planetNumber == value)
                    return;
                // Removal uses the current PlayerNumber, so the unit leaves the list it was added
                // to; ReadStateAtAI relies on this by changing PlayerNumber only after removing
                // the unit.
                if (CurrentPlanet != null)
                    CurrentPlanet.Units[PlayerNumber].RemoveShip(this); 
                planetNumber = value;
                // If the lookup yields null, for example for -1, CurrentPlanet becomes null and
                // the unit is in no planet rollup.
                CurrentPlanet = AILoop.Instance.TryGetAIPlanet(planetNumber);
                if (CurrentPlanet != null)
                    CurrentPlanet.Units[PlayerNumber].AddShip(this);
            }
        }

        /// <summary>
        /// Written by ReadStateAtAI with AILoop's game second whenever an incoming snapshot carries
        /// a different planet number.
        /// </summary>
        public int LastCurrentPlanetSetGameSecond;
        public Point LocationCenter = new Point(0, 0);
        public Point DestinationPoint = new Point(0, 0);
        public AIPlanet CurrentPlanet;
        public CloakingLevel CloakingLevel;
        public ActionStatus ActionStatus;
        public AIUnit GuardingObject;
        public AIUnit ObjectToKill;
        public int ObjectToKillNumber = -1;
        /// <summary>
        /// Created lazily by ReadStateAtAI on the guarded unit the first time another unit reports
        /// guarding it; null until then.
        /// </summary>
        public List<AIUnit> ObjectsGuardingThis;
        public int GuardingObjectNumber = -1;
        public int Health = -1;
        public int LastDamagedGameSecond;
        public int CurrentForceFieldRadius;
        public AIPlanet NextWormholePathPlanet;
        public int NextWormholePathPlanetNumber = -1;
        public int EngineDamage = -1;

        public ForegroundUnitType UnitType;
        public bool IsProtectedByCounterMissiles;
        public bool IsProtectedByCounterSnipers;
        public bool IsProtectedByCounterDarkMatter;
        public bool IsProtectedByLaserReducers;
        public bool IsProtectedByCounterAll;
        public AIUnit ProtectedByStrongForceField;
        public bool IsSettledAtLocation;
        public bool IsAttackingCommandStation;
        public bool IsRadarJammed;
        public bool BeingCoordinatedByGuardedObject;
        public bool IsSpecialForces;
        public bool IsDestinationAIBlocking;
        public bool IsForceFieldOn;
        public bool HasUnitsInTractorBeam;
        public bool IsFreeRoaming;
        public bool IsAttackMoving;
        public bool IsSelfBuilding;
        public bool IsBuyQueueEnabled;
        public int DoneWaitingOnPlanetNumber = -1;
        /// <summary>
        /// Sum of BasicFirePower of nearby visible military ships, rebuilt from zero by
        /// RecalculateIsProtectedBy.
        /// </summary>
        public FInt NearbyMilitaryUnitPower = Mat.Zero;
        public int WorkingRange;
        public int LastAICommand;
        public int WorkingDistanceBetweenPart;
        public int WorkingDistanceBetweenFull;
        public int WorkingHitChance;
        public bool WorkingIsInAttackRange;
        public bool WorkingHasAttackPenaltyAgainstThis;
        public double WorkingDamagePercent;
        public int WorkingAttackPowerAgainstThis;
        public int WorkingAttackPowerAgainstEnemy;
        public int AttackedByCount;
        public Point WaitPoint = new Point(0,0);
        public int EffectiveMoveSpeed;
        public int EffectiveShieldBoostedCount;
        public int CurrentCommandCount;
        public bool IsProtectedByExoShield;
        #endregion 

        #region Methods (Public)

        /// <summary>
        /// All derived values are reset first, so each early return below leaves them false, null
        /// or zero rather than stale from the last call.
        /// </summary>
        public void RecalculateIsProtectedBy()
        {
            IsProtectedByCounterMissiles = false;
            IsProtectedByCounterSnipers = false;
            IsProtectedByCounterDarkMatter = false;
            IsProtectedByLaserReducers = false;
            IsProtectedByCounterAll = false;
            ProtectedByStrongForceField = null;
            NearbyMilitaryUnitPower = Mat.Zero;
            AttackedByCount = 0;
            IsRadarJammed = false;
            if (CurrentPlanet == null)
                return;
            AIUnitRollup rollup = CurrentPlanet.Units[PlayerNumber];
            if (rollup == null)
                return;

            // Jamming is set before the enemy check, so it is reported even on a planet with no
            // enemy units.
            IsRadarJammed = rollup.EnemyRadarJammers.Count > 0;
            // With no enemy units, every protection flag and the military power stay at their
            // reset values.
            if (rollup.EnemyUnits.Count == 0)
                return;

            // A counter unit protects only when it is finished building, has its buy queue enabled
            // and lies within its own CounterShooterRadius; the first match ends the loop. The
            // next four loops apply the same test to other counter types.
            foreach (AIUnit unit in rollup.CounterMissiles)
                if(!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                    if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.UnitType.CounterShooterRadius)
                    {
                        IsProtectedByCounterMissiles = true;
                        break;
                    }
            foreach (AIUnit unit in rollup.CounterSnipers)
                if (!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.UnitType.CounterShooterRadius)
                {
                    IsProtectedByCounterSnipers = true;
                    break;
                }
            foreach (AIUnit unit in rollup.CounterNegativeEnergy)
                if (!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.UnitType.CounterShooterRadius)
                {
                    IsProtectedByCounterDarkMatter = true;
                    break;
                }
            foreach (AIUnit unit in rollup.LaserReducers)
                if (!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.UnitType.CounterShooterRadius)
                {
                    IsProtectedByLaserReducers = true;
                    break;
                }
            foreach (AIUnit unit in rollup.CounterAll)
                if (!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.UnitType.CounterShooterRadius)
                {
                    IsProtectedByCounterAll = true;
                    break;
                }
            // Units that create a force field themselves are never marked as protected by another
            // field.
            if (!UnitType.CreatesForceField)
                foreach (AIUnit unit in rollup.ForceFields)
                    if (unit.IsForceFieldOn || unit.UnitType.IsWeakForceField)
                        if(!unit.IsSelfBuilding && unit.IsBuyQueueEnabled)
                            if (Mat.ApproxDistanceBetweenPointsFast(unit.LocationCenter, LocationCenter) <= unit.CurrentForceFieldRadius)
                            {
                                // Only the first qualifying force field is kept.
                                ProtectedByStrongForceField = unit;
                                break;
                            }
            // Unlike the counter loops, this sum skips only fully cloaked and self-building ships;
            // the buy queue state is not checked.
            foreach (AIUnit unit in rollup.MilitaryShips)
                if (unit.CloakingLevel != AIWar.CloakingLevel.Full)
                    if (!unit.IsSelfBuilding)
                        if (Mat.VeryBasicWrongRange(unit.LocationCenter, LocationCenter) <= 20000)
                        {
                            NearbyMilitaryUnitPower += unit.UnitType.BasicFirePower;
                        }
        }

        /// <summary>
        /// Delegates to the unit type, passing this unit's shield boost count and whether the
        /// attacker is radar jammed.
        /// </summary>
        public int GetHitPercent(AIUnit AttackingUnit)
        {
            return UnitType.GetHitPercent(AttackingUnit.UnitType, AttackingUnit.LocationCenter, LocationCenter, true,
                EffectiveShieldBoostedCount, AttackingUnit.IsRadarJammed, false, false);
        }

        /// <summary>
        /// Starts from the type's base attack power, then applies shield, target-type and laser
        /// reducer adjustments in that order.
        /// </summary>
        public int GetAttackPowerAgainstThis(AIUnit AttackingObject, bool IncludeTypeBonuses)
        {
            int result = UnitType.GetAttackPowerAgainstThis(AttackingObject);
                    
            // shield boost.
            if (AttackingObject.UnitType.AttackMultipliedByTargetShields && UnitType.ShieldRating > 0)
            {
                if (EffectiveShieldBoostedCount > 0)
                    result *= (UnitType.ShieldRating * (EffectiveShieldBoostedCount + 1));
                else if (EffectiveShieldBoostedCount == 0)
                    result *= UnitType.ShieldRating;
            }

            // type bonuses
            
            if (IncludeTypeBonuses)
            {
                // Structure bonuses stack with the resource bonus below: a resource-class home
                // command station multiplies by 15 and then by 2.
                switch (Type)
                {
                    case ForegroundObjectType.OrbitalCommandStationHome:
                        result *= 15;
                        break;
                    case ForegroundObjectType.OrbitalCommandStation:
                    case ForegroundObjectType.AdvancedFactory:
                        result *= 5;
                        break;
                    case ForegroundObjectType.StarshipConstructor:
                    case ForegroundObjectType.SpaceDock:
                    case ForegroundObjectType.MissileSilo:
                        result *= 3;
                        break;
                    default:
                        break;
                }

                switch (UnitType.ShipType)
                {
                    case ShipType.Resource:
                        result *= 2;
                        break;
                    default:
                        break;
                }
            }
            // laser reducer target.
            if (IsProtectedByLaserReducers && AttackingObject.UnitType.ShotIsLazer)
                result /= 4;

            return result;
        }

        /// <summary>
        /// Reports a penalty when the attacker's bonus against this type is below one, when its
        /// power is zero or less (which also avoids dividing by zero), or when killing this unit
        /// would take more than 50 hits. Example: Health 1000 and power 10 gives 100, a penalty;
        /// power 25 gives 40, none.
        /// </summary>
        public bool GetHasAttackPenaltyAgainstThis(AIUnit AttackingObject)
        {
            FInt attackBonus = UnitType.GetAttackBonusAgainstThis(AttackingObject.UnitType);
            if (attackBonus < Mat.One)
                return true;
            int ourAttackPower = UnitType.GetAttackPowerAgainstThis(AttackingObject);
            if (ourAttackPower <= 0)
                return true;
            return ((FInt)Health / (FInt)ourAttackPower).IntValue > 50;
        }

        #endregion

        #region Methods (Static)

        public static void SendStateToAI( ForegroundObject obj)
        {
            if (obj == null)
                return;
            // The refresh flag is cleared before any filtering, so skipped objects are not retried
            // until something sets the flag again.
            obj.IsAIRefreshNeeded = false;
            if (!obj.IsPlayerUnit || obj.PlayerNumber < 0)
                return;
            // Only the game host queues unit state; on other machines the call ends here.
            if (!GameForm.Instance.IsGameHost)
                return;
            // Dead or removed objects send nothing, so their AI-side mirror keeps its last state.
            if (obj.Health <= 0 || obj.ToBeRemoved)
                return;
            AIUnitData unitData = new AIUnitData();
            unitData.PlayerNumber = obj.PlayerNumber;
            unitData.Type = obj.Type;
            unitData.LocationCenter = obj.LocationCenter;
            unitData.DestinationPoint = obj.DestinationPoint;
            // A cold storage planet takes priority over the current planet; with neither the
            // number is -1.
            unitData.PlanetNumber = obj.ColdStoragePlanet != null ? obj.ColdStoragePlanet.PlanetNumber : (obj.CurrentPlanet == null) ? -1 : obj.CurrentPlanet.PlanetNumber;
            unitData.CloakingLevel = obj.CloakingLevel;
            unitData.ActionStatus = obj.ActionStatus;
            // A target is sent only when the player set it; AI-chosen targets are reported as -1.
            unitData.ObjectToKillNumber = (obj.ObjectToKill == null || !obj.ObjectToKillSetByPlayer) ? -1 : obj.ObjectToKill.FGObjectNumber;
            unitData.Health = obj.Health;
            unitData.CurrentForceFieldRadius = obj.CurrentForceFieldRadius;
            unitData.GuardingObjectNumber = obj.GuardingObject == null ? -1 : obj.GuardingObject.FGObjectNumber;
            // The casts force a reference comparison, so this is true only when the coordinating
            // ship is the very object being guarded.
            unitData.BeingCoordinatedByGuardedObject = obj.CoordinatingShip != null && (object)obj.CoordinatingShip == (object)obj.GuardingObject;
            unitData.CurrentCommandCount = obj.CurrentCommands == null ? 0 : obj.CurrentCommands.Count;
            unitData.IsSpecialForces = obj.IsSpecialForces;
            unitData.IsDestinationAIBlocking = obj.IsDestinationAIBlocking;
            unitData.EngineDamage = obj.EngineDamage;
            unitData.EffectiveMoveSpeed = obj.EffectiveMoveSpeed;
            unitData.EffectiveShieldBoostedCount = obj.EffectiveShieldBoostedCount;
            unitData.IsForceFieldOn = obj.IsForceFieldOn;
            unitData.IsSettledAtLocation = obj.IsSettledAtLocation;
            unitData.HasUnitsInTractorBeam = obj.TractorBeamObjects != null && obj.TractorBeamObjects.Count > 0;
            unitData.LastDamagedGameSecond = obj.LastDamagedGameSecond;
            // A next wormhole planet is reported only when the first queued command is a wormhole
            // move to a planet other than the current one; otherwise -1.
            if (obj.CurrentCommands == null || obj.CurrentCommands.Count == 0)
                unitData.NextWormholePathPlanetNumber = -1;
            else
            {
                UnitCommand command = obj.CurrentCommands[0];
                if (command.Type == UnitCommandType.Wormhole && command.TargetPlanet != null && (object)command.TargetPlanet != (object)obj.CurrentPlanet)
                    unitData.NextWormholePathPlanetNumber = command.TargetPlanet.PlanetNumber;
                else
                    unitData.NextWormholePathPlanetNumber = -1;
            }
            unitData.WaitPoint = obj.WaitPoint;
            unitData.IsFreeRoaming = obj.IsFreeRoaming;
            unitData.IsAttackMoving = obj.IsAttackMoving;
            unitData.IsSelfBuilding = obj.IsSelfBuilding;
            unitData.IsBuyQueueEnabled = obj.IsBuyQueueEnabled;
            unitData.IsProtectedByExoShield = obj.ProtectingExoShield != null && obj.ProtectingExoShield.IsForceFieldOn;

            // The snapshot is queued rather than applied, so the AIUnit changes only when the AI
            // loop processes the "Unit" command and calls ReadStateAtAI.
            AILoop.Instance.QueueAICommand(AICommand.Create("Unit", obj.FGObjectNumber, unitData));
        }

        /// <summary>
        /// Applies one snapshot. The order matters: owner and type first, then the planet change
        /// test, then plain copies, then reference resolution, and the UnitType check only after
        /// everything is applied.
        /// </summary>
        public void ReadStateAtAI(AIUnitData unitData)
        {
            if (unitData == null)
                return;

            int playerNumber = unitData.PlayerNumber;
            // On an owner or type change, the unit is removed from the rollup under its old player
            // on its old planet and added under the new player, before the planet itself is
            // updated below.
            if (PlayerNumber != playerNumber || Type == ForegroundObjectType.None)
            {
                if (CurrentPlanet != null)
                    CurrentPlanet.Units[PlayerNumber].RemoveShip(this);
                PlayerNumber = playerNumber;
                Type = unitData.Type;
                if (CurrentPlanet != null)
                    CurrentPlanet.Units[PlayerNumber].AddShip(this);
                // UnitType is looked up only when the player exists on the AI side; otherwise it
                // keeps its old value, which may still be null and trigger the exception below.
                if (PlayerNumber >= 0 && AILoop.Instance.players[PlayerNumber] != null)
                    UnitType = AILoop.Instance.players[PlayerNumber].UnitTypes[Type];
            }
            
            // Compared before PlanetNumber is assigned, since after assignment the two values
            // would always match.
            if (PlanetNumber != unitData.PlanetNumber)
                LastCurrentPlanetSetGameSecond = AILoop.Instance.GameSecond;

            LocationCenter = unitData.LocationCenter;
            DestinationPoint = unitData.DestinationPoint;
            CloakingLevel = unitData.CloakingLevel;
            ActionStatus = unitData.ActionStatus;

            ObjectToKillNumber = unitData.ObjectToKillNumber;
            Health = unitData.Health;
            CurrentForceFieldRadius = unitData.CurrentForceFieldRadius;
            GuardingObjectNumber = unitData.GuardingObjectNumber;
            BeingCoordinatedByGuardedObject = unitData.BeingCoordinatedByGuardedObject;
            CurrentCommandCount = unitData.CurrentCommandCount;
            IsSpecialForces = unitData.IsSpecialForces;
            IsDestinationAIBlocking = unitData.IsDestinationAIBlocking;
            // The setter moves the unit to the new planet's rollup under the already updated
            // PlayerNumber.
            PlanetNumber = unitData.PlanetNumber;
            EngineDamage = unitData.EngineDamage;
            EffectiveMoveSpeed = unitData.EffectiveMoveSpeed;
            EffectiveShieldBoostedCount = unitData.EffectiveShieldBoostedCount;
            IsForceFieldOn = unitData.IsForceFieldOn;
            IsSettledAtLocation = unitData.IsSettledAtLocation;
            HasUnitsInTractorBeam = unitData.HasUnitsInTractorBeam;
            LastDamagedGameSecond = unitData.LastDamagedGameSecond;
            IsFreeRoaming = unitData.IsFreeRoaming;
            IsAttackMoving = unitData.IsAttackMoving;
            IsSelfBuilding = unitData.IsSelfBuilding;
            IsBuyQueueEnabled = unitData.IsBuyQueueEnabled;
            IsProtectedByExoShield = unitData.IsProtectedByExoShield;

            // The guard link is mirrored on the guarded unit's list; this method only adds to that
            // list, skipping duplicates.
            GuardingObject = AILoop.Instance.TryGetAIUnit(GuardingObjectNumber);
            if (GuardingObject != null)
            {
                if (GuardingObject.ObjectsGuardingThis == null)
                    GuardingObject.ObjectsGuardingThis = new List<AIUnit>();
                if (!GuardingObject.ObjectsGuardingThis.Contains(this))
                    GuardingObject.ObjectsGuardingThis.Add(this);
            }
            else
            {
                // With no guarded unit found, the unit counts as guarding itself, and coordination
                // by a guarded object is cleared.
                GuardingObject = this;
                BeingCoordinatedByGuardedObject = false;
            }
            ObjectToKill = AILoop.Instance.TryGetAIUnit(ObjectToKillNumber);
            if (ObjectToKill != null)
                IsAttackingCommandStation = ObjectToKill.UnitType.ShipType == ShipType.Command_Station || ObjectToKill.UnitType.Type == ForegroundObjectType.SuperFortress;
            else
                IsAttackingCommandStation = false;
            NextWormholePathPlanetNumber = unitData.NextWormholePathPlanetNumber;
            NextWormholePathPlanet = AILoop.Instance.TryGetAIPlanet(NextWormholePathPlanetNumber);
            WaitPoint = unitData.WaitPoint;
            // A remembered done-waiting planet is forgotten once the unit is on a different
            // planet.
            if (DoneWaitingOnPlanetNumber >= 0 && DoneWaitingOnPlanetNumber != PlanetNumber)
                DoneWaitingOnPlanetNumber = -1;
            // Thrown only after all state is applied, so the unit is already registered and
            // updated when this fails.
            if (UnitType == null)
                throw new Exception( string.Format("UnitType null on ship {0}, of type {1}, belonging to player {2}", FGObjectNumber, Type, PlayerNumber));
            // LastAICommand is reset to zero on every applied snapshot.
            LastAICommand = 0;
        }



        #endregion
        #region Nested Types (Classes)
        /// <summary>
        /// Plain snapshot carried from SendStateToAI to ReadStateAtAI inside an AICommand; its
        /// fields match AIUnit's and use -1 where no planet, target or guarded object applies.
        /// </summary>
        public class AIUnitData
        {
            public AIUnitData()
            {
            }
            public int PlayerNumber;
            public ForegroundObjectType Type;
            public Point LocationCenter;
            public Point DestinationPoint;
            public int PlanetNumber;
            public CloakingLevel CloakingLevel;
            public ActionStatus ActionStatus;
            public int ObjectToKillNumber;
            public int Health;
            public int CurrentForceFieldRadius;
            public int GuardingObjectNumber;
            public bool BeingCoordinatedByGuardedObject;
            public int CurrentCommandCount;
            public bool IsSpecialForces;
            public bool IsDestinationAIBlocking;
            public int EngineDamage;
            public int EffectiveMoveSpeed;
            public int EffectiveShieldBoostedCount;
            public bool IsForceFieldOn;
            public bool IsSettledAtLocation;
            public bool HasUnitsInTractorBeam;
            public bool IsFreeRoaming;
            public bool IsAttackMoving;
            public int LastDamagedGameSecond;
            public int NextWormholePathPlanetNumber;
            public Point WaitPoint;
            public bool IsSelfBuilding;
            public bool IsBuyQueueEnabled;
            public bool IsProtectedByExoShield;
        }
        #endregion
    }
}
