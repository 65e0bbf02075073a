using System;
using System.Drawing;
using System.Text;

namespace AIWar
{
    /// <summary>
    /// One queued order of a unit (ForegroundObject.CurrentCommands, the first one is carried out): move to a point,
    /// attack or assist a unit, go aboard a transport, or go through the wormhole to a planet.
    /// </summary>
    public class UnitCommand
    {
        public UnitCommandType Type;
        public Planet TargetPlanet;
        public Point TargetPoint;
        public bool ToBeRemoved;
        private ForegroundObject targetObject;
        private int targetObjectNumber = -1;

        /// <summary>
        /// The unit the order is about. A filled or loaded order knows it by its FG number until it is first asked for,
        /// when all units exist.
        /// </summary>
        public ForegroundObject TargetObject
        {
            get
            {
                if (targetObjectNumber >= 0)
                {
                    targetObject = GameForm.Instance.TryGetFgObject(targetObjectNumber);
                    targetObjectNumber = -1;
                }
                return targetObject;
            }
            set
            {
                targetObject = value;
                targetObjectNumber = -1;
            }
        }

        public static UnitCommand Create(UnitCommandType Type)
        {
            UnitCommand command = new UnitCommand();
            command.Type = Type;
            return command;
        }

        /// <summary>
        /// Data as the game gives it: the target planet's number (-1: none), a value this version does not use,
        /// the target unit's FG number (-1: none).
        /// </summary>
        public void Fill(params object[] Data)
        {
            int planetNumber = Convert.ToInt32(Data[0]);
            TargetPlanet = planetNumber >= 0 ? GameForm.Instance.planets[planetNumber] : null;
            targetObject = null;
            targetObjectNumber = Data.Length > 2 ? Convert.ToInt32(Data[2]) : -1;
        }

        /// <summary>
        /// Marks the order ToBeRemoved once it is done or can no longer be done. IsFirst: it is the order being carried out.
        /// </summary>
        public void CheckCompletion(ForegroundObject Unit, bool IsFirst)
        {
            switch (Type)
            {
                case UnitCommandType.Move:
                    if (Mat.IsPointEmpty(TargetPoint))
                        ToBeRemoved = true;
                    break;
                case UnitCommandType.Wormhole:
                    if (TargetPlanet == null || (Unit.IsPlayerUnit && !Unit.UnitData.CanGoThroughWormholes))
                        ToBeRemoved = true;
                    else if (IsFirst && Unit.CurrentPlanet != null && (Unit.CurrentPlanet == TargetPlanet || Unit.GetWormholeToPlanet(TargetPlanet) == null))
                        ToBeRemoved = true; // arrived, or no wormhole leads there
                    break;
                default:
                    ForegroundObject target = TargetObject;
                    if (target == null || target.ToBeRemoved || target.Health <= 0)
                        ToBeRemoved = true;
                    else if (IsFirst && target.CurrentPlanet != Unit.CurrentPlanet)
                        ToBeRemoved = true;
                    else if (Type == UnitCommandType.GetInTransport && Unit.TransportingObject == target)
                        ToBeRemoved = true;
                    else if (Type == UnitCommandType.Assist && IsFirst && target.IsPlayerUnit && target.Health >= target.UnitData.MaxHealth
                        && target.EngineDamage <= 0 && !target.IsSelfBuilding && !target.HasAssistableBuildQueue)
                        ToBeRemoved = true;
                    break;
            }
        }

        /// <summary>
        /// Separator, then "type,planet,x,y,unit" (planet and unit numbers, -1 for none); nothing for an order already done.
        /// </summary>
        public void CreateStateString(StringBuilder Builder, string Separator)
        {
            if (ToBeRemoved)
                return;
            ForegroundObject target = TargetObject;
            Builder.Append(Separator);
            Builder.Append((int)Type).Append(',');
            Builder.Append(TargetPlanet == null ? -1 : TargetPlanet.PlanetNumber).Append(',');
            Builder.Append(TargetPoint.X).Append(',').Append(TargetPoint.Y).Append(',');
            Builder.Append(target == null ? -1 : target.FGObjectNumber);
        }

        public static UnitCommand ReadCommaString(string CommaString)
        {
            string[] pieces = CommaString.Split(',');
            UnitCommand command = Create((UnitCommandType)Convert.ToInt32(pieces[0]));
            command.Fill(pieces[1], "", pieces[4]);
            command.TargetPoint = new Point(Convert.ToInt32(pieces[2]), Convert.ToInt32(pieces[3]));
            return command;
        }
    }
}
