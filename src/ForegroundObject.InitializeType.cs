/*
 * Sets up an object's appearance and per-kind settings from its Type in one switch. Each case
 * calls InitializePlayerTypeAnimator with a GalaxyView art path, or InitializeAnimator with a
 * Ships, Shots, Explosion, Resources or bare Junk or Rock path. It passes two integers and
 * sometimes trailing flags and an angle, then writes a square size into bounds. Shot, explosion,
 * smoke, debris, scenery, shield, resource and wormhole cases go on to set speed, lifespan,
 * fading, sounds and marker flags. Mines, remains and warp gates also take a random facing. A Type
 * with no case leaves every field as it was.
 */
using System;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Reads Type, and in the mine and remains cases also PlayerNumber, so both must already
        /// hold their final values when this runs. It returns nothing and works only by writing
        /// this object's fields. Stacked case labels share one body because C# forbids running on
        /// from one non-empty section into the next. To give one Type its own art or size, move its
        /// label into a new section. Editing a shared body changes every Type stacked above it.
        /// </summary>
        public void InitializeType()
        {
            // There is no default section, so a Type that matches no label skips the whole switch.
            // Animator, bounds, MoveSpeed, Rotation and the shot and explosion flags then keep
            // whatever values they had before the call. Every section that writes bounds gives
            // Width and Height the same value, chosen from 16, 32, 64, 128, 256, 512 and 1024. A
            // new case that follows the same pattern stays square like the rest.
            switch (Type)
            {
                #region &4 2 Player ships - fighschip

                // Fighter and FighterII share this body: both load the Fighter art with the
                // integers 4 and 2 and a 32 by 32 box. The sections just below keep the same art
                // path and size but pass other integer pairs. Within this family, the two integers
                // are what set the variants apart.
                case ForegroundObjectType.Fighter:
                case ForegroundObjectType.FighterII:
                    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 4, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                // The mercenary cases in this switch pass 1 and 0 on the same art path as the unit
                // they sit next to. That holds for MercenaryFighter here, MercenaryBomber on the
                // Bomber path and MercenaryCruiser on the Missile path. Their box matches that
                // unit's size.
                case ForegroundObjectType.MercenaryFighter:
                    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 2Player ships - Fighter 3

                // FighterIII and FighterIV move from 4 and 2 to 3 and 2 but keep the Fighter path
                // and the 32 box. Giving them their own art means changing only this call's path,
                // not the section above.
                case ForegroundObjectType.FighterIII:
                case ForegroundObjectType.FighterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Fighter", 3, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 4Player ships - Bomber

                // Bomber and BomberII pass 3 and 4 at 32 by 32. The BomberIII, BomberIV and
                // CoreBomber section further down makes the same call and differs only in its 64
                // by 64 box. Merging the two sections would force one size on both groups.
                case ForegroundObjectType.Bomber:
                case ForegroundObjectType.BomberII:
                    InitializePlayerTypeAnimator("GalaxyView\\Bomber", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.MercenaryBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\Bomber", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 4Player ships - Bomber
                // Same art path and integers as the first Bomber section. The only difference is
                // the doubled box: 64 instead of 32. CoreBomber is stacked here, so it takes the
                // larger tier's size.
                case ForegroundObjectType.BomberIII:
                case ForegroundObjectType.BomberIV:
                case ForegroundObjectType.CoreBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\Bomber", 3, 4);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &3 2 Player ships  - missileship

                // MissileShip and MissileShipII use the Missile path with 3 and 2 at 64 by 64. The
                // Cruiser sections below keep the path but switch to 3 and 3. Within this family,
                // the integers tell the missile ship and cruiser lines apart.
                case ForegroundObjectType.MissileShip:
                case ForegroundObjectType.MissileShipII:
                    InitializePlayerTypeAnimator("GalaxyView\\Missile", 3, 2);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.MercenaryCruiser:
                    InitializePlayerTypeAnimator("GalaxyView\\Missile", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &3 3 Player ships  - missileship 3

                // Cruiser and CruiserIV share 3 and 3 on the Missile path at 64.
                // CoreBattleCruiser, next, makes exactly the same call but is given 128 by 128.
                // That is why it sits in its own section rather than being stacked here.
                case ForegroundObjectType.Cruiser:
                case ForegroundObjectType.CruiserIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Missile", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.CoreBattleCruiser:
                    InitializePlayerTypeAnimator("GalaxyView\\Missile", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                #endregion &3 3 Player ships  - missileship 3

                #region &3 3 Player ships  - Bullet Fighter 2
                // All four BulletproofFighter tiers share one body, so every tier gets the same 3
                // and 3 call and the same 32 box. Splitting a tier out is the only way to vary one
                // of them.
                case ForegroundObjectType.BulletproofFighter:
                case ForegroundObjectType.BulletproofFighterII:
                case ForegroundObjectType.BulletproofFighterIII:
                case ForegroundObjectType.BulletproofFighterIV:

                    InitializePlayerTypeAnimator("GalaxyView\\BulletFighter", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships  - Tiny Ship1
                // The four MicroFighter tiers get a 16 by 16 box, the smallest size in this
                // switch. Among the other cases, only the ember explosions and Rock9 to Rock12 are
                // that small.
                case ForegroundObjectType.MicroFighter:
                case ForegroundObjectType.MicroFighterII:
                case ForegroundObjectType.MicroFighterIII:
                case ForegroundObjectType.MicroFighterIV:

                    InitializePlayerTypeAnimator("GalaxyView\\MicroFighter", 1, 0);
                    bounds.Width = 16;
                    bounds.Height = 16;
                    break;
                #endregion

                #region &3 2 Enemy ships - raider2
                // Raiders use InitializeAnimator instead, with a Ships folder ahead of the shared
                // GalaxyView path. Each doubled backslash in these literals is a single backslash
                // in the resulting string, so the folder ends in a separator. Every raider tier
                // names its own folder, while all of them point at GalaxyView\Raider.
                case ForegroundObjectType.Raider:

                    InitializeAnimator("Ships\\Raider\\", "GalaxyView\\Raider", 3, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // RaiderII and CoreRaider pass 1 and 0, while Raider, RaiderIII and RaiderIV pass
                // 3 and 2. Each keeps its own Ships folder and the same 32 box, so only the folder
                // and the integer pair differ between raider sections.
                case ForegroundObjectType.RaiderII:

                    InitializeAnimator("Ships\\RaiderII\\", "GalaxyView\\Raider", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.CoreRaider:

                    InitializeAnimator("Ships\\CoreRaider\\", "GalaxyView\\Raider", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region &3 2 Enemy ships - raider3
                // RaiderIII and RaiderIV return to the 3 and 2 pair used by the first Raider, each
                // with its own folder. They sit in separate sections because the folder string
                // differs, even though every other argument and the size match.
                case ForegroundObjectType.RaiderIII:

                    InitializeAnimator("Ships\\RaiderIII\\", "GalaxyView\\Raider", 3, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.RaiderIV:

                    InitializeAnimator("Ships\\RaiderIV\\", "GalaxyView\\Raider", 3, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                // Parasite is the only Parasite-path entry with 4 and 3. ParasiteII passes 3 and
                // 3, CoreLeech and ParasiteIII/IV pass 1 and 0. Sizes run 32, 32, 128 and 64 in
                // that order, so CoreLeech is the largest here.
                case ForegroundObjectType.Parasite:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 4, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                    #region &3 3 Player ships  - Parasite2
                case ForegroundObjectType.ParasiteII:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                case ForegroundObjectType.CoreLeech:
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                // ParasiteIII and ParasiteIV share this body. The #region directive written inside
                // the section only folds text in an editor and has no effect on the compiled
                // switch or on which labels reach this call.
                case ForegroundObjectType.ParasiteIII:
                case ForegroundObjectType.ParasiteIV:

                    #region &3 1 Player ships  - Parasite3
                    InitializePlayerTypeAnimator("GalaxyView\\Parasite", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &1 0 Player ships  - Vampire Claw

                // The three VampireClaw sections currently do the same thing: 1 and 0 on the
                // VampireClaw path at 32. CoreDemonHand is stacked with VampireClawII. Editing one
                // section leaves the other two unchanged, so a change meant for every claw tier
                // has to be made in all three.
                case ForegroundObjectType.VampireClaw:

                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.CoreDemonHand:
                case ForegroundObjectType.VampireClawII:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.VampireClawIII:
                case ForegroundObjectType.VampireClawIV:
                    InitializePlayerTypeAnimator("GalaxyView\\VampireClaw", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                #endregion

                #region &3 3 Player ships  - Raptor2
                // Raptor and RaptorII pass 3 and 3 at 64. The next section keeps the path and size
                // but passes 1 and 0 for RaptorIII, RaptorIV and CorePredator. The integer pair
                // alone separates the two raptor groups.
                case ForegroundObjectType.Raptor:
                case ForegroundObjectType.RaptorII:
                    InitializePlayerTypeAnimator("GalaxyView\\Raptor", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region » 1 0 Player ships  - Raptor3
                case ForegroundObjectType.RaptorIII:
                case ForegroundObjectType.RaptorIV:
                case ForegroundObjectType.CorePredator:
                    InitializePlayerTypeAnimator("GalaxyView\\Raptor", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region » 1 0 Player ships  - Sniper Mine

                // Sniper and SniperII pass 1 and 0, and SniperIII and SniperIV below pass 3 and 3.
                // Both sections keep the 32 box, so the tiers differ only in the integer pair
                // given to the helper.
                case ForegroundObjectType.Sniper:
                case ForegroundObjectType.SniperII:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                #endregion

                #region &3 3 Player ships  - Sniper Mine 2
                case ForegroundObjectType.SniperIII:
                case ForegroundObjectType.SniperIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Sniper", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships  - Turret

                // The three Turret tiers and CoreTurret share one body: 1 and 0 at 32. The MLRS,
                // Missile and Lazer turret sections that follow use the same 1 and 0 pair with
                // their own paths. The MissileTurret group is the only one of these given 64.
                case ForegroundObjectType.Turret:
                case ForegroundObjectType.TurretII:
                case ForegroundObjectType.TurretIII:
                case ForegroundObjectType.CoreTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\Turret", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships  - MLRS Turret

                case ForegroundObjectType.MLRSTurret:
                case ForegroundObjectType.MLRSTurretII:
                case ForegroundObjectType.MLRSTurretIII:

                    InitializePlayerTypeAnimator("GalaxyView\\MLRSTurret", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships  - Missile Turret
                case ForegroundObjectType.MissileTurret:
                case ForegroundObjectType.MissileTurretII:
                case ForegroundObjectType.MissileTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileTurret", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region » 1 0 Player ships  - Lazer Turret
                case ForegroundObjectType.LazerTurret:
                case ForegroundObjectType.LazerTurretII:
                case ForegroundObjectType.LazerTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\LazerTurret", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships - Beam
                // First case that passes the longer argument list: true and an angle from
                // Mat.DegreesToRadiansF(90). The same 90-degree value reappears for the astro
                // trains and ion cannons, CounterSpy passes 180, and the other angled calls in
                // this switch pass Mat.Zero.
                case ForegroundObjectType.HeavyBeamTurret:
                case ForegroundObjectType.HeavyBeamTurretII:
                case ForegroundObjectType.HeavyBeamTurretIII:
                case ForegroundObjectType.HeavyBeamTurretIV:

                    InitializePlayerTypeAnimator("GalaxyView\\HeavyBeamTurret", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                // The beam cannon modules use InitializeAnimator with a HeavyBeamTurret Ships
                // folder named for the tier and no angle. The parentheses around the GalaxyView
                // literal change nothing; the argument is the plain string.
                case ForegroundObjectType.HeavyBeamCannonModuleIV:
                    InitializeAnimator("Ships\\HeavyBeamTurretIV\\", ("GalaxyView\\HeavyBeamTurret"), 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.HeavyBeamCannonModuleIII:
                    InitializeAnimator("Ships\\HeavyBeamTurretIII\\", ("GalaxyView\\HeavyBeamTurret"), 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region » 1 0 Player ships - RiotShield
                // AvengerShield loads the RiotShieldI Ships folder with the shared
                // GalaxyView\Module path. The riot control modules near the end of the switch
                // point at the same Module path through InitializePlayerTypeAnimator.
                case ForegroundObjectType.AvengerShield:
                    InitializeAnimator("Ships\\RiotShieldI\\", "GalaxyView\\Module", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region &3 2 Player ships - LightningTurret
                // The three LightningTurret tiers share 3 and 2 at 64. This family has no separate
                // top-tier section, so every tier looks and sizes the same.
                case ForegroundObjectType.LightningTurret:
                case ForegroundObjectType.LightningTurretII:
                case ForegroundObjectType.LightningTurretIII:


                    InitializePlayerTypeAnimator("GalaxyView\\LightningTurret", 3, 2);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &1 0 Player ships - NotSnipers
                case ForegroundObjectType.CounterNegativeEnergyTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\CounterNegative", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // CounterMissileTurret differs from the other two counter turrets beside it. It
                // passes 3 and 4 instead of 1 and 0 and gets 64 instead of 32, each counter turret
                // keeping its own art path.
                case ForegroundObjectType.CounterMissileTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\CounterMissile", 3, 4);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.CounterSniperTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\CounterSniper", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // SniperTurret and SpiderTurret share the SniperTurret path. Their remains are
                // stacked together in the turret remains section further down as well.
                case ForegroundObjectType.SniperTurret:
                case ForegroundObjectType.SpiderTurret:
                    InitializePlayerTypeAnimator("GalaxyView\\SniperTurret", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // The tractor beam tiers are the only entries in this switch passing 5 as the
                // second integer. The EnergyCapsule call passes 5 first, as does the mobile
                // force-field call.
                case ForegroundObjectType.TractorBeamTurret:
                case ForegroundObjectType.TractorBeamTurretII:
                case ForegroundObjectType.TractorBeamTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\TractorBeamTurret", 3, 5);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.GravitationalTurret:
                case ForegroundObjectType.GravitationalTurretII:
                case ForegroundObjectType.GravitationalTurretIII:
                    InitializePlayerTypeAnimator("GalaxyView\\GravitationalTurret", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &1 0 Player ships - ScoutShip
                // All four scout sections use the Scout path. ArmoredScout alone passes 3 and 4,
                // and TachyonScout alone gets 64. ScoutDrone and StealthScout make the same call
                // at the same size.
                case ForegroundObjectType.ScoutDrone:

                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.ArmoredScout:

                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.StealthScout:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.TachyonScout:
                    InitializePlayerTypeAnimator("GalaxyView\\Scout", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &3 3 Player ships  - Energy

                // EnergyReactor passes 3 and 4 at 128. EnergyReactorII moves to 3 and 3 at the
                // same size, and EnergyReactorIII keeps 3 and 3 but doubles to 256. Each step
                // changes exactly one of these two properties.
                case ForegroundObjectType.EnergyReactor:

                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.EnergyReactorII:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.EnergyReactorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                    
                // Passes false for the bool, Mat.Zero for the angle and true for a sixth argument.
                // The same false, Mat.Zero, true tail appears on ZenithSpaceTimeManipulator,
                // TachyonDrone, InfiltratorIII/IV, ShieldBearer and SpaceDock. The lightning shot,
                // EnergyCapsule and the force-field InitializeAnimator calls also end in false,
                // Mat.Zero, true.
                case ForegroundObjectType.ZenithPowerGenerator:
                    InitializePlayerTypeAnimator("GalaxyView\\Energy", 3, 1, false, Mat.Zero, true);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                #endregion

                case ForegroundObjectType.ZenithSpaceTimeManipulator:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithSpaceTimeManipulator", 3, 2, false, Mat.Zero, true);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                #region &3 2 Player ships  - Harvester2
                case ForegroundObjectType.MetalHarvester:

                    InitializePlayerTypeAnimator("GalaxyView\\Resource", 3, 2);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &4 3 Player ships  - Harvester3
                case ForegroundObjectType.CrystalHarvester:

                    InitializePlayerTypeAnimator("GalaxyView\\Crystal", 4, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                // CrystalManufactory and MetalManufactory share one Manufactory body, 3 and 3 at
                // 64. The two harvesters above each use their own art, integers and size.
                case ForegroundObjectType.CrystalManufactory:
                case ForegroundObjectType.MetalManufactory:
                    InitializePlayerTypeAnimator("GalaxyView\\Manufactory", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                #region &3 8 Player ships  - Science

                // ScienceLab and ScienceLabII make the same 3 and 8 call and differ only in size:
                // 64 against 128. AdvancedResearchStation, later, also uses the Science path but
                // with 3 and 2.
                case ForegroundObjectType.ScienceLab:

                    InitializePlayerTypeAnimator("GalaxyView\\Science", 3, 8);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.ScienceLabII:
                    InitializePlayerTypeAnimator("GalaxyView\\Science", 3, 8);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                #endregion

                #region &3 3 Player ships  e- ± CNormal

                // All three OrbitalCommandStation tiers and the warp jammer station share
                // CommandHome's 512 box but use the plain Command path. The home-core stations two
                // sections down are smaller, at 256.
                case ForegroundObjectType.OrbitalCommandStation:
                case ForegroundObjectType.OrbitalCommandStationII:
                case ForegroundObjectType.OrbitalCommandStationIII:
                case ForegroundObjectType.OrbitalCommandStationWarpJammer:
                    InitializePlayerTypeAnimator("GalaxyView\\Command", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.OrbitalCommandStationHome:
                    InitializePlayerTypeAnimator("GalaxyView\\CommandHome", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.OrbitalCommandStationHomeCore:
                case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                    InitializePlayerTypeAnimator("GalaxyView\\CommandCore", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                // CoreCommandStation gets 1024 by 1024, the largest box in this switch.
                // SuperFortress, Avenger, DysonSphereGolem and the two lightning-ball explosions
                // are given the same size.
                case ForegroundObjectType.CoreCommandStation:
                    InitializePlayerTypeAnimator("GalaxyView\\CoreCommand", 1, 0);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    break;

                case ForegroundObjectType.CommandPost:
                    InitializePlayerTypeAnimator("GalaxyView\\CommandPost", 3, 6);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                // The stealth and wormhole command posts reach the CommandPost art through
                // InitializeAnimator and a Ships\CommandPost folder, keeping 3 and 6 and 128.
                // RallyPost, below, makes the same InitializePlayerTypeAnimator call as
                // CommandPost itself.
                case ForegroundObjectType.StealthCommandPost:
                case ForegroundObjectType.WormholeCommandPost:
                    InitializeAnimator("Ships\\CommandPost\\", "GalaxyView\\CommandPost", 3, 6);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.CoreCommandPost:
                    InitializePlayerTypeAnimator("GalaxyView\\CoreCommandPost", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                // CoreCommandPostStealth pairs the CoreCommandPost Ships folder with
                // GalaxyView\CommandPost. Its non-stealth counterpart uses
                // GalaxyView\CoreCommandPost through the other helper. Both keep 1 and 0 at 256.
                case ForegroundObjectType.CoreCommandPostStealth:
                    InitializeAnimator("Ships\\CoreCommandPost\\", "GalaxyView\\CommandPost", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.SpecialForcesCommandPost:
                    InitializePlayerTypeAnimator("GalaxyView\\SpecialCommand", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.RallyPost:

                    InitializePlayerTypeAnimator("GalaxyView\\CommandPost", 3, 6);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                #endregion

                #region &4 4 Player ships  - 4 4 Sensor
                // Sensor is the only case passing 4 and 4. Its box is 32, and its remains are
                // stacked into the shared turret remains section.
                case ForegroundObjectType.Sensor:

                    InitializePlayerTypeAnimator("GalaxyView\\Sensor", 4, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region &2 4 Player ships  - Decloaker
                // Decloaker, TachyonDrone and both tachyon beam emitters all use the
                // TachyonBeamEmitter path. Decloaker passes 2 and 4, the drone 4 and 1 with the
                // flag tail, and the emitters 3 and 3 at 64.
                case ForegroundObjectType.Decloaker:
                    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter", 2, 4);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                case ForegroundObjectType.TachyonDrone:

                    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter", 4, 1, false, Mat.Zero, true);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                #region &3 3 Player ships  - Tachyon
                case ForegroundObjectType.TachyonBeamEmitter:
                case ForegroundObjectType.StealthTachyonBeamEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\TachyonBeamEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region » 1 0 Player ships  - Traps
                // The three mine kinds share the Mine art at 64. Unlike most units, they are then
                // given a random facing after the animator call. If the helper also sets Rotation,
                // the value written here is the one that remains.
                case ForegroundObjectType.Mine:
                case ForegroundObjectType.EMPMine:
                case ForegroundObjectType.AreaMine:

                    InitializePlayerTypeAnimator("GalaxyView\\Mine", 1, 0);

                    // GameRandom is used only when it exists and PlayerNumber is zero or more. A
                    // null GameRandom or a negative PlayerNumber sends the draw to
                    // Configuration.PermanentRandom. Example: PlayerNumber -1 with a live
                    // GameRandom still draws from PermanentRandom, and GameRandom is not called at
                    // all.
                    var rand = GameForm.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : GameForm.Instance.GameRandom;
                    // Next(0, 360) picks a whole number of degrees, which Mat.DegreesToRadiansF
                    // converts before it lands in Rotation. Example: a draw of 180 stores
                    // DegreesToRadiansF(180), a half turn.
                    Rotation = Mat.DegreesToRadiansF(rand.Next(0, 360));
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                // PermaMine repeats the mine facing logic but is sized 32 rather than 64. Its
                // variable is named rand2 because a local declared in any switch section is in
                // scope for the whole switch block. Reusing rand here would not compile.
                case ForegroundObjectType.PermaMine:
                    InitializePlayerTypeAnimator("GalaxyView\\Mine", 1, 0);
                    var rand2 = GameForm.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : GameForm.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(rand2.Next(0, 360));
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // Mine remains swap to the MineRemains art and keep the 64 box and the random
                // facing. rand3 again follows from the shared scope of switch-section locals, and
                // it chooses its generator by the same PlayerNumber rule.
                case ForegroundObjectType.MineRemains:
                case ForegroundObjectType.EMPMineRemains:
                case ForegroundObjectType.AreaMineRemains:

                    InitializePlayerTypeAnimator("GalaxyView\\MineRemains", 1, 0);
                    var rand3 = GameForm.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : GameForm.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(rand3.Next(0, 360));
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &3 8 Player ships e- ± Remains

                // Every turret, counter turret, tractor, gravitational, tachyon emitter, sensor,
                // core turret and heavy beam remains Type lands here. They share one
                // Ships\TurretRemains folder, one 64 box and a random facing. Adding a remains
                // kind for a new turret only needs another label in this list.
                case ForegroundObjectType.TurretRemains:
                case ForegroundObjectType.TurretIIRemains:
                case ForegroundObjectType.TurretIIIRemains:

                case ForegroundObjectType.SniperTurretRemains:
                case ForegroundObjectType.SpiderTurretRemains:

                case ForegroundObjectType.MLRSTurretRemains:
                case ForegroundObjectType.MLRSTurretIIRemains:
                case ForegroundObjectType.MLRSTurretIIIRemains:

                case ForegroundObjectType.MissileTurretRemains:
                case ForegroundObjectType.MissileTurretIIRemains:
                case ForegroundObjectType.MissileTurretIIIRemains:

                case ForegroundObjectType.LazerTurretRemains:
                case ForegroundObjectType.LazerTurretIIRemains:
                case ForegroundObjectType.LazerTurretIIIRemains:

                case ForegroundObjectType.LightningTurretRemains:
                case ForegroundObjectType.LightningTurretIIRemains:
                case ForegroundObjectType.LightningTurretIIIRemains:

                case ForegroundObjectType.CounterSniperTurretRemains:
                case ForegroundObjectType.CounterNegativeEnergyTurretRemains:
                case ForegroundObjectType.CounterMissileTurretRemains:

                case ForegroundObjectType.TractorBeamTurretRemains:
                case ForegroundObjectType.TractorBeamTurretIIRemains:
                case ForegroundObjectType.TractorBeamTurretIIIRemains:

                case ForegroundObjectType.GravitationalTurretRemains:
                case ForegroundObjectType.GravitationalTurretIIRemains:
                case ForegroundObjectType.GravitationalTurretIIIRemains:

                case ForegroundObjectType.TachyonBeamEmitterRemains:
                case ForegroundObjectType.StealthTachyonBeamEmitterRemains:
                case ForegroundObjectType.SensorRemains:
                case ForegroundObjectType.CoreTurretRemains:

                case ForegroundObjectType.HeavyBeamTurretRemains:
                case ForegroundObjectType.HeavyBeamTurretIIRemains:
                case ForegroundObjectType.HeavyBeamTurretIIIRemains:
                case ForegroundObjectType.HeavyBeamTurretIVRemains:

                    InitializeAnimator("Ships\\TurretRemains\\", ("GalaxyView\\TurretRemains"), 1, 0);
                    // Same generator choice as the mines: GameRandom unless it is null or
                    // PlayerNumber is negative, in which case Configuration.PermanentRandom. The
                    // warp gate later checks only for a null GameRandom.
                    var rand4 = GameForm.Instance.GameRandom == null || PlayerNumber < 0 ? Configuration.PermanentRandom : GameForm.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(rand4.Next(0, 360));
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region » 1 0 Player ships  - SpaceDock
                // SpaceDock adds the false, Mat.Zero, true tail and gets 512. MercenarySpaceDock,
                // next, uses the same path with the short argument list and half the size.
                case ForegroundObjectType.SpaceDock:

                    InitializePlayerTypeAnimator("GalaxyView\\SpaceDock", 1, 0, false, Mat.Zero, true);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;
                #endregion

                #region » 1 0 Player ships  - Merc SpaceDock
                case ForegroundObjectType.MercenarySpaceDock:

                    InitializePlayerTypeAnimator("GalaxyView\\SpaceDock", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                #endregion

                #region » 1 0 Player ships  - Advanced

                // AdvancedFactory and AdvancedFactoryCore make the same 1 and 0 call on the
                // AdvancedFactory path. The core version is 256 instead of 512, the same halving
                // seen between SpaceDock and MercenarySpaceDock.
                case ForegroundObjectType.AdvancedFactory:

                    InitializePlayerTypeAnimator("GalaxyView\\AdvancedFactory", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.AdvancedFactoryCore:

                    InitializePlayerTypeAnimator("GalaxyView\\AdvancedFactory", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                #endregion

                #region » 1 0 Player ships  - StarshipFactory
                // StarshipConstructor and MobileBuilder both draw the Constructor art with 3 and
                // 4. The constructor is 128 and the builder 64.
                case ForegroundObjectType.StarshipConstructor:
                    InitializePlayerTypeAnimator("GalaxyView\\Constructor", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                #endregion

                #region » 1 0 Player ships  - MissileSilo
                // MissileSilo is the only case passing 2 and 8, at 256.
                case ForegroundObjectType.MissileSilo:
                    InitializePlayerTypeAnimator("GalaxyView\\MissileSilo", 2, 8);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                #endregion

                #region &3 4 Player ships  - Engineer1
                // The four engineer sections make the same 3 and 4 call at 32. They are split one
                // Type per section, so a change to one tier's art touches only that section.
                case ForegroundObjectType.EngineerDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.EngineerDroneII:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.EngineerDroneIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.ExperimentalEngineer:
                    InitializePlayerTypeAnimator("GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // MineLayer and RemainsRebuilderNonCloaked share a Ships\MineLayer folder. Both
                // cleanup drones share Ships\CleanupDrone. All of them keep the Engineer
                // GalaxyView path with 3 and 4 at 32.
                case ForegroundObjectType.MineLayer:
                case ForegroundObjectType.RemainsRebuilderNonCloaked:
                    InitializeAnimator("Ships\\MineLayer\\", "GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.CleanupDrone:
                case ForegroundObjectType.CleanupDroneNonCloaked:
                    InitializeAnimator("Ships\\CleanupDrone\\", "GalaxyView\\Engineer", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region &3 4 Player ships  - SuperEngi
                case ForegroundObjectType.MobileBuilder:
                    InitializePlayerTypeAnimator("GalaxyView\\Constructor", 3, 4);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &3 3 Player ships - Base Equipment

                // MobileRepairStation uses the five-argument form: true and Mat.Zero with no sixth
                // flag. The colony, transport, star and bomber starships, golems and most later
                // ships use that same true, Mat.Zero pair.
                case ForegroundObjectType.MobileRepairStation:

                    InitializePlayerTypeAnimator("GalaxyView\\MobileRepair", 3, 3, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                #endregion

                #region &3 6 Player ships - Space Tug
                // The nine space tug Types share one body. They go through InitializeAnimator with
                // a Ships\SpaceTug folder, 3 and 6, and the tail true, Mat.Zero, false. The
                // wormhole calls near the end pass that same tail.
                case ForegroundObjectType.SpaceTug33:
                case ForegroundObjectType.SpaceTug66:
                case ForegroundObjectType.SpaceTugStar33:
                case ForegroundObjectType.SpaceTugStar66:
                case ForegroundObjectType.SpaceTug100:
                case ForegroundObjectType.SpaceTugStar100:
                case ForegroundObjectType.SpaceTugEngine33:
                case ForegroundObjectType.SpaceTugEngine66:
                case ForegroundObjectType.SpaceTugEngine100:
                    InitializeAnimator("Ships\\SpaceTug\\", "GalaxyView\\SpaceTug", 3, 6, true, Mat.Zero, false);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &3 8 Player ships - Colony Ship
                case ForegroundObjectType.ColonyShip:

                    InitializePlayerTypeAnimator("GalaxyView\\Colony", 3, 8, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &1 0 Player ships - Traveler
                case ForegroundObjectType.TransportShip:

                    InitializePlayerTypeAnimator("GalaxyView\\Transport", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;

                    break;
                #endregion

                #region &3 4 Player ships - Star1
                // The five star sections from LightStarship to SpireStarship each name their own
                // Star art but otherwise repeat 3 and 4, true, Mat.Zero and 256. CoreStarship,
                // after them, drops to 1 and 0 and 128.
                case ForegroundObjectType.LightStarship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarLight", 3, 4, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &3 4 Player ships - Star2
                case ForegroundObjectType.ScoutStarship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarScout", 3, 4, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &3 4 Player ships - Star3
                case ForegroundObjectType.Flagship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarFlag", 3, 4, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &3 4 Player ships - Star4
                case ForegroundObjectType.ZinthStarship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarZinth", 3, 4, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &3 4 Player ships - Star5
                case ForegroundObjectType.SpireStarship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarSpire", 3, 4, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &1 0 Player ships - StarCore
                case ForegroundObjectType.CoreStarship:

                    InitializePlayerTypeAnimator("GalaxyView\\StarCore", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &1 0 Player ships - BomberStarship
                // BomberStarship and BomberStarshipII are 128, and the III and IV tiers in the
                // next section are 256. The call is identical in both sections, so the split
                // exists only for size.
                case ForegroundObjectType.BomberStarship:
                case ForegroundObjectType.BomberStarshipII:

                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.BomberStarshipIII:
                case ForegroundObjectType.BomberStarshipIV:

                    InitializePlayerTypeAnimator("GalaxyView\\BomberStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                #endregion

                #region &1 0 Player ships - Dreadnought
                case ForegroundObjectType.Dreadnought:
                case ForegroundObjectType.DreadnoughtII:
                case ForegroundObjectType.DreadnoughtIII:

                    InitializePlayerTypeAnimator("GalaxyView\\StarDread", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                #endregion

                #region &3 4 Player ships - StarRaid
                // The three raid starships share 3 and 4 at 128. In the leech sections that
                // follow, LeechStarship stays at 128 while LeechStarshipII and III grow to 256,
                // all with 3 and 3.
                case ForegroundObjectType.RaidStarship:
                case ForegroundObjectType.RaidStarshipII:
                case ForegroundObjectType.RaidStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarRaid", 3, 4, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                #endregion

                #region &3 3 Player ships - Leech
                case ForegroundObjectType.LeechStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\StarLeech", 3, 3, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.LeechStarshipII:
                case ForegroundObjectType.LeechStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarLeech", 3, 3, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &1 0 Player ships - LargeMissiles

                // The four large-missile sections (lightning, armored, nuclear with EMP, tachyon)
                // make the same LMissile call at 128. They stay separate, so each can be changed
                // on its own.
                case ForegroundObjectType.LightningMissile:

                    InitializePlayerTypeAnimator("GalaxyView\\LMissile", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.ArmoredMissile:

                    InitializePlayerTypeAnimator("GalaxyView\\LMissile", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.NuclearMissile:
                case ForegroundObjectType.EMP:

                    InitializePlayerTypeAnimator("GalaxyView\\LMissile", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.TachyonMissile:

                    InitializePlayerTypeAnimator("GalaxyView\\LMissile", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                #endregion

                #region &2 3 Player ships - FlyingFortress
                // FlyingFortress passes 2 and 3, the only case with that pair, and gets 512.
                case ForegroundObjectType.FlyingFortress:

                    InitializePlayerTypeAnimator("GalaxyView\\Fortress", 2, 3);
                    bounds.Width = 512;
                    bounds.Height = 512;

                    break;
                #endregion

                #region &0 0 Player ships - Force Fields

                // ForceFieldGenerator and AIForceField use InitializeAnimator with a
                // ForceFieldGenerator Ships folder, 4 and 1, and the false, Mat.Zero, true tail.
                // The mobile group two sections down passes 5 and 1 with the same tail.
                case ForegroundObjectType.ForceFieldGenerator:
                case ForegroundObjectType.AIForceField:
                    InitializeAnimator("Ships\\ForceFieldGenerator\\", ("GalaxyView\\ForceField"), 4, 1, false, Mat.Zero, true);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.AIForceFieldII:
                case ForegroundObjectType.LightForceFieldGenerator:

                    // This section calls both helpers, InitializeAnimator first and
                    // InitializePlayerTypeAnimator second. Anything both of them write ends with
                    // the second call's values, so swapping the two lines could change the result
                    // for both Types stacked here.
                    InitializeAnimator("Ships\\LightForceFieldGenerator\\", ("GalaxyView\\ForceField"), 3, 1);
                    InitializePlayerTypeAnimator("GalaxyView\\ForceField", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.MobileForceFieldGenerator:
                case ForegroundObjectType.AIForceFieldIII:
                case ForegroundObjectType.CoreAIForceField:
                    InitializeAnimator("Ships\\MobileForceFieldGenerator\\", ("GalaxyView\\ForceField"), 5, 1, false, Mat.Zero, true);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &3 3 Player ships - HarvesterExoShield

                case ForegroundObjectType.HarvesterExoShield:
                    InitializePlayerTypeAnimator("GalaxyView\\ExoShield", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region » 1 0 Player ships - SpaceTank

                // SpaceTank passes 3 and 4, while SpaceTankII to IV pass 1 and 0. All are 32, so
                // the first tier differs from the rest only in the integers.
                case ForegroundObjectType.SpaceTank:
                    InitializePlayerTypeAnimator("GalaxyView\\Tank", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.SpaceTankII:
                case ForegroundObjectType.SpaceTankIII:
                case ForegroundObjectType.SpaceTankIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Tank", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 4 Player ships - Electric Shuttle

                // ElectricShuttle and the II to IV group make the same 3 and 4 call at 32. The two
                // sections currently behave identically.
                case ForegroundObjectType.ElectricShuttle:

                    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.ElectricShuttleII:
                case ForegroundObjectType.ElectricShuttleIII:
                case ForegroundObjectType.ElectricShuttleIV:

                    InitializePlayerTypeAnimator("GalaxyView\\ElectricShuttle", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &1 0 Player ships - Vorticular Magnetite Cutlass, Tank, And Hunter

                // VorticularCutlass is 32, and the II to IV group is 64. Both use 1 and 0 on the
                // Cutlass path.
                case ForegroundObjectType.VorticularCutlass:
                    InitializePlayerTypeAnimator("GalaxyView\\Cutlass", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.VorticularCutlassII:
                case ForegroundObjectType.VorticularCutlassIII:
                case ForegroundObjectType.VorticularCutlassIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Cutlass", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                #endregion

                #region &3 3 Player ships - Infiltrator


                // The first two infiltrator tiers pass 3 and 3. The third and fourth pass 4 and 3
                // with the false, Mat.Zero, true tail. All four are 32.
                case ForegroundObjectType.Infiltrator:
                    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.InfiltratorII:
                    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.InfiltratorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator", 4, 3, false, Mat.Zero, true);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.InfiltratorIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Infiltrator", 4, 3, false, Mat.Zero, true);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &1 0 Player ships - EyeBot

                case ForegroundObjectType.EyeBot:
                    InitializePlayerTypeAnimator("GalaxyView\\EyeBot", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.EyeBotII:
                case ForegroundObjectType.EyeBotIII:
                case ForegroundObjectType.EyeBotIV:
                    InitializePlayerTypeAnimator("GalaxyView\\EyeBot", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 3 Player ships - Spider

                // The four Spider sections repeat 3 and 3 at 64. AntiStarshipArachnid shares the
                // Spider path and size but passes 1 and 0. Its fabricator appears in the
                // experimental fabricator group.
                case ForegroundObjectType.Spider:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.SpiderII:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.SpiderIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.SpiderIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.AntiStarshipArachnid:
                    InitializePlayerTypeAnimator("GalaxyView\\Spider", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &1 0 Player ships - RapidFire

                // LazerGatling passes 3 and 4, while its later tiers and CoreDrone pass 1 and 0.
                // The autocannon family reverses this: tier one passes 1 and 0 and tiers two to
                // four pass 3 and 4. The deflector drones switch to 3 and 4 only at tiers III and
                // IV.
                case ForegroundObjectType.LazerGatling:
                    InitializePlayerTypeAnimator("GalaxyView\\RapidFire", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.LazerGatlingII:
                case ForegroundObjectType.LazerGatlingIII:
                case ForegroundObjectType.LazerGatlingIV:
                case ForegroundObjectType.CoreDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\RapidFire", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.AutocannonMinipod:
                    InitializePlayerTypeAnimator("GalaxyView\\Autocannon", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.AutocannonMinipodII:
                    InitializePlayerTypeAnimator("GalaxyView\\Autocannon", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.AutocannonMinipodIII:
                case ForegroundObjectType.AutocannonMinipodIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Autocannon", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.DeflectorDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\Deflector", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.DeflectorDroneII:
                    InitializePlayerTypeAnimator("GalaxyView\\Deflector", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.DeflectorDroneIII:
                case ForegroundObjectType.DeflectorDroneIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Deflector", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &1 0 Player ships - Plane

                case ForegroundObjectType.SpacePlane:
                case ForegroundObjectType.SpacePlaneII:
                case ForegroundObjectType.SpacePlaneIII:
                    InitializePlayerTypeAnimator("GalaxyView\\Plane", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.SpacePlaneIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Plane", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.CoreAstroPlane:
                    InitializePlayerTypeAnimator("GalaxyView\\Plane", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &1 0 Player ships - EtherJet

                // All four EtherJet sections make the same call at 32. Each sits in its own
                // section, so a per-tier change stays local.
                case ForegroundObjectType.EtherJet:
                    InitializePlayerTypeAnimator("GalaxyView\\EtherJet", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.EtherJetII:
                    InitializePlayerTypeAnimator("GalaxyView\\EtherJet", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.EtherJetIII:
                    InitializePlayerTypeAnimator("GalaxyView\\EtherJet", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.EtherJetIV:
                    InitializePlayerTypeAnimator("GalaxyView\\EtherJet", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &4 1 Player ships - ShieldBearer

                // All four ShieldBearer tiers share 4 and 1 with the false, Mat.Zero, true tail,
                // the same integers and tail as ForceFieldGenerator's call.
                case ForegroundObjectType.ShieldBearer:
                case ForegroundObjectType.ShieldBearerII:
                case ForegroundObjectType.ShieldBearerIII:
                case ForegroundObjectType.ShieldBearerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Shield", 4, 1, false, Mat.Zero, true);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 3 Player ships - Armor

                // The armor ships pass 1 and 0, and CoreArmorShip alone passes 3 and 3. Every
                // armor entry is 32, while the anti-armor ships that follow are 128.
                case ForegroundObjectType.ArmorShip:
                case ForegroundObjectType.ArmorShipII:
                case ForegroundObjectType.ArmorShipIII:
                case ForegroundObjectType.ArmorShipIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Armor", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.CoreArmorShip:
                    InitializePlayerTypeAnimator("GalaxyView\\Armor", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 3 Player ships - AntiArmor

                case ForegroundObjectType.AntiArmorShip:
                case ForegroundObjectType.AntiArmorShipII:
                case ForegroundObjectType.AntiArmorShipIII:
                case ForegroundObjectType.AntiArmorShipIV:
                    InitializePlayerTypeAnimator("GalaxyView\\AntiArmor", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &3 3 Player ships - MLRS

                // MLRS is 32, and MLRSII to IV are 64, with the same 1 and 0 call. The munitions
                // boosters after them keep all four tiers at 32 in one shared body.
                case ForegroundObjectType.MLRS:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.MLRSII:
                case ForegroundObjectType.MLRSIII:
                case ForegroundObjectType.MLRSIV:
                    InitializePlayerTypeAnimator("GalaxyView\\MLRS", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &3 3 Player ships - MunitionsBooster

                case ForegroundObjectType.MunitionsBooster:
                case ForegroundObjectType.MunitionsBoosterII:
                case ForegroundObjectType.MunitionsBoosterIII:
                case ForegroundObjectType.MunitionsBoosterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\Munitions", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                #endregion

                #region &3 4 TeleportRaider
                // The four TeleportRaider sections and the four TeleportBattleStation sections
                // each repeat one call. The raiders are 32 and the battle stations 128, all with 3
                // and 4.
                case ForegroundObjectType.TeleportRaider:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                case ForegroundObjectType.TeleportRaiderII:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                case ForegroundObjectType.TeleportRaiderIII:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                case ForegroundObjectType.TeleportRaiderIV:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportRaider", 3, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;
                case ForegroundObjectType.TeleportBattleStation:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                case ForegroundObjectType.TeleportBattleStationII:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.TeleportBattleStationIII:

                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                case ForegroundObjectType.TeleportBattleStationIV:
                    InitializePlayerTypeAnimator("GalaxyView\\TeleportBattle", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &3 2 Gate

                case ForegroundObjectType.WarpGate:
                    InitializePlayerTypeAnimator("GalaxyView\\Gate", 3, 2);
                    // The warp gate picks GameRandom whenever it is not null and falls back to
                    // Configuration.PermanentRandom otherwise. It does not test PlayerNumber, so a
                    // gate with a negative PlayerNumber still draws from GameRandom when one
                    // exists. The draw is turned into Rotation the same way as for mines.
                    var warpGateRandom = GameForm.Instance.GameRandom == null ? Configuration.PermanentRandom : GameForm.Instance.GameRandom;
                    Rotation = Mat.DegreesToRadiansF(warpGateRandom.Next(0, 360));
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;
                #endregion

                #region &3 3 Train
                case ForegroundObjectType.AstroTrainStation:

                    InitializePlayerTypeAnimator("GalaxyView\\TrainStation", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                // Every astro train kind (plain, turret, booster, regenerator), three tiers each,
                // makes the same AstroTrain call with the 90-degree angle at 128. The four
                // sections differ only in their labels.
                case ForegroundObjectType.AstroTrain:
                case ForegroundObjectType.AstroTrainII:
                case ForegroundObjectType.AstroTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.TurretTrain:
                case ForegroundObjectType.TurretTrainII:
                case ForegroundObjectType.TurretTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.BoosterTrain:
                case ForegroundObjectType.BoosterTrainII:
                case ForegroundObjectType.BoosterTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.RegeneratorTrain:
                case ForegroundObjectType.RegeneratorTrainII:
                case ForegroundObjectType.RegeneratorTrainIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AstroTrain", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &3 8 4 Generators

                // Both ion cannon tiers and CoreWarheadInterceptor pass 3 and 3 with the 90-degree
                // angle. The interceptor is 128 against 256. OrbitalMassDriver keeps the IonCannon
                // path and angle but passes 1 and 0.
                case ForegroundObjectType.IonCannonII:
                case ForegroundObjectType.IonCannonIII:
                    InitializePlayerTypeAnimator("GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;

                case ForegroundObjectType.CoreWarheadInterceptor:
                    InitializePlayerTypeAnimator("GalaxyView\\IonCannon", 3, 3, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                    
                case ForegroundObjectType.OrbitalMassDriver:
                    InitializePlayerTypeAnimator("GalaxyView\\IonCannon", 1, 0, true, Mat.DegreesToRadiansF(90));
                    bounds.Width = 256;
                    bounds.Height = 256;

                    break;

                #endregion

                #region &1 0 Planetary
                // DataCenter is 512 with 1 and 0. AISuperTerminal later reuses this exact call,
                // and AICoProcessor reuses the path with 2 and 4.
                case ForegroundObjectType.DataCenter:
                    InitializePlayerTypeAnimator("GalaxyView\\DataCenter", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;

                    break;

                case ForegroundObjectType.AdvancedResearchStation:
                    InitializePlayerTypeAnimator("GalaxyView\\Science", 3, 2);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &1 0 Missions

                // OmegaDrive borrows the CaptiveSettle art but passes 3 and 4 instead of 1 and 0.
                // It matches CaptiveHumanSettlement's 128 size.
                case ForegroundObjectType.CaptiveHumanSettlement:
                    InitializePlayerTypeAnimator("GalaxyView\\CaptiveSettle", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.RebellingHumanColony:
                    InitializePlayerTypeAnimator("GalaxyView\\RebellingHumanColony", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;

                    break;

                case ForegroundObjectType.OmegaDrive:
                    InitializePlayerTypeAnimator("GalaxyView\\CaptiveSettle", 3, 4);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;

                case ForegroundObjectType.AITroopAccelerator:
                    InitializePlayerTypeAnimator("GalaxyView\\AITroop", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &3 6 Counter Spy

                // CounterSpy is the only case passing a 180-degree angle, with 3 and 6 at 128.
                case ForegroundObjectType.CounterSpy:
                    InitializePlayerTypeAnimator("GalaxyView\\CounterSpy", 3, 6, true, Mat.DegreesToRadiansF(180));
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                case ForegroundObjectType.SuperFortress:
                    InitializePlayerTypeAnimator("GalaxyView\\SuperFortress", 1, 0, true, Mat.Zero);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    break;

                case ForegroundObjectType.Avenger:
                    InitializePlayerTypeAnimator("GalaxyView\\Avenger", 1, 0, true, Mat.Zero);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    break;

                #region &3 3

                case ForegroundObjectType.PlanetaryCloaker:
                    InitializePlayerTypeAnimator("GalaxyView\\PlanetaryCloaker", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;

                    break;
                #endregion

                #region &1 0 Abilities & Equipment

                case ForegroundObjectType.AttritionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\AttritionEmitter", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                // The Marauder and Resistance ships all take 1 and 0 with true and Mat.Zero. The
                // bombers are 32 and the frigates 64.
                case ForegroundObjectType.MarauderBuzzBomb:
                    InitializePlayerTypeAnimator("GalaxyView\\MarauderBuzzBomb", 1, 0, true, Mat.Zero);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.MarauderDaggerFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\MarauderDaggerFrigate", 1, 0, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;

                case ForegroundObjectType.ResistanceFighterBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ResistanceFighterBomber", 1, 0, true, Mat.Zero);
                    bounds.Width = 32;
                    bounds.Height = 32;

                    break;

                case ForegroundObjectType.ResistanceFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ResistanceFrigate", 1, 0, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;

                    break;
                #endregion

                #region &1 0 Factories
                // The twenty core fabricator Types share one Ships\CoreFabricator folder with
                // GalaxyView\Fabricator, 1 and 0, at 128. Adding a core fabricator only needs a
                // label here.
                case ForegroundObjectType.CoreArmorShipFabricator:
                case ForegroundObjectType.CoreAstroPlaneFabricator:
                case ForegroundObjectType.CoreBattleCruiserFabricator:
                case ForegroundObjectType.CoreBomberFabricator:
                case ForegroundObjectType.CoreDemonHandFabricator:
                case ForegroundObjectType.CoreDroneFabricator:
                case ForegroundObjectType.CoreLeechFabricator:
                case ForegroundObjectType.CorePredatorFabricator:
                case ForegroundObjectType.CoreRaiderFabricator:
                case ForegroundObjectType.CoreZenithBombardmentFabricator:
                case ForegroundObjectType.CoreGrenadeLauncherFabricator:
                case ForegroundObjectType.CoreZenithElectricBomberFabricator:
                case ForegroundObjectType.CoreSentinelFrigateFabricator:
                case ForegroundObjectType.CoreZenithMirrorFabricator:
                case ForegroundObjectType.CoreZenithParalyzerFabricator:
                case ForegroundObjectType.CoreZenithBeamFrigateFabricator:
                case ForegroundObjectType.CoreZenithChameleonFabricator:
                case ForegroundObjectType.CoreZenithPolarizerFabricator:
                case ForegroundObjectType.CoreImpulseReactionEmitterFabricator:
                case ForegroundObjectType.CoreAcidSprayerFabricator:


                    InitializeAnimator("Ships\\CoreFabricator\\","GalaxyView\\Fabricator", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                // The experimental starship fabricators and the six experimental fabricators in
                // the next section use the same GalaxyView\Fabricator path and 128 box. They
                // differ from the core group and from each other only in the Ships folder.
                case ForegroundObjectType.BeamStarshipFabricator:
                case ForegroundObjectType.WarbirdStarshipFabricator:
                case ForegroundObjectType.BomberStarshipFabricator:


                    InitializeAnimator("Ships\\ExperimentalStarshipFabricator\\","GalaxyView\\Fabricator", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.SpeedBoosterFabricator:
                case ForegroundObjectType.DecoyDroneFabricator:
                case ForegroundObjectType.TranslocatorFabricator:
                case ForegroundObjectType.MicroParasiteFabricator:
                case ForegroundObjectType.AntiStarshipArachnidFabricator:
                case ForegroundObjectType.ExperimentalEngineerFabricator:


                    InitializeAnimator("Ships\\ExperimentalFabricator\\","GalaxyView\\Fabricator", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                #endregion

                #region &3 3 Control Nodes
                // Every control node Type, twenty-three labels, shares one body: a
                // Ships\ControlNode folder with GalaxyView\ControlNode, 1 and 0, at 64. The
                // behaviour each node toggles plays no part in how it is drawn here.
                case ForegroundObjectType.ControlNodeAllowTeamControlOfShips:
                case ForegroundObjectType.ControlNodeAutoBuildEngineerI:
                case ForegroundObjectType.ControlNodeAutoBuildEngineerII:
                case ForegroundObjectType.ControlNodeAutoBuildEngineerIII:
                case ForegroundObjectType.ControlNodeAutoFRDMilitary:
                case ForegroundObjectType.ControlNodeAutoFRDEngineers:
                case ForegroundObjectType.ControlNodeFRDLimitedTo80000:
                case ForegroundObjectType.ControlNodeAutoBuildRebuilders:
                case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies:
                case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues:
                case ForegroundObjectType.ControlNodeMakeFormationOffsetsSticky:
                case ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets:
                case ForegroundObjectType.ControlNodeMRSRepairedShipsStayAtMRS:
                case ForegroundObjectType.ControlNodeEngineersPreferNonMilitary:
                case ForegroundObjectType.ControlNodeDisableAutoManufactoryManagement:
                case ForegroundObjectType.ControlNodeSniperFocusFire:
                case ForegroundObjectType.ControlNodeNonSniperFocusFire:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII:
                case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders:
                case ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost:
                case ForegroundObjectType.ControlNodeReclaimedShipsRallyToRallyPost:
                    InitializeAnimator("Ships\\ControlNode\\","GalaxyView\\ControlNode", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                #endregion

                #region &1 0 Permanent Riot Control
                // The riot control starships take true and Mat.Zero at 256. The weapon modules
                // below use the Module path with 1 and 0. The shield and tractor modules use the
                // same path with 3 and 2, all at 32.
                case ForegroundObjectType.RiotControlStarshipI:
                case ForegroundObjectType.RiotControlStarshipII:
                case ForegroundObjectType.RiotControlStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\StarRiot", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.RiotControlMachineGunI:
                case ForegroundObjectType.RiotControlLaserI:
                case ForegroundObjectType.RiotControlShotgunI:
                case ForegroundObjectType.RiotControlTazerI:
                case ForegroundObjectType.RiotControlMachineGunII:
                case ForegroundObjectType.RiotControlLaserII:
                case ForegroundObjectType.RiotControlShotgunII:
                    InitializePlayerTypeAnimator("GalaxyView\\Module", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.RiotShieldI:
                case ForegroundObjectType.RiotControlTractorI:
                case ForegroundObjectType.RiotControlTractorII:
                case ForegroundObjectType.RiotShieldII:
                    InitializePlayerTypeAnimator("GalaxyView\\Module", 3, 2);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                #endregion

                #region &2 1 Shots - Basic
                // Shot cases use the two-integer InitializeAnimator overload with only a Shots
                // path, here with 0 and 0, and then describe the projectile through the fields set
                // below. RemovedAtDestination and IsShot are both set true in every shot section
                // except ShotBlades and ShotBeamWeapon.
                case ForegroundObjectType.ShotBasic:

                    InitializeAnimator("Shots\\Basic", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 78;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    // A new array is built each time this line runs, so two shots never hold the
                    // same array instance. Changing one object's ShotSounds does not affect
                    // another's.
                    ShotSounds = new string[] { "ShotBasic" };
                    ShotType = Language.ShotShell;
                    break;

                case ForegroundObjectType.ShotDouble:

                    InitializeAnimator("Shots\\Double", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 94;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotDouble" };
                    ShotType = Language.ShotShell;
                    break;

                case ForegroundObjectType.ShotStar:

                    InitializeAnimator("Shots\\Star", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 90;
                    ShotDrawOffset = 1;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSounds = new string[] { "ShotStar" };
                    ShotType = Language.ShotShell;
                    break;

                // ShotShotgun reuses the Star art, speed 90 and offset 1 of ShotStar. The only
                // difference is the sound name, so both map to Language.ShotShell.
                case ForegroundObjectType.ShotShotgun:

                    InitializeAnimator("Shots\\Star", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 90;
                    ShotDrawOffset = 1;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSounds = new string[] { "IKPShotShotgun" };
                    ShotType = Language.ShotShell;
                    break;
                #endregion

                #region &2 1 Shots - High Weapons
                // The high-weapon shots take a 128 box and ShotDrawOffset 3. Ion, energy wave,
                // flame wave and artillery move at 178 and the mass driver at 208. ShotAcid, last
                // in this group, keeps 128 but uses offset 1 and speed 88.
                case ForegroundObjectType.ShotIon:

                    InitializeAnimator("Shots\\Ion", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 178;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 3;
                    ShotSounds = new string[] { "ShotIon" };
                    ShotType = Language.ShotIonBeam;
                    break;

                case ForegroundObjectType.ShotMassDriver:

                    InitializeAnimator("Shots\\MassDriver", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 208;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 3;
                    ShotSounds = new string[] { "ShotMassDriver" };
                    ShotType = Language.ShotMassDriver;
                    break;

                case ForegroundObjectType.ShotEnergyWave:

                    InitializeAnimator("Shots\\EnergyWave", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 178;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 3;
                    ShotSounds = new string[] { "ShotEnergyWave" };
                    ShotType = Language.ShotEnergyWave;
                    break;

                case ForegroundObjectType.ShotFlameWave:

                    InitializeAnimator("Shots\\FlameWave", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 178;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 3;
                    ShotSounds = new string[] { "ShotFlameWave" };
                    ShotType = Language.ShotFlameWave;
                    break;

                case ForegroundObjectType.ShotArtillery:

                    InitializeAnimator("Shots\\Artillery", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 178;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 3;
                    ShotSounds = new string[] { "ShotArtillery" };
                    ShotType = Language.ShotArtillery;
                    break;

                case ForegroundObjectType.ShotAcid:

                    InitializeAnimator("Shots\\Acid", 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 88;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotAcid" };
                    ShotType = Language.ShotAcid;
                    break;
                #endregion

                #region &2 4 Shots - Anti Exo
                case ForegroundObjectType.ShotImpulseReactive:

                    InitializeAnimator("Shots\\ImpulseReactive", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 72;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotImpulseReactive" };
                    ShotType = Language.ShotImpulseReactive;
                    break;
                #endregion

                #region &2 2 Shots - Tiny
                case ForegroundObjectType.ShotTiny:

                    InitializeAnimator("Shots\\Tiny", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 72;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotTiny" };
                    ShotType = Language.ShotShell;
                    break;

                case ForegroundObjectType.ShotTinyRapid:

                    InitializeAnimator("Shots\\TinyRapid", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 86;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotTinyRapid" };
                    ShotType = Language.ShotShell;
                    break;
                #endregion

                #region &5 1 Shots - Mis1
                // Missiles set ShotSmokeTrail true and ShotDrawOffset 0, and give two sound names
                // instead of one. ShotMissile moves at 54, the armor-piercing missile at 58, its
                // fast form at 120 and the MLRS missile at 64.
                case ForegroundObjectType.ShotMissile:

                    InitializeAnimator("Shots\\Missile", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 54;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSmokeTrail = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotMissile3", "ShotMissile3A" };
                    ShotType = Language.ShotMissile;
                    break;

                case ForegroundObjectType.ShotArmorPiercingMissle:

                    InitializeAnimator("Shots\\ArmorPiercingMissile", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 58;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSmokeTrail = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotMissile2", "ShotMissile2A" };
                    ShotType = Language.ShotMissile;
                    break;

                // Same art, sounds and offset as ShotArmorPiercingMissle. Only MoveSpeed changes,
                // from 58 to 120.
                case ForegroundObjectType.ShotArmorPiercingMissleFast:

                    InitializeAnimator("Shots\\ArmorPiercingMissile", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 120;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSmokeTrail = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotMissile2", "ShotMissile2A" };
                    ShotType = Language.ShotMissile;
                    break;
                #endregion

                #region 4 2 Shots - Mis2

                case ForegroundObjectType.ShotMLRSMissile:

                    InitializeAnimator("Shots\\MLRSMissile", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 64;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSmokeTrail = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotMissile", "ShotMissileA" };
                    ShotType = Language.ShotMissile;
                    break;
                #endregion

                #region &1 2 Shots - Laz1
                case ForegroundObjectType.ShotBasicLazer:

                    InitializeAnimator("Shots\\BasicLazer", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 108;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotBasicLazer" };
                    ShotType = Language.ShotLaser;
                    break;

                case ForegroundObjectType.ShotDoubleLazer:

                    InitializeAnimator("Shots\\DoubleLazer", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 108;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotDoubleLazer", "ShotDoubleLazer2" };
                    ShotType = Language.ShotLaser;
                    break;

                // ShotFastLazer plays the ShotBasicLazer sound but moves at 138 instead of 108.
                // ShotSniperLazer, next, has the highest MoveSpeed in this switch at 264 and the
                // largest ShotDrawOffset, 4.
                case ForegroundObjectType.ShotFastLazer:

                    InitializeAnimator("Shots\\FastLazer", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 138;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotBasicLazer" };
                    ShotType = Language.ShotLaser;
                    break;

                case ForegroundObjectType.ShotSniperLazer:

                    InitializeAnimator("Shots\\SniperLazer", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 264;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 4;
                    ShotSounds = new string[] { "ShotSniperLazer" };
                    ShotType = Language.ShotLaser;

                    break;
                #endregion

                #region &3 3 Shots - Laz2
                // ShotElectric passes 2 and 3, and ShotLightning below passes 4 and 2 with the
                // flag tail. Every other shot here passes 0 and 0. Both map to
                // Language.ShotMinElec.
                case ForegroundObjectType.ShotElectric:

                    InitializeAnimator("Shots\\Electric\\", 2, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 98;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotElectric" };
                    ShotType = Language.ShotMinElec;
                    break;
                #endregion

                #region &4 2 Shots - Lightning
                case ForegroundObjectType.ShotLightning:
                case ForegroundObjectType.ShotTranslocationLightning:

                    InitializeAnimator("Shots\\Lightning\\", "", 4, 2, false, Mat.Zero,
                                     true);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 118;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotLightning" };
                    ShotType = Language.ShotMinElec;
                    break;
                #endregion

                #region &3 2 Shots - Misc
                // ShotEnergyBurst reuses the ShotElectric sound with its own art and ShotType.
                // ShotNegativeEnergy is shown to players as Language.ShotDarkMatter.
                case ForegroundObjectType.ShotEnergyBurst:

                    InitializeAnimator("Shots\\EnergyBurst", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 98;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotElectric" };
                    ShotType = Language.ShotEnergyBurst;
                    break;

                case ForegroundObjectType.ShotNegativeEnergy:

                    InitializeAnimator("Shots\\NegativeEnergy", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 118;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotNegativeEnergy" };
                    ShotType = Language.ShotDarkMatter;
                    break;

                // ShotFlare and ShotNegativeEnergyFlare share speed 170, offset 1, sound and
                // ShotType, and differ only in the art path.
                case ForegroundObjectType.ShotFlare:

                    InitializeAnimator("Shots\\Flare", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 170;
                    ShotDrawOffset = 1;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSounds = new string[] { "ShotFlare" };
                    ShotType = Language.ShotFlare;
                    break;

                case ForegroundObjectType.ShotNegativeEnergyFlare:

                    InitializeAnimator("Shots\\NegativeEnergyFlare", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 170;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotDrawOffset = 1;
                    ShotSounds = new string[] { "ShotFlare" };
                    ShotType = Language.ShotFlare;
                    break;

                case ForegroundObjectType.ShotEnergyBomb:

                    InitializeAnimator("Shots\\EnergyBomb", 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 68;
                    ShotDrawOffset = 2;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                    ShotType = Language.ShotEnergyBomb;
                    break;

                // The five grenade shot tiers share one body: 32 box, speed 48 (the lowest of any
                // shot), offset 0. They use the same two bomb sounds and Language.ShotEnergyBomb
                // as ShotEnergyBomb.
                case ForegroundObjectType.ShotGrenade:
                case ForegroundObjectType.ShotGrenadeII:
                case ForegroundObjectType.ShotGrenadeIII:
                case ForegroundObjectType.ShotGrenadeIV:
                case ForegroundObjectType.ShotGrenadeV:

                    InitializeAnimator("Shots\\Grenade", 0, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 48;
                    ShotDrawOffset = 0;
                    RemovedAtDestination = true;
                    IsShot = true;
                    ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                    ShotType = Language.ShotEnergyBomb;
                    break;

                // ShotBlades and ShotBeamWeapon set IsShot, offset, sound and ShotType. They do
                // not assign bounds, MoveSpeed or RemovedAtDestination, so those keep whatever
                // values the object already held when this method ran.
                case ForegroundObjectType.ShotBlades:

                    InitializeAnimator("Shots\\EnergyBomb", 0, 0);

                    IsShot = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotBlades" };
                    ShotType = Language.ShotBlades;

                    break;

                case ForegroundObjectType.ShotBeamWeapon:

                    InitializeAnimator("Shots\\EnergyBomb", 0, 0);

                    IsShot = true;
                    ShotDrawOffset = 0;
                    ShotSounds = new string[] { "ShotElectric" };
                    ShotType = Language.ShotBeamWeapon;
                    break;
                #endregion

                #region » 1 0Shields

                // Shield loads the Shield path with 2 and 4 and sets MoveSpeed 6,
                // RemainingLifespan 5 and MoveDegradation 1. It sets none of the shot or explosion
                // markers.
                case ForegroundObjectType.Shield:

                    InitializeAnimator("Shield\\", 2, 4);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 6;
                    RemainingLifespan = 5;
                    MoveDegradation = 1;

                    break;
                #endregion

                #region &3 2 Explosions

                // For ExplosionLarge, its green copy and ExplosionSmall, RemainingLifespan equals
                // the first integer passed to InitializeAnimator: 18 and 18, 11 and 11. The
                // lightning-ball and grenade explosions below break that match (1 against 8, 1
                // against 6).
                case ForegroundObjectType.ExplosionLarge:

                    InitializeAnimator("Explosion\\", 18, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 0;
                    RemainingLifespan = 18;
                    IsExplosion = true;
                    break;

                case ForegroundObjectType.ExplosionLargeGreen:

                    InitializeAnimator("Explosion\\Green\\", 18, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 0;
                    RemainingLifespan = 18;
                    IsExplosion = true;
                    break;

                case ForegroundObjectType.ExplosionSmall:

                    InitializeAnimator("Explosion\\Small\\", 11, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 0;
                    RemainingLifespan = 11;
                    IsExplosion = true;
                    break;

                // This explosion also fills ShotSounds and ShotType, giving it a sound and a
                // Language label, without setting IsShot. The tazer variant next differs only in
                // its sound name.
                case ForegroundObjectType.ExplosionLightningBall:

                    InitializeAnimator("Explosion\\LightningBall\\", 1, 0);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    MoveSpeed = 0;
                    RemainingLifespan = 8;
                    IsExplosion = true;

                    ShotSounds = new string[] { "ShotLightning" };
                    ShotType = Language.ShotMajElec;

                    break;

                case ForegroundObjectType.ExplosionTazerLightningBall:

                    InitializeAnimator("Explosion\\LightningBall\\", 1, 0);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    MoveSpeed = 0;
                    RemainingLifespan = 8;
                    IsExplosion = true;

                    ShotSounds = new string[] { "IKPTazer" };
                    ShotType = Language.ShotMajElec;
                    break;

                case ForegroundObjectType.ExplosionGrenade:

                    InitializeAnimator("Explosion\\GrenadeExplosion\\", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    MoveSpeed = 0;
                    RemainingLifespan = 6;
                    // OtherRotationSpeed is built with FInt.FromParts(0, 100). The wormholes later
                    // use FromParts(0, 90). This grenade blast shares Language.ShotEnergyBomb with
                    // the grenade shots.
                    OtherRotationSpeed = FInt.FromParts(0, 100);
                    IsExplosion = true;

                    ShotSounds = new string[] { "ShipExplode" };
                    ShotType = Language.ShotEnergyBomb;

                    break;
                #endregion

                #region &2 2 Explosion - Smoke

                // Both damage smoke kinds set identical fade and life values: AmountToFadeIn 20,
                // AmountToFadeOut 13, IsFadingOut false, FadeInAmount 40, RemainingLifespan 50.
                // Only the Heavy or Light folder differs.
                case ForegroundObjectType.DamageSmokeHeavy:
                    InitializeAnimator("Explosion\\DamageSmoke\\Heavy\\", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 1;
                    AmountToFadeIn = 20;
                    AmountToFadeOut = 13;
                    IsFadingOut = false;
                    FadeInAmount = 40;
                    RemainingLifespan = 50;
                    break;

                case ForegroundObjectType.DamageSmokeLight:
                    InitializeAnimator("Explosion\\DamageSmoke\\Light\\", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 1;
                    AmountToFadeIn = 20;
                    AmountToFadeOut = 13;
                    IsFadingOut = false;
                    FadeInAmount = 40;
                    RemainingLifespan = 50;
                    break;

                #endregion

                #region &1 4 Explosion - Ember
                // The slow ember sets AmountToFadeIn 40 and FadeInAmount 0 with IsFadingOut false.
                // The fast ember sets no AmountToFadeIn, starts with IsFadingOut true and
                // FadeInAmount 255, and moves at 50 instead of 15.
                case ForegroundObjectType.ExplosionEmberSlow:
                    InitializeAnimator("Explosion\\Ember\\", 4, 0);
                    bounds.Width = 16;
                    bounds.Height = 16;
                    MoveSpeed = 15;
                    AmountToFadeIn = 40;
                    AmountToFadeOut = 30;
                    IsFadingOut = false;
                    FadeInAmount = 0;
                    MoveDegradation = 2;
                    RemainingLifespan = 50;
                    break;

                case ForegroundObjectType.ExplosionEmberFast:
                    InitializeAnimator("Explosion\\Ember\\", 4, 0);
                    bounds.Width = 16;
                    bounds.Height = 16;
                    MoveSpeed = 50;
                    AmountToFadeOut = 10;
                    IsFadingOut = true;
                    FadeInAmount = 255;
                    MoveDegradation = 2;
                    RemainingLifespan = 50;
                    break;
                #endregion

                #region 3 1Explosion - Debris
                case ForegroundObjectType.Debris1:
                case ForegroundObjectType.Debris2:
                case ForegroundObjectType.Debris3:
                    // The path comes from the enum name: Debris2 gives "Debris2", and Replace
                    // turns it into "Debris\2", so the helper receives "Explosion\Debris\2".
                    // Renaming an enum member changes the path it loads.
                    InitializeAnimator("Explosion\\" + ((object) Type).ToString().Replace("Debris","Debris\\"), 0, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 10;
                    AmountToFadeOut = 5;
                    IsFadingOut = true;
                    FadeInAmount = 255;
                    MoveDegradation = 1;
                    RemainingLifespan = 50;
                    break;

                #endregion

                #region &1 2 Junk
                case ForegroundObjectType.Junk1:
                    // Junk paths are built the same way but without an Explosion prefix. For
                    // example, Junk13 becomes "Junk\13". Replace acts on every match, but each
                    // name contains "Junk" only once.
                    InitializeAnimator(((object)Type).ToString().Replace("Junk", "Junk\\"), 0, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    MoveSpeed = 0;
                    // InitializeAnimator may leave Animator null for these paths, so the null
                    // check stops this assignment from throwing. When it is null, only the size
                    // and speed are set.
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                // The remaining junk is sorted into size groups by label: Junk1 alone at 256, then
                // sections at 128, 64 and 32. All groups use the same name-built path, speed 0 and
                // SkipIfSmallerThan 5.
                case ForegroundObjectType.Junk3:
                case ForegroundObjectType.Junk5:
                case ForegroundObjectType.Junk6:
                case ForegroundObjectType.Junk11:
                case ForegroundObjectType.Junk19:
                case ForegroundObjectType.Junk20:
                case ForegroundObjectType.Junk21:
                case ForegroundObjectType.Junk22:
                case ForegroundObjectType.Junk24:
                case ForegroundObjectType.Junk26:
                case ForegroundObjectType.Junk28:
                case ForegroundObjectType.Junk29:
                    InitializeAnimator(((object)Type).ToString().Replace("Junk", "Junk\\"), 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                case ForegroundObjectType.Junk4:
                case ForegroundObjectType.Junk13:
                case ForegroundObjectType.Junk14:
                case ForegroundObjectType.Junk23:
                case ForegroundObjectType.Junk27:
                case ForegroundObjectType.Junk30:
                case ForegroundObjectType.Junk31:
                case ForegroundObjectType.Junk32:
                case ForegroundObjectType.Junk33:
                case ForegroundObjectType.Junk34:
                case ForegroundObjectType.Junk35:
                case ForegroundObjectType.Junk36:
                    InitializeAnimator(((object)Type).ToString().Replace("Junk", "Junk\\"), 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                case ForegroundObjectType.Junk2:
                case ForegroundObjectType.Junk7:
                case ForegroundObjectType.Junk8:
                case ForegroundObjectType.Junk9:
                case ForegroundObjectType.Junk10:
                case ForegroundObjectType.Junk12:
                case ForegroundObjectType.Junk15:
                case ForegroundObjectType.Junk16:
                case ForegroundObjectType.Junk17:
                case ForegroundObjectType.Junk18:
                case ForegroundObjectType.Junk25:
                case ForegroundObjectType.Junk37:
                case ForegroundObjectType.Junk38:
                    InitializeAnimator(((object)Type).ToString().Replace("Junk", "Junk\\"), 0, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;

                #endregion

                #region &3 8Rock
                case ForegroundObjectType.Rock8:
                    // Rocks follow the junk pattern. For example, Rock10 becomes "Rock\10". The
                    // sections give 128 to Rock8, 64 to Rock1 and Rock2, 32 to Rock3 through
                    // Rock7, and 16 to Rock9 through Rock12.
                    InitializeAnimator(((object)Type).ToString().Replace("Rock", "Rock\\"), 0, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                case ForegroundObjectType.Rock1:
                case ForegroundObjectType.Rock2:
                    InitializeAnimator(((object)Type).ToString().Replace("Rock", "Rock\\"), 0, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                case ForegroundObjectType.Rock3:
                case ForegroundObjectType.Rock4:
                case ForegroundObjectType.Rock5:
                case ForegroundObjectType.Rock6:
                case ForegroundObjectType.Rock7:
                    InitializeAnimator(((object)Type).ToString().Replace("Rock", "Rock\\"), 0, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                case ForegroundObjectType.Rock9:
                case ForegroundObjectType.Rock10:
                case ForegroundObjectType.Rock11:
                case ForegroundObjectType.Rock12:
                    InitializeAnimator(((object)Type).ToString().Replace("Rock", "Rock\\"), 0, 0);
                    bounds.Width = 16;
                    bounds.Height = 16;
                    MoveSpeed = 0;
                    if (Animator != null)
                        Animator.SkipIfSmallerThan = 5;
                    break;
                #endregion

                #region &3 6 Energy Capsule
                case ForegroundObjectType.EnergyCapsule:

                    // EnergyCapsule pairs a Resources folder with a GalaxyView icon, passes 5 and
                    // 6 and the false, Mat.Zero, true tail, and sets IsResource. CrystalDeposit
                    // below sets the same flag with 3 and 6 and no tail.
                    InitializeAnimator("Resources\\EnergyCapsule\\", "GalaxyView\\EnergyCapsuleIcon", 5, 6, false, Mat.Zero,
                                       true);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    MoveSpeed = 0;
                    IsResource = true;
                    break;

                #endregion

                #region &3 6 Crystal Deposit
                case ForegroundObjectType.CrystalDeposit:

                    InitializeAnimator("Resources\\CrystalDeposit\\", "GalaxyView\\CrystalDepositIcon", 3, 6);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    MoveSpeed = 0;
                    IsResource = true;
                    break;
                #endregion

                #region  &1 0 Wormhole
                case ForegroundObjectType.Wormhole:

                    InitializeAnimator("Resources\\Wormhole\\", "GalaxyView\\Wormhole", 1, 0, true, Mat.Zero, false);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    MoveSpeed = 0;
                    // Wormhole and WormholeActive both get OtherRotationSpeed FInt.FromParts(0,
                    // 90). WormholeAI sets IsWormhole without assigning a rotation speed, so its
                    // OtherRotationSpeed keeps its earlier value.
                    OtherRotationSpeed = FInt.FromParts(0, 90);
                    IsWormhole = true;
                    break;

                case ForegroundObjectType.WormholeActive:

                    InitializeAnimator("Resources\\WormholeActive\\", "GalaxyView\\WormholeActive", 1, 0, true, Mat.Zero, false);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    MoveSpeed = 0;
                    OtherRotationSpeed = FInt.FromParts(0, 90);
                    IsWormhole = true;
                    break;

                case ForegroundObjectType.WormholeAI:

                    InitializeAnimator("Resources\\WormholeAI\\", "GalaxyView\\WormholeAI", 1, 0, true, Mat.Zero, false);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    MoveSpeed = 0;
                    IsWormhole = true;
                    break;

                case ForegroundObjectType.None:
                case ForegroundObjectType.PlanetCrusher:

                    // None and PlanetCrusher use the single-argument InitializeAnimator with the
                    // Wormhole resource folder. They set no bounds, speed or flags.
                    InitializeAnimator("Resources\\Wormhole\\");
                    break;
                #endregion

                #region  &3 3 Golem
                // Each golem and its Broken form share one body, so breaking a golem does not
                // change its art or its 512 box. DevourerGolem and MiningGolem have no Broken
                // label here.
                case ForegroundObjectType.ArmoredGolem:
                case ForegroundObjectType.ArmoredGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\ArmoredGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.ArtilleryGolem:
                case ForegroundObjectType.ArtilleryGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\ArtilleryGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.BlackWidowGolem:
                case ForegroundObjectType.BlackWidowGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\BlackWidowGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.RegeneratorGolem:
                case ForegroundObjectType.RegeneratorGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\RegeneratorGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.CursedGolem:
                case ForegroundObjectType.CursedGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\CursedGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.HiveGolem:
                case ForegroundObjectType.HiveGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\HiveGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.Wasp:
                    InitializePlayerTypeAnimator("GalaxyView\\Wasp", 3, 3, true, Mat.Zero);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.BotnetGolem:
                case ForegroundObjectType.BotnetGolemBroken:
                    InitializePlayerTypeAnimator("GalaxyView\\BotnetGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.DevourerGolem:
                    InitializePlayerTypeAnimator("GalaxyView\\DevourerGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.MiningGolem:
                    InitializePlayerTypeAnimator("GalaxyView\\MiningGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;


                case ForegroundObjectType.ZenithTradeShip:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithTradeShip", 1, 0, true, Mat.Zero);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.DysonSphereGolem:
                    InitializePlayerTypeAnimator("GalaxyView\\DysonSphereGolem", 1, 0, true, Mat.Zero);
                    bounds.Width = 1024;
                    bounds.Height = 1024;
                    break;
                    
                // The three DysonGatling allegiance variants share one Ships\DysonGatling folder,
                // 4 and 0, and the tail true, Mat.Zero, true, at 256. DysonSphereGolem above is
                // 1024.
                case ForegroundObjectType.DysonGatling:
                case ForegroundObjectType.DysonGatlingAIAlly:
                case ForegroundObjectType.DysonGatlingPlayerAlly:
                    InitializeAnimator("Ships\\DysonGatling\\", "GalaxyView\\DysonGatling", 4, 0, true, Mat.Zero, true);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;


                #endregion

                // The bombardment tiers keep 3 and 2 on the ZenithBombardment path, with sizes
                // 128, 128, 256, 256 and 256 for I, II, III, IV and Core. The auto bombs after
                // them step from 32 to 64 at tier II.
                case ForegroundObjectType.ZenithBombardment:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithBombardmentII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithBombardmentIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.ZenithBombardmentIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.CoreZenithBombardment:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBombardment", 3, 2);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.ZenithAutoBomb:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb", 3, 2, true, Mat.Zero);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithAutoBombII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb", 3, 2, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithAutoBombIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb", 3, 2, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithAutoBombIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithAutoBomb", 3, 2, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                    

                // GrenadeLauncher is 32, and tiers II to IV and the core launcher are 64, all with
                // 3 and 3. CoreGrenadeLauncherFabricator appears in the core fabricator list.
                case ForegroundObjectType.GrenadeLauncher:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.GrenadeLauncherII:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.GrenadeLauncherIII:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.GrenadeLauncherIV:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreGrenadeLauncher:
                    InitializePlayerTypeAnimator("GalaxyView\\GrenadeLauncher", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.AlarmPost:
                    InitializePlayerTypeAnimator("GalaxyView\\AlarmPost", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.AlarmPostSpecialForces:
                    InitializePlayerTypeAnimator("GalaxyView\\AlarmPostSpecialForces", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.RaidEngine:
                    InitializePlayerTypeAnimator("GalaxyView\\RaidEngine", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;


                case ForegroundObjectType.RadarJammer:
                    InitializePlayerTypeAnimator("GalaxyView\\RadarJammer", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.RadarJammerII:
                    InitializePlayerTypeAnimator("GalaxyView\\RadarJammer", 1, 0);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                // PlanetaryShieldBooster and PlanetaryShieldInhibitor use the same PlanetaryShield
                // art, integers and 256 box in separate sections.
                case ForegroundObjectType.PlanetaryShieldBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\PlanetaryShield", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.PlanetaryShieldInhibitor:
                    InitializePlayerTypeAnimator("GalaxyView\\PlanetaryShield", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.InterplanetaryMunitionsBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\InterplanetaryMunitionsBooster", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.BlackHoleMachine:
                    InitializePlayerTypeAnimator("GalaxyView\\BlackHoleMachine", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;

                case ForegroundObjectType.GravityDrillStation:
                    InitializePlayerTypeAnimator("GalaxyView\\GravityDrillStation", 3, 2);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.AISuperTerminal:
                    InitializePlayerTypeAnimator("GalaxyView\\DataCenter", 1, 0);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;


                // AICoProcessor reuses the DataCenter art and its 512 box but passes 2 and 4
                // instead of the 1 and 0 used by DataCenter and AISuperTerminal.
                case ForegroundObjectType.AICoProcessor:
                    InitializePlayerTypeAnimator("GalaxyView\\DataCenter", 2, 4);
                    bounds.Width = 512;
                    bounds.Height = 512;
                    break;

                case ForegroundObjectType.DistributionNode:
                    InitializePlayerTypeAnimator("GalaxyView\\DistributionNode", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;


                // The five ZenithReserveShips tiers use InitializeAnimator with one shared Ships
                // folder and GalaxyView path at 256, so every tier loads the same assets.
                case ForegroundObjectType.ZenithReserveShipsI:
                case ForegroundObjectType.ZenithReserveShipsII:
                case ForegroundObjectType.ZenithReserveShipsIII:
                case ForegroundObjectType.ZenithReserveShipsIV:
                case ForegroundObjectType.ZenithReserveShipsV:
                    InitializeAnimator("Ships\\ZenithReserveShips\\", "GalaxyView\\ZenithReserveShips", 1, 0);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.CloakerStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.CloakerStarshipII:
                    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.CloakerStarshipIII:
                    InitializePlayerTypeAnimator("GalaxyView\\CloakerStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                    
                // The four ZenithElectricBomber tiers and the core version make the same 3 and 3
                // call at 128. Each sits in its own section. Its fabricator is in the core
                // fabricator list.
                case ForegroundObjectType.ZenithElectricBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithElectricBomberII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithElectricBomberIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithElectricBomberIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.CoreZenithElectricBomber:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithElectricBomber", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;


                // SentinelFrigate is 128, and tiers II to IV and CoreSentinelFrigate are 256. The
                // mirror, paralyzer, chameleon and polarizer families that follow instead go from
                // 32 at tier one to 64 for the rest.
                case ForegroundObjectType.SentinelFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.SentinelFrigateII:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.SentinelFrigateIII:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.SentinelFrigateIV:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.CoreSentinelFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\SentinelFrigate", 3, 3);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;


                case ForegroundObjectType.ZenithMirror:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithMirrorII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithMirrorIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithMirrorIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreZenithMirror:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithMirror", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.ZenithParalyzer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithParalyzerII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithParalyzerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithParalyzerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreZenithParalyzer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithParalyzer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                // The four ShieldBooster tiers all pass 1 and 0 at 32. The ViralShredder family
                // below also uses 1 and 0 but moves from 32 to 64 after the first tier.
                case ForegroundObjectType.ShieldBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ShieldBoosterII:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.ShieldBoosterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                case ForegroundObjectType.ShieldBoosterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ShieldBooster", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;

                // ZenithBeamFrigate is 64, and its later tiers and core version are 128. The
                // ImpulseReactionEmitter family keeps every tier at 64. The AcidSprayer family
                // starts at 64 and then goes to 128.
                case ForegroundObjectType.ZenithBeamFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithBeamFrigateII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithBeamFrigateIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.ZenithBeamFrigateIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.CoreZenithBeamFrigate:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithBeamFrigate", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                case ForegroundObjectType.ZenithChameleon:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithChameleonII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithChameleonIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithChameleonIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreZenithChameleon:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithChameleon", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.ZenithPolarizer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithPolarizerII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithPolarizerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithPolarizerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreZenithPolarizer:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithPolarizer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;


                case ForegroundObjectType.ZenithViralShredder:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
                case ForegroundObjectType.ZenithViralShredderII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithViralShredderIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ZenithViralShredderIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ZenithViralShredder", 1, 0);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.ImpulseReactionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterII:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterIII:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.ImpulseReactionEmitterIV:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.CoreImpulseReactionEmitter:
                    InitializePlayerTypeAnimator("GalaxyView\\ImpulseReactionEmitter", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;

                case ForegroundObjectType.AcidSprayer:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.AcidSprayerII:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.AcidSprayerIII:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.AcidSprayerIV:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.CoreAcidSprayer:
                    InitializePlayerTypeAnimator("GalaxyView\\AcidSprayer", 3, 3);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;

                // The experimental starships and drones near the end all pass true and Mat.Zero.
                // BeamStarship and MicroParasite use 3 and 2 and 3 and 3. Warbird, DecoyDrone,
                // SpeedBooster and Translocator use 1 and 0.
                case ForegroundObjectType.WarbirdStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\WarbirdStarship", 1, 0, true, Mat.Zero);
                    bounds.Width = 256;
                    bounds.Height = 256;
                    break;
                case ForegroundObjectType.BeamStarship:
                    InitializePlayerTypeAnimator("GalaxyView\\BeamStarship", 3, 2, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.DecoyDrone:
                    InitializePlayerTypeAnimator("GalaxyView\\DecoyDrone", 1, 0, true, Mat.Zero);
                    bounds.Width = 128;
                    bounds.Height = 128;
                    break;
                case ForegroundObjectType.SpeedBooster:
                    InitializePlayerTypeAnimator("GalaxyView\\SpeedBooster", 1, 0, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                case ForegroundObjectType.Translocator:
                    InitializePlayerTypeAnimator("GalaxyView\\Translocator", 1, 0, true, Mat.Zero);
                    bounds.Width = 64;
                    bounds.Height = 64;
                    break;
                // MicroParasite is the last section. After its break, control leaves the switch
                // and the method ends, with no code following the switch.
                case ForegroundObjectType.MicroParasite:
                    InitializePlayerTypeAnimator("GalaxyView\\MicroParasite", 3, 3, true, Mat.Zero);
                    bounds.Width = 32;
                    bounds.Height = 32;
                    break;
            }
        }
    }
}
