/*
 * Handles the text messages a networked game client receives, and on the host assigns player slots
 * to connecting clients. ClientReceivingData splits each message at its first "|" into a numeric
 * message type and a payload, then switches on the type to update lobby state, sync players,
 * planets and foreground objects, or finish a full sync. A full sync arrives as one compressed
 * message. Its decompressed lines are fed back through ClientReceivingData one at a time, so the
 * per-object sync lines must come before the C_SyncComplete line, which then resolves references
 * stored as numbers. AssignNumberToPlayer answers each connection through NetworkServerWrapper
 * with per-connection messages.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace AIWar
{
 partial class GameForm
 {

    #region Communication

    /// <summary>
    /// Splits the message at the first "|" only, so "12|3|7" gives type text "12" and payload
    /// "3|7". Cases that need several fields split the payload again themselves. Any number that
    /// parses is cast to NetworkMessageType, and values with no matching case fall to the default
    /// branch.
    /// </summary>
    public void ClientReceivingData(string Message)
    {
     // Any exception thrown while handling one message is caught below and logged, so one bad
     // message never reaches the caller.
     try
     {

    // An empty message, or one with no separator, is dropped without logging.
    if (Message == "" || Message.IndexOf("|") < 0) return;
    string MessageTypeString = Message.Substring(0, Message.IndexOf("|"));
    string RestOfData = Message.Substring(Message.IndexOf("|") + 1);

    NetworkMessageType MessageType = NetworkMessageType.None;
     // A type field that is not an integer makes Convert.ToInt32 throw; the message is then
     // dropped quietly instead of being logged by the outer catch.
     try
     {
 MessageType = (NetworkMessageType)Convert.ToInt32(MessageTypeString);
     }
     catch
     {
          return;
     }

         switch (MessageType)
         {      
       case NetworkMessageType.C_TurnTimer:
        // Turn data is queued as it arrives; parsing the payload is left to the NextTurnData
        // constructor.
        NextTurns.Add(new NextTurnData(RestOfData));
       break;
       case NetworkMessageType.C_ReportPause: ;
        // A payload of exactly "1" sets the pause flag; any other payload sets the game running
        // again.
        if(RestOfData == "1")
         IsPausing = true;
        else
         SetRunStatus(RunStatus.Running);
        break;
       case NetworkMessageType.C_SetNetworkChange:
   // The signed change is added to the current value and clamped to 0..18. For example, 16 + 5
   // gives 21, stored as 18, and 2 + -5 gives -3, stored as 0.
   int NetworkChange = Convert.ToInt32(RestOfData);
      int NewAddedNetworkCycles = AddedNetworkCycles + NetworkChange; 
      if(NewAddedNetworkCycles < 0) NewAddedNetworkCycles = 0;
      if(NewAddedNetworkCycles > 18) NewAddedNetworkCycles = 18;
      AddedNetworkCycles = NewAddedNetworkCycles;
        break;
       case NetworkMessageType.C_LobbyPlanetControlChange:
        // The payload is "planetIndex|playerNumber", and the index is used directly as a position
        // in planets.
        string[] PlanetChangeData = RestOfData.Split('|');
        int ChangingPlanetNumber = Convert.ToInt32(PlanetChangeData[0]);
        int NewControllingPlayer = Convert.ToInt32(PlanetChangeData[1]);
        planets[ChangingPlanetNumber].SetControllingPlayer(NewControllingPlayer);
        break;
       case NetworkMessageType.C_ReconnectPlayer: 
        // LocalPlayerNumber is assigned before the check, so a negative number is still stored,
        // but no full sync is requested.
        string [] AssignData = RestOfData.Split('|');
        LocalPlayerNumber = Convert.ToInt32(AssignData[0]);
        if(LocalPlayerNumber < 0) return;
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestFullSync, LocalPlayerNumber.ToString());
        break;
       case NetworkMessageType.C_SyncPlayer: 
        // The player number is read out of the state string first, so the matching existing player
        // object parses the full string.
        int PlayerNum = Player.PlayerNumberFromStateString(RestOfData);
        if(PlayerNum<0) return;
        players[PlayerNum].ReadStateString(RestOfData);
        break;
        
       case NetworkMessageType.C_SyncPlanet:

        // A temporary planet parses the string only to learn its number. If that slot already
        // exists, the existing planet re-reads the same string; otherwise the temporary planet
        // itself is added.
        Planet SyncingPlanet = new Planet(-1,-1,-1,PlanetType.None, 1,false);
     SyncingPlanet.ReadStateString(RestOfData);
     if(planets.Count > SyncingPlanet.PlanetNumber)
     {
      planets[SyncingPlanet.PlanetNumber].ReadStateString(RestOfData);
     }
     else
     {
      AddPlanet(SyncingPlanet);
     }
        break;
       case NetworkMessageType.C_SyncJournalEntry: 
     JournalEntry NewEntry = JournalEntry.ReadFromStateString(RestOfData);
     // A null result from the entry parser is skipped rather than added.
     if(NewEntry == null) return;
     JournalEntries.Add(NewEntry);
        break;        
       case NetworkMessageType.C_SyncForegroundObjects:
        
     // The payload may be compressed or plain text; if decompression throws, the raw payload is
     // used as is.
     string CheckString = RestOfData;
     try
     {
      CheckString = Compressor.DecompressStringBig(RestOfData);
     }
     catch
     {
      CheckString = RestOfData;
     }
     // One object per line. Only the first line may be a version header: "Version7" sets the
     // loading version to 7 and is not parsed as an object. Every other line is parsed with that
     // version.
     string[] EntireMessageData = CheckString.Split('\n');
      bool IsFirst = true;
      int LoadingStateVersion = 0;
      foreach(string S in EntireMessageData)
      {
       if(IsFirst)
       {
        IsFirst = false;
        if(S.StartsWith("Version"))
        {
        LoadingStateVersion = Convert.ToInt32(S.Replace("Version",""));
        continue; 
        }
       }
       ForegroundObject SyncingObject = new ForegroundObject();
       SyncingObject.ReadStateString(S, LoadingStateVersion);
       // An existing object with the same number is removed before the new one is added, so a
       // repeated sync replaces the object instead of duplicating it.
       RemoveFgObject(TryGetFgObject(SyncingObject.FGObjectNumber), false);
       AddFgObject(SyncingObject);
      }
     break;
        
    case NetworkMessageType.C_SyncComplete:      
      // Positional fields: 0 turn, 1 game second, 2 random seed, 7 map seed, 8 either "A" or a
      // fog-of-war value, 9 and later are options. Indices 3 and 4 are read later for the
      // tutorial.
      string[] SyncCompleteData = RestOfData.Split('|');

      Turn = Convert.ToInt32(SyncCompleteData[0]);
      // Processing restarts at the synced turn from cycle zero.
      ProcessingTurn = Turn;
  ProcessCycle = 0;
      GameSecond = Convert.ToInt32(SyncCompleteData[1]);
      GameRandom = new MersenneTwister(Convert.ToInt32(SyncCompleteData[2]));
      MapRandomSeed = Convert.ToInt32(SyncCompleteData[7]);
      // "A" at index 8 means index 9 holds a full options state string. Otherwise options are
      // rebuilt from single positional fields, and each absent field gets the default in its else
      // branch.
      if(SyncCompleteData.Length > 8 && SyncCompleteData[8] == "A")
      {
       Options.ReadStateString(SyncCompleteData[9], true);
      }
      else
      {
      Options = new CurrentOptions();
      if(SyncCompleteData.Length > 8)
       Options.FowType = (FogOfWarType)Convert.ToInt32(SyncCompleteData[8]);
      else
       Options.FowType = FogOfWarType.Full;
      // AI modifiers are cleared first; at most one is restored from index 10, and a value of None
      // adds nothing.
      Options.AIMods.Clear();
      if(SyncCompleteData.Length > 10)
      {
       AIModifier ToAdd = (AIModifier)Convert.ToInt32(SyncCompleteData[10]);
       if(ToAdd != AIModifier.None)
       Options.AIMods[ToAdd] = true;
      }
      // Each field is used only if the array is long enough. A message with 12 fields (indices 0
      // to 11) sets HasAstroTrains from index 11 and leaves all later flags at their defaults.
      if(SyncCompleteData.Length > 11)
       Options.HasAstroTrains= Convert.ToBoolean(SyncCompleteData[11]);
      else
       Options.HasAstroTrains = true;
       
      if(SyncCompleteData.Length > 12)
       Options.HasCloaking= Convert.ToBoolean(SyncCompleteData[12]);
      else
       Options.HasCloaking = true;

      if(SyncCompleteData.Length > 13)
       Options.HasTeleporting= Convert.ToBoolean(SyncCompleteData[13]);
      else
       Options.HasTeleporting = true;
       
      if(SyncCompleteData.Length > 14)
       Options.HasHeavyDefense= Convert.ToBoolean(SyncCompleteData[14]);
      else
       Options.HasHeavyDefense = true;
       
      if(SyncCompleteData.Length > 15)
       Options.HasMines= Convert.ToBoolean(SyncCompleteData[15]);
      else
       Options.HasMines = true;
       
      if(SyncCompleteData.Length > 16)
       Options.HasParasites= Convert.ToBoolean(SyncCompleteData[16]);
      else
       Options.HasParasites = true;
       
      if(SyncCompleteData.Length > 17)
       Options.HasStarships= Convert.ToBoolean(SyncCompleteData[17]);
      else
       Options.HasStarships = true;

      if(SyncCompleteData.Length > 18)
       Options.HasTurrets= Convert.ToBoolean(SyncCompleteData[18]);
      else
       Options.HasTurrets = true;
       
      if(SyncCompleteData.Length > 19)
       Options.HasTractorBeams= Convert.ToBoolean(SyncCompleteData[19]);
      else
       Options.HasTractorBeams = true;
       
      if(SyncCompleteData.Length > 20)
       Options.AvailableShips= (ShipDifficulty)Convert.ToInt32(SyncCompleteData[20]);
      else
       Options.AvailableShips = ShipDifficulty.Complex;

      if(SyncCompleteData.Length > 21)
       Options.CurrentCombatStyle = (CombatStyle)Convert.ToInt32(SyncCompleteData[21]);
      else
       Options.CurrentCombatStyle = CombatStyle.Normal;
       
      if(SyncCompleteData.Length > 22)
       Options.AutoAIProgressAmount = Convert.ToInt32(SyncCompleteData[22]);
      else
       Options.AutoAIProgressAmount = 1;
       
      if(SyncCompleteData.Length > 23)
       Options.AutoAIProgressMinutes = Convert.ToInt32(SyncCompleteData[23]);
      else
       Options.AutoAIProgressMinutes =30;

      if(SyncCompleteData.Length > 24)
       Options.EnableCheats = Convert.ToBoolean(SyncCompleteData[24]);
      else
       Options.EnableCheats = false;
       
       // Both plot sets are cleared, and each gets at most one plot, from index 25 or 26.
       Options.FirstAIPlayerPlots.Clear();
       if(SyncCompleteData.Length > 25)
       {
        AIPlot ToAdd = (AIPlot)Convert.ToInt32(SyncCompleteData[25]);
        Options.FirstAIPlayerPlots[ToAdd] = true;
       }       
       
       Options.SecondAIPlayerPlots.Clear();
       if(SyncCompleteData.Length > 26)
       {
        AIPlot ToAdd = (AIPlot)Convert.ToInt32(SyncCompleteData[26]);
        Options.SecondAIPlayerPlots[ToAdd] = true;
       }

      if(SyncCompleteData.Length > 27)
       Options.ShowsNonScoutedWormholeLinks = Convert.ToBoolean(SyncCompleteData[27]);
      else
       Options.ShowsNonScoutedWormholeLinks = true;       

       // The lobby display is refreshed only on this field-by-field path.
       Options.UpdateLobbyDisplay();
      }
      // When the game comes from a saved version, the local player is found again by matching the
      // current player name among human players; the first match wins.
      if(this.GameLoadingFromVersion != "")
      {
      foreach(Player P in players)
      {
       if(P.Name == this.GameSettings.CurrentPlayerName && P.Type == PlayerType.Player)
       {
        LocalPlayerNumber = P.Number;
        break;
       }
      }
  }

       AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame2"));

 // Stored link ids are turned into object links. Only ids no greater than the planet's own number
 // are added from this planet, and planets[NextIndex] assumes list position equals planet number.
 // The id list is cleared afterward so a later pass cannot add the links again.
 foreach(Planet P in planets)
 {
  foreach(int NextIndex in P.LinkedPlanetIds)
  {
  if(NextIndex <= P.PlanetNumber)
   P.AddLinkedPlanet(planets[NextIndex]);
  }
  P.LinkedPlanetIds.Clear();
 }

 string StartString = Language.Current.GetValue("SyncingGame3");
 int Finished = 0;
 // Progress is shown at the start and after every 1000 objects; with 2500 objects it updates at 0,
 // 1000 and 2000.
 int TotalToFinish = globalFgObjectsInternal.Values.Count;
      AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(StartString + " (" + Finished.ToString("#,##0") + " / " + TotalToFinish.ToString("#,##0") + ")");
 // Objects to drop are collected during this pass and removed only after it, so
 // globalFgObjectsInternal.Values is not changed while it is being enumerated.
 removingFG.Clear();
 foreach(ForegroundObject SyncingFGO in globalFgObjectsInternal.Values)
 {
   // References were kept as numbers while parsing and are resolved only now that all objects
   // exist. Numbers that match no object are skipped.
   ForegroundObject Found = GameForm.Instance.TryGetFgObject(SyncingFGO.LoadedObjectToKillNumber);
   if(Found != null)
    SyncingFGO.SetObjectToKill(Found, true, "", false);
   Found = GameForm.Instance.TryGetFgObject(SyncingFGO.LoadedObjectToAssistNumber);
   if(Found != null)
    SyncingFGO.SetObjectToAssist(Found, "ld", true);
   Found = GameForm.Instance.TryGetFgObject(SyncingFGO.LoadedGuardingObjectNumber);
   if(Found != null)
    SyncingFGO.SetGuardingObject(Found);
   Found = GameForm.Instance.TryGetFgObject(SyncingFGO.LoadedObjectToTransportNumber);
   if(Found != null)
    SyncingFGO.ObjectToTransport = Found;
   if(SyncingFGO.LoadedTractorBeamObjects != null)
   {
    foreach(int Next in SyncingFGO.LoadedTractorBeamObjects)
    {
     Found = GameForm.Instance.TryGetFgObject(Next);
     if(Found != null)
      SyncingFGO.AddTractorBeamObject(Found);
    }
   }

   // An object saved with a planet is placed on that planet and then put into cold storage.
   if(SyncingFGO.LoadedPlanet != null)
   {
    SyncingFGO.SetCurrentPlanet(SyncingFGO.LoadedPlanet, false, true);
    SyncingFGO.PutInColdStorage();
   }

   if(SyncingFGO.LoadedUnitCommands != null)
   {
    foreach(UnitCommand NextCommand in SyncingFGO.LoadedUnitCommands)
    {
     SyncingFGO.AddCommand(NextCommand, false, false);
    }
   }
   if(SyncingFGO.LoadedTransportObjects != null)
   {
    // This list works in the other direction: each listed object gets SyncingFGO as its
    // transporter.
    foreach(int Next in SyncingFGO.LoadedTransportObjects)
    {
     Found = GameForm.Instance.TryGetFgObject(Next);
     if(Found != null)
      Found.TransportingObject = SyncingFGO;
    }
   }

if(SyncingFGO.IsPlayerUnit)
{
   if(SyncingFGO.UnitData.ShipAttachmentPoints != null)
   {
    // Each attachment-point index i maps to a module object number. A found module is stored at
    // Modules[i] and given this ship as its parent. The last module type for that point is filled
    // in only if it is still 0.
    for(int i=0;i<SyncingFGO.LoadingState_ShipAttachmentPointToFGObjectMappings.Length;i++)
    {
     int NextInt = SyncingFGO.LoadingState_ShipAttachmentPointToFGObjectMappings[i];
     Found = GameForm.Instance.TryGetFgObject(NextInt);
     if(Found != null)
     {
      SyncingFGO.Modules[i] = Found;
      Found.ParentShip = SyncingFGO;
      if(SyncingFGO.LastModuleTypeToAttachmentPointMappings[i]==0
       && SyncingFGO.LastModuleTypeToAttachmentPointMappings[i] != Found.Type)
       SyncingFGO.LastModuleTypeToAttachmentPointMappings[i] = Found.Type;
     }
    }
   }

   // A unit is fully cloaked if its own type cloaks, or if its current rollup has at least one
   // allied planetary cloaker.
   if(SyncingFGO.UnitData.HasCloaking)
    SyncingFGO.CloakingLevel = CloakingLevel.Full;
   else if(SyncingFGO.CurrentRollup != null)
   {
    if(SyncingFGO.CurrentRollup.AlliedPlanetaryCloakers.Count > 0)
     SyncingFGO.CloakingLevel = CloakingLevel.Full;
   }
  
   ShipType SyncingType = SyncingFGO.UnitData.ShipType;
   if( SyncingType == ShipType.Command_Station)
    SyncingFGO.IsSettledAtLocation = true;
  
   // Move speed is reset to the unit type's base speed.
   SyncingFGO.EffectiveMoveSpeed = SyncingFGO.UnitData.MoveSpeed;
  }
  // Objects with no planet, no transporter and no cold-storage planet are queued for removal.
  if(SyncingFGO.CurrentPlanet == null && SyncingFGO.TransportingObject == null && SyncingFGO.ColdStoragePlanet == null)
   removingFG.Add(SyncingFGO);

  Finished++;
  if(Finished % 1000 == 0)
    AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(StartString + " (" + Finished.ToString("#,##0") + " / " + TotalToFinish.ToString("#,##0") + ")");
 }
 foreach(ForegroundObject Next in removingFG)
 {
  // Checked again because a later object in the pass may have made an already-queued object its
  // cargo by setting its TransportingObject.
  if(Next.CurrentPlanet == null && Next.TransportingObject == null && Next.ColdStoragePlanet == null)
  {
   // Shots hit before they are removed.
   if(Next.IsShot)
    Next.DoShotHit();
   RemoveFgObject(Next, false);
  }
 }
 removingFG.Clear();

      AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame4"));

 // Destroyed planets are destroyed again through DestroyPlanet after the sync.
 PopulateJunk(true, 1);
 foreach(Planet P in planets)
 {
  if(P.IsDestroyed)
   P.DestroyPlanet(true, false,false, false, false);
 }

      AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame5"));
 
 // LocalPlayerNumber must index a valid player here. That player's last started turn is set to the
 // synced processing turn.
 Player LocalPlayer = players[LocalPlayerNumber];
 LocalPlayer.LastStartedTurn = ProcessingTurn;
 LocalPlayer.IsLastStartedTurnSet = true;

 int PlayerCount = 0;
 foreach(Player P in players)
 {
  if(P.Type == PlayerType.Player)
   PlayerCount++;
 }
 if(GameForm.FalsePlayerCount > 0)
  PlayerCount = GameForm.FalsePlayerCount;
 
 int FullHomeCount = 0;
 foreach(Planet P in planets)
 {
  if(P.WasOriginallyHomePlanet)
   FullHomeCount++;
 }
 // Counts original home planets minus two. For example, 4 homes give 2, so the cap is 100 + (8 -
 // 2) * 14 = 184; 10 homes give 8 and a cap of 100.
 FullHomeCount = FullHomeCount - 2;

OverallShipCap = 100 + ((8-FullHomeCount) * 14);

      foreach(Player P in players)
      {
       P.ResetUnitTypes(); 
      }
  // Index 2, the same field used as the random seed, equal to 1 restores a tutorial. Index 3 picks
  // the tutorial and index 4 the step. Steps are dropped from the front until the matching step
  // leads; if none matches, the list ends empty.
  int TutorialIndex = Convert.ToInt32(SyncCompleteData[2]);
  if(TutorialIndex == 1)
  {
        int TutorialNumber = Convert.ToInt32(SyncCompleteData[3]);
        int TutorialStepNumber = Convert.ToInt32(SyncCompleteData[4]);
        CurrentTutorial = Tutorial.Tutorials[TutorialNumber];
        CurrentTutorial.Reset();
        while(CurrentTutorial.Steps.Count > 0)
        {
         if(CurrentTutorial.Steps[0].InternalStepNumber == TutorialStepNumber)
          break;
         else
          CurrentTutorial.Steps.RemoveAt(0);
        }
  }

 AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame6"));
 AIWar.Windows.Lobby.Instance.BeginGameAfterFullSync();
 break;

       case NetworkMessageType.C_GameBeingGeneratedByHost: 
        // The host ignores its own notice that generation has started.
        if(this.IsGameHost)
         return;
      HideAllWindows();
      AIWar.Windows.GameLoading.Instance.Show();
      AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("HostGenerating"));

       break;
   case NetworkMessageType.C_PreSync:
      // Announces the length of the coming full-sync message and a status text to the client
      // wrapper; C_FullSync resets both to 0 and "".
      int PreSyncLength = Convert.ToInt32(RestOfData);
      NetworkClientWrapper.Instance.ExpectedMessageLength = PreSyncLength;
      NetworkClientWrapper.Instance.ExpectedMessageText = Language.Current.GetValue("SyncingGame1");
      HideAllWindows();
      AIWar.Windows.GameLoading.Instance.Show();
      AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(Language.Current.GetValue("SyncingGame1"));
      break;
   case NetworkMessageType.C_FullSync:
      NetworkClientWrapper.Instance.ExpectedMessageLength = 0;
      NetworkClientWrapper.Instance.ExpectedMessageText = "";
      // Carriage returns are stripped before splitting, so each line is one complete message.
      string DecompressedString = Compressor.DecompressStringBig(RestOfData);
      string[] EntireThing =  DecompressedString.Replace("\r","").Split('\n');
      // The AI and game loop are halted, and the UI is pumped around a 500 ms pause, before any
      // sync line is applied.
      AILoop.Instance.IsAIRunning = false;
      this.FreezeGameLoop = true;
      Application.DoEvents();
      System.Threading.Thread.Sleep(500);
      Application.DoEvents();

      foreach(string Next in EntireThing)
      {
       // Each line is dispatched recursively. Its own try/catch logs a failing line, and the
       // remaining lines still run.
       this.ClientReceivingData(Next);
       Application.DoEvents();
      }
  AIWar.Windows.GameLoading.Instance.Hide();

  // Every expansion enabled in the game that this install does not mark as TrialOnly or Available
  // is listed. Any entry shuts down networking, clears the game, returns to the load screen and
  // shows the list.
  if(this.Options.EnabledExpansions.Count > 0)
  {
   string AlertStr = "";
   foreach(int Next in this.Options.EnabledExpansions.Keys)
   {
    if(ExpansionStatuses.ContainsKey(Next))
    {
     ExpansionsStatus Status = ExpansionStatuses[Next];
     switch(Status)
     {
      case ExpansionsStatus.TrialOnly:
      case ExpansionsStatus.Available:
             continue;
      default:
             if(AlertStr != "")
              AlertStr+= Environment.NewLine;
             AlertStr+= Language.Current.GetValue("Expansion" + Next + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
             break;
     }
    }
    else
    {
             if(AlertStr != "")
              AlertStr+= Environment.NewLine;
             AlertStr+= Language.Current.GetValue("Expansion" + Next + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
    }
   }
   if(AlertStr != "")
   {
       NetworkServerWrapper.Instance.ShutDown(false);
       NetworkClientWrapper.Instance.ShutDown(false);
       AILoop.Instance.IsAIRunning = false; 
       this.ClearEntireGame(true, true);
       this.SetRunStatus(RunStatus.GameStart);
       this.HideAllWindows();
       AIWar.Windows.LoadGame.Instance.StartDisplay();
       Application.DoEvents();

     GameForm.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), AlertStr);
      return;
   }
  }
     break;
   case NetworkMessageType.C_ClearEntireGame: 
       {
ClearEntireGame(true, true);
// The game is cleared and the random generator is reseeded from the payload.
GameRandom = new MersenneTwister(Convert.ToInt32(RestOfData));
      }
     break;   
    case NetworkMessageType.C_LobbyVersionCheck:
     string[] VersionCheckParts = RestOfData.Split('|');
   // Versions are compared with "Trial" removed, so "1.2Trial" matches "1.2". On a mismatch the
   // client disconnects, but the expansion check below still runs.
   if(GameVersion.Replace("Trial", "") != VersionCheckParts[0].Replace("Trial", ""))
   {
       NetworkServerWrapper.Instance.ShutDown(false);
       NetworkClientWrapper.Instance.ShutDown(false);
       AILoop.Instance.IsAIRunning = false; 
       this.HideAllWindows();
       AIWar.Windows.FindLANGames.Instance.StartDisplay();
       Application.DoEvents();
   
       this.ShowModelessPopup(Language.Current.GetValue("VersionMismatchT"), Language.Current.GetValue("VersionMismatch1") + VersionCheckParts[0].Replace("Trial", "") + Language.Current.GetValue("VersionMismatch2"));
   }

  if(VersionCheckParts.Length > 1)
  {
   Dictionary<int, bool> EnabledFromHost = new Dictionary<int,bool>();
   // The second field carries the host's enabled expansions, checked against local statuses the
   // same way as after a full sync.
   CurrentOptions.GetEnabledExpansionsFromString(EnabledFromHost, VersionCheckParts[1]);
   string AlertStr = "";
   foreach(int Next in EnabledFromHost.Keys)
   {
    if(ExpansionStatuses.ContainsKey(Next))
    {
     ExpansionsStatus Status = ExpansionStatuses[Next];
     switch(Status)
     {
      case ExpansionsStatus.TrialOnly:
      case ExpansionsStatus.Available:
             continue;
      default:
             if(AlertStr != "")
              AlertStr+= Environment.NewLine;
             AlertStr+= Language.Current.GetValue("Expansion" + Next + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
             break;
     }
    }
    else
    {
             if(AlertStr != "")
              AlertStr+= Environment.NewLine;
             AlertStr+= Language.Current.GetValue("Expansion" + Next + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
    }
   }
   if(AlertStr != "")
   {
       NetworkServerWrapper.Instance.ShutDown(false);
       NetworkClientWrapper.Instance.ShutDown(false);
       AILoop.Instance.IsAIRunning = false; 
       this.HideAllWindows();
       AIWar.Windows.FindLANGames.Instance.StartDisplay();
       Application.DoEvents();

     GameForm.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), AlertStr);
   }
  }
     break;
    case NetworkMessageType.C_LobbyPlayerNameCheck:
  string VersionString = "";
   // Builds a dash-separated list of usable expansion keys. For example, keys 1 and 3 give "1-3";
   // AssignNumberToPlayer splits that format on "-".
   foreach(KeyValuePair<int,ExpansionsStatus> Pair in GameForm.ExpansionStatuses)
   {
    ExpansionsStatus Status = Pair.Value;
    if(Status == ExpansionsStatus.TrialOnly || Status == ExpansionsStatus.Available)
    {
     if(VersionString != "")
      VersionString+= "-";
     VersionString+= Pair.Key;
    }
   }
      NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerConnecting, this.GameSettings.CurrentPlayerName + "|" + GameForm.IsTrialMode + "|" + VersionString);
      break;
    case NetworkMessageType.C_ForceDisconnect: 
       NetworkClientWrapper.Instance.ShutDown(false);
       this.HideAllWindows();
       AIWar.Windows.FindLANGames.Instance.StartDisplay();
       Application.DoEvents();

       this.ShowModelessPopup(Language.Current.GetValue("DisconnectedT"), Language.Current.GetValue("Disconnected1") + Environment.NewLine + RestOfData);
      break;
    case NetworkMessageType.C_LobbyGameIsFull:
       NetworkClientWrapper.Instance.ShutDown(false);
       this.HideAllWindows();
       AIWar.Windows.FindLANGames.Instance.StartDisplay();
       Application.DoEvents();

       this.ShowModelessPopup(Language.Current.GetValue("CannotConnect"),  Language.Current.GetValue("CannotConnect") + Environment.NewLine + RestOfData);
    break;
    case NetworkMessageType.C_LobbyPlayerNumberAssigned:

      // Ignored if the client has already stopped.
      if(!NetworkClientWrapper.Instance.IsClientRunning) return;


     string[] AssignedData = RestOfData.Split('|');
     LocalPlayerNumber = Convert.ToInt32(AssignedData[0]);
   string VersionString2 = "";
   foreach(KeyValuePair<int,ExpansionsStatus> Pair in GameForm.ExpansionStatuses)
   {
    ExpansionsStatus Status = Pair.Value;
    if(Status == ExpansionsStatus.TrialOnly || Status == ExpansionsStatus.Available)
    {
     if(VersionString2 != "")
      VersionString2+= "-";
     VersionString2+= Pair.Key;
    }
   }
      NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerInit, GameSettings.CurrentPreferredColor + "|" + GameSettings.CurrentPlayerName + "|" + GameForm.IsTrialMode + "|" + VersionString2);
      AIWar.Windows.FindLANGames.Instance.StopDiscovery();
       this.HideAllWindows();
       AIWar.Windows.Lobby.Instance.StartDisplay(false);
      // Field 0 is the assigned player number and field 2 the host's options state string,
      // matching what AssignNumberToPlayer sends.
      Options.ReadStateString(AssignedData[2], true);

     break;
    case NetworkMessageType.C_LobbyPlayerUpdate:
     string[] UpdateString = RestOfData.Split('|');
     // Fields: 0 player index, 1 type, 2 color, 3 name, 4 AI difficulty as a raw Int64, 5 AI type,
     // 6 handicap, 7 trial flag.
     Player UpdatedPlayer = players[Convert.ToInt32(UpdateString[0])];
     UpdatedPlayer.Type = (PlayerType)Convert.ToInt32(UpdateString[1]);
     UpdatedPlayer.Color = Convert.ToInt32(UpdateString[2]);
     UpdatedPlayer.Name = UpdateString[3];
     UpdatedPlayer.AIDifficulty = FInt.Create(Convert.ToInt64(UpdateString[4]), false);
     UpdatedPlayer.AIType = (AIType)Convert.ToInt32(UpdateString[5]);
     UpdatedPlayer.Handicap = Convert.ToInt32(UpdateString[6]);
     UpdatedPlayer.IsTrialPlayer = Convert.ToBoolean(UpdateString[7]);
     AIWar.Windows.Lobby.Instance.UpdatePlayerDisplayFromData(UpdatedPlayer.Number);

      break;
    case NetworkMessageType.C_LobbyReadinessUpdate:
     string[] ReadyStatus = RestOfData.Split('|');
     Player UpdatedPlayer2 = players[Convert.ToInt32(ReadyStatus[0])];
     UpdatedPlayer2.IsReadyToStart = Convert.ToBoolean(ReadyStatus[1]);
     AIWar.Windows.Lobby.Instance.UpdatePlayerReadinessFromData(UpdatedPlayer2.Number);
      break;
       case NetworkMessageType.C_LobbyMapUpdate:
     string[] MapUpdateData = RestOfData.Split('|');
     // The call takes field 1 first and field 0 second, then field 3 as the map style and field 2
     // as a boolean.
     AIWar.Windows.Lobby.Instance.GenerateMap(Convert.ToInt32(MapUpdateData[1]), Convert.ToInt32(MapUpdateData[0]),(MapStyle)Convert.ToInt32(MapUpdateData[3]), Convert.ToBoolean(MapUpdateData[2]));
      break;
       case NetworkMessageType.C_LobbyGameOptionsUpdate:
     Options.ReadStateString(RestOfData, !this.IsGameHost);
      break;
    case NetworkMessageType.C_LobbyChatMessage:
     AddLobbyMessage(RestOfData, false);
     break;
    case NetworkMessageType.C_ChatMessage:
     AddIngameChatMessage(RestOfData, false);
     break;
       case NetworkMessageType.C_BeginGameFromLobby:
     AIWar.Windows.Lobby.Instance.BeginGameFromLobby();
      break;
      
       case NetworkMessageType.C_LoadProgress:
       // This payload uses commas, not "|": "playerNumber,status".
       string[] ProgressData = RestOfData.Split(',');
       int SyncingPlayerNumber = Convert.ToInt32(ProgressData[0]);
       players[SyncingPlayerNumber].LoadStatus = ProgressData[1];
      break;

       case NetworkMessageType.C_PingResponse:
      break;
      
    default:
        // Unknown types are recorded in DebugText, not logged to the file.
        DebugText = "Uknown client message type:"+MessageType + "|" + RestOfData;
        break;
         }
     }
     catch (Exception Exc)
     {
   DebugText = "ERROR! " + Exc.ToString();
   // Appends the time and the full exception text to a log file in the local application data
   // folder.
   File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ClientReceivingData.txt", DateTime.Now + Environment.NewLine + "-----------------------------------" + Exc.ToString()+Environment.NewLine);
     }
    }

    /// <summary>
    /// Answers one connecting client, identified by its connection index, with a per-connection
    /// message: a reconnect, an assigned slot, or a rejection sent as C_LobbyGameIsFull with a
    /// reason text. The path depends on whether the game has left the GameStart status.
    /// </summary>
    public void AssignNumberToPlayer(int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions)
    {
if((RunStatus != RunStatus.GameStart))
{
 //look for an existing player with this name - if so, re-sync with that old player info.
 foreach(Player P in players)
 {
  // A human player with the same name who is not the local player is treated as a reconnect. Only
  // the trial flag is refreshed before the player is sent their old number.
  if(P.Name == PlayerName && P.Type == PlayerType.Player && P.Number != LocalPlayerNumber)
  {
         P.IsTrialPlayer = IsTrialPlayer;
   NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ReconnectPlayer, P.Number + "|" + PlayerName, ConnectionIndex);
   return;
  }
 }
 //look for an empty player to take over
 foreach(Player P in players)
 {
  // Otherwise the first human slot with an empty or "???" name, other than the local player, is
  // taken over.
  if(P.Name == "" || P.Name == "???")
  {
   if(P.Type == PlayerType.Player && P.Number != LocalPlayerNumber)
   {
    P.Name = PlayerName;
    P.IsTrialPlayer = IsTrialPlayer;
    P.AvailableExpansions.Clear();
    if(AvailableExpansions.Length > 0)
    {
     // Parses the dash list built by the client, so "1-3" marks expansions 1 and 3 as available.
     string[] Parts = AvailableExpansions.Split('-');
     foreach(string Next in Parts)
      P.AvailableExpansions[Convert.ToInt32(Next)] = true;
    }
    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ReconnectPlayer, P.Number + "|" + PlayerName, ConnectionIndex);
    SendPlayerUpdate(P.Number,-1, true);
    return;
   }
  }
 }
 // No matching or free human slot means the running game cannot take this client.
 NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("InProgress"), ConnectionIndex); 
 return;
}

  //confirm this name isn't already in use
  foreach(Player P in players)
  {
   // In the lobby any existing player with the same name, AI or human, causes a rejection, and a
   // local lobby note is added.
   if(P.Name == PlayerName)
   {
    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("DuplicateNameA"), ConnectionIndex);
    AddLobbyMessage(Language.Current.GetValue("DuplicateNameB1") + ConnectionIndex + Language.Current.GetValue("DuplicateNameB2"), true);
    return;
   }
  }

 // The first Open slot becomes a human slot. The client gets "number|name|options", whose fields 0
 // and 2 it reads in C_LobbyPlayerNumberAssigned.
 foreach(Player P in players)
 {
  if(P.Type == PlayerType.Open)
  {
   P.Type = PlayerType.Player;
   NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyPlayerNumberAssigned, P.Number + "|" + PlayerName + "|" + this.Options.CreateStateString(), ConnectionIndex);
   return;
  }
 }
     NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("NoSlotsA"), ConnectionIndex);
     AddLobbyMessage(Language.Current.GetValue("NoSlotsB1") + ConnectionIndex + Language.Current.GetValue("NoSlotsB2"), true);
 }
 #endregion /* Communication */

 }
}
