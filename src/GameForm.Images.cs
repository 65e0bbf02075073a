/*
 * Registers the game's image assets by issuing one long, fixed sequence of calls from the single
 * method LoadImages to the form's loading helpers. Each call names an asset by a relative path of
 * backslash-separated folder names and passes a size, either a named constant or a literal number.
 * Ship and structure art goes through LoadImageList on a folder path, usually followed by a
 * LoadImage call on a matching Buy path at SIZE_GRID. Galaxy-map markers go through LoadShipIcon
 * or LoadImageWithBorder, and the remaining art goes through LoadImage. Calls in the Zenith
 * regions carry a trailing 1 that the other regions leave out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Security.Principal;
using SlimDX.Direct3D9;
using SlimDX;
using Device = SlimDX.Direct3D9.Device;

namespace AIWar
{
    public partial class GameForm : Form
    {
	
		/// <summary>
		/// Takes no arguments and returns nothing, and it has no branches, so its effect comes
		/// entirely from the helper calls in the order written. Any asset not named here is not
		/// requested by this method. Being private, it can only be called from inside GameForm. The
		/// #region markers around its groups only fold code in an editor and do not change what is
		/// compiled.
		/// </summary>
		private void LoadImages()
		{		
			#region Core Images
			
			//default planets
			LoadImage("Planets\\GasGiant", PLANET_MAX_DIAMETER);
			// The planet images are single images under the Planets folder, each sized by
			// PLANET_MAX_DIAMETER. The decoration regions near the end of the method scale their
			// images as fractions of this same constant, so changing it resizes both groups at
			// once.
			LoadImage("Planets\\Rings", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\TethysRings", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\Dione", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\Europa", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\Iapetus", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\Neptune", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\Pluto", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\ExplodedState", PLANET_MAX_DIAMETER);
			
	
			// The IKP_ names form a second planet set with its own ExplodedState entry. They use
			// the same size as the first set, so images from either set load at one common scale.
			LoadImage("Planets\\IKP_ExplodedState", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_Cloaked", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_RockyDarkMoon", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_VulcanDiamond", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_RockyIcy", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_ForestCracked", PLANET_MAX_DIAMETER);
			LoadImage("Planets\\IKP_GasClouds", PLANET_MAX_DIAMETER);

	
			//default ships
			LoadImageList("Ships\\MercenaryFighter\\", 1, 1, SIZE_BULLET, true);
			// From here on most ships come as a pair of calls. First a LoadImageList call on a
			// folder path that ends in a trailing backslash, then a LoadImage call on Buy plus the
			// same name at SIZE_GRID. Only list paths keep the trailing backslash; single-image
			// paths end at the asset name.
			LoadImage("Buy\\MercenaryFighter", SIZE_GRID);
			// Each Ships list passes the folder, two integers, a size and true. For the mercenary
			// entries both integers are 1.
			LoadImageList("Ships\\MercenaryBomber\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MercenaryBomber", SIZE_GRID);
			LoadImageList("Ships\\MercenaryCruiser\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MercenaryCruiser", SIZE_GRID);
			// Fighter passes the integer pair 1, 4, while the mercenary ships pass 1, 1 and
			// FighterIII further down passes 1, 3. The pair is set per entry, so a new entry needs
			// its own values rather than a neighbour's.
			LoadImageList("Ships\\Fighter\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\Fighter", SIZE_GRID);
			LoadImageList("Ships\\FighterII\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\FighterII", SIZE_GRID);
			LoadImageList("Ships\\FighterIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\FighterIII", SIZE_GRID);
			LoadImageList("Ships\\FighterIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\FighterIV", SIZE_GRID);
			LoadImageList("Ships\\Raider\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\Raider", SIZE_GRID);
			LoadImageList("Ships\\Sensor\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\Sensor", SIZE_GRID);
			// Decloaker is one of the few Ships entries whose integer pair ends at 2. It is sized
			// with SIZE_BUILDING, like the tachyon emitters that follow.
			LoadImageList("Ships\\Decloaker\\", 1, 2, SIZE_BUILDING, true);
			LoadImage("Buy\\Decloaker", SIZE_GRID);
			LoadImageList("Ships\\TachyonBeamEmitter\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\TachyonBeamEmitter", SIZE_GRID);
			LoadImageList("Ships\\StealthTachyonBeamEmitter\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\StealthTachyonBeamEmitter", SIZE_GRID);
			// Mine gets a Buy image, but MineRemains and TurretRemains just below are loaded as
			// lists only. A Ships list does not need a Buy partner.
			LoadImageList("Ships\\Mine\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\Mine", SIZE_GRID);
			LoadImageList("Ships\\MineRemains\\", 1, 1, SIZE_BUILDING, true);
			LoadImageList("Ships\\TurretRemains\\", 1, 1, SIZE_BUILDING, true);
			LoadImageList("Ships\\ScienceLab\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\ScienceLab", SIZE_GRID);
			// ScienceLabII passes the literal 128, while ScienceLab two lines up passes
			// SIZE_BUILDING. Named size constants and raw numbers are mixed freely throughout the
			// method.
			LoadImageList("Ships\\ScienceLabII\\", 1, 3, 128, true);
			LoadImage("Buy\\ScienceLabII", SIZE_GRID);
			LoadImageList("Ships\\MobileBuilder\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\MobileBuilder", SIZE_GRID);
			LoadImageList("Ships\\EngineerDrone\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\EngineerDrone", SIZE_GRID);
			LoadImageList("Ships\\EngineerDroneII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\EngineerDroneII", SIZE_GRID);
			LoadImageList("Ships\\EngineerDroneIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\EngineerDroneIII", SIZE_GRID);
			LoadImageList("Ships\\MobileRepairStation\\", 1, 3, 128, true);
			LoadImage("Buy\\MobileRepairStation", SIZE_GRID);
			// LightStarship, Flagship and SpireStarship share SIZE_DREADNOUGHT with the three
			// Dreadnought tiers that follow, and all of them carry Buy images.
			LoadImageList("Ships\\LightStarship\\", 1, 3, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\LightStarship", SIZE_GRID);
			LoadImageList("Ships\\Flagship\\", 1, 3, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\Flagship", SIZE_GRID);
			LoadImageList("Ships\\SpireStarship\\", 1, 3, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\SpireStarship", SIZE_GRID);
			LoadImageList("Ships\\Dreadnought\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\Dreadnought", SIZE_GRID);
			LoadImageList("Ships\\DreadnoughtII\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\DreadnoughtII", SIZE_GRID);
			LoadImageList("Ships\\DreadnoughtIII\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\DreadnoughtIII", SIZE_GRID);
			// SpaceDock is sized with SIZE_DREADNOUGHT_BASE, while MercenarySpaceDock two lines
			// down uses SIZE_DREADNOUGHT. The two docks go through different size constants.
			LoadImageList("Ships\\SpaceDock\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\SpaceDock", SIZE_GRID);
			LoadImageList("Ships\\MercenarySpaceDock\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\MercenarySpaceDock", SIZE_GRID);
			// AdvancedFactory and AdvancedFactoryCore load as two separate lists at the base and
			// plain dreadnought sizes. Neither has a Buy image.
			LoadImageList("Ships\\AdvancedFactory\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImageList("Ships\\AdvancedFactoryCore\\", 1, 1, SIZE_DREADNOUGHT, true);
			// This run of settlement and support structures, through AttritionEmitter, has no Buy
			// images. It uses literal sizes from 64 up to 512, with RebellingHumanColony at the
			// top of that range.
			LoadImageList("Ships\\CaptiveHumanSettlement\\", 1, 1, 128, true);
			LoadImageList("Ships\\RebellingHumanColony\\", 1, 1, 512, true);
			LoadImageList("Ships\\OmegaDrive\\", 1, 3, 128, true);
			LoadImageList("Ships\\AITroopAccelerator\\", 1, 3, 128, true);
			LoadImageList("Ships\\PlanetaryCloaker\\", 1, 3, 128, true);
			LoadImageList("Ships\\AttritionEmitter\\", 1, 1, 64, true);
			// CommandPost loads here at 128 with the pair 1, 3. A separate GalaxyView CommandPost
			// icon is loaded much later through LoadShipIcon at SIZE_GALAXY_DOT, so each view
			// reads its own file under its own folder.
			LoadImageList("Ships\\CommandPost\\", 1, 3, 128, true);
			LoadImage("Buy\\CommandPost", SIZE_GRID);
			LoadImageList("Ships\\RallyPost\\", 1, 3, 128, true);
			LoadImage("Buy\\RallyPost", SIZE_GRID);
			LoadImageList("Ships\\RallyPost\\", 1, 3, 128, true);
			LoadImage("Buy\\RallyPost", SIZE_GRID);
			// The base Turret is listed among the mobile ships at SIZE_BULLET. TurretII and
			// TurretIII are loaded later under the DEFENSES comment.
			LoadImageList("Ships\\Turret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\Turret", SIZE_GRID);
			LoadImageList("Ships\\TachyonDrone\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\TachyonDrone", SIZE_GRID);
			LoadImageList("Ships\\ScoutDrone\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ScoutDrone", SIZE_GRID);
			LoadImageList("Ships\\MissileShip\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\MissileShip", SIZE_GRID);
			// The four SpaceTank tiers share SIZE_BULLET but differ in their pair: the first
			// passes 1, 3 and tiers II to IV pass 1, 1.
			LoadImageList("Ships\\SpaceTank\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\SpaceTank", SIZE_GRID);
			LoadImageList("Ships\\SpaceTankII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpaceTankII", SIZE_GRID);
			LoadImageList("Ships\\SpaceTankIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpaceTankIII", SIZE_GRID);
			LoadImageList("Ships\\SpaceTankIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpaceTankIV", SIZE_GRID);
			// The first VorticularCutlass uses SIZE_BULLET and tiers II to IV switch to
			// SIZE_BUILDING. Sizes are chosen per tier, not per family.
			LoadImageList("Ships\\VorticularCutlass\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\VorticularCutlass", SIZE_GRID);
			LoadImageList("Ships\\VorticularCutlassII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\VorticularCutlassII", SIZE_GRID);
			LoadImageList("Ships\\VorticularCutlassIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\VorticularCutlassIII", SIZE_GRID);
			LoadImageList("Ships\\VorticularCutlassIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\VorticularCutlassIV", SIZE_GRID);
			// Infiltrator and InfiltratorII pass the pair 1, 3, and tiers III and IV move up to 1,
			// 4.
			LoadImageList("Ships\\Infiltrator\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\Infiltrator", SIZE_GRID);
			LoadImageList("Ships\\InfiltratorII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\InfiltratorII", SIZE_GRID);
			LoadImageList("Ships\\InfiltratorIII\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\InfiltratorIII", SIZE_GRID);
			LoadImageList("Ships\\InfiltratorIV\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\InfiltratorIV", SIZE_GRID);
			LoadImageList("Ships\\Spider\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\Spider", SIZE_GRID);
			LoadImageList("Ships\\SpiderII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\SpiderII", SIZE_GRID);
			LoadImageList("Ships\\SpiderIII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\SpiderIII", SIZE_GRID);
			LoadImageList("Ships\\SpiderIV\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\SpiderIV", SIZE_GRID);
			// PermaMine and CoreStarship are loaded as lists only, with no Buy entries, at
			// SIZE_BULLET and 128.
			LoadImageList("Ships\\PermaMine\\", 1, 1, SIZE_BULLET, true);
			LoadImageList("Ships\\CoreStarship\\", 1, 1, 128, true);
			LoadImageList("Ships\\AntiStarshipArachnid\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\AntiStarshipArachnid", SIZE_GRID);
			// StarshipConstructor loads at 128, and MissileSilo passes the pair 1, 4 at 256, one
			// of the few Ships lists that combine a four-ended pair with a size that large.
			LoadImageList("Ships\\StarshipConstructor\\", 1, 3, 128, true);
			LoadImage("Buy\\StarshipConstructor", SIZE_GRID);
			LoadImageList("Ships\\MissileSilo\\", 1, 4, 256, true);
			LoadImage("Buy\\MissileSilo", SIZE_GRID);
			// The Parasite family narrows its pair tier by tier: 1, 4 for the first, 1, 3 for II,
			// and 1, 1 for III and IV. III and IV also move from SIZE_BULLET to SIZE_BUILDING.
			LoadImageList("Ships\\Parasite\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\Parasite", SIZE_GRID);
			LoadImageList("Ships\\ParasiteII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ParasiteII", SIZE_GRID);
			LoadImageList("Ships\\ParasiteIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\ParasiteIII", SIZE_GRID);
			LoadImageList("Ships\\ParasiteIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\ParasiteIV", SIZE_GRID);
			// Only the first LazerGatling passes 1, 3; tiers II to IV pass 1, 1. All four share
			// SIZE_BULLET.
			LoadImageList("Ships\\LazerGatling\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\LazerGatling", SIZE_GRID);
			LoadImageList("Ships\\LazerGatlingII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerGatlingII", SIZE_GRID);
			LoadImageList("Ships\\LazerGatlingIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerGatlingIII", SIZE_GRID);
			LoadImageList("Ships\\LazerGatlingIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerGatlingIV", SIZE_GRID);
			LoadImageList("Ships\\DeflectorDrone\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\DeflectorDrone", SIZE_GRID);
			LoadImageList("Ships\\DeflectorDroneII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\DeflectorDroneII", SIZE_GRID);
			LoadImageList("Ships\\DeflectorDroneIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\DeflectorDroneIII", SIZE_GRID);
			LoadImageList("Ships\\DeflectorDroneIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\DeflectorDroneIV", SIZE_GRID);
			LoadImageList("Ships\\AutocannonMinipod\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\AutocannonMinipod", SIZE_GRID);
			LoadImageList("Ships\\AutocannonMinipodII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\AutocannonMinipodII", SIZE_GRID);
			LoadImageList("Ships\\AutocannonMinipodIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\AutocannonMinipodIII", SIZE_GRID);
			LoadImageList("Ships\\AutocannonMinipodIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\AutocannonMinipodIV", SIZE_GRID);
			// All four ShieldBearer tiers pass the same pair 1, 4 at SIZE_BULLET, so this family
			// is uniform in both arguments.
			LoadImageList("Ships\\ShieldBearer\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\ShieldBearer", SIZE_GRID);
			LoadImageList("Ships\\ShieldBearerII\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\ShieldBearerII", SIZE_GRID);
			LoadImageList("Ships\\ShieldBearerIII\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\ShieldBearerIII", SIZE_GRID);
			LoadImageList("Ships\\ShieldBearerIV\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\ShieldBearerIV", SIZE_GRID);
			LoadImageList("Ships\\SpacePlane\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpacePlane", SIZE_GRID);
			LoadImageList("Ships\\SpacePlaneII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpacePlaneII", SIZE_GRID);
			LoadImageList("Ships\\SpacePlaneIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpacePlaneIII", SIZE_GRID);
			// SpacePlaneIV is the only SpacePlane tier at SIZE_BUILDING; the first three use
			// SIZE_BULLET.
			LoadImageList("Ships\\SpacePlaneIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\SpacePlaneIV", SIZE_GRID);
			LoadImageList("Ships\\CoreAstroPlane\\", 1, 1, 128, true);
			LoadImage("Buy\\CoreAstroPlane", SIZE_GRID);
			// EnergyReactor starts at 128, and its later tiers load further down at 128 for II and
			// 256 for III.
			LoadImageList("Ships\\EnergyReactor\\", 1, 3, 128, true);
			LoadImage("Buy\\EnergyReactor", SIZE_GRID);
			LoadImageList("Ships\\ZinthStarship\\", 1, 3, 256, true);
			LoadImage("Buy\\ZinthStarship", SIZE_GRID);
			LoadImageList("Ships\\ScoutStarship\\", 1, 3, 256, true);
			LoadImage("Buy\\ScoutStarship", SIZE_GRID);
			// The Core-prefixed ships in this run carry Buy images, apart from CoreTurret, which
			// is loaded as a list only.
			LoadImageList("Ships\\CoreBattleCruiser\\", 1, 3, 128, true);
			LoadImage("Buy\\CoreBattleCruiser", SIZE_GRID);
			LoadImageList("Ships\\CoreDrone\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\CoreDrone", SIZE_GRID);
			LoadImageList("Ships\\CoreLeech\\", 1, 1, 128, true);
			LoadImage("Buy\\CoreLeech", SIZE_GRID);
			LoadImageList("Ships\\CoreArmorShip\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\CoreArmorShip", SIZE_GRID);
			LoadImageList("Ships\\CoreBomber\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\CoreBomber", SIZE_GRID);
			LoadImageList("Ships\\CoreRaider\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\CoreRaider", SIZE_GRID);
			LoadImageList("Ships\\CoreTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImageList("Ships\\CorePredator\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\CorePredator", SIZE_GRID);
			// The three OrbitalCommandStation tiers and the WarpJammer variant all use
			// SIZE_DREADNOUGHT_BASE with the pair 1, 1, and each has a Buy image.
			LoadImageList("Ships\\OrbitalCommandStation\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\OrbitalCommandStation", SIZE_GRID);
			LoadImageList("Ships\\OrbitalCommandStationII\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\OrbitalCommandStationII", SIZE_GRID);
			LoadImageList("Ships\\OrbitalCommandStationIII\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\OrbitalCommandStationIII", SIZE_GRID);
			LoadImageList("Ships\\OrbitalCommandStationWarpJammer\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\OrbitalCommandStationWarpJammer", SIZE_GRID);

			// The Home station loads at the base size, and its three HomeCore lists load at
			// SIZE_DREADNOUGHT. None of the four has a Buy image.
			LoadImageList("Ships\\OrbitalCommandStationHome\\", 1, 1, SIZE_DREADNOUGHT_BASE, true);
			LoadImageList("Ships\\OrbitalCommandStationHomeCore\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImageList("Ships\\OrbitalCommandStationHomeCoreII\\", 1, 1, SIZE_DREADNOUGHT, true);
			LoadImageList("Ships\\OrbitalCommandStationHomeCoreIII\\", 1, 1, SIZE_DREADNOUGHT, true);

			// CoreCommandStation is sized with PLANET_MAX_DIAMETER, the planet constant, rather
			// than one of the ship size constants.
			LoadImageList("Ships\\CoreCommandStation\\", 1, 1, PLANET_MAX_DIAMETER, true);
			LoadImageList("Ships\\EnergyReactorII\\", 1, 3, 128, true);
			LoadImage("Buy\\EnergyReactorII", SIZE_GRID);
			LoadImageList("Ships\\EnergyReactorIII\\", 1, 3, 256, true);
			LoadImage("Buy\\EnergyReactorIII", SIZE_GRID);
			// MetalHarvester loads at 128 with 1, 3, while CrystalHarvester loads at SIZE_BULLET
			// with 1, 4. Paired resource structures need not share a size.
			LoadImageList("Ships\\MetalHarvester\\", 1, 3, 128, true);
			LoadImage("Buy\\MetalHarvester", SIZE_GRID);
			LoadImageList("Ships\\CrystalHarvester\\", 1, 4, SIZE_BULLET, true);
			LoadImage("Buy\\CrystalHarvester", SIZE_GRID);
			LoadImageList("Ships\\CrystalManufactory\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\CrystalManufactory", SIZE_GRID);
			LoadImageList("Ships\\MetalManufactory\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\MetalManufactory", SIZE_GRID);
			LoadImageList("Ships\\MissileShipII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\MissileShipII", SIZE_GRID);
			LoadImageList("Ships\\Cruiser\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\Cruiser", SIZE_GRID);
			LoadImageList("Ships\\CruiserIV\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\CruiserIV", SIZE_GRID);
			// ArmoredScout passes 1, 3 at SIZE_BULLET. StealthScout passes 1, 1 at the same size,
			// and TachyonScout passes 1, 1 at SIZE_BUILDING.
			LoadImageList("Ships\\ArmoredScout\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ArmoredScout", SIZE_GRID);
			LoadImageList("Ships\\StealthScout\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\StealthScout", SIZE_GRID);
			LoadImageList("Ships\\TachyonScout\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\TachyonScout", SIZE_GRID);
			// Bomber and BomberII use SIZE_BULLET and tiers III and IV use SIZE_BUILDING. All four
			// keep the pair 1, 3.
			LoadImageList("Ships\\Bomber\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\Bomber", SIZE_GRID);
			LoadImageList("Ships\\BomberII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\BomberII", SIZE_GRID);
			LoadImageList("Ships\\BomberIII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\BomberIII", SIZE_GRID);
			LoadImageList("Ships\\BomberIV\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\BomberIV", SIZE_GRID);
			// FlyingFortress passes the pair 1, 2 at SIZE_DREADNOUGHT_BASE. SuperFortress and
			// Avenger, which follow, are sized with PLANET_MAX_DIAMETER.
			LoadImageList("Ships\\FlyingFortress\\", 1, 2, SIZE_DREADNOUGHT_BASE, true);
			LoadImage("Buy\\FlyingFortress", SIZE_GRID);
			LoadImageList("Ships\\SuperFortress\\", 1, 1, PLANET_MAX_DIAMETER, true);
			LoadImage("Buy\\SuperFortress", SIZE_GRID);
			LoadImageList("Ships\\Avenger\\", 1, 1, PLANET_MAX_DIAMETER, true);
			// DataCenter is sized with PLANET_MAX_RADIUS. It is one of the few lists tied to the
			// planet radius constant rather than the diameter.
			LoadImageList("Ships\\DataCenter\\", 1, 1, PLANET_MAX_RADIUS, true);
			LoadImageList("Ships\\AdvancedResearchStation\\", 1, 3, 128, true);
			// IonCannonII and IonCannonIII both load at 256 with 1, 3, and each has a Buy image.
			LoadImageList("Ships\\IonCannonII\\", 1, 3, 256, true);
			LoadImage("Buy\\IonCannonII", SIZE_GRID);
			LoadImageList("Ships\\IonCannonIII\\", 1, 3, 256, true);
			LoadImage("Buy\\IonCannonIII", SIZE_GRID);
			// SpecialForcesCommandPost loads at 256 with no Buy image, next to the Sniper family,
			// which uses SIZE_BULLET throughout.
			LoadImageList("Ships\\SpecialForcesCommandPost\\", 1, 3, 256, true);
			LoadImageList("Ships\\Sniper\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\Sniper", SIZE_GRID);
			LoadImageList("Ships\\SniperII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SniperII", SIZE_GRID);
			LoadImageList("Ships\\SniperIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\SniperIII", SIZE_GRID);
			LoadImageList("Ships\\SniperIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\SniperIV", SIZE_GRID);
			// ColonyShip loads at 256 with 1, 3, and TransportShip at 512 with 1, 1. Both have Buy
			// images.
			LoadImageList("Ships\\ColonyShip\\", 1, 3, 256, true);
			LoadImage("Buy\\ColonyShip", SIZE_GRID);
			LoadImageList("Ships\\TransportShip\\", 1, 1, 512, true);
			LoadImage("Buy\\TransportShip", SIZE_GRID);

			// The RaidStarship tiers all load at 128. The LeechStarship family starts at 128 and
			// moves to SIZE_DREADNOUGHT for II and III.
			LoadImageList("Ships\\RaidStarship\\", 1, 3, 128, true);
			LoadImage("Buy\\RaidStarship", SIZE_GRID);
			LoadImageList("Ships\\RaidStarshipII\\", 1, 3, 128, true);
			LoadImage("Buy\\RaidStarshipII", SIZE_GRID);
			LoadImageList("Ships\\RaidStarshipIII\\", 1, 3, 128, true);
			LoadImage("Buy\\RaidStarshipIII", SIZE_GRID);
			LoadImageList("Ships\\LeechStarship\\", 1, 3, 128, true);
			LoadImage("Buy\\LeechStarship", SIZE_GRID);
			LoadImageList("Ships\\LeechStarshipII\\", 1, 3, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\LeechStarshipII", SIZE_GRID);
			LoadImageList("Ships\\LeechStarshipIII\\", 1, 3, SIZE_DREADNOUGHT, true);
			LoadImage("Buy\\LeechStarshipIII", SIZE_GRID);

			// The missile entries load at 128 with 1, 1. For LightningMissile and TachyonMissile,
			// both lists come before both Buy images, rather than alternating as elsewhere.
			LoadImageList("Ships\\NuclearMissile\\", 1, 1, 128, true);
			LoadImage("Buy\\NuclearMissile", SIZE_GRID);
			LoadImageList("Ships\\EMP\\", 1, 1, 128, true);
			LoadImage("Buy\\EMP", SIZE_GRID);
			LoadImageList("Ships\\LightningMissile\\", 1, 1, 128, true);
			LoadImageList("Ships\\TachyonMissile\\", 1, 1, 128, true);
			LoadImage("Buy\\LightningMissile", SIZE_GRID);
			LoadImage("Buy\\TachyonMissile", SIZE_GRID);
			// SpaceTug has one list but five Buy images, named with the suffixes 33, 66, 100,
			// Star33 and Star66. None of them is a plain Buy SpaceTug entry.
			LoadImageList("Ships\\SpaceTug\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\SpaceTug33", SIZE_GRID);
			LoadImage("Buy\\SpaceTug66", SIZE_GRID);
			LoadImage("Buy\\SpaceTug100", SIZE_GRID);
			LoadImage("Buy\\SpaceTugStar33", SIZE_GRID);
			LoadImage("Buy\\SpaceTugStar66", SIZE_GRID);
			LoadImageList("Ships\\ControlNode\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\ControlNode", SIZE_GRID);
			// The three fabricator lists load at 128 with no Buy images.
			LoadImageList("Ships\\CoreFabricator\\", 1, 1, 128, true);
			LoadImageList("Ships\\ExperimentalFabricator\\", 1, 1, 128, true);
			LoadImageList("Ships\\ExperimentalStarshipFabricator\\", 1, 1, 128, true);
			LoadImageList("Ships\\ArmoredMissile\\", 1, 1, 128, true);
			LoadImage("Buy\\ArmoredMissile", SIZE_GRID);
			LoadImageList("Ships\\CounterSpy\\", 1, 3, 128, true);
			LoadImage("Buy\\CounterSpy", SIZE_GRID);
			// RaiderII to IV load here. The base Raider was loaded earlier, with its own Buy
			// image, so the family is split across two places.
			LoadImageList("Ships\\RaiderII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RaiderII", SIZE_GRID);
			LoadImageList("Ships\\RaiderIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RaiderIII", SIZE_GRID);
			LoadImageList("Ships\\RaiderIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RaiderIV", SIZE_GRID);
			LoadImageList("Ships\\TeleportRaider\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TeleportRaider", SIZE_GRID);
			LoadImageList("Ships\\TeleportRaiderII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TeleportRaiderII", SIZE_GRID);
			LoadImageList("Ships\\TeleportRaiderIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TeleportRaiderIII", SIZE_GRID);
			LoadImageList("Ships\\TeleportRaiderIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TeleportRaiderIV", SIZE_GRID);
			// The four TeleportBattleStation tiers share 128 and the pair 1, 3, each followed by
			// its Buy image.
			LoadImageList("Ships\\TeleportBattleStation\\", 1, 3, 128, true);
			LoadImage("Buy\\TeleportBattleStation", SIZE_GRID);
			LoadImageList("Ships\\TeleportBattleStationII\\", 1, 3, 128, true);
			LoadImage("Buy\\TeleportBattleStationII", SIZE_GRID);
			LoadImageList("Ships\\TeleportBattleStationIII\\", 1, 3, 128, true);
			LoadImage("Buy\\TeleportBattleStationIII", SIZE_GRID);
			LoadImageList("Ships\\TeleportBattleStationIV\\", 1, 3, 128, true);
			LoadImage("Buy\\TeleportBattleStationIV", SIZE_GRID);
			// BulletproofFighter and ElectricShuttle, below, are uniform families: all four tiers
			// of each pass 1, 3 at SIZE_BULLET.
			LoadImageList("Ships\\BulletproofFighter\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\BulletproofFighter", SIZE_GRID);
			LoadImageList("Ships\\BulletproofFighterII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\BulletproofFighterII", SIZE_GRID);
			LoadImageList("Ships\\BulletproofFighterIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\BulletproofFighterIII", SIZE_GRID);
			LoadImageList("Ships\\BulletproofFighterIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\BulletproofFighterIV", SIZE_GRID);

			LoadImageList("Ships\\ElectricShuttle\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ElectricShuttle", SIZE_GRID);
			LoadImageList("Ships\\ElectricShuttleII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ElectricShuttleII", SIZE_GRID);
			LoadImageList("Ships\\ElectricShuttleIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ElectricShuttleIII", SIZE_GRID);
			LoadImageList("Ships\\ElectricShuttleIV\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\ElectricShuttleIV", SIZE_GRID);
			
			//DEFENSES
			LoadImageList("Ships\\SniperTurret\\", 1, 1, SIZE_BULLET, true);
			// The DEFENSES group keeps the list-then-Buy pairing. The SniperTurret list just above
			// is sized SIZE_BULLET with 1, 1.
			LoadImage("Buy\\SniperTurret", SIZE_GRID);
			LoadImageList("Ships\\TurretII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\TurretII", SIZE_GRID);
			LoadImageList("Ships\\TurretIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\TurretIII", SIZE_GRID);
			// The MissileTurret tiers use SIZE_BUILDING, while the SpiderTurret and MLRSTurret
			// entries that follow go back to SIZE_BULLET.
			LoadImageList("Ships\\MissileTurret\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MissileTurret", SIZE_GRID);
			LoadImageList("Ships\\MissileTurretII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MissileTurretII", SIZE_GRID);
			LoadImageList("Ships\\MissileTurretIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MissileTurretIII", SIZE_GRID);
			LoadImageList("Ships\\SpiderTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\SpiderTurret", SIZE_GRID);
			LoadImageList("Ships\\MLRSTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MLRSTurret", SIZE_GRID);
			LoadImageList("Ships\\MLRSTurretII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MLRSTurretII", SIZE_GRID);
			LoadImageList("Ships\\MLRSTurretIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MLRSTurretIII", SIZE_GRID);
			LoadImageList("Ships\\LazerTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerTurret", SIZE_GRID);
			LoadImageList("Ships\\LazerTurretII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerTurretII", SIZE_GRID);
			LoadImageList("Ships\\LazerTurretIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\LazerTurretIII", SIZE_GRID);
			// The four HeavyBeamTurret tiers share SIZE_BUILDING and 1, 1, making this the longest
			// turret family in the group.
			LoadImageList("Ships\\HeavyBeamTurret\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\HeavyBeamTurret", SIZE_GRID);
			LoadImageList("Ships\\HeavyBeamTurretII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\HeavyBeamTurretII", SIZE_GRID);
			LoadImageList("Ships\\HeavyBeamTurretIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\HeavyBeamTurretIII", SIZE_GRID);
			LoadImageList("Ships\\HeavyBeamTurretIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\HeavyBeamTurretIV", SIZE_GRID);
			// LightningTurret and GravitationalTurret tiers use 1, 3 at SIZE_BUILDING, and the
			// TractorBeamTurret tiers use 1, 3 at SIZE_BULLET.
			LoadImageList("Ships\\LightningTurret\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\LightningTurret", SIZE_GRID);
			LoadImageList("Ships\\LightningTurretII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\LightningTurretII", SIZE_GRID);
			LoadImageList("Ships\\LightningTurretIII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\LightningTurretIII", SIZE_GRID);
			LoadImageList("Ships\\GravitationalTurret\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\GravitationalTurret", SIZE_GRID);
			LoadImageList("Ships\\GravitationalTurretII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\GravitationalTurretII", SIZE_GRID);
			LoadImageList("Ships\\GravitationalTurretIII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\GravitationalTurretIII", SIZE_GRID);
			LoadImageList("Ships\\TractorBeamTurret\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TractorBeamTurret", SIZE_GRID);
			LoadImageList("Ships\\TractorBeamTurretII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TractorBeamTurretII", SIZE_GRID);
			LoadImageList("Ships\\TractorBeamTurretIII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\TractorBeamTurretIII", SIZE_GRID);


			// Among the counter turrets only CounterMissileTurret uses 1, 3 and SIZE_BUILDING; the
			// other two use 1, 1 at SIZE_BULLET.
			LoadImageList("Ships\\CounterNegativeEnergyTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\CounterNegativeEnergyTurret", SIZE_GRID);
			LoadImageList("Ships\\CounterMissileTurret\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\CounterMissileTurret", SIZE_GRID);
			LoadImageList("Ships\\CounterSniperTurret\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\CounterSniperTurret", SIZE_GRID);
			
			LoadImageList("Ships\\AstroTrainStation\\", 1, 1, 128, true);
			// ForceFieldGenerator passes 1, 4. MobileForceFieldGenerator passes 1, 5, and
			// LightForceFieldGenerator drops to 1, 3 at SIZE_BULLET.
			LoadImageList("Ships\\ForceFieldGenerator\\", 1, 4, SIZE_BUILDING, true);
			LoadImage("Buy\\ForceFieldGenerator", SIZE_GRID);
			LoadImageList("Ships\\MobileForceFieldGenerator\\", 1, 5, SIZE_BUILDING, true);
			LoadImage("Buy\\MobileForceFieldGenerator", SIZE_GRID);
			LoadImageList("Ships\\LightForceFieldGenerator\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\LightForceFieldGenerator", SIZE_GRID);
			LoadImageList("Ships\\MineLayer\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\MineLayer", SIZE_GRID);
			// RemainsRebuilderNonCloaked is a Buy image with no Ships list of its own.
			// CleanupDrone below has a list plus two Buy images, a plain one and a NonCloaked one.
			LoadImage("Buy\\RemainsRebuilderNonCloaked", SIZE_GRID);
			LoadImageList("Ships\\CleanupDrone\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\CleanupDrone", SIZE_GRID);
			LoadImage("Buy\\CleanupDroneNonCloaked", SIZE_GRID);
			// WarpGate loads at SIZE_DREADNOUGHT with 1, 3 and no Buy image.
			LoadImageList("Ships\\WarpGate\\", 1, 3, SIZE_DREADNOUGHT, true);
			// The four AntiArmorShip tiers all use 128, while the ArmorShip tiers that follow all
			// use SIZE_BULLET.
			LoadImageList("Ships\\AntiArmorShip\\", 1, 1, 128, true);
			LoadImage("Buy\\AntiArmorShip", SIZE_GRID);
			LoadImageList("Ships\\AntiArmorShipII\\", 1, 1, 128, true);
			LoadImage("Buy\\AntiArmorShipII", SIZE_GRID);
			LoadImageList("Ships\\AntiArmorShipIII\\", 1, 1, 128, true);
			LoadImage("Buy\\AntiArmorShipIII", SIZE_GRID);
			LoadImageList("Ships\\AntiArmorShipIV\\", 1, 1, 128, true);
			LoadImage("Buy\\AntiArmorShipIV", SIZE_GRID);
			LoadImageList("Ships\\ArmorShip\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ArmorShip", SIZE_GRID);
			LoadImageList("Ships\\ArmorShipII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ArmorShipII", SIZE_GRID);
			LoadImageList("Ships\\ArmorShipIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ArmorShipIII", SIZE_GRID);
			LoadImageList("Ships\\ArmorShipIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ArmorShipIV", SIZE_GRID);
			// MLRS uses SIZE_BULLET for the first tier and SIZE_BUILDING for II to IV, so size
			// steps up at the second tier here.
			LoadImageList("Ships\\MLRS\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MLRS", SIZE_GRID);
			LoadImageList("Ships\\MLRSII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MLRSII", SIZE_GRID);
			LoadImageList("Ships\\MLRSIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MLRSIII", SIZE_GRID);
			LoadImageList("Ships\\MLRSIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\MLRSIV", SIZE_GRID);
			// Raptor and RaptorII pass 1, 3, and RaptorIII and RaptorIV pass 1, 1, all at
			// SIZE_BUILDING.
			LoadImageList("Ships\\Raptor\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\Raptor", SIZE_GRID);
			LoadImageList("Ships\\RaptorII\\", 1, 3, SIZE_BUILDING, true);
			LoadImage("Buy\\RaptorII", SIZE_GRID);
			LoadImageList("Ships\\RaptorIII\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\RaptorIII", SIZE_GRID);
			LoadImageList("Ships\\RaptorIV\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\RaptorIV", SIZE_GRID);
			
			// The MicroFighter tiers pass the literal 16, the smallest size given to any Ships
			// list in this method.
			LoadImageList("Ships\\MicroFighter\\", 1, 1, 16, true);
			LoadImage("Buy\\MicroFighter", SIZE_GRID);
			LoadImageList("Ships\\MicroFighterII\\", 1, 1, 16, true);
			LoadImage("Buy\\MicroFighterII", SIZE_GRID);
			LoadImageList("Ships\\MicroFighterIII\\", 1, 1, 16, true);
			LoadImage("Buy\\MicroFighterIII", SIZE_GRID);
			LoadImageList("Ships\\MicroFighterIV\\", 1, 1, 16, true);
			LoadImage("Buy\\MicroFighterIV", SIZE_GRID);

			// EtherJet, EyeBot and VampireClaw, below, are uniform four-tier families at
			// SIZE_BULLET with 1, 1.
			LoadImageList("Ships\\EtherJet\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EtherJet", SIZE_GRID);
			LoadImageList("Ships\\EtherJetII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EtherJetII", SIZE_GRID);
			LoadImageList("Ships\\EtherJetIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EtherJetIII", SIZE_GRID);
			LoadImageList("Ships\\EtherJetIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EtherJetIV", SIZE_GRID);

			LoadImageList("Ships\\EyeBot\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EyeBot", SIZE_GRID);
			LoadImageList("Ships\\EyeBotII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EyeBotII", SIZE_GRID);
			LoadImageList("Ships\\EyeBotIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EyeBotIII", SIZE_GRID);
			LoadImageList("Ships\\EyeBotIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\EyeBotIV", SIZE_GRID);

			LoadImageList("Ships\\VampireClaw\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\VampireClaw", SIZE_GRID);
			LoadImageList("Ships\\VampireClawII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\VampireClawII", SIZE_GRID);
			LoadImageList("Ships\\VampireClawIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\VampireClawIII", SIZE_GRID);
			LoadImageList("Ships\\VampireClawIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\VampireClawIV", SIZE_GRID);

			// CoreDemonHand has a single tier, loaded at SIZE_BULLET with a Buy image.
			LoadImageList("Ships\\CoreDemonHand\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\CoreDemonHand", SIZE_GRID);

			LoadImageList("Ships\\MunitionsBooster\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MunitionsBooster", SIZE_GRID);
			LoadImageList("Ships\\MunitionsBoosterII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MunitionsBoosterII", SIZE_GRID);
			LoadImageList("Ships\\MunitionsBoosterIII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MunitionsBoosterIII", SIZE_GRID);
			LoadImageList("Ships\\MunitionsBoosterIV\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\MunitionsBoosterIV", SIZE_GRID);
			// HarvesterExoShield passes 1, 3 at SIZE_BULLET. The three AstroTrain lists after it
			// use 128 and have no Buy images.
			LoadImageList("Ships\\HarvesterExoShield\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\HarvesterExoShield", SIZE_GRID);
			LoadImageList("Ships\\AstroTrain\\", 1, 1, 128, true);
			LoadImageList("Ships\\AstroTrainII\\", 1, 1, 128, true);
			LoadImageList("Ships\\AstroTrainIII\\", 1, 1, 128, true);

			// CoreCommandPost loads at 256 with no Buy image.
			LoadImageList("Ships\\CoreCommandPost\\", 1, 1, 256, true);

			// Only the first BomberStarship tier has a Buy image. Tiers II to IV are lists only:
			// II at 128, III and IV at 256.
			LoadImageList("Ships\\BomberStarship\\", 1, 1, 128, true);
			LoadImage("Buy\\BomberStarship", SIZE_GRID);
			LoadImageList("Ships\\BomberStarshipII\\", 1, 1, 128, true);
			LoadImageList("Ships\\BomberStarshipIII\\", 1, 1, 256, true);
			LoadImageList("Ships\\BomberStarshipIV\\", 1, 1, 256, true);

			// The two Marauder lists have no Buy images, while the two Resistance entries that
			// follow do.
			LoadImageList("Ships\\MarauderBuzzBomb\\", 1, 1, SIZE_BULLET, true);
			LoadImageList("Ships\\MarauderDaggerFrigate\\", 1, 1, SIZE_BUILDING, true);
			LoadImageList("Ships\\ResistanceFighterBomber\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\ResistanceFighterBomber", SIZE_GRID);
			LoadImageList("Ships\\ResistanceFrigate\\", 1, 1, SIZE_BUILDING, true);
			LoadImage("Buy\\ResistanceFrigate", SIZE_GRID);

			// The three RiotControlStarship tiers load at 256, and the riot control weapon entries
			// below load at SIZE_BULLET.
			LoadImageList("Ships\\RiotControlStarshipI\\", 1, 1, 256, true);
			LoadImage("Buy\\RiotControlStarshipI", SIZE_GRID);
			LoadImageList("Ships\\RiotControlStarshipII\\", 1, 1, 256, true);
			LoadImage("Buy\\RiotControlStarshipII", SIZE_GRID);
			LoadImageList("Ships\\RiotControlStarshipIII\\", 1, 1, 256, true);
			LoadImage("Buy\\RiotControlStarshipIII", SIZE_GRID);
			LoadImageList("Ships\\RiotControlLaserI\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlLaserI", SIZE_GRID);
			LoadImageList("Ships\\RiotControlLaserII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlLaserII", SIZE_GRID);
			LoadImageList("Ships\\RiotControlMachineGunI\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlMachineGunI", SIZE_GRID);
			LoadImageList("Ships\\RiotControlMachineGunII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlMachineGunII", SIZE_GRID);
			LoadImageList("Ships\\RiotControlShotgunI\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlShotgunI", SIZE_GRID);
			LoadImageList("Ships\\RiotControlShotgunII\\", 1, 1, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlShotgunII", SIZE_GRID);
			LoadImageList("Ships\\RiotControlTazerI\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlTazerI", SIZE_GRID);
			// The two RiotControlTractor Buy images pass SIZE_BULLET, while the Buy images around
			// them pass SIZE_GRID.
			LoadImageList("Ships\\RiotControlTractorI\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlTractorI", SIZE_BULLET);
			LoadImageList("Ships\\RiotControlTractorII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RiotControlTractorII", SIZE_BULLET);
			// RiotShieldI and II close the non-Zenith ship list, both at 1, 3 and SIZE_BULLET.
			LoadImageList("Ships\\RiotShieldI\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RiotShieldI", SIZE_GRID);
			LoadImageList("Ships\\RiotShieldII\\", 1, 3, SIZE_BULLET, true);
			LoadImage("Buy\\RiotShieldII", SIZE_GRID);
			

			#endregion
			#region Core Images - Zenith

			// From this region on, ship lists take a sixth argument of 1 and Buy images a third
			// argument of 1, which the earlier regions leave out. The helpers therefore accept
			// that extra argument, either as an optional parameter or through an overload. New
			// entries in a Zenith group follow the same shape as their neighbours.
			LoadImageList("Ships\\ZenithBombardment\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBombardment", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBombardmentII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBombardmentII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBombardmentIII\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\ZenithBombardmentIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBombardmentIV\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\ZenithBombardmentIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithBombardment\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\CoreZenithBombardment", SIZE_GRID, 1);
			// The first ZenithAutoBomb uses SIZE_BULLET as its list size, and tiers II to IV use
			// SIZE_GRID, the constant the Buy images use.
			LoadImageList("Ships\\ZenithAutoBomb\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithAutoBomb", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithAutoBombII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithAutoBombII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithAutoBombIII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithAutoBombIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithAutoBombIV\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithAutoBombIV", SIZE_GRID, 1);

			LoadImageList("Ships\\ZenithBombardment\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBombardment", SIZE_GRID, 1);
			// GrenadeLauncher follows the same size pattern as ZenithAutoBomb: SIZE_BULLET for the
			// first tier, then SIZE_GRID for II to IV and the Core variant.
			LoadImageList("Ships\\GrenadeLauncher\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\GrenadeLauncher", SIZE_GRID, 1);
			LoadImageList("Ships\\GrenadeLauncherII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\GrenadeLauncherII", SIZE_GRID, 1);
			LoadImageList("Ships\\GrenadeLauncherIII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\GrenadeLauncherIII", SIZE_GRID, 1);
			LoadImageList("Ships\\GrenadeLauncherIV\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\GrenadeLauncherIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreGrenadeLauncher\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\CoreGrenadeLauncher", SIZE_GRID, 1);
			// The ZenithElectricBomber tiers and their Core variant all load at 128 with 1, 3.
			LoadImageList("Ships\\ZenithElectricBomber\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithElectricBomber", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithElectricBomberII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithElectricBomberII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithElectricBomberIII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithElectricBomberIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithElectricBomberIV\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithElectricBomberIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithElectricBomber\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\CoreZenithElectricBomber", SIZE_GRID, 1);
			// SentinelFrigate starts at 128, and tiers II to IV and the Core variant load at 256.
			LoadImageList("Ships\\SentinelFrigate\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\SentinelFrigate", SIZE_GRID, 1);
			LoadImageList("Ships\\SentinelFrigateII\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\SentinelFrigateII", SIZE_GRID, 1);
			LoadImageList("Ships\\SentinelFrigateIII\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\SentinelFrigateIII", SIZE_GRID, 1);
			LoadImageList("Ships\\SentinelFrigateIV\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\SentinelFrigateIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreSentinelFrigate\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\CoreSentinelFrigate", SIZE_GRID, 1);
			// ZenithMirror and ZenithParalyzer, below, each start at SIZE_BULLET and move to the
			// literal 64 for the later tiers and Core variants.
			LoadImageList("Ships\\ZenithMirror\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithMirror", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithMirrorII\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithMirrorII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithMirrorIII\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithMirrorIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithMirrorIV\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithMirrorIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithMirror\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\CoreZenithMirror", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithParalyzer\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithParalyzer", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithParalyzerII\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithParalyzerII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithParalyzerIII\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithParalyzerIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithParalyzerIV\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithParalyzerIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithParalyzer\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\CoreZenithParalyzer", SIZE_GRID, 1);
			// The ShieldBooster tiers use 1, 1, unlike the 1, 3 shared by most neighbouring Zenith
			// families.
			LoadImageList("Ships\\ShieldBooster\\", 1, 1, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ShieldBooster", SIZE_GRID, 1);
			LoadImageList("Ships\\ShieldBoosterII\\", 1, 1, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ShieldBoosterII", SIZE_GRID, 1);
			LoadImageList("Ships\\ShieldBoosterIII\\", 1, 1, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ShieldBoosterIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ShieldBoosterIV\\", 1, 1, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ShieldBoosterIV", SIZE_GRID, 1);
			// ZenithBeamFrigate starts at 64, and its later tiers and Core variant load at 128.
			LoadImageList("Ships\\ZenithBeamFrigate\\", 1, 3, 64, true, 1);
			LoadImage("Buy\\ZenithBeamFrigate", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBeamFrigateII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBeamFrigateII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBeamFrigateIII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBeamFrigateIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithBeamFrigateIV\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\ZenithBeamFrigateIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithBeamFrigate\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\CoreZenithBeamFrigate", SIZE_GRID, 1);
			// ZenithChameleon and ZenithPolarizer, below, repeat the AutoBomb pattern of
			// SIZE_BULLET for the first tier and SIZE_GRID afterwards.
			LoadImageList("Ships\\ZenithChameleon\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithChameleon", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithChameleonII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithChameleonII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithChameleonIII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithChameleonIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithChameleonIV\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithChameleonIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithChameleon\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\CoreZenithChameleon", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithPolarizer\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithPolarizer", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithPolarizerII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithPolarizerII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithPolarizerIII\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithPolarizerIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithPolarizerIV\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\ZenithPolarizerIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreZenithPolarizer\\", 1, 3, SIZE_GRID, true, 1);
			LoadImage("Buy\\CoreZenithPolarizer", SIZE_GRID, 1);

			// Each golem has a normal and a Broken list, all at 512 with 1, 1 and no Buy images.
			LoadImageList("Ships\\ArmoredGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\ArmoredGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\ArtilleryGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\ArtilleryGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\BlackWidowGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\BlackWidowGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\RegeneratorGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\RegeneratorGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\CursedGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\CursedGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\HiveGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\HiveGolemBroken\\", 1, 1, 512, true, 1);

			LoadImageList("Ships\\Wasp\\", 1, 3, SIZE_BULLET, true, 1);

			LoadImageList("Ships\\BotnetGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\BotnetGolemBroken\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\DevourerGolem\\", 1, 1, 512, true, 1);

			LoadImageList("Ships\\MiningGolem\\", 1, 1, 512, true, 1);
			LoadImageList("Ships\\ZenithTradeShip\\", 1, 1, 512, true, 1);
			// DysonSphereGolem passes 1024, the largest size given to any call in the method.
			// DysonGatling next to it passes 1, 4 at 256.
			LoadImageList("Ships\\DysonSphereGolem\\", 1, 1, 1024, true, 1);
			LoadImageList("Ships\\DysonGatling\\", 1, 4, 256, true, 1);

			// The two AlarmPost lists load at 256 with 1, 3, and RaidEngine after them loads at
			// 512.
			LoadImageList("Ships\\AlarmPost\\", 1, 3, 256, true, 1);
			LoadImageList("Ships\\AlarmPostSpecialForces\\", 1, 3, 256, true, 1);
			

			LoadImageList("Ships\\RaidEngine\\", 1, 1, 512, true, 1);

			LoadImageList("Ships\\ZenithPowerGenerator\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\ZenithPowerGenerator", SIZE_GRID, 1);

			// The three CloakerStarship tiers load at SIZE_DREADNOUGHT with Buy images, as does
			// WarbirdStarship further down.
			LoadImageList("Ships\\CloakerStarship\\", 1, 1, SIZE_DREADNOUGHT, true, 1);
			LoadImage("Buy\\CloakerStarship", SIZE_GRID, 1);
			LoadImageList("Ships\\CloakerStarshipII\\", 1, 1, SIZE_DREADNOUGHT, true, 1);
			LoadImage("Buy\\CloakerStarshipII", SIZE_GRID, 1);
			LoadImageList("Ships\\CloakerStarshipIII\\", 1, 1, SIZE_DREADNOUGHT, true, 1);
			LoadImage("Buy\\CloakerStarshipIII", SIZE_GRID, 1);

			// ZenithViralShredder starts at SIZE_BULLET, and tiers II to IV move to SIZE_BUILDING.
			LoadImageList("Ships\\ZenithViralShredder\\", 1, 1, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ZenithViralShredder", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithViralShredderII\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ZenithViralShredderII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithViralShredderIII\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ZenithViralShredderIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ZenithViralShredderIV\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ZenithViralShredderIV", SIZE_GRID, 1);

			// ImpulseReactionEmitter keeps SIZE_BUILDING and 1, 3 for all four tiers and the Core
			// variant.
			LoadImageList("Ships\\ImpulseReactionEmitter\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ImpulseReactionEmitter", SIZE_GRID, 1);
			LoadImageList("Ships\\ImpulseReactionEmitterII\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ImpulseReactionEmitterII", SIZE_GRID, 1);
			LoadImageList("Ships\\ImpulseReactionEmitterIII\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ImpulseReactionEmitterIII", SIZE_GRID, 1);
			LoadImageList("Ships\\ImpulseReactionEmitterIV\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\ImpulseReactionEmitterIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreImpulseReactionEmitter\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\CoreImpulseReactionEmitter", SIZE_GRID, 1);

			// AcidSprayer starts at SIZE_BUILDING, and the later tiers and Core variant load at
			// the literal 128.
			LoadImageList("Ships\\AcidSprayer\\", 1, 3, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\AcidSprayer", SIZE_GRID, 1);
			LoadImageList("Ships\\AcidSprayerII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\AcidSprayerII", SIZE_GRID, 1);
			LoadImageList("Ships\\AcidSprayerIII\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\AcidSprayerIII", SIZE_GRID, 1);
			LoadImageList("Ships\\AcidSprayerIV\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\AcidSprayerIV", SIZE_GRID, 1);
			LoadImageList("Ships\\CoreAcidSprayer\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\CoreAcidSprayer", SIZE_GRID, 1);

			// The Turret, Booster and Regenerator train families each have three tiers at 128 with
			// no Buy images.
			LoadImageList("Ships\\TurretTrain\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\TurretTrainII\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\TurretTrainIII\\", 1, 1, 128, true, 1);

			LoadImageList("Ships\\BoosterTrain\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\BoosterTrainII\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\BoosterTrainIII\\", 1, 1, 128, true, 1);

			LoadImageList("Ships\\RegeneratorTrain\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\RegeneratorTrainII\\", 1, 1, 128, true, 1);
			LoadImageList("Ships\\RegeneratorTrainIII\\", 1, 1, 128, true, 1);

			LoadImageList("Ships\\BeamStarship\\", 1, 3, 128, true, 1);
			LoadImage("Buy\\BeamStarship", SIZE_GRID, 1);

			LoadImageList("Ships\\WarbirdStarship\\", 1, 1, SIZE_DREADNOUGHT, true, 1);
			LoadImage("Buy\\WarbirdStarship", SIZE_GRID, 1);

			// SpeedBooster and Translocator load at 64, and DecoyDrone, between them, loads at
			// 128.
			LoadImageList("Ships\\SpeedBooster\\", 1, 1, 64, true, 1);
			LoadImage("Buy\\SpeedBooster", SIZE_GRID, 1);

			LoadImageList("Ships\\DecoyDrone\\", 1, 1, 128, true, 1);
			LoadImage("Buy\\DecoyDrone", SIZE_GRID, 1);

			LoadImageList("Ships\\Translocator\\", 1, 1, 64, true, 1);
			LoadImage("Buy\\Translocator", SIZE_GRID, 1);

			LoadImageList("Ships\\MicroParasite\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\MicroParasite", SIZE_GRID, 1);

			LoadImageList("Ships\\ZenithSpaceTimeManipulator\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\ZenithSpaceTimeManipulator", SIZE_GRID, 1);

			// CoreWarheadInterceptor is list only, at 128 with 1, 3.
			LoadImageList("Ships\\CoreWarheadInterceptor\\", 1, 3, 128, true, 1);

			LoadImageList("Ships\\OrbitalMassDriver\\", 1, 1, 256, true, 1);
			LoadImage("Buy\\OrbitalMassDriver", SIZE_GRID, 1);

			LoadImageList("Ships\\ExperimentalEngineer\\", 1, 3, SIZE_BULLET, true, 1);
			LoadImage("Buy\\ExperimentalEngineer", SIZE_GRID, 1);

			// The two RadarJammer tiers load at 128 with 1, 1, and the planetary shield pair below
			// loads at 256 with 1, 3.
			LoadImageList("Ships\\RadarJammer\\", 1, 1, 128, true, 1);
			LoadImage("Buy\\RadarJammer", SIZE_GRID, 1);
			LoadImageList("Ships\\RadarJammerII\\", 1, 1, 128, true, 1);
			LoadImage("Buy\\RadarJammerII", SIZE_GRID, 1);

			LoadImageList("Ships\\PlanetaryShieldBooster\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\PlanetaryShieldBooster", SIZE_GRID, 1);
			LoadImageList("Ships\\PlanetaryShieldInhibitor\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\PlanetaryShieldInhibitor", SIZE_GRID, 1);

			LoadImageList("Ships\\InterplanetaryMunitionsBooster\\", 1, 3, 256, true, 1);

			LoadImageList("Ships\\BlackHoleMachine\\", 1, 3, 256, true, 1);
			LoadImage("Buy\\BlackHoleMachine", SIZE_GRID, 1);

			// GravityDrillStation passes 1, 3 at 512 with no Buy image.
			LoadImageList("Ships\\GravityDrillStation\\", 1, 3, 512, true, 1);

			LoadImageList("Ships\\ZenithReserveShips\\", 1, 1, 256, true, 1);

			LoadImageList("Ships\\DistributionNode\\", 1, 3, SIZE_BUILDING, true, 1);
			
			// AICoProcessor passes 1, 2 at 512, and AISuperTerminal after it passes 1, 1 at the
			// same size.
			LoadImageList("Ships\\AICoProcessor\\", 1, 2, 512, true, 1);

			LoadImageList("Ships\\AISuperTerminal\\", 1, 1, 512, true, 1);

			// Each mine type has a list, a Buy image and a separate Remains list, matching the
			// earlier Mine and MineRemains entries.
			LoadImageList("Ships\\EMPMine\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\EMPMine", SIZE_GRID, 1);
			LoadImageList("Ships\\EMPMineRemains\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImageList("Ships\\AreaMine\\", 1, 1, SIZE_BUILDING, true, 1);
			LoadImage("Buy\\AreaMine", SIZE_GRID, 1);
			LoadImageList("Ships\\AreaMineRemains\\", 1, 1, SIZE_BUILDING, true, 1);  

			#endregion
			#region Core Images - Non-ships

			// Every LoadImageList call on a Ships path above passes true, and every other
			// LoadImageList call from here on passes false.
			LoadImageList("Shield\\", 1, 2, SIZE_BULLET, false);

			// The two Explosion lists pass 1, 18, the widest pair in the method. The Small list
			// passes 1, 11.
			LoadImageList("Explosion\\", 1, 18, 128, false);
			LoadImageList("Explosion\\Green\\", 1, 18, 128, false);
			LoadImageList("Explosion\\Small\\", 1, 11, SIZE_BULLET, false);
			// The two ForceField calls share one folder but pass the adjoining pairs 1, 3 and 4,
			// 4, each with its own size: PLANET_MAX_DIAMETER for the first and PLANET_MAX_RADIUS
			// for the second.
			LoadImageList("ForceField\\", 1, 3, PLANET_MAX_DIAMETER, false);
			LoadImageList("ForceField\\", 4, 4, PLANET_MAX_RADIUS, false);
			LoadImageList("Explosion\\LightningBall\\", 1, 1, PLANET_MAX_DIAMETER, false);
			LoadImageList("Explosion\\GrenadeExplosion\\", 1, 1, PLANET_MAX_RADIUS, false);
			// Ember passes the literal 16 with 1, 4. The two DamageSmoke lists load at 128 with 1,
			// 1.
			LoadImageList("Explosion\\Ember\\", 1, 4, 16, false);
			LoadImageList("Explosion\\DamageSmoke\\Heavy\\", 1, 1, 128, false);
			LoadImageList("Explosion\\DamageSmoke\\Light\\", 1, 1, 128, false);
			LoadImageList("Explosion\\Debris\\", 1, 3, SIZE_BULLET, false);

			// Most shot images are single images at SIZE_GRID, loaded through LoadImage with no
			// list.
			LoadImage("Shots\\Basic", SIZE_GRID);
			LoadImage("Shots\\Missile", SIZE_GRID);
			LoadImage("Shots\\Double", SIZE_GRID);
			LoadImage("Shots\\Tiny", SIZE_GRID);
			LoadImage("Shots\\BasicLazer", SIZE_GRID);
			LoadImage("Shots\\NegativeEnergy", SIZE_GRID);
			LoadImage("Shots\\EnergyBurst", SIZE_GRID);
			// Electric and Lightning are the only shot entries loaded as lists, with the pairs 1,
			// 2 and 1, 4.
			LoadImageList("Shots\\Electric\\", 1, 2, SIZE_GRID, false);
			LoadImageList("Shots\\Lightning\\", 1, 4, 128, false);
			LoadImage("Shots\\EnergyBomb", SIZE_GRID);
			// Grenade is the only shot image sized with SIZE_BULLET.
			LoadImage("Shots\\Grenade", SIZE_BULLET);
			LoadImage("Shots\\ArmorPiercingMissile", SIZE_GRID);
			LoadImage("Shots\\TinyRapid", SIZE_GRID);
			LoadImage("Shots\\FastLazer", SIZE_GRID);
			LoadImage("Shots\\SniperLazer", SIZE_GRID);
			LoadImage("Shots\\DoubleLazer", SIZE_GRID);
			LoadImage("Shots\\Star", SIZE_GRID);
			// Ion, MassDriver, EnergyWave, FlameWave, Artillery and Acid share the literal 128,
			// larger than the other shots.
			LoadImage("Shots\\Ion", 128);
			LoadImage("Shots\\MassDriver", 128);
			LoadImage("Shots\\EnergyWave", 128);
			LoadImage("Shots\\FlameWave", 128);
			LoadImage("Shots\\Artillery", 128);
			LoadImage("Shots\\Acid", 128);
			LoadImage("Shots\\ImpulseReactive", SIZE_GRID);
			LoadImage("Shots\\MLRSMissile", SIZE_GRID);

			// The flare and smoke trail images load at SIZE_GRID like most other shots.
			LoadImage("Shots\\Flare", SIZE_GRID);
			LoadImage("Shots\\NegativeEnergyFlare", SIZE_GRID);
			LoadImage("Shots\\SmokeTrail", SIZE_GRID);

			//GalaxyView images
			LoadImage("GalaxyView\\Planet", SIZE_GALAXY_DOT);
			// Each ColorMask image loads at the same size as the image it is named after:
			// SIZE_GALAXY_DOT for Planet and SIZE_GRID for HomePlanet.
			LoadImage("GalaxyView\\PlanetColorMask", SIZE_GALAXY_DOT);
			LoadImage("GalaxyView\\HomePlanet", SIZE_GRID);
			LoadImage("GalaxyView\\HomePlanetColorMask", SIZE_GRID);
			LoadImage("GalaxyView\\PlanetSmall", SIZE_GALAXY_DOT);

			// Four galaxy icons go through LoadImageWithBorder. WarpAndStarshipIcon right after
			// them goes through plain LoadImage.
			LoadImageWithBorder("GalaxyView\\ShipIcon", SIZE_GALAXY_DOT);
			LoadImageWithBorder("GalaxyView\\WarpIcon", SIZE_GALAXY_DOT);
			LoadImageWithBorder("GalaxyView\\WarpAndShipIcon", SIZE_GALAXY_DOT);
			LoadImageWithBorder("GalaxyView\\StarshipIcon", SIZE_GALAXY_DOT);
			LoadImage("GalaxyView\\WarpAndStarshipIcon", SIZE_GALAXY_DOT);

			// Galaxy-map markers for ship types go through LoadShipIcon. Most use SIZE_GALAXY_DOT,
			// and larger structures such as Colony, Transport and the Command variants use
			// SIZE_GRID.
			LoadShipIcon("GalaxyView\\AstroTrain", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Bomber", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Colony", SIZE_GRID);
			LoadShipIcon("GalaxyView\\Transport", SIZE_GRID);
			LoadShipIcon("GalaxyView\\Command", SIZE_GRID);
			LoadShipIcon("GalaxyView\\CommandHome", SIZE_GRID);
			LoadShipIcon("GalaxyView\\CommandCore", SIZE_GRID);
			// CoreCommand uses SIZE_GRID_EDGE_ICON; Avenger further down is the only other icon
			// loaded at that size.
			LoadShipIcon("GalaxyView\\CoreCommand", SIZE_GRID_EDGE_ICON);
			LoadShipIcon("GalaxyView\\Constructor", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Fabricator", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MobileRepair", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\SpaceTug", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\ControlNode", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Engineer", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Turret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\SniperTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MissileTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\TractorBeamTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MLRSTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Dock", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Fighter", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\ForceField", SIZE_GALAXY_DOT);
			// Fortress, SuperFortress, DataCenter and RebellingHumanColony icons use SIZE_GRID,
			// matching the larger Ships sizes they got above.
			LoadShipIcon("GalaxyView\\Fortress", SIZE_GRID);
			LoadShipIcon("GalaxyView\\SuperFortress", SIZE_GRID);
			LoadShipIcon("GalaxyView\\Avenger", SIZE_GRID_EDGE_ICON);
			LoadShipIcon("GalaxyView\\DataCenter", SIZE_GRID);
			LoadShipIcon("GalaxyView\\CaptiveSettle", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\RebellingHumanColony", SIZE_GRID);
			LoadShipIcon("GalaxyView\\AITroop", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\SpecialCommand", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\CoreCommandPost", SIZE_GRID);
			LoadShipIcon("GalaxyView\\TrainStation", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Missile", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Resource", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Energy", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Manufactory", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Crystal", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Scout", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Science", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Sensor", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\TachyonBeamEmitter", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\SpaceDock", SIZE_GRID);
			LoadShipIcon("GalaxyView\\AdvancedFactory", SIZE_GRID);
			LoadShipIcon("GalaxyView\\CommandPost", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\CounterNegative", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\CounterMissile", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\CounterSniper", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Gate", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\BomberStarship", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MissileSilo", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\LMissile", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarDread", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarFlag", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarLight", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarRaid", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarLeech", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarScout", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarSpire", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarZinth", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarCore", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\LMissile", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Mine", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MineRemains", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\TurretRemains", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\IonCannon", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\ExoShield", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\PlanetaryCloaker", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\AttritionEmitter", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\CounterSpy", SIZE_GALAXY_DOT);
			// The three Wormhole icon variants load at SIZE_GALAXY_DOT, alongside the Cloaked
			// icon.
			LoadShipIcon("GalaxyView\\Wormhole", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\WormholeAI", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\WormholeActive", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Cloaked", SIZE_GALAXY_DOT);

			LoadShipIcon("GalaxyView\\MarauderBuzzBomb", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MarauderDaggerFrigate", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\ResistanceFighterBomber", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\ResistanceFrigate", SIZE_GALAXY_DOT);

			// The icon names in this run carry no tier suffix, unlike the Ships and Buy entries
			// for the same families.
			LoadShipIcon("GalaxyView\\Parasite", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Raider", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\TeleportBattle", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\TeleportRaider", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\RapidFire", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Autocannon", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Sniper", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Armor", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\AntiArmor", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MLRS", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Tank", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Raptor", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Deflector", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Cutlass", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Infiltrator", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Spider", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Plane", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Shield", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\BulletFighter", SIZE_GALAXY_DOT);

			LoadShipIcon("GalaxyView\\ElectricShuttle", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\LazerTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\HeavyBeamTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\GravitationalTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\LightningTurret", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\EtherJet", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\EyeBot", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\MicroFighter", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\Munitions", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\VampireClaw", SIZE_GALAXY_DOT);
			LoadShipIcon("GalaxyView\\StarRiot", SIZE_GALAXY_DOT);


			// Module loads through LoadShipIcon at SIZE_GALAXY_DOT and ends the non-Zenith icon
			// set.
			LoadShipIcon("GalaxyView\\Module", SIZE_GALAXY_DOT);

			// The energy capsule and crystal deposit markers go through plain LoadImage at
			// SIZE_GALAXY_DOT, not through LoadShipIcon.
			LoadImage("GalaxyView\\EnergyCapsuleIcon", SIZE_GALAXY_DOT);
			LoadImage("GalaxyView\\CrystalDepositIcon", SIZE_GALAXY_DOT);
			// BlackHole, the asteroid belts and the interstellar gas all load at the literal 128.
			LoadImage("GalaxyView\\BlackHole", 128);
			// The bounds are inclusive, so the loop runs eight times with i from 1 to 8.
			for (int i = 1; i <= 8; i++)
			{
				// Adding the int i to the string converts it to text, so i = 3 yields the path
				// GalaxyView\AsteroidBelt\3.
				LoadImage("GalaxyView\\AsteroidBelt\\" + i, 128);
			}
			// With both bounds at 1 the body runs exactly once, loading
			// GalaxyView\InterstellarGas\1.
			for (int i = 1; i <= 1; i++)
			{
				LoadImage("GalaxyView\\InterstellarGas\\" + i, 128);
			}

			// The Zenith ship icons pass the same trailing 1 as the Zenith Ships and Buy entries,
			// mostly at SIZE_GALAXY_DOT.
			LoadShipIcon("GalaxyView\\ZenithBombardment", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithAutoBomb", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\GrenadeLauncher", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithElectricBomber", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\SentinelFrigate", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithMirror", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithParalyzer", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ShieldBooster", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithBeamFrigate", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithChameleon", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithPolarizer", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithViralShredder", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ImpulseReactionEmitter", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\AcidSprayer", SIZE_GALAXY_DOT, 1);

			// The golem icons use SIZE_GRID, larger than the other Zenith icons.
			LoadShipIcon("GalaxyView\\ArmoredGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\ArtilleryGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\BlackWidowGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\RegeneratorGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\CursedGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\HiveGolem", SIZE_GRID, 1);

			LoadShipIcon("GalaxyView\\Wasp", SIZE_GALAXY_DOT, 1);

			LoadShipIcon("GalaxyView\\BotnetGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\DevourerGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\MiningGolem", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\ZenithTradeShip", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\DysonSphereGolem", SIZE_GRID, 1);
			// DysonGatling is the one Dyson icon at SIZE_GALAXY_DOT; DysonSphereGolem just above
			// uses SIZE_GRID.
			LoadShipIcon("GalaxyView\\DysonGatling", SIZE_GALAXY_DOT, 1);

			LoadShipIcon("GalaxyView\\AlarmPost", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\AlarmPostSpecialForces", SIZE_GALAXY_DOT, 1);

			// RaidEngine is the only non-golem Zenith icon here besides the trade ship at
			// SIZE_GRID.
			LoadShipIcon("GalaxyView\\RaidEngine", SIZE_GRID, 1);

			LoadShipIcon("GalaxyView\\RadarJammer", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\CloakerStarship", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\WarbirdStarship", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\BeamStarship", SIZE_GALAXY_DOT, 1);

			LoadShipIcon("GalaxyView\\SpeedBooster", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\DecoyDrone", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\Translocator", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\MicroParasite", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithSpaceTimeManipulator", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\PlanetaryShield", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\InterplanetaryMunitionsBooster", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\BlackHoleMachine", SIZE_GALAXY_DOT, 1);

			// GravityDrillStation uses SIZE_GRID, while DistributionNode and ZenithReserveShips
			// close the icon set at SIZE_GALAXY_DOT.
			LoadShipIcon("GalaxyView\\GravityDrillStation", SIZE_GRID, 1);
			LoadShipIcon("GalaxyView\\DistributionNode", SIZE_GALAXY_DOT, 1);
			LoadShipIcon("GalaxyView\\ZenithReserveShips", SIZE_GALAXY_DOT, 1);  

			#endregion

			#region Load other images

			// Resource indicators come in full and Small variants, all at SIZE_GALAXY_DOT.
			LoadImage("Knowledge", SIZE_GALAXY_DOT);
			LoadImage("KnowledgeSmall", SIZE_GALAXY_DOT);
			LoadImage("Metal", SIZE_GALAXY_DOT);
			LoadImage("MetalSmall", SIZE_GALAXY_DOT);
			LoadImage("AILevelSmall", SIZE_GALAXY_DOT);
			LoadImage("CrystalSmall", SIZE_GALAXY_DOT);

			// GiveButton uses SIZE_GRID, while MapButton uses SIZE_GALAXY_DOT, so buttons are not
			// all one size.
			LoadImage("GiveButton", SIZE_GRID);
			LoadImage("MapButton", SIZE_GALAXY_DOT);

			//Miniplus / minus
			LoadImage("MiniMapPlus", SIZE_GALAXY_DOT);
			// The minimap zoom controls load at SIZE_GALAXY_DOT, and the buy queue controls after
			// them load at SIZE_GRID.
			LoadImage("MiniMapMinus", SIZE_GALAXY_DOT);
			LoadImage("ButtonUnload", SIZE_GRID);
			LoadImage("BuyQueueOnce", SIZE_GRID);
			LoadImage("BuyQueueRepeat", SIZE_GRID);
			LoadImage("BuyQueuePlay", SIZE_GRID);
			LoadImage("BuyQueuePause", SIZE_GRID);
			LoadImage("BuyQueueReset", SIZE_GRID);

			//Galaxy Minimap
			LoadImage("MiniMap", 256);
			// MiniMap and MiniMapx2 load at 256 and MiniMapx3 at 512. The blips and flares after
			// them use 8 or 16.
			LoadImage("MiniMapx2", 256);
			LoadImage("MiniMapx3", 512);
			LoadImage("MiniMapArrow", 16);
			LoadImage("MiniMapBlip", 8);
			LoadImage("MiniMapBlipMetal", 8);
			LoadImage("MiniMapBlipCrystal", 8);
			LoadImage("MiniMapFlare", 8);
			LoadImage("MiniMapFlareBorder", 16);
			LoadImage("MiniMapWormhole", 16);
			LoadImage("MiniMapWormholeActive", 16);

			// The three Energy images load at SIZE_GALAXY_DOT.
			LoadImage("Energy1", SIZE_GALAXY_DOT);
			LoadImage("Energy2", SIZE_GALAXY_DOT);
			LoadImage("Energy3", SIZE_GALAXY_DOT);

			LoadImage("AttackedCommandStationButton", SIZE_GRID);

			// The command buttons in this run all share SIZE_GRID.
			LoadImage("ButtonPauseAll", SIZE_GRID);
			LoadImage("ButtonMoveGroup", SIZE_GRID);
			LoadImage("ButtonMoveLone", SIZE_GRID);
			LoadImage("ButtonColony", SIZE_GRID);
			LoadImage("ButtonCommand", SIZE_GRID);
			LoadImage("ButtonEngineer", SIZE_GRID);
			LoadImage("ButtonMobileBuilder", SIZE_GRID);
			LoadImage("ButtonScience", SIZE_GRID);
			LoadImage("ButtonSpaceDock", SIZE_GRID);
			LoadImage("ButtonManufactory", SIZE_GRID);
			LoadImage("ButtonReactors", SIZE_GRID);
			LoadImage("ButtonLowPower", SIZE_GRID);
			LoadImage("ButtonScouts", SIZE_GRID);
			LoadImage("ButtonStarshipConstructor", SIZE_GRID);
			LoadImage("ButtonSelected", SIZE_GRID);
			LoadImage("ButtonBuyBlank", SIZE_GRID);

			// Each panel comes as left, center and right pieces. The small button panel uses top,
			// center and bottom pieces at SIZE_GALAXY_DOT, and MissionBox loads at 128.
			LoadImage("ButtonPanelConnector", SIZE_GRID);
			LoadImage("ButtonPanelLeft", SIZE_GRID);
			LoadImage("ButtonPanelCenter", SIZE_GRID);
			LoadImage("ButtonPanelRight", SIZE_GRID);
			LoadImage("ResourcePanelLeft", SIZE_GRID);
			LoadImage("ResourcePanelCenter", SIZE_GRID);
			LoadImage("ResourcePanelRight", SIZE_GRID);
			LoadImage("ButtonSmallPanelTop", SIZE_GALAXY_DOT);
			LoadImage("ButtonSmallPanelCenter", SIZE_GALAXY_DOT);
			LoadImage("ButtonSmallPanelBottom", SIZE_GALAXY_DOT);
			LoadImage("MissionBox", 128);

			// The galaxy and combat toggle buttons all load at SIZE_GALAXY_DOT.
			LoadImage("ButtonFlare", SIZE_GALAXY_DOT);
			LoadImage("ButtonFlareGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonDisplayGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonGalaxyBlank", SIZE_GALAXY_DOT);
			LoadImage("ButtonDisplayMinimap", SIZE_GALAXY_DOT);
			LoadImage("ButtonFindGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonNotesGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonTotalsGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonCombatNormal", SIZE_GALAXY_DOT);
			LoadImage("ButtonCombatDangerous", SIZE_GALAXY_DOT);

			// Each message button has a Flash variant at the same size.
			LoadImage("ButtonMessage", SIZE_GALAXY_DOT);
			LoadImage("ButtonMessageFlash", SIZE_GALAXY_DOT);
			LoadImage("ButtonMessageGalaxy", SIZE_GALAXY_DOT);
			LoadImage("ButtonMessageGalaxyFlash", SIZE_GALAXY_DOT);

			// Each player marker has a Border variant, all six loaded at 16.
			LoadImage("PlayerAlly", 16);
			LoadImage("PlayerAllyBorder", 16);
			LoadImage("PlayerEnemy", 16);
			LoadImage("PlayerEnemyBorder", 16);
			LoadImage("PlayerMe", 16);
			LoadImage("PlayerMeBorder", 16);

			LoadImage("FlareTiny", SIZE_GALAXY_DOT);

			// The four Flare frames are loaded one call each at 64, not through a loop like the
			// asteroid belts.
			LoadImage("Resources\\Flare\\1", 64);
			LoadImage("Resources\\Flare\\2", 64);
			LoadImage("Resources\\Flare\\3", 64);
			LoadImage("Resources\\Flare\\4", 64);
			// The line images use sizes 1, 4 and 2, the smallest sizes in the method.
			LoadImage("Line", 1);
			LoadImage("LineFuzzy", 4);
			LoadImage("LineFuzzySmall", 2);

			// The logo loads at 512 through LoadImage. The next line is the only call to
			// TryLoadImageFromBase, at 256.
			LoadImage("ZenmevelLogo", 512);
			TryLoadImageFromBase("VendorLogo", 256);

			// The Mark and GroupSize images all load at 8.
			LoadImage("MarkI", 8);
			LoadImage("MarkII", 8);
			LoadImage("MarkIII", 8);
			LoadImage("MarkIV", 8);
			LoadImage("MarkV", 8);

			LoadImage("GroupSize1", 8);
			LoadImage("GroupSize2", 8);
			LoadImage("GroupSize3", 8);
			LoadImage("GroupSize4", 8);
			LoadImage("GroupSize5", 8);

			// The ten ControlGroup images are numbered 0 to 9 at SIZE_GALAXY_DOT, and the Icon set
			// below repeats that numbering.
			LoadImage("ControlGroup0", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup1", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup2", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup3", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup4", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup5", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup6", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup7", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup8", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup9", SIZE_GALAXY_DOT);

			LoadImage("ControlGroup0Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup1Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup2Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup3Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup4Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup5Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup6Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup7Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup8Icon", SIZE_GALAXY_DOT);
			LoadImage("ControlGroup9Icon", SIZE_GALAXY_DOT);

			// In the Border set the digit sits between Icon and Border, as in
			// ControlGroupIcon0Border, while in the Icon set it comes before Icon, as in
			// ControlGroup0Icon.
			LoadImage("ControlGroupIcon0Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon1Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon2Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon3Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon4Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon5Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon6Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon7Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon8Border", SIZE_GALAXY_DOT);
			LoadImage("ControlGroupIcon9Border", SIZE_GALAXY_DOT);

			// The summary frame loads four border edges, four corners and an Inner fill. The
			// military and non-military Inner fills each come in a plain and a 2 variant.
			LoadImage("PlanetarySummary\\BorderN", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\BorderS", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\BorderE", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\BorderW", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\CornerNE", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\CornerNW", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\CornerSE", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\CornerSW", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\Inner", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerFixedMilitary", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerFixedNonMilitary", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerMobileMilitary", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerMobileNonMilitary", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerFixedMilitary2", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerFixedNonMilitary2", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerMobileMilitary2", SIZE_GALAXY_DOT);
			LoadImage("PlanetarySummary\\InnerMobileNonMilitary2", SIZE_GALAXY_DOT);

			// The buy animation loads three numbered frames plus a Queue image, all at SIZE_GRID.
			LoadImage("Buy\\Animation\\1", SIZE_GRID);
			LoadImage("Buy\\Animation\\2", SIZE_GRID);
			LoadImage("Buy\\Animation\\3", SIZE_GRID);
			LoadImage("Buy\\Queue", SIZE_GRID);
			
			// The Tech set starts with its own three animation frames, a Check and a Blank image,
			// then one Unlock image per upgrade, all at SIZE_GRID.
			LoadImage("Tech\\Animation\\1", SIZE_GRID);
			LoadImage("Tech\\Animation\\2", SIZE_GRID);
			LoadImage("Tech\\Animation\\3", SIZE_GRID);
			LoadImage("Tech\\Check", SIZE_GRID);
			LoadImage("Tech\\Blank", SIZE_GRID);
			LoadImage("Tech\\UnlockSensor", SIZE_GRID);
			LoadImage("Tech\\UnlockDecloaker", SIZE_GRID);
			LoadImage("Tech\\UnlockEngineerDroneII", SIZE_GRID);
			LoadImage("Tech\\UnlockEngineerDroneIII", SIZE_GRID);
			LoadImage("Tech\\UnlockTachyonBeamEmitter", SIZE_GRID);
			LoadImage("Tech\\UnlockStealthTachyonBeamEmitter", SIZE_GRID);
			LoadImage("Tech\\UnlockOrbitalCommandStationII", SIZE_GRID);
			LoadImage("Tech\\UnlockOrbitalCommandStationIII", SIZE_GRID);
			LoadImage("Tech\\UnlockOrbitalCommandStationWarpJammer", SIZE_GRID);
			LoadImage("Tech\\UnlockMissileShipII", SIZE_GRID);
			LoadImage("Tech\\UnlockCruiser", SIZE_GRID);
			LoadImage("Tech\\UnlockBomberII", SIZE_GRID);
			LoadImage("Tech\\UnlockBomberIII", SIZE_GRID);
			LoadImage("Tech\\UnlockFlyingFortress", SIZE_GRID);
			LoadImage("Tech\\UnlockSpiderTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockMissileTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockMissileTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockMissileTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockMLRSTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockMLRSTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockLazerTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockLazerTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockLazerTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockHeavyBeamTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockHeavyBeamTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockHeavyBeamTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockHeavyBeamTurretIV", SIZE_GRID);
			LoadImage("Tech\\UnlockLightningTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockLightningTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockLightningTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockGravitationalTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockGravitationalTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockGravitationalTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockRaiderII", SIZE_GRID);
			LoadImage("Tech\\UnlockRaiderIII", SIZE_GRID);
			LoadImage("Tech\\UnlockTractorBeamTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockTractorBeamTurretII", SIZE_GRID);
			LoadImage("Tech\\UnlockTractorBeamTurretIII", SIZE_GRID);
			LoadImage("Tech\\UnlockMobileRepairStation", SIZE_GRID);
			LoadImage("Tech\\UnlockTransportShip", SIZE_GRID);

			// Tech unlock images continue here without the trailing 1, since these upgrades sit
			// outside the Zenith regions.
			LoadImage("Tech\\UnlockCounterNegativeEnergyTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockCounterMissileTurret", SIZE_GRID);
			LoadImage("Tech\\UnlockForceFieldGenerator", SIZE_GRID);
			LoadImage("Tech\\UnlockMobileForceFieldGenerator", SIZE_GRID);
			LoadImage("Tech\\UnlockArmoredScout", SIZE_GRID);
			LoadImage("Tech\\UnlockStealthScout", SIZE_GRID);
			LoadImage("Tech\\UnlockParasiteII", SIZE_GRID);
			LoadImage("Tech\\UnlockParasiteIII", SIZE_GRID);
			LoadImage("Tech\\UnlockSniperII", SIZE_GRID);
			LoadImage("Tech\\UnlockSniperIII", SIZE_GRID);
			LoadImage("Tech\\UnlockLazerGatlingII", SIZE_GRID);
			LoadImage("Tech\\UnlockLazerGatlingIII", SIZE_GRID);
			LoadImage("Tech\\UnlockDeflectorDroneII", SIZE_GRID);
			LoadImage("Tech\\UnlockDeflectorDroneIII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpaceTankII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpaceTankIII", SIZE_GRID);
			LoadImage("Tech\\UnlockVorticularCutlassII", SIZE_GRID);
			LoadImage("Tech\\UnlockVorticularCutlassIII", SIZE_GRID);
			LoadImage("Tech\\UnlockInfiltratorII", SIZE_GRID);
			LoadImage("Tech\\UnlockInfiltratorIII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpiderII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpiderIII", SIZE_GRID);
			LoadImage("Tech\\UnlockZinthStarship", SIZE_GRID);
			LoadImage("Tech\\UnlockRaidStarship", SIZE_GRID);
			LoadImage("Tech\\UnlockRaidStarshipII", SIZE_GRID);
			LoadImage("Tech\\UnlockRaidStarshipIII", SIZE_GRID);
			LoadImage("Tech\\UnlockLeechStarship", SIZE_GRID);
			LoadImage("Tech\\UnlockLeechStarshipII", SIZE_GRID);
			LoadImage("Tech\\UnlockLeechStarshipIII", SIZE_GRID);
			LoadImage("Tech\\UnlockFlagship", SIZE_GRID);
			LoadImage("Tech\\UnlockSpireStarship", SIZE_GRID);
			LoadImage("Tech\\UnlockDreadnought", SIZE_GRID);
			LoadImage("Tech\\UnlockDreadnoughtII", SIZE_GRID);
			LoadImage("Tech\\UnlockDreadnoughtIII", SIZE_GRID);
			LoadImage("Tech\\UnlockFighterII", SIZE_GRID);
			LoadImage("Tech\\UnlockFighterIII", SIZE_GRID);
			LoadImage("Tech\\UnlockArmorShipII", SIZE_GRID);
			LoadImage("Tech\\UnlockArmorShipIII", SIZE_GRID);
			LoadImage("Tech\\UnlockAntiArmorShipII", SIZE_GRID);
			LoadImage("Tech\\UnlockAntiArmorShipIII", SIZE_GRID);
			LoadImage("Tech\\UnlockMLRSII", SIZE_GRID);
			LoadImage("Tech\\UnlockMLRSIII", SIZE_GRID);
			LoadImage("Tech\\UnlockRaptorII", SIZE_GRID);
			LoadImage("Tech\\UnlockRaptorIII", SIZE_GRID);
			LoadImage("Tech\\UnlockAutocannonMinipodII", SIZE_GRID);
			LoadImage("Tech\\UnlockAutocannonMinipodIII", SIZE_GRID);
			LoadImage("Tech\\UnlockShieldBearerII", SIZE_GRID);
			LoadImage("Tech\\UnlockShieldBearerIII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpacePlaneII", SIZE_GRID);
			LoadImage("Tech\\UnlockSpacePlaneIII", SIZE_GRID);
			LoadImage("Tech\\UnlockTeleportRaiderII", SIZE_GRID);
			LoadImage("Tech\\UnlockTeleportRaiderIII", SIZE_GRID);
			LoadImage("Tech\\UnlockTeleportBattleStationII", SIZE_GRID);
			LoadImage("Tech\\UnlockTeleportBattleStationIII", SIZE_GRID);
			LoadImage("Tech\\UnlockBulletproofFighterII", SIZE_GRID);
			LoadImage("Tech\\UnlockBulletproofFighterIII", SIZE_GRID);
			LoadImage("Tech\\UnlockElectricShuttleII", SIZE_GRID);
			LoadImage("Tech\\UnlockElectricShuttleIII", SIZE_GRID);

			// This block mostly pairs II and III unlocks for families whose IV tiers have Ships
			// lists above but no Unlock entry in this run.
			LoadImage("Tech\\UnlockEtherJetII", SIZE_GRID);
			LoadImage("Tech\\UnlockEtherJetIII", SIZE_GRID);
			LoadImage("Tech\\UnlockEyeBotII", SIZE_GRID);
			LoadImage("Tech\\UnlockEyeBotIII", SIZE_GRID);
			LoadImage("Tech\\UnlockHarvesterExoShield", SIZE_GRID);
			LoadImage("Tech\\UnlockMicroFighterII", SIZE_GRID);
			LoadImage("Tech\\UnlockMicroFighterIII", SIZE_GRID);
			LoadImage("Tech\\UnlockMunitionsBoosterII", SIZE_GRID);
			LoadImage("Tech\\UnlockMunitionsBoosterIII", SIZE_GRID);
			LoadImage("Tech\\UnlockVampireClawII", SIZE_GRID);
			LoadImage("Tech\\UnlockVampireClawIII", SIZE_GRID);

			LoadImage("Tech\\UnlockCommandPost", SIZE_GRID);

			LoadImage("Tech\\UnlockControlNode", SIZE_GRID);

			// The three RiotControlStarship unlocks close the non-Zenith Tech set.
			LoadImage("Tech\\UnlockRiotControlStarshipI", SIZE_GRID);
			LoadImage("Tech\\UnlockRiotControlStarshipII", SIZE_GRID);
			LoadImage("Tech\\UnlockRiotControlStarshipIII", SIZE_GRID);
			
			#endregion
			#region Core Images - Zenith upgrades

			// Zenith unlocks pass the trailing 1 and mostly come as II and III pairs per family.
			LoadImage("Tech\\UnlockZenithBombardmentII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithBombardmentIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithAutoBombII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithAutoBombIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockGrenadeLauncherII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockGrenadeLauncherIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithElectricBomberII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithElectricBomberIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockSentinelFrigateII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockSentinelFrigateIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithMirrorII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithMirrorIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithParalyzerII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithParalyzerIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockShieldBoosterII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockShieldBoosterIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithBeamFrigateII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithBeamFrigateIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithChameleonII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithChameleonIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithPolarizerII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithPolarizerIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithViralShredderII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockZenithViralShredderIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockImpulseReactionEmitterII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockImpulseReactionEmitterIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockAcidSprayerII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockAcidSprayerIII", SIZE_GRID, 1);

			// CloakerStarship is the only Zenith family here with an unlock for its first tier as
			// well as II and III.
			LoadImage("Tech\\UnlockCloakerStarship", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockCloakerStarshipII", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockCloakerStarshipIII", SIZE_GRID, 1);

			LoadImage("Tech\\UnlockZenithSpaceTimeManipulator", SIZE_GRID, 1);

			// The two mine unlocks close the Zenith Tech set.
			LoadImage("Tech\\UnlockEMPMine", SIZE_GRID, 1);
			LoadImage("Tech\\UnlockAreaMine", SIZE_GRID, 1); 

			#endregion
			#region Decorations

			// Decoration sizes are fractions of PLANET_MAX_DIAMETER. Junk 1 alone takes a quarter,
			// and the rest are grouped by fraction rather than by number, so their file numbers
			// skip around.
			LoadImage("Junk\\1", PLANET_MAX_DIAMETER / 4);
			LoadImage("Junk\\3", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\5", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\6", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\11", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\19", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\20", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\21", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\22", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\24", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\26", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\28", PLANET_MAX_DIAMETER / 8);
			LoadImage("Junk\\29", PLANET_MAX_DIAMETER / 8);

			// This Junk group takes a sixteenth of the planet diameter.
			LoadImage("Junk\\4", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\13", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\14", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\23", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\27", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\30", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\31", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\32", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\33", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\34", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\35", PLANET_MAX_DIAMETER / 16);
			LoadImage("Junk\\36", PLANET_MAX_DIAMETER / 16);

			// The smallest Junk group takes a thirty-second of the planet diameter.
			LoadImage("Junk\\2", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\7", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\8", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\9", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\10", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\12", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\15", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\16", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\17", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\18", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\25", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\37", PLANET_MAX_DIAMETER / 32);
			LoadImage("Junk\\38", PLANET_MAX_DIAMETER / 32);

			// Rock 8 takes an eighth, Rock 1 and 2 a sixteenth, and Rock 3 to 7 a thirty-second.
			LoadImage("Rock\\8", PLANET_MAX_DIAMETER / 8);
			LoadImage("Rock\\1", PLANET_MAX_DIAMETER / 16);
			LoadImage("Rock\\2", PLANET_MAX_DIAMETER / 16);
			LoadImage("Rock\\3", PLANET_MAX_DIAMETER / 32);
			LoadImage("Rock\\4", PLANET_MAX_DIAMETER / 32);
			LoadImage("Rock\\5", PLANET_MAX_DIAMETER / 32);
			LoadImage("Rock\\6", PLANET_MAX_DIAMETER / 32);
			LoadImage("Rock\\7", PLANET_MAX_DIAMETER / 32);

			// Rock 9 to 12 take a sixty-fourth, the smallest fraction in the method.
			LoadImage("Rock\\9", PLANET_MAX_DIAMETER / 64);
			LoadImage("Rock\\10", PLANET_MAX_DIAMETER / 64);
			LoadImage("Rock\\11", PLANET_MAX_DIAMETER / 64);
			LoadImage("Rock\\12", PLANET_MAX_DIAMETER / 64);

			#endregion
			#region Particle Effects

			// The resource effects load as lists with false. EnergyCapsule and GatherPoint pass 1,
			// 5 and CrystalDeposit passes 1, 3.
			LoadImageList("Resources\\EnergyCapsule\\", 1, 5, SIZE_GRID, false);
			LoadImageList("Resources\\CrystalDeposit\\", 1, 3, SIZE_BULLET, false);
			// The three wormhole effect lists load at 256 with 1, 1, alongside the wormhole icons
			// loaded earlier for the galaxy view.
			LoadImageList("Resources\\Wormhole\\", 1, 1, 256, false);
			LoadImageList("Resources\\WormholeActive\\", 1, 1, 256, false);
			LoadImageList("Resources\\WormholeAI\\", 1, 1, 256, false);
			LoadImageList("Resources\\GatherPoint\\", 1, 5, SIZE_BULLET, false);

			#endregion
			
		}

		
	}
}
