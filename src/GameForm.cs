/*
 * Part of the main game form, holding the running game's shared state and the host's network
 * message handling. A set of static comparisons orders planets, unit types, inbound waves and
 * number pairs for sorting elsewhere. Disconnect callbacks decide from RunStatus whether to reset
 * a player, mark them offline or drop the client back to the start screen with an error.
 * ServerReceivingData is the host's entry point for every client message: it splits
 * "type|payload", relays lobby and chat traffic, enforces planet-control ownership and gathers
 * turn commands into ServerCommands after giving object-creating commands server-allocated
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;
using AIWar.Windows;
using Kjs.AppLife.Update.Controller;

namespace AIWar
{
    public partial class GameForm : Form
    {
        private const int MAX_ONSCREEN_ALERTS = 32;
        private const int ALERT_HEIGHT = 16;

        public bool HasJustLoaded;
        private int LastFullAISyncGameSecond;

        /// <summary>
        /// Win32 LoadCursorFromFile from User32, which loads a cursor from a file path and returns
        /// its handle, or IntPtr.Zero if the load fails.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr LoadCursorFromFile(String str);

        public bool HadButtonMouseOver;
        public ForegroundObjectType ShipPlacementModeType;
        public ForegroundUnitType FindShipType;
        public bool IsFindByShipShipType;
        public ShipType FindShipShipType;
        public bool HadDoubleClick;
        public bool SkipNextMouseUp;
        public bool IsMouseDownLeft;
        public bool IsMouseDownRight;
        public bool IsMouseDownMiddle;
        public bool IsMouseDownLeftOnEmpty;
        public bool IsMouseDownGalaxyView;
        private bool lastZoomOut;
        public bool RelativeStrengthsSameLevel;
        public bool IsExportingUnitRelativeChart;
        private Player[] relativeExportPlayers;
        private int unitTypesForExportTimer;
        private bool isUnitRelativeExportActive;
        private bool isCheckingUnitRelativeExport;
        private int ShipsAdded1, ShipsAdded2, UnitTypesForExportCount, UnitTypesExportedCount, UnitTypesNumberOfCores, UnitTypesCoreIndex;
        private bool UnitRelativeHasFinished;

        public Sprite sprite;
        public Direct3DRenderer renderer;

        public bool LastShipPlacementModeRed;
        public ForegroundObject LastShipPlacementModeHarvestPoint;

        public bool DebugOutputOn;
        public bool NetworkOutputOn;
        public bool IsRendering;
        public bool ShowGalaxyView;
        public bool CanTech;
        public bool CanBuy;
        public bool CanUnload;
        public bool CanGive;
        public bool SelectedChanged;
        public bool ShipPauseChanged;
        public int LastMessageYOffset;
        public int LastWaveInfoGameSecond;
        public bool YesNoNOnlyExits;
        public EventHandler YesNoCallback;
        public ForegroundObject objectWithCursorOver;
        public int SelectionRectangleAllMy;
        public int SelectionRectangleAllAllied;
        public int SelectionRectangleAllEnemy;
        public int SelectionRectangleMilitaryMy;
        public int SelectionRectangleMilitaryAllied;
        public int SelectionRectangleMilitaryEnemy;

        public FoWVisibilityType currentVis;
        public int BaseInfoY;
        public GameButton FirstVisibleGameButton;

        public int PlayerTotalPlanetCountDisplay;
        public int EnemyAttackingPlanetCountDisplay;
        public int EnemyThreateningCountDisplay;
        public int EnemyAttackingCountDisplay;
        public int EnemyWaveCountDisplay;
        private int CurrentlyValidAlerts;
        private System.ComponentModel.IContainer components;

        public UpdateController updateControllerAIWar;
        public UpdateController updateControllerBeta;
        public UpdateController updateControllerZenith;
        public Dictionary<Planet, List<Planet>> lastPlanetPaths;
        public int LastPlanetPathsGameSecond;
        public bool HasToggledCombatStyle;
        public int LastResourceGameSecond;
        public int GameSecond;
        public int GameSecondCycleCount;

        public int NextServerGameSecond;
        public int ProcessingTurn;
        public int ProcessCycle;
        public int CurrentCyclesPerTurn;
        public bool WasMusicJustEnabled;
        public int GlobalLastFGObjectNumber;
        public int LastAICommand;
        /// <summary>
        /// ConsecutiveTurnCount of zero or less makes a client-side disconnect during Running or
        /// Paused show the error screen, and makes a full-sync request target only the requesting
        /// player.
        /// </summary>
        public int ConsecutiveTurnCount;
        /// <summary>
        /// Sums the signed deltas from every S_RequestSpeedChange message, so requests of +1 and
        /// then -2 leave a net offset of -1.
        /// </summary>
        public int ServerNextGameSpeedOffset;
        public int AddedNetworkCycles;
        public int FrameSkip;
        public int CurrentFramesSkipped;
        public int LastAutoSaveGameSecond;
        public int LastAchievementsGameSecond;
        public bool WaitingOnNextTurn;
        public bool DisconnectedFromServer;
        /// <summary>
        /// Read by ClientDisconnectedFromServer: while it is set, a disconnect during play always
        /// shows the error, and it is cleared when the game returns to the start screen.
        /// </summary>
        public bool FreezeGameLoop;
        public bool IsLoadingSavegame;

        public int LastProcessCycleMS;
        public int MaxProcessCycleMS;
        public int MaxProcessCycleCycle;
        public int LastMoveOtherCycleMS;
        public int MaxMoveOtherCycleMS;
        public int LastCollisionCycleMS;
        public int MaxCollisionCycleMS;
        public int LastMusicCycleMS;
        public int MaxMusicCycleMS;
        public int TotalTurnProcessCycleMS;
        public int AvgTurnProcessCycleMS;

        public int LastRenderMS;
        public int MaxRenderMS;
        public int LastCommandMS;
        public int MaxCommandMS;
        public int TotalTurnRenderMS;
        public int AvgTurnRenderMS;

        public int LastTurnFullMS;
        public int MaxTurnFullMS;
        public int LastTurnPartMS;
        public int MaxTurnPartMS;

        public Tutorial CurrentTutorial;
        public RunStatus RunStatus;
        public bool IsGameOver;
        public bool HasGameOverMusicFinished;
        public Point AdjustedCursorPosition;
        public bool IsRunningCycle;
        public int missingTurnCount;
        public int maxMissingTurnCount;
        public int CollisionsSoFar;
        public bool IsPausing;
        private int NumberOtherMovingObjects;
        public int NumberAIGuardingShips;
        public int NumberAISpecialForcesShips;
        public int NumberAIFreeShips;
        public int NumberAIColdStorageShips;
        public int NumberOutstandingCollisions;
        public int NumberAIAstroTrains;
        public int NumberAIAstroTrainsMoving;
        public Direction gameStartDirection;
        public GameSettings GameSettings;
        public Dictionary<int, ForegroundObject> globalFgObjectsInternal;
        private Dictionary<string, GameImage> gameImages;
        public Dictionary<string, GameSoundGroup> sounds;

        public List<string> musicList;
        public List<string> musicRemainingList;
        public GameMusic currentMusic;

        public List<GameButton[]> ButtonRows;
        public GameButton[] ButtonRow0;
        public int ButtonSelectedIndex;
        public int ButtonGiveIndex;
        public GameButton BuyTechButton;        
        public GameListbox PopupListbox;

        public List<Planet> planets;
        public Player[] players;
        public List<JournalEntry> JournalEntries;
        public bool IsGameHost;
        
        public int GlobalShipCount;

        /// <summary>
        /// Orders planets ascending by OwnerSort; planets with equal OwnerSort compare as 0, so
        /// their relative order after a sort is not fixed.
        /// </summary>
        private static Comparison<Planet> PlanetOwnerSortComparison = delegate(Planet p1, Planet p2) { return p1.OwnerSort.CompareTo(p2.OwnerSort);};

        private Planet currentPlanet;
        private Planet currentPlanetLobby;
        /// <summary>
        /// Returns the distance from the first object to the second, doubled when the second can
        /// move, and truncated to int; a target 100 away scores 100 if stationary and 200 if
        /// mobile, so stationary candidates score lower.
        /// </summary>
        private static Comparison<ForegroundObject> ChaseTargetDistanceComparison = delegate(ForegroundObject observer, ForegroundObject possibleChasedObject) {
                double num = 1.0;
                if (possibleChasedObject.UnitData.MoveSpeed > 0)
                {           
                    num = 2.0;
                }
                return (int)(observer.DistanceFrom(possibleChasedObject) * num);
            };
        /// <summary>
        /// Same as the chase version but returns the raw DistanceFrom value, with no weighting for
        /// whether the second object can move.
        /// </summary>
        private static Comparison<ForegroundObject> DistanceComparison = delegate(ForegroundObject observer, ForegroundObject possibleChasedObject) { return observer.DistanceFrom(possibleChasedObject); };
        private Planet hoverPlanet;
        private bool HasCheckedForTagTeamerAI;
        private bool RawHasTagTeamerAI;
        public GalaxyDisplayMode GalaxyDisplay;
        public GalaxyDisplayFilter GalaxyFilter;
        public MiniMapDisplayMode MiniMapDisplay;        
        
        /// <summary>
        /// Level-0 types sort before all others, among themselves by tech and then secondary
        /// ability; other types group by hull, then by tech, then by primary ability, so each
        /// hull's variants sit together.
        /// </summary>
        private static Comparison<ForegroundUnitType> UnitTypeByHullComparison = delegate(ForegroundUnitType type1, ForegroundUnitType type2) {
                    if (type1.ShipLevel == 0)
                    {
                        if (type2.ShipLevel != 0)
                        {
                            return -1;
                        }
                        if (type1.ShipTech != type2.ShipTech)
                        {
                            return type1.ShipTech.CompareTo(type2.ShipTech);
                        }
                        return type1.ShipAbility2.CompareTo(type2.ShipAbility2);
                    }
                    if (type2.ShipLevel == 0)
                    {
                        return 1;
                    }
                    // Within a hull, different techs: level 3 sorts after every other level, and
                    // when the first type is level 2 the tech order is reversed; e.g. two level-2
                    // types with techs ranked 1 and 4 put the tech-4 type first.
                    if (type1.ShipHull != type2.ShipHull)
                    {
                        return type1.ShipHull.CompareTo(type2.ShipHull);
                    }
                    if (type1.ShipTech != type2.ShipTech)
                    {
                        if (type1.ShipLevel == 3 && type2.ShipLevel != 3)
                        {
                            return 1;
                        }
                        if (type1.ShipLevel != 3 && type2.ShipLevel == 3)
                        {
                            return -1;
                        }
                        if (type1.ShipLevel == 2)
                        {
                            return -(type1.ShipTech.CompareTo(type2.ShipTech));
                        }
                        return type1.ShipTech.CompareTo(type2.ShipTech);
                    }
                    // Same hull and same tech: a level-3 type comes before a level-2 one, and
                    // anything else falls back to primary ability order.
                    if (type1.ShipLevel == 2 && type2.ShipLevel == 3)
                    {
                        return 1;
                    }
                    if (type1.ShipLevel == 3 && type2.ShipLevel == 2)
                    {
                        return -1;
                    }
                    return type1.ShipAbility.CompareTo(type2.ShipAbility);
            };

        /// <summary>
        /// Same level-0-first rule as the hull ordering, but here tech and level decide before
        /// hull, so types group by tech across hulls; a missing ability (ShipAbility.None) is
        /// pushed after any real ability.
        /// </summary>
        private static Comparison<ForegroundUnitType> UnitTypeByTechComparison = delegate(ForegroundUnitType type1, ForegroundUnitType type2) {
                    if (type1.ShipLevel == 0)
                    {
                        if (type2.ShipLevel != 0)
                        {
                            return -1;
                        }
                        if (type1.ShipTech != type2.ShipTech)
                        {
                            return type1.ShipTech.CompareTo(type2.ShipTech);
                        }
                        // Equal secondary abilities return 0 here, so the None check below only
                        // runs when exactly one or neither side is None.
                        if (type1.ShipAbility2 == type2.ShipAbility2)
                        {
                            return 0;
                        }
                        if (type1.ShipAbility2 == ShipAbility.None)
                        {
                            return 1;
                        }
                        if (type2.ShipAbility2 == ShipAbility.None)
                        {
                            return -1;
                        }
                        return type1.ShipAbility2.CompareTo(type2.ShipAbility2);
                    }
                    if (type2.ShipLevel == 0)
                    {
                        return 1;
                    }
                    if (type1.ShipTech != type2.ShipTech)
                    {
                        if (type1.ShipLevel == 3 && type2.ShipLevel != 3)
                        {
                            return 1;
                        }
                        if (type1.ShipLevel != 3 && type2.ShipLevel == 3)
                        {
                            return -1;
                        }
                        if (type1.ShipLevel == 2)
                        {
                            return -(type1.ShipTech.CompareTo(type2.ShipTech));
                        }
                        return type1.ShipTech.CompareTo(type2.ShipTech);
                    }
                    if (type1.ShipLevel == 2 && type2.ShipLevel == 3)
                    {
                        return 1;
                    }
                    if (type1.ShipLevel == 3 && type2.ShipLevel == 2)
                    {
                        return -1;
                    }
                    // Hull is only a tie-breaker here, used once tech and level have not settled
                    // the order.
                    if (type1.ShipHull != type2.ShipHull)
                    {
                        return type1.ShipHull.CompareTo(type2.ShipHull);
                    }
                    if (type1.ShipAbility == type2.ShipAbility)
                    {
                        return 0;
                    }
                    if (type1.ShipAbility == ShipAbility.None)
                    {
                        return 1;
                    }
                    if (type2.ShipAbility == ShipAbility.None)
                    {
                        return -1;
                    }
                    return type1.ShipAbility.CompareTo(type2.ShipAbility);
            };

        /// <summary>
        /// Like the hull ordering, but ShipTech.None and ShipAbility.None always sort after real
        /// values; level-0 types with equal tech fall through to the shared primary-ability checks
        /// at the end rather than comparing secondary ability.
        /// </summary>
        private static Comparison<ForegroundUnitType> UnitTypeNoneLastComparison = delegate(ForegroundUnitType type1, ForegroundUnitType type2) {
                    if (type1.ShipLevel == 0)
                    {
                        if (type2.ShipLevel != 0)
                        {
                            return -1;
                        }
                        if (type1.ShipTech != type2.ShipTech)
                        {
                            if (type1.ShipTech == ShipTech.None)
                            {
                                return 1;
                            }
                            if (type2.ShipTech == ShipTech.None)
                            {
                                return -1;
                            }
                            return type1.ShipTech.CompareTo(type2.ShipTech);
                        }
                    }
                    else
                    {
                        if (type2.ShipLevel == 0)
                        {
                            return 1;
                        }
                        if (type1.ShipHull != type2.ShipHull)
                        {
                            return type1.ShipHull.CompareTo(type2.ShipHull);
                        }
                        // Level 3 still sorts after other levels before the None rule is applied,
                        // so a level-3 type with real tech comes after a level-2 type with no
                        // tech.
                        if (type1.ShipTech != type2.ShipTech)
                        {
                            if (type1.ShipLevel == 3 && type2.ShipLevel != 3)
                            {
                                return 1;
                            }
                            if (type1.ShipLevel != 3 && type2.ShipLevel == 3)
                            {
                                return -1;
                            }
                            if (type1.ShipTech == ShipTech.None)
                            {
                                return 1;
                            }
                            if (type2.ShipTech == ShipTech.None)
                            {
                                return -1;
                            }
                            return type1.ShipTech.CompareTo(type2.ShipTech);
                        }
                        if (type1.ShipLevel == 2 && type2.ShipLevel == 3)
                        {
                            return 1;
                        }
                        if (type1.ShipLevel == 3 && type2.ShipLevel == 2)
                        {
                            return -1;
                        }
                    }
                    // Shared tail for both branches: equal abilities tie, and a None ability goes
                    // after any other ability.
                    if (type1.ShipAbility == type2.ShipAbility)
                    {
                        return 0;
                    }
                    if (type1.ShipAbility == ShipAbility.None)
                    {
                        return 1;
                    }
                    if (type2.ShipAbility == ShipAbility.None)
                    {
                        return -1;
                    }
                    return type1.ShipAbility.CompareTo(type2.ShipAbility);
            };

        /// <summary>
        /// Sorts waves by their owner's OwnershipNumberSort, looked up through GameForm.Instance;
        /// it needs Instance and its players array set, and each wave's OwnerNumber must be a valid
        /// index.
        /// </summary>
        private static Comparison<InboundWave> InboundWaveOwnerComparison = delegate(InboundWave wave1, InboundWave wave2) {
                return GameForm.Instance.players[wave1.OwnerNumber].OwnershipNumberSort.CompareTo(GameForm.Instance.players[wave2.OwnerNumber].OwnershipNumberSort);
        };        

        /// <summary>
        /// Descending by the long value: pairs (1, 50) and (2, 80) sort as (2, 80) then (1, 50).
        /// </summary>
        private static Comparison<Pair<int, long>> PairSecondDescendingComparison = delegate(Pair<int, long> p1, Pair<int, long> p2) {
                return p2.Second.CompareTo(p1.Second);
            };

        public List<InboundWave> InboundWaves;
        public List<InboundWave> InboundWavesSorted;

        public MersenneTwister GameRandom;
        public int LocalPlayerNumber;
        public int MaxInstalledExpansion;
        public bool IsApplicationExiting;

        /// <summary>
        /// Returns a localized status for a remote player: "Lobby" while the lobby window is
        /// visible; otherwise "WaitingForYou" if a player with exactly that name (case-sensitive)
        /// is being waited on or is disconnected, and "InProgress" if none is.
        /// </summary>
        public string GetDiscoveryStatus(string RemotePlayerName)
        {
            if (Lobby.Instance.Visible)
            {
                return Language.Current.GetValue("Lobby");                
            }
            else
            {
                foreach (Player p in players)
                {
                    if (p.Name == RemotePlayerName && (p.IsBeingWaitedOn || !p.IsConnected))
                    {
                        return Language.Current.GetValue("WaitingForYou");
                    }
                }
                return Language.Current.GetValue("InProgress");
            }
        }

        /// <summary>
        /// Returns false only during Running and Paused, leaving the player's state untouched;
        /// every other status returns true after the status-specific cleanup.
        /// </summary>
        public bool ServerHasDisconnectedClient(int PlayerNumber, int ConnectionIndex)
        {
            switch (this.RunStatus)
            {
                case RunStatus.GameStart:
                    // During GameStart a negative player number means no player slot to reset, so
                    // it returns true with no state change.
                    if (PlayerNumber < 0)
                    {
                        return true;
                    }
                    Player p = players[PlayerNumber];
                    // Clears the slot and then broadcasts the cleared player (second argument -1)
                    // so the lobby shows it as free.
                    p.Reset(true);                    
                    SendPlayerUpdate(PlayerNumber, -1, true);
                    return true;
                case RunStatus.Running:
                case RunStatus.Paused:
                    return false;
                default:
                    // In any status other than GameStart, Running or Paused the player is only
                    // marked offline.
                    players[PlayerNumber].IsConnected = false;
                    return true;
            }

        }

        public string GetPlayerName(int PlayerNumber)
        {
            return players[PlayerNumber].Name;
        }

        /// <summary>
        /// DisconnectedFromServer is set on every call; the error path runs during GameStart, or
        /// during Running or Paused when the loop is frozen or no consecutive turns have been
        /// counted, and in other statuses nothing more happens.
        /// </summary>
        public void ClientDisconnectedFromServer(string Message)
        {
            DisconnectedFromServer = true;
            bool ShowDisconnectError = false;
            switch (this.RunStatus)
            {
                case RunStatus.GameStart:
                    ShowDisconnectError = true;
                    break;
                case RunStatus.Running:
                case RunStatus.Paused:
                    if (FreezeGameLoop || ConsecutiveTurnCount <= 0)
                    {
                        ShowDisconnectError = true;
                    }
                    break;
            }
            if (ShowDisconnectError)
            {
                // Tear-down order: close the client, unfreeze the loop, return RunStatus to
                // GameStart, clear the game, then swap to the start screen.
                NetworkClientWrapper.Instance.ShutDown(false);
                FreezeGameLoop = false;
                SetRunStatus(RunStatus.GameStart);
                ClearEntireGame(true, true);
                HideAllWindows();
                StartGame.Instance.Show();
                // Processes pending window messages so the start screen is shown before the popup,
                // which appends the server-supplied message to the localized failure text.
                Application.DoEvents();
                Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1") + Environment.NewLine + Message);
            }
        }

        /// <summary>
        /// Host-side handler for every client message, in the form "&lt;numeric
        /// type&gt;|&lt;payload&gt;"; e.g. "12|abc|def" gives type 12 and payload "abc|def", since
        /// only the first '|' splits.
        /// </summary>
        public void ServerReceivingData(int ConnectionIndex, int FromPlayerNumber, string Message)
        {
            try
            {
                // Empty strings and strings without '|' are dropped silently, as is a type that
                // does not parse as an integer.
                if (Message == "" || Message.IndexOf("|") < 0)
                {
                    return;
                }
                string MessageTypeString = Message.Substring(0, Message.IndexOf("|"));
                string MessageData = Message.Substring(Message.IndexOf("|") + 1);
                NetworkMessageType MessageType = NetworkMessageType.None;
                try
                {
                    MessageType = (NetworkMessageType)Convert.ToInt32(MessageTypeString);
                }
                catch
                {
                    return;
                }
                // Any well-formed message counts as proof the sender is connected; player numbers
                // outside the players array skip this step.
                if (FromPlayerNumber >= 0 && FromPlayerNumber < players.Length)
                {
                    players[FromPlayerNumber].IsConnected = true;
                }
                switch (MessageType)
                {
                    // The reply goes by connection index because the player number is only
                    // assigned on the following line; its payload is "GameVersion|expansions",
                    // with an empty expansion part while the lobby is visible.
                    case NetworkMessageType.S_LobbyPlayerConnecting:
                        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false,NetworkMessageType.C_LobbyVersionCheck,GameVersion + "|" + (Lobby.Instance.Visible ? "" : CurrentOptions.GetStringFromEnabledExpansions(Options.EnabledExpansions)),ConnectionIndex);
                        String[] data = MessageData.Split('|');
                        // The payload's first field is passed as a string, the second parsed as a
                        // bool, and an optional third field defaults to "".
                        AssignNumberToPlayer(ConnectionIndex, data[0], Convert.ToBoolean(data[1]), data.Length > 2 ? data[2] : "");
                        break;
                    case NetworkMessageType.S_LobbyPlayerInit:
                        // Payload is color|name|trial|expansions; the expansion list is
                        // dash-separated indices, so "1-3" sets entries 1 and 3 to true after the
                        // list is cleared, and an empty field leaves it cleared.
                        String[] tokens = MessageData.Split('|');
                        players[FromPlayerNumber].Color = Convert.ToInt32(tokens[0]);
                        players[FromPlayerNumber].Name = tokens[1];
                        players[FromPlayerNumber].IsTrialPlayer = Convert.ToBoolean(tokens[2]);
                        string availableExpansionsString = tokens[3];
                        players[FromPlayerNumber].AvailableExpansions.Clear();
                        if (availableExpansionsString.Length > 0)
                        {
                            string[] availExpansions = availableExpansionsString.Split('-');
                            foreach (string availExpansion in availExpansions)
                            {
                                players[FromPlayerNumber].AvailableExpansions[Convert.ToInt32(availExpansion)] = true;
                            }
                        }
                        // The sender's entry goes out with -1 as the second argument, then every
                        // other player's entry and the lobby map settings are sent with the
                        // sender's number, in that order.
                        SendPlayerUpdate(FromPlayerNumber, -1, true);
                        for (int i = 0; i < players.Length; i++)
                        {
                            if (i != FromPlayerNumber)
                            {
                                SendPlayerUpdate(i, FromPlayerNumber, true);
                            }
                        }
                        SendLobbyMapUpdate(Lobby.Instance.LastNumberOfPlanets, Lobby.Instance.LastMapSeed,Lobby.Instance.CurrentMapStyle 
                            ,FromPlayerNumber, true);
                        break;
                    case NetworkMessageType.S_LobbyPlayerUpdate:
                        // Lobby player and readiness updates are relayed unchanged to all clients
                        // as the matching client-side message types.
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlayerUpdate, MessageData);

                        break;
                    case NetworkMessageType.S_LobbyReadinessUpdate:
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyReadinessUpdate, MessageData);
                        break;
                    case NetworkMessageType.S_LobbyChatMessage:
                        SendLobbyChat(MessageData, true);
                        break;
                    case NetworkMessageType.S_PlanetControlChangeRequest:
                        // Payload is planetIndex|newPlayer; the change is granted only if the
                        // sender already controls the planet or it has no controller (negative),
                        // so player 1 cannot take planet 4 from player 2.
                        String[] changeData = MessageData.Split('|');
                        Planet changePlanet = planets[Convert.ToInt32(changeData[0])];
                        if (changePlanet.ControllingPlayer == FromPlayerNumber || changePlanet.ControllingPlayer < 0)
                        {
                            SendPlanetControlChangeNotice(Convert.ToInt32(changeData[0]), Convert.ToInt32(changeData[1]));
                        }
                        break;
                    case NetworkMessageType.S_LobbyQueryAllPlanetControl:
                        // Re-sends a control notice for every planet with a controller;
                        // uncontrolled planets produce no message.
                        foreach (Planet p in planets)
                        {
                            if (p.ControllingPlayer >= 0)
                            {
                                SendPlanetControlChangeNotice(p.PlanetNumber, p.ControllingPlayer);
                            }
                        }
                        break;

                    case NetworkMessageType.S_TurnStarting:
                        // Payload fields: [0] score string, [1] last started turn, [2]
                        // GZip-compressed commands separated by newlines (may be empty), [3] trial
                        // flag.
                        String[] ss = MessageData.Split('|');
                        
                        if (ss[2] != "")
                        {
                            String CommandMessage =  Compressor.DecompressStringGZip(ss[2]);
                            String[] commands = CommandMessage.Split('\n');
                            foreach (String sc in commands)
                            {
                                GameCommand gc = GameCommand.CreateFromStateString(sc);
                                // Lines that do not parse to a command, or that parse with no
                                // Data, are skipped and never reach ServerCommands.
                                if (gc != null && gc.Data != null)
                                {                                    
                                    // Object-creating commands get Data[0] overwritten with a
                                    // number allocated here, so object numbers are set by the host
                                    // in the order commands arrive rather than by each client.
                                    switch (gc.Type)
                                    {
                                        case GameCommandType.BuyUnits:
                                        case GameCommandType.GiveUnits:
                                        case GameCommandType.PlaceNewShip:
                                        case GameCommandType.AIBuyShip:
                                        case GameCommandType.RebuildShip:
                                        case GameCommandType.ReclaimUnits:
                                        case GameCommandType.AllocateFgObjectNumber:
                                        case GameCommandType.MetamorphoseUnit:
                                        case GameCommandType.ReplicateUnit:
                                        case GameCommandType.AutoCreateUnitInside:
                                            gc.Data[0] = GetNextFGObjectNumber().ToString();
                                            break;
                                    }
                                    
                                    ServerCommands.Add(gc);
                                }
                            }    
                        }
                        Player Sender = players[FromPlayerNumber];
                        Sender.LastScoreString = ss[0];
                        int reportedLastTurn = Convert.ToInt32(ss[1]);
                        // LastStartedTurn only moves forward: a report of 5 after 7 keeps 7,
                        // though the flag below is set either way.
                        if (reportedLastTurn > Sender.LastStartedTurn)
                        {
                            Sender.LastStartedTurn = reportedLastTurn;
                        }
                        Sender.IsLastStartedTurnSet = true;
                        Sender.IsTrialPlayer = Convert.ToBoolean(ss[3]);
                        
                        break;
                    case NetworkMessageType.S_ReportPause:
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ReportPause, MessageData);
                        break;
                    case NetworkMessageType.S_ChatMessage:
                        SendIngameChat(MessageData, true);
                        break;                    
                    case NetworkMessageType.S_RequestFullSync:
                        // With turns already running the sync is sent with -1 as the last
                        // argument; otherwise the requesting player's number is passed. Latency
                        // tracking is reset in both cases.
                        if (ConsecutiveTurnCount > 0)
                        {
                            DoFullSync(false, false, true, false, -1);   
                        }
                        else
                        {
                            DoFullSync(false, false, true, false, FromPlayerNumber);
                        }
                        ResetLatency();
                        break;
                    case NetworkMessageType.S_PingServer:
                        // The ping reply carries an empty payload and goes only to the sender.
                        NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_PingResponse, "", FromPlayerNumber);
                        break;
                    case NetworkMessageType.S_RequestSpeedChange:
                        ServerNextGameSpeedOffset += Convert.ToInt32(MessageData);
                        break;
                    case NetworkMessageType.S_RequestNetworkChange:
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SetNetworkChange, MessageData);
                        break;
                    case NetworkMessageType.S_LoadProgress:
                        // Load progress is forwarded to every player who is connected and not
                        // being waited on, including the sender when they qualify.
                        foreach (Player p in players)
                        {
                            if (!p.IsBeingWaitedOn && p.IsConnected)
                            {
                                NetworkServerWrapper.Instance.SendPerPlayerMessage(true, NetworkMessageType.C_LoadProgress, MessageData, p.Number);
                            }
                        }
                        break;
                    default:
                        // Unknown types are only recorded in DebugText; nothing is sent back.
                        DebugText = "Uknown server message type:" + MessageType + "|" + MessageData;
                        break;
                }

            }
            catch (Exception e)
            {
                // Any failure while handling a message, such as a bad index or an unparsable
                // field, is caught here, shown in DebugText and appended with a timestamp to
                // ServerReceivingData.txt in the local application data folder.
                DebugText = "ERROR! " + e.ToString();
                File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ServerReceivingData.txt", DateTime.Now + Environment.NewLine + "-----------------------------------" + e.ToString());
            }
        }

    }
}
