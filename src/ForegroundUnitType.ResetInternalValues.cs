/*
 * Recomputes a unit type's effective ship cap and resource production from its base values and the
 * owning player's settings. The handicap and command ship count come from either the AI loop's
 * player list or the game form's, depending on IsForAILoop. The ship cap is taken from the base
 * cap, or derived from the overall cap by mark level when the base is zero. It is then multiplied
 * by the command ship count and clamped to AbsoluteShipCap. Production is scaled by the handicap
 * percentage, and the niche text is measured once when a renderer exists.
 */
using System;

namespace AIWar
{
    public partial class ForegroundUnitType
    {
        public void ResetInternalValues()
        {
            // A negative PlayerNumber keeps these defaults: no handicap and a single command ship.
            int handicap = 0;
            int commandShips = 1;
            if (PlayerNumber >= 0)
            {
                if (IsForAILoop)
                {
                    AIPlayer aip = AILoop.Instance.players[PlayerNumber];
                    PlayerAIType = aip.AIType;
                    handicap = aip.Handicap;
                    commandShips = 1;
                }
                else
                {
                    Player p = GameForm.Instance.players[PlayerNumber];
                    PlayerAIType = p.AIType;
                    handicap = p.Handicap;
                    // AI-type players keep one command ship; other players use their home command
                    // ship count, which can be zero.
                    if (p.Type != PlayerType.AI)
                        commandShips = p.CommandShipsHome.Count;
                }
            }

            EffectiveShipCap = BaseShipCap;

            // A zero base cap means the cap is derived from the game-wide overall cap instead.
            if (EffectiveShipCap == 0)
            {
                bool setShipCap = true;
                switch (ShipType)
                {
                    // These types, starships, turrets and levels outside 2 to 5 leave setShipCap
                    // true, so they get the plain overall cap times ShipCapMultiplier.
                    case ShipType.Heavy_Defense:
                    case ShipType.Force_Field:
                        break;
                    default:
                        if (!IsStarship && !IsTurret)
                        {
                            int level = ShipLevel;
                            // -1 means there is no override and the unit's own ShipLevel is used.
                            if (ShipLevelForShipCapCalculations != -1)
                                level = ShipLevelForShipCapCalculations;
                            switch (level)
                            {
                                case 2:
                                    setShipCap = false;
                                    // Example: an overall cap of 100, a multiplier of 1 and a Mark
                                    // II multiplier of 0.5 give 50.
                                    EffectiveShipCap = (GameForm.Instance.OverallShipCap
                                        * ShipCapMultiplier * MarkIIShipCapMultiplier).IntValue;
                                    break;
                                case 3:
                                    setShipCap = false;
                                    EffectiveShipCap = (GameForm.Instance.OverallShipCap
                                        * ShipCapMultiplier * MarkIIIShipCapMultiplier).IntValue;
                                    break;
                                case 4:
                                    setShipCap = false;
                                    EffectiveShipCap = (GameForm.Instance.OverallShipCap
                                        * ShipCapMultiplier * MarkIVShipCapMultiplier).IntValue;
                                    break;
                                case 5:
                                    setShipCap = false;
                                    EffectiveShipCap = (GameForm.Instance.OverallShipCap
                                        * ShipCapMultiplier * MarkVShipCapMultiplier).IntValue;
                                    break;
                            }
                        }
                        break;
                }
                if (setShipCap)
                {
                    EffectiveShipCap = (GameForm.Instance.OverallShipCap * ShipCapMultiplier).IntValue;
                }
            }

            // Counts of 0 or 1 leave the cap unchanged; 3 command ships turn 50 into 150 before
            // the clamp below.
            if (commandShips > 1)
                EffectiveShipCap *= commandShips;

            // The clamp also applies to nonzero base caps and to caps multiplied by command ships.
            if (EffectiveShipCap > AbsoluteShipCap)
                EffectiveShipCap = AbsoluteShipCap;

            EffectiveMetalProduction = BaseMetalProduction;
            EffectiveCrystalProduction = BaseCrystalProduction;
            EffectiveKnowledgeProduction = BaseKnowledgeProduction;

            if (handicap > 0)
            {
                // Example: a handicap of 20 gives 0.2, so metal production 10 becomes 12.
                FInt handicapPercentage = ((FInt)handicap) / 100;

                // When crystal is positive, a negative metal value is scaled too and moves further
                // from zero: -10 with 0.2 becomes -12.
                if (EffectiveMetalProduction > 0 || EffectiveCrystalProduction > 0) //Allows for negative metal production
                    EffectiveMetalProduction += (((FInt)EffectiveMetalProduction) * handicapPercentage).IntValue;

                if (EffectiveCrystalProduction > 0 || EffectiveMetalProduction > 0) //Allows for negative crystal production
                    EffectiveCrystalProduction += (((FInt)EffectiveCrystalProduction) * handicapPercentage).IntValue;

                if (EffectiveKnowledgeProduction > 0)
                    EffectiveKnowledgeProduction += (((FInt)EffectiveKnowledgeProduction) * handicapPercentage).IntValue;
            }

            else if (handicap < 0)
            {
                // Example: a handicap of -30 gives 0.3, so 10 becomes 7. A handicap of -100 would
                // reach 0, and the floor below raises that to 1. Values already below 1 are left
                // as they are.
                handicap = Math.Abs(handicap);
                FInt handicapPercentage = ((FInt)handicap) / 100;

                if (EffectiveMetalProduction >= 1)
                {
                    EffectiveMetalProduction -= (((FInt)EffectiveMetalProduction) * handicapPercentage).IntValue;
                    if (EffectiveMetalProduction < 1)
                        EffectiveMetalProduction = 1;
                }

                if (EffectiveCrystalProduction >= 1)
                {
                    EffectiveCrystalProduction -= (((FInt)EffectiveCrystalProduction) * handicapPercentage).IntValue;
                    if (EffectiveCrystalProduction < 1)
                        EffectiveCrystalProduction = 1;
                }

                if (EffectiveKnowledgeProduction >= 1)
                {
                    EffectiveKnowledgeProduction -= (((FInt)EffectiveKnowledgeProduction) * handicapPercentage).IntValue;
                    if (EffectiveKnowledgeProduction < 1)
                        EffectiveKnowledgeProduction = 1;
                }
            }

            // A zero width marks the text as not yet measured, so the measuring happens once. It
            // is skipped in the AI loop and when there is no renderer.
            if (NicheText != "" && !IsForAILoop && GameForm.Instance.renderer != null
                && NicheTextSize.Width == 0)
            {
                NicheTextSize = GameForm.Instance.renderer.MeasureText(NicheText,
                    FontType.SemiMiniscule);
                // The half width is stored so callers need not divide on each use.
                NicheTextHalfWidth = NicheTextSize.Width / 2;
            }
        }
    }
}
