/*
 * Serializer turns objects into bytes or file contents and back with the .NET BinaryFormatter.
 * AICommand is a pooled message made of a type string, a pipe-delimited data string, an integer
 * and an object. ParseDataIntoAILoop applies each message to the shared AILoop.Instance state:
 * "Clear" resets it, "Unit" and "Planet" fill the unit and planet maps, "PlanetSyncComplete" turns
 * the stored planet ids into object links, and the remaining types update players or call
 * AIRouting. AICommandAllocationPool recycles the instances that the Create overloads hand out and
 * that Release takes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace AIWar
{
    public class Serializer
    {
	    /// <summary>
	    /// Serializes into an in-memory stream and returns a copy of its contents, so the result
	    /// does not depend on the stream that is then closed.
	    /// </summary>
	    public static byte[] Serialize( object o )
	    {
		    System.IO.MemoryStream ms = new System.IO.MemoryStream();
		    Serializer.PerformSerialize( o, ms );
		    byte[] retData = ms.ToArray();
		    ms.Close();
		    return retData;
	    }

	    /// <summary>
	    /// Writes at the stream's current position and leaves the stream open, so the caller keeps
	    /// ownership of it and can write more after the object.
	    /// </summary>
	    public static void Serialize( System.IO.FileStream Stream, object o )
	    {
		    Serializer.PerformSerialize( o, Stream );
	    }

	    /// <summary>
	    /// Reads a single object from the start of the array; any bytes after the first serialized
	    /// graph are ignored.
	    /// </summary>
	    public static object Deserialize( byte[] Data )
	    {
		    System.IO.MemoryStream ms = new System.IO.MemoryStream( Data );
		    object retData = Serializer.PerformDeserialize( ms );
		    ms.Close();
		    return retData;
	    }

	    /// <summary>
	    /// Reads one object from the stream's current position and leaves the stream open; the
	    /// caller casts the result to the type it expects.
	    /// </summary>
	    public static object Deserialize( System.IO.FileStream Stream )
	    {
		    return Serializer.PerformDeserialize( Stream );
	    }

	    /// <summary>
	    /// BinaryFormatter needs every type in the object graph to be marked serializable,
	    /// otherwise Serialize throws.
	    /// </summary>
	    private static void PerformSerialize( object o, System.IO.Stream Stream )
	    {
		    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

		    bf.Serialize( Stream, o );
	    }

	    private static object PerformDeserialize( System.IO.Stream Stream )
	    {
		    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

		    return bf.Deserialize( Stream );
	    }

    }
    /// <summary>
    /// Each command carries its arguments in four loose fields, and every command type reads a
    /// different subset of them; instances are reused through the pool, so a caller must not keep
    /// using one after Release.
    /// </summary>
    public class AICommand
    {
	    public string CommandType;
	    public string CommandData;
	    public int    CommandInteger;
        public object CommandObject;

        /// <summary>
        /// Every Create overload sets all four fields, so a recycled instance never carries stale
        /// values from its previous use.
        /// </summary>
        public static AICommand Create( string CommandType )
        {
            AICommand item = AICommand.pool.GetNextFreeItem();
            item.CommandType = CommandType;
            item.CommandData = null;
            item.CommandInteger = 0;
            item.CommandObject = null;

            return item;
        }
        public static AICommand Create( string CommandType, string CommandData )
        {
            AICommand item = AICommand.pool.GetNextFreeItem();
            item.CommandType = CommandType;
            item.CommandData = CommandData;
            item.CommandInteger = 0;
            item.CommandObject = null;

            return item;
        }
        public static AICommand Create( string CommandType, string CommandData, int CommandInteger)
        {
            AICommand item = AICommand.pool.GetNextFreeItem();
            item.CommandType    = CommandType;
            item.CommandData    = CommandData;
            item.CommandInteger = CommandInteger;
            item.CommandObject  = null;

            return item;
        }
        public static AICommand Create(string CommandType, int CommandInteger, object CommandObject)
        {
            AICommand item = AICommand.pool.GetNextFreeItem();
            item.CommandType    = CommandType;
            item.CommandData    = null;
            item.CommandInteger = CommandInteger;
            item.CommandObject  = CommandObject;

            return item;
        }
        /// <summary>
        /// Returns the command to the shared pool, which clears its references so that the data and
        /// object it carried can be collected.
        /// </summary>
        public static void Release( AICommand itemToRelease )
        {
            AICommand.pool.Release( itemToRelease );
        }
	    public AICommand()
	    {
		    CommandType = null;
		    CommandData = null;
		    CommandInteger = 0;
            CommandObject = null;
	    }
	    /// <summary>
	    /// Applies the command to AILoop.Instance. A null type is ignored. Most types return early
	    /// when CommandData is null. Cases that index players[CommandInteger] directly need that
	    /// player slot to be filled before the command arrives.
	    /// </summary>
	    public void ParseDataIntoAILoop()
	    {
		    if( CommandType == null )
		    {
			    return;
		    }
		    switch( this.CommandType )
		    {
			    case "Clear":
				    AILoop.Instance.globalPlanetsInternal.Clear();
				    AILoop.Instance.globalUnitsInternal.Clear();

				    AILoop.Instance.GameSecond			= 0;
				    AILoop.Instance.CanDoTurnCommands	= false;
				    AILoop.Instance.GameTurn			= 0;

                    // Resets the command counters to their starting pair, 1 and 2; "AITurn" later
                    // only moves LastAICommand upward from here.
                    AILoop.Instance.LastAICommand       = 1;
                    AILoop.Instance.NextAICommand       = 2;
				    // Player slots are set to null rather than removed, so the array keeps its
				    // length and later commands must fill the slots again.
				    for( int i = 0; i < AILoop.Instance.players.Length; i++ )
				    {
					    AILoop.Instance.players[i] = null;
				    }
				    break;
                #region Timeline
			    case "AITurn":		
				    if( this.CommandData == null )
				    {
					    return;
				    }
				    // Data layout: game second | AI command number | total score | human player
				    // count | player with min score | player with max score | max score; the game
				    // turn travels in CommandInteger.
				    string[] parts = CommandData.Split( '|' );

				    AILoop.Instance.CanDoTurnCommands	= true;
				    AILoop.Instance.GameTurn			= (int)this.CommandInteger;
				    AILoop.Instance.GameSecond			= Convert.ToInt32( parts[ 0 ] );

				    int AICommand = Convert.ToInt32( parts[ 1 ] );
				    // LastAICommand only ever grows: with a stored value of 7, an incoming 5
				    // leaves it at 7 and an incoming 9 raises it to 9.
				    if( AICommand > AILoop.Instance.LastAICommand )
				    {
					    AILoop.Instance.LastAICommand	= AICommand;
				    }

                    AILoop.Instance.TotalPlayerScore    = Convert.ToInt32(parts[2]);
                    AILoop.Instance.HumanPlayerCount    = Convert.ToInt32(parts[3]);
                    // Integer division, so a total of 250 over 3 humans gives 83; a human player
                    // count of 0 throws DivideByZeroException.
                    AILoop.Instance.AveragePlayerScore  = AILoop.Instance.TotalPlayerScore / AILoop.Instance.HumanPlayerCount;

                    AILoop.Instance.PlayerWithMinScore  = Convert.ToInt32(parts[4]);
                    AILoop.Instance.PlayerWithMaxScore  = Convert.ToInt32(parts[5]);
                    AILoop.Instance.MaxPlayerScore      = Convert.ToInt32(parts[6]);
                    break;
                case "Tech":
                    if(this.CommandData == null)
                    {
                        return;
                    }
                    AILoop.Instance.players[this.CommandInteger].OnTech((TechType)Convert.ToInt32(CommandData));
                    break;
                case "AIBuyWave":
                    // CommandObject must already hold a Dictionary<BuyCategory, Buy>; any other
                    // type throws InvalidCastException, and null simply clears the player's table.
                    AILoop.Instance.players[this.CommandInteger].AIBuyCategoriesWave = (Dictionary<BuyCategory, Buy>)CommandObject;
                    break;
                case "AIBuyBase":
                    AILoop.Instance.players[this.CommandInteger].AIBuyCategoriesBase = (Dictionary<BuyCategory, Buy>)CommandObject;
                    break;
                case "ShipType":
                    if(this.CommandData == null)
                    {
                        return;
                    }
                    AILoop.Instance.players[this.CommandInteger].OnBonusShipType((ShipType)Convert.ToInt32(CommandData));
                    break;
                #endregion
                #region WorldState
			    case "Unit":
				    // CommandInteger is the unit id. An unknown id creates the unit and registers
				    // it in the global map before its state is read.
				    AIUnit unit = AILoop.Instance.TryGetAIUnit( this.CommandInteger );
				    bool unitIsNew = false;
				    if( unit == null )
				    {
					    unit = new AIUnit( this.CommandInteger );
					    AILoop.Instance.globalUnitsInternal[ this.CommandInteger ] = unit;
					    unitIsNew = true;
				    }
				    unit.ReadStateAtAI( (AIUnit.AIUnitData)this.CommandObject );
				    // Drops the reference so that the pooled command does not keep the unit data
				    // alive.
				    this.CommandObject = null;
				    // Only a newly created unit that has an owner (PlayerNumber >= 0) is added to
				    // its player; an update to an existing unit does not add it to a player again.
				    if( unitIsNew && unit.PlayerNumber >= 0 )
				    {
					    AILoop.Instance.players[ unit.PlayerNumber ].AddShip( unit );
				    }
                    break;
			    case "RemoveUnit":
				    AIUnit removingUnit = AILoop.Instance.TryGetAIUnit( this.CommandInteger );
				    if( removingUnit == null )
				    {
					    break;
				    }
				    // The planet number is set to -1 before the unit leaves the map, so anything
				    // still holding the unit sees it as being on no planet. An unknown id is
				    // ignored.
				    removingUnit.PlanetNumber = -1;
				    AILoop.Instance.globalUnitsInternal.Remove( this.CommandInteger );
				    if( removingUnit.PlayerNumber >= 0 )
				    {
					    AILoop.Instance.players[ removingUnit.PlayerNumber ].RemoveShip( removingUnit );
				    }
                    break;
			    case "Planet":
				    // Same find-or-create pattern as "Unit", keyed by planet number in
				    // CommandInteger; the planet's links stay as raw ids until
				    // "PlanetSyncComplete".
				    AIPlanet planet = AILoop.Instance.TryGetAIPlanet( this.CommandInteger );
				    if( planet == null )
				    {
					    planet = new AIPlanet( this.CommandInteger );
					    AILoop.Instance.globalPlanetsInternal[ this.CommandInteger ] = planet;
				    }
				    planet.ReadStateAtAI( (AIPlanet.AIPlanetData)this.CommandObject );
                    break;
            #endregion
			    // Runs after every planet has been sent, because links can only be resolved to
			    // objects once the target planets exist in the map.
			    case "PlanetSyncComplete":
				    foreach( AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values )
				    {
					    foreach( int linkedPlanetID in p.WorkingLinkedPlanetIds )
					    {
						    // From each planet, only links to planets with a number no greater
						    // than its own are added, so a pair that lists each other is linked
						    // once, from the higher-numbered planet.
						    if( linkedPlanetID > p.PlanetNumber )
						    {
							    continue;
						    }
						    AIPlanet linkedPlanet = AILoop.Instance.TryGetAIPlanet( linkedPlanetID );
						    if( linkedPlanet != null )
						    {
							    p.AddLinkedPlanet( linkedPlanet );
						    }
					    }
					    // Clearing the ids makes a repeated sync message add nothing twice.
					    p.WorkingLinkedPlanetIds.Clear();

					    foreach( AIPlanet.AIPlanetWormhole wh in p.Wormholes )
					    {
						    if( wh == null )
						    {
							    continue;
						    }
						    // A wormhole whose target id is not in the map keeps its previous
						    // LinkedPlanet.
						    AIPlanet whPlanet = AILoop.Instance.TryGetAIPlanet( wh.LinkedPlanetID );
						    if( whPlanet != null )
						    {
							    wh.LinkedPlanet = whPlanet;
						    }
					    }
				    }
                    break;
                #region Controller Specific
			    case "PlanetControl":
                    if(this.CommandData == null)
                    {
                        return;
                    }
				    // Data layout: controlling player | home-planet flag; the flag goes through
				    // Convert.ToBoolean, so it must read "True" or "False" (case-insensitive),
				    // otherwise FormatException is thrown.
				    string[] controlParts		= this.CommandData.Split( '|' );
				    AIPlanet capturedPlanet		= AILoop.Instance.TryGetAIPlanet( this.CommandInteger );
				    if( capturedPlanet == null )
				    {
					    break;
				    }
				    capturedPlanet.ControllingPlayer = Convert.ToInt32( controlParts[ 0 ] );
				    capturedPlanet.IsHomePlanet       = Convert.ToBoolean( controlParts[ 1 ] );
                    break;
			    case "SendWave":
                    #region SendWave
                    if(this.CommandData == null)
                    {
                        return;
                    }
				    // Fields 0 to 3 are integers passed straight through, field 4 is the AI
				    // modifier string and field 5 is a raw Int64 that becomes an FInt; the
				    // modifiers decide which wave builder runs.
				    string[] waveParts					= CommandData.Split( '|' );
				    Dictionary<AIModifier, bool> modOptions = new Dictionary<AIModifier, bool>();
				    CurrentOptions.GetAIModsFromString( modOptions, waveParts[ 4 ] );

				    if( modOptions.ContainsKey( AIModifier.Schizophrenic) )
				    {
					    AIRouting.CreateSchizophrenicWaves(
						    Convert.ToInt32( waveParts[ 0 ] ),
						    Convert.ToInt32( waveParts[ 1 ] ),
						    Convert.ToInt32( waveParts[ 2 ] ),
						    Convert.ToInt32( waveParts[ 3 ] ),
						    FInt.Create(Convert.ToInt64( waveParts[ 5 ]), false),
						    modOptions );
				    }
				    else
				    {
					    AIRouting.CreateStandardWaves(
						    Convert.ToInt32( waveParts[ 0 ] ),
						    Convert.ToInt32( waveParts[ 1 ] ),
						    Convert.ToInt32( waveParts[ 2 ] ),
						    Convert.ToInt32( waveParts[ 3 ] ),
						    FInt.Create(Convert.ToInt64( waveParts[ 5 ]), false),
						    modOptions );
				    }
                    break;
                    #endregion
			    case "SendReinforcements":
                #region SendReinforcements
                    if(this.CommandData == null)
                    {
                        return;
                    }
                    // Five integer fields are passed through in order, with the final flag fixed
                    // to false.
                    string[] cleanupParts = CommandData.Split( '|' );
				    AIRouting.SendReinforcements(
					    Convert.ToInt32( cleanupParts[ 0 ] ),
					    Convert.ToInt32( cleanupParts[ 1 ] ),
					    Convert.ToInt32( cleanupParts[ 2 ] ),
					    Convert.ToInt32( cleanupParts[ 3 ] ),
					    Convert.ToInt32( cleanupParts[ 4 ]),
					    false );
				    break;
                #endregion
			    case "SendReinforcementsToPlanet":
                    if(this.CommandData == null)
                    {
                        return;
                    }
				    // Field 0 is the player index and field 4 the target planet; fields 1 to 3 go
				    // to the router. Commands are dropped when the slot is empty, the player is
				    // not AI-typed or the planet is unknown.
				    string[] cleanupParts2		= CommandData.Split( '|' );
				    AIPlayer aiPlayer1			= AILoop.Instance.players[ Convert.ToInt32( cleanupParts2[ 0 ] ) ];
				    if( aiPlayer1 == null || aiPlayer1.Type != PlayerType.AI )
				    {
					    break;
				    }
				    int toPlanetID			= Convert.ToInt32( cleanupParts2[ 4 ] );
				    AIPlanet toPlanet		= AILoop.Instance.TryGetAIPlanet( toPlanetID );
				    if( toPlanet == null )
				    {
					    break;
				    }
				    AIRouting.SendReinforcementsToPlanet(
					    aiPlayer1,
					    toPlanet,
					    Convert.ToInt32( cleanupParts2[ 1 ] ),
					    Convert.ToInt32( cleanupParts2[ 2 ] ),
					    Convert.ToInt32( cleanupParts2[ 3 ]) );
				    break;
			    case "SendMixedWaveToPlanet":
                    if(this.CommandData == null)
                    {
                        return;
                    }
				    // Field 0 is the player, 4 the target planet, 5 the source planet, 1 to 3
				    // integers and 6 a raw Int64 for the FInt. The command is dropped when the
				    // player is not AI or either planet is missing.
				    string[] CreateMixedWaveToPlanetParts			= this.CommandData.Split( '|' );
				    AIPlayer AICreateMixedWaveToPlanetsPlayer1		= AILoop.Instance.players[ Convert.ToInt32( CreateMixedWaveToPlanetParts[ 0 ] ) ];
				    if( AICreateMixedWaveToPlanetsPlayer1 == null || AICreateMixedWaveToPlanetsPlayer1.Type != PlayerType.AI )
				    {
					    break;
				    }
				    int ToPlanetIDForMixedWave              = Convert.ToInt32( CreateMixedWaveToPlanetParts[ 4 ] );
				    int FromPlanetIDForCreateMixedWaveToPlanet = Convert.ToInt32( CreateMixedWaveToPlanetParts[ 5 ] );
				    AIPlanet AICreateMixedWaveToPlanetToPlanet  = AILoop.Instance.TryGetAIPlanet( ToPlanetIDForMixedWave );
				    AIPlanet AICreateMixedWaveToPlanetFromPlanet = AILoop.Instance.TryGetAIPlanet( FromPlanetIDForCreateMixedWaveToPlanet );
				    if( AICreateMixedWaveToPlanetToPlanet == null || AICreateMixedWaveToPlanetFromPlanet == null )
				    {
					    break;
				    }
				    AIRouting.CreateMixedWaveToPlanet(
					    AICreateMixedWaveToPlanetsPlayer1,
					    AICreateMixedWaveToPlanetFromPlanet,
					    AICreateMixedWaveToPlanetToPlanet,
					    Convert.ToInt32( CreateMixedWaveToPlanetParts[ 1 ] ),
					    false,
					    Convert.ToInt32( CreateMixedWaveToPlanetParts[ 2 ] ),
					    Convert.ToInt32( CreateMixedWaveToPlanetParts[ 3 ] ),
					    FInt.Create(Convert.ToInt64( CreateMixedWaveToPlanetParts[ 6 ]), false),
					    true);
				    break;
                #endregion
			    // An unknown type throws. The position of default among the cases does not affect
			    // matching, so "FullSyncComplete" is still accepted as a no-op.
			    default:
				    throw new Exception( "Unknown AICommand " + this.CommandType );
                case "FullSyncComplete":
				    break;

		    }
	    }
        /// <summary>
        /// A single static pool shared by every Create and Release call.
        /// </summary>
        private static readonly AICommandAllocationPool pool = new AICommandAllocationPool();
    }

    public class AICommandAllocationPool
    {
	    /// <summary>
	    /// The constant is used by the field initializer above its declaration, which is legal
	    /// because a const is resolved at compile time.
	    /// </summary>
	    private PoolList<AICommand> releasedItems = new PoolList<AICommand>( MAXIMUM_POOL_SIZE );
	    private const int MAXIMUM_POOL_SIZE = 20000;
	    /// <summary>
	    /// Prefers a released instance and resets all four fields on it; otherwise it allocates a
	    /// new one.
	    /// </summary>
	    public AICommand GetNextFreeItem() 
	    {
		    AICommand returnValue						= this.releasedItems.GetAndRemoveItem();
		    if( returnValue != null )
		    {
			    returnValue.CommandType					= null;
                returnValue.CommandData                 = null;
                returnValue.CommandInteger              = 0;
                returnValue.CommandObject               = null;
                return returnValue;
		    }

		    returnValue									= new AICommand();
		    return returnValue;
	    }
	
	    /// <summary>
	    /// A null argument is ignored. CommandInteger is not cleared here but is reset when the
	    /// item is handed out again.
	    /// </summary>
	    public void Release( AICommand itemBeingReleased ) 
	    {
		    if( itemBeingReleased == null )
		    {
			    return;
		    }
		    itemBeingReleased.CommandObject				= null;
		    itemBeingReleased.CommandType				= null;
		    itemBeingReleased.CommandData				= null;
		    this.releasedItems.AddItem( itemBeingReleased );
	    }
    }
}
