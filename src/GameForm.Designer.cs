namespace AIWar {
    using System;
    using System.CodeDom.Compiler;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.IO;
    using SlimDX;
    using SlimDX.Direct3D9;
    using SlimDX.DirectSound;
    public partial class GameForm : Form {
        private void LoadImageWithBorder(String ImageName, int SizeWidthHeight) {
            LoadImageWithBorder(ImageName, SizeWidthHeight, 0);
        }
        private void LoadImageWithBorder(String ImageName, int SizeWidthHeight, int ExpansionNumber) {
            LoadImage(ImageName, SizeWidthHeight, ExpansionNumber);
            LoadImage(ImageName + "Border", SizeWidthHeight, ExpansionNumber);
        }
        private void LoadShipIcon(String ImageName, int SizeWidthHeight) {
            LoadShipIcon(ImageName, SizeWidthHeight, 0);
        }
        private void LoadShipIcon(String ImageName, int SizeWidthHeight, int ExpansionNumber) {
            LoadImage(ImageName + "\\Icon", SizeWidthHeight, ExpansionNumber);
            LoadImage(ImageName + "\\Border", SizeWidthHeight, ExpansionNumber);
            if (SizeWidthHeight > 32) {
                LoadImage(ImageName + "\\Icon32", 32, ExpansionNumber);
                LoadImage(ImageName + "\\Border32", 32, ExpansionNumber);
            }
        }
        private void LoadImageList(String ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask) {
            LoadImageList(ImageName, MinCount, MaxCount, SizeWidthHeight, LoadColorMask, 0);
        }
        private void LoadImageList(String ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask, int ExpansionNumber) {
            for (int i = MinCount; i <= MaxCount; i++) {
                LoadImage(ImageName + i, SizeWidthHeight, ExpansionNumber);
            }
            if (LoadColorMask) {
                LoadImage(ImageName + "ColorMask", SizeWidthHeight, ExpansionNumber);
            }
        }
        public GameImage LoadImage(String ImageName, int SizeWidthHeight) {
            return LoadImage(ImageName, SizeWidthHeight, 0);
        }
        public GameImage LoadImage(String ImageName, int SizeWidthHeight, int ExpansionNumber) {
            GameImage rv;
            try {
                string AdditionalString = "Images\\";
                if (ExpansionNumber > 0)
                    AdditionalString = "Expansions\\" + ExpansionNumber + "\\" + AdditionalString;
                rv = new GameImage(AdditionalString + ImageName + ".png", SizeWidthHeight, Direct3DWrapper.Device);
            } catch {
                imagesNotFoundList.AppendLine(ImageName);
                rv = new GameImage("Images\\EmptyPink.png", SizeWidthHeight, Direct3DWrapper.Device);
            }
            gameImages[ImageName] = rv;
            return rv;
        }
        public GameImage TryLoadImageFromBase(string ImageName, int SizeWidthHeight) {
            try {
                string FileName = ImageName + ".png";
                if (!File.Exists(FileName))
                    return null;

                GameImage rv = new GameImage(FileName, SizeWidthHeight, Direct3DWrapper.Device);
                gameImages[ImageName] = rv;
                return rv;
            } catch {
            }
            return null;
        }
        public static System.Drawing.Image LoadNonGameImage(string Location) {
            if (File.Exists(Location))
                return System.Drawing.Image.FromFile(Location);
            else
                return new System.Drawing.Bitmap(1, 1);
        }

        public Planet AddPlanet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum) {
            Planet p = new Planet(PlanetNumber, GalaxyX, GalaxyY, Type, ImageTypeAddendum, true);
            return AddPlanet(p);
        }
        public Planet AddPlanet(Planet p) {
            if (p.PlanetNumber != planets.Count)
                throw new Exception(Language.Current.GetValue("errPlanetCount") + p.PlanetNumber + "," + planets.Count);
            planets.Add(p);
            return p;
        }
        public void ClearEntireGame(bool ResetPlayers, bool ResetEverything) {
            if (ResetPlayers) {
                AIWar.Windows.Lobby.Instance.txtChat.Text = Language.Current.GetValue("WelcomeLobby");
                AIWar.Windows.Lobby.Instance.txtChatEntry.Text = "";
            }

            incomingWaveInfo.Clear();
            VoiceCommands.ResetAIVoiceHistory();

            Starfield.CurrentGalaxyFlavorImages.Clear();
            CurrentTutorial = null;

            GameSpeed = 1;
            ServerNextGameSpeedOffset = 0;
            AddedNetworkCycles = 0;
            FrameSkip = GameSettings.DefaultFrameSkip;
            YesNoText = "";
            YesNoCallback = null;
            YesNoTextSize = new Size(0, 0);
            WaitingOnNextTurn = false;
            DisconnectedFromServer = false;
            ConsecutiveTurnCount = 0;

            GlobalLastFGObjectNumber = 0;
            LastAICommand = 0;
            planets.Clear();
            JournalEntries.Clear();
            globalFgObjectsInternal.Clear();
            GlobalShipCount = 0;
            InboundWaves.Clear();
            ServerCommands.Clear();
            SetCurrentPlanet(null, false);
            NextTurns.Clear();


            CurrentAISyncCycle = 1;
            MaxProcessCycleMS = 0;
            MaxRenderMS = 0;

            MaxRenderTime = DateTime.Now;
            MaxProcessCycleTime = DateTime.Now;
            MaxTurnFullMS = 0;
            MaxTurnPartMS = 0;

            LastCommandMS = 0;
            MaxCommandMS = 0;

            GameRandom = null;


            lastPlanetPaths = null;
            LastPlanetPathsGameSecond = 0;

            LastResourceGameSecond = 0;
            LastWaveInfoGameSecond = 0;
            LastLocalPlayerHomeHit = -1;


            OverallShipCap = 100;
            if (ResetEverything) {
                Options = new CurrentOptions();
            }


            LastCurrentPlanetShipTypesGameSecond = 0;
            LastScoreGameSecond = -1;
            HasToggledCombatStyle = false;
            missingTurnCount = 0;

            if (!IsUILess)
                PopupListbox.ClearItems();


            MiniMapDisplay = MiniMapDisplayMode.Normal;
            Player.UseAltColorForBuilding = false;
            HasJustLoaded = false;
            removingFG.Clear();
            NumberOtherMovingObjects = 0;
            HasCheckedForTagTeamerAI = false;


            if (!Instance.IsExportingUnitRelativeChart) {
                GameSecond = 0;
                NextServerGameSecond = 0;
                GameSecondCycleCount = 0;
                CommandSentCount = 0;
                AICommandSentCount = 0;
                RedundantCommandCount = 0;
                NextTurns.Clear();
            }

            foreach (Player p in players) {
                p.ResetShips();
            }

            if (ResetPlayers || ResetEverything) {
                foreach (Player p in players) {
                    p.Reset(ResetEverything);
                }
            }

            if (ResetEverything) {
                Turn = 1;
                ProcessingTurn = 0;
                ProcessCycle = 0;
                CurrentCyclesPerTurn = 4;
                DoFullRunOnCurrentTurn = true;
            }

            PerformanceThrottling.Initialize();

            AILoop.Instance.IsAIRunning = false;

            DatabaseContent.ReusableObjects.Clear();
            DatabaseContent.NewReusableObjects = 0;
            DatabaseContent.ReusedObjects = 0;
            DatabaseContent.Update();

            GC.Collect();
        }
        public ForegroundObject AddFgObject(int FGObjectNumber, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber, bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying, bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection, bool IgnoreCaps, bool IgnoreDisabled, ActionStatus AStatus) {
            ForegroundObject NewlyAdded = null;
            ForegroundObject HoldForModule = null;
            int HoldForModuleAttachmentPoint = -1;
            if (FGObjectNumber >= 0 && globalFgObjectsInternal.ContainsKey(FGObjectNumber)) //We want to make sure no duplicates
                return null;
            if (!IsExportingUnitRelativeChart && DatabaseContent.UnitTypes.ContainsKey(Type)) {
                int ExpansionNumber = DatabaseContent.UnitTypes[Type].AssociatedExpansion;
                if (ExpansionNumber > 0 && !Options.EnabledExpansions.ContainsKey(ExpansionNumber)) {
                    if (PlayerNumber == LocalPlayerNumber) {
                        if (PlaySound)
                            this.PlaySound("Buzz", SoundType.Interface);
                    }
                    return null;
                }
            }
            Player p = PlayerNumber >= 0 ? players[PlayerNumber] : null;

            bool IsRealPurchase = IsPlayerBuying && p != null && p.Type != PlayerType.AI;

            if (Type == ForegroundObjectType.MetalHarvester && !IsExportingUnitRelativeChart) {
                if (IsRealPurchase) {
                    if (Planet.ControllingPlayer != PlayerNumber)
                        return null;
                    Point HarvesterLocation = new Point(X, Y);
                    ForegroundObject egc = null;
                    foreach (ForegroundObject eg in Planet.FgEnergyCapsules) {
                        eg.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(eg.LocationCenter, HarvesterLocation);
                        if (egc == null || egc.WorkingDistance >= eg.WorkingDistance) {
                            if (!Configuration.ObjectInListHasCenterAtLocation(eg.LocationCenter, Planet.FgMetalHarvesters)) {
                                egc = eg;
                            }
                        }
                    }
                    if (egc == null) {
                        return null;
                    }
                    SkipCollisionDetection = true;
                    X = egc.LocationCenter.X;
                    Y = egc.LocationCenter.Y;
                }
            } else if (Type == ForegroundObjectType.CrystalHarvester && !IsExportingUnitRelativeChart) {
                if (IsRealPurchase) {
                    if (Planet.ControllingPlayer != PlayerNumber)
                        return null;
                    Point HarvesterLocation = new Point(X, Y);
                    ForegroundObject egc = null;
                    foreach (ForegroundObject eg in Planet.FgCrystalDeposits) {
                        eg.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(eg.LocationCenter, HarvesterLocation);
                        if (egc == null || egc.WorkingDistance >= eg.WorkingDistance) {
                            if (!Configuration.ObjectInListHasCenterAtLocation(eg.LocationCenter, Planet.FgCrystalHarvesters)) {
                                egc = eg;
                            }
                        }
                    }
                    if (egc == null) {
                        return null;
                    }
                    SkipCollisionDetection = true;
                    X = egc.LocationCenter.X;
                    Y = egc.LocationCenter.Y;
                }
            } else if (p != null && p.UnitTypes.ContainsKey(Type) && p.UnitTypes[Type].ShipType == ShipType.ShipModule) {
                Point nl = new Point(X, Y);
                int LeastAppropriateDistance = -1;
                ForegroundObject LeastAppropriateObj = null;
                int LeastAppropriateIndex = -1;
                List<int> apInd = new List<int>();
                foreach (ForegroundObject fg in Planet.FgPlayerUnits) {
                    if (fg.IsPlayerUnit && fg.UnitData.ShipAttachmentPoints != null) {
                        apInd.Clear();
                        for (int i = 0; i < fg.UnitData.ShipAttachmentPoints.Length; i++) {
                            foreach (ForegroundObjectType ots in fg.UnitData.ShipAttachmentPoints[i].AllowedObjectTypes) {
                                if (ots == Type)
                                    apInd.Add(i);
                            }
                        }

                        foreach (int index in apInd) {
                            if (fg.Modules[index] == null) {
                                int dist = Mat.ApproxDistanceBetweenPointsFast(nl, fg.LocationCenter);
                                if (LeastAppropriateDistance == -1 || dist < LeastAppropriateDistance) {
                                    LeastAppropriateObj = fg;
                                    LeastAppropriateDistance = dist;
                                    LeastAppropriateIndex = index;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (LeastAppropriateDistance != -1 && LeastAppropriateDistance < 50) {
                    SkipCollisionDetection = true;

                    X += LeastAppropriateObj.UnitData.ShipAttachmentPoints[LeastAppropriateIndex].XOffset;
                    Y += LeastAppropriateObj.UnitData.ShipAttachmentPoints[LeastAppropriateIndex].YOffset;

                    LeastAppropriateObj.LastModuleTypeToAttachmentPointMappings[LeastAppropriateIndex] = Type;
                    HoldForModule = LeastAppropriateObj;
                    HoldForModuleAttachmentPoint = LeastAppropriateIndex;
                } else {
                    if (PlayerNumber == LocalPlayerNumber) {
                        if (PlaySound)
                            this.PlaySound("Buzz", SoundType.Interface);
                    }
                    return null;
                }
            }

            if (IsRealPurchase) {
                if (!p.UnitTypes.ContainsKey(Type)) {
                    return null;
                }
                ForegroundUnitType fut = p.UnitTypes[Type];
                if (fut.ShipType == ShipType.Command_Station) {
                    if (Planet == null)
                        return null;
                    if (Planet.OrbitalCommandStation != null) {
                        if (PlayerNumber == LocalPlayerNumber) {
                            if (PlaySound)
                                this.PlaySound("Buzz", SoundType.Interface);
                        }
                        return null;
                    }
                }
                if ((fut.EnergyUse > p.NetEnergy && fut.EnergyUse > 0) || (fut.ShipCapRemaining <= 0 && Instance.Options.UseShipCap)) {
                    if (PlayerNumber == LocalPlayerNumber) {
                        if (PlaySound)
                            this.PlaySound("Buzz", SoundType.Interface);
                    }
                    return null;
                }

                if (fut.BuiltViaDirectPlacement && !SkipCollisionDetection) {
                    Point NewLoc = new Point(X, Y);
                    if (fut.Type == ForegroundObjectType.MetalHarvester || fut.Type == ForegroundObjectType.CrystalHarvester) {
                        if (!Player.AreSameTeam(Planet.ControllingPlayer, PlayerNumber)) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }
                        if (fut.Type == ForegroundObjectType.MetalHarvester) {
                            if (Planet.FgMetalHarvesters.Count >= Planet.FgEnergyCapsules.Count) {
                                if (PlayerNumber == LocalPlayerNumber) {
                                    if (PlaySound)
                                        this.PlaySound("Buzz", SoundType.Interface);
                                }
                                return null;
                            }
                        } else if (fut.Type == ForegroundObjectType.CrystalHarvester && Planet.FgCrystalHarvesters.Count >= Planet.FgCrystalDeposits.Count) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }
                    }
                    if (Mat.ApproxDistanceBetweenPointsFast(NewLoc, new Point(0, 0)) > (Configuration.MaxShipDistanceFromPlanetCenter - fut.LoneUnitRadius * 2)) {
                        if (PlayerNumber == LocalPlayerNumber) {
                            if (PlaySound)
                                this.PlaySound("Buzz", SoundType.Interface);
                        }
                        return null;
                    }

                    if (fut.ExoShieldTypes.Count > 0) {
                        //Now we allow the harvesters to be built on top of force fields, if wanted
                        NewlyAdded = Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgPlayerUnits, true, ForegroundObjectType.None, 400, PlayerNumber, fut.Type, fut.CollisionPriority);
                        if (NewlyAdded == null) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }
                        if (NewlyAdded.GuardingObjects != null && NewlyAdded.GuardingObjects.Count > 0) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }
                    }

                    if (Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgWormholes, false, ForegroundObjectType.Wormhole, 120, PlayerNumber, fut.Type, fut.CollisionPriority) != null) {
                        if (PlayerNumber == LocalPlayerNumber) {
                            if (PlaySound)
                                this.PlaySound("Buzz", SoundType.Interface);
                        }
                        return null;
                    }

                    if (fut.Type != ForegroundObjectType.HarvesterExoShield) {
                        ForegroundObject NowNewlyCollidingWith = null;
                        if (fut.Type == ForegroundObjectType.MetalHarvester) {
                            NowNewlyCollidingWith = Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgEnergyCapsules, false, ForegroundObjectType.EnergyCapsule, 600, PlayerNumber, fut.Type, fut.CollisionPriority);
                            if (NowNewlyCollidingWith == null) {
                                if (PlayerNumber == LocalPlayerNumber) {
                                    if (PlaySound)
                                        this.PlaySound("Buzz", SoundType.Interface);
                                }
                                return null;
                            }
                            if (Configuration.ObjectInListHasCenterAtLocation(NowNewlyCollidingWith.LocationCenter, Planet.FgMetalHarvesters)) {
                                if (PlayerNumber == LocalPlayerNumber) {
                                    if (PlaySound)
                                        this.PlaySound("Buzz", SoundType.Interface);
                                }
                                return null;
                            }
                        } else if (Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgEnergyCapsules, false, ForegroundObjectType.EnergyCapsule, 60, PlayerNumber, fut.Type, fut.CollisionPriority) != null) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }

                        if (fut.Type == ForegroundObjectType.CrystalHarvester) {
                            NowNewlyCollidingWith = Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgCrystalDeposits, false, ForegroundObjectType.CrystalDeposit, 600, PlayerNumber, fut.Type, fut.CollisionPriority);
                            if (NowNewlyCollidingWith == null) {
                                if (PlayerNumber == LocalPlayerNumber) {
                                    if (PlaySound)
                                        this.PlaySound("Buzz", SoundType.Interface);
                                }
                                return null;
                            }
                            if (Configuration.ObjectInListHasCenterAtLocation(NowNewlyCollidingWith.LocationCenter, Planet.FgCrystalHarvesters)) {
                                if (PlayerNumber == LocalPlayerNumber) {
                                    if (PlaySound)
                                        this.PlaySound("Buzz", SoundType.Interface);
                                }
                                return null;
                            }
                        } else if (Configuration.ObjectCollidesWithList(NewLoc, fut.LoneUnitRadius, Planet.FgCrystalDeposits, false, ForegroundObjectType.CrystalDeposit, 60, PlayerNumber, fut.Type, fut.CollisionPriority) != null) {
                            if (PlayerNumber == LocalPlayerNumber) {
                                if (PlaySound)
                                    this.PlaySound("Buzz", SoundType.Interface);
                            }
                            return null;
                        }
                    }
                }
                p.Score += fut.BuildScore;
                p.Stats.LogBuiltShip(Type);
            } else if (p != null && p.UnitTypes.ContainsKey(Type)) {
                ForegroundUnitType fut = p.UnitTypes[Type];
                p.Score += fut.BuildScore;
            }

            //Player Resource Restriction Check
            if (p != null && p.Type != PlayerType.AI && !IsExportingUnitRelativeChart && p.UnitTypes.ContainsKey(Type)) {
                ForegroundUnitType fut = players[PlayerNumber].UnitTypes[Type];
                if (!IgnoreCaps && fut.ShipCapRemaining <= 0 && Options.UseShipCap) {
                    return null;
                } else {
                    if (!IgnoreDisabled && fut.ShipLevel < 5) {
                        if (DatabaseContent.IsShipTypeDisabled(fut.ShipType, false)) {
                            return null;
                        }

                        if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(fut.ShipType) && !p.UnlockedBonusShipTypes.ContainsKey(fut.ShipType))
                            return null;
                    }
                }
            }

            ForegroundObject fgo = new ForegroundObject(FGObjectNumber, X, Y, PlayerNumber, Type, AStatus, true);

            if (HoldForModule != null && HoldForModuleAttachmentPoint != -1) {
                HoldForModule.Modules[HoldForModuleAttachmentPoint] = fgo;
                fgo.ParentShip = HoldForModule;
            }
            if (IsPlayerBuying) {
                if (fgo.UnitData.BuiltViaDirectPlacement) {
                    fgo.IsSelfBuilding = true;
                    fgo.Health = 1;
                    fgo.BuildPointsGathered = Mat.One;
                    if (fgo.PlayerNumber == LocalPlayerNumber) {
                        if (PlaySound)
                            this.PlaySound("ShipPlacement", SoundType.Interface);
                    }
                } else if (!fgo.UnitData.IsAllProcessingSkipped) {
                    fgo.FadeInAmount = 0;
                }
            }

            fgo.SetCurrentPlanet(Planet, true, true);

            fgo.LocationCenter = new Point(X, Y);
            if (Mat.IsPointEmpty(fgo.LocationCenter))
                fgo.LocationCenter = Mat.DefaultNonEmptyPoint;

            if (fgo.IsPlayerUnit) {
                if (fgo.UnitData.ShipType == ShipType.Remains) {
                    SkipCollisionDetection = true;
                } else if (fgo.UnitData.IsAllProcessingSkipped) {
                    ScheduleCollisionDetection = false;
                }

                if (fgo.UnitData.ExoShieldTypes.Count > 0) {
                    fgo.SetGuardingObject(NewlyAdded);
                    SkipCollisionDetection = false;
                }

                if (SkipCollisionDetection) {
                    fgo.IsSettledAtLocation = true;
                } else if (!ScheduleCollisionDetection) {
                    fgo.RunCollisionDetection(IsRealPurchase, true, fgo.Player != null && fgo.Player.Type != PlayerType.AI);
                }
                fgo.IsAIRefreshNeeded = true;
            }
            if (fgo != null && fgo.Player != null && fgo.CurrentPlanet != null) {
                if (fgo.Player.Type == PlayerType.AI || fgo.ActionStatus != ActionStatus.Normal) {
                    if (fgo.IsPlayerUnit && fgo.UnitData.DifficultyLevelToDefaultConfigurationListMappings != null) {
                        AddModulesForDefaultConfiguation(fgo);
                    }
                }
            }

            return AddFgObject(fgo);
        }
        public ForegroundObject AddFgObject(ForegroundObject obj) {
            if (obj.FGObjectNumber >= 0) {
                globalFgObjectsInternal[obj.FGObjectNumber] = obj;
                if (obj.IsPlayerUnit) {
                    GlobalShipCount++;
                    players[obj.PlayerNumber].AddShip(obj);
                }
            }
            return obj;
        }
        public void AddModulesForDefaultConfiguation(ForegroundObject obj) {
            FInt BestConfigFirstMin = Mat.Zero;
            foreach (FInt fi in obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings.Keys) {
                if (fi > BestConfigFirstMin && fi <= obj.Player.AIDifficulty) {
                    BestConfigFirstMin = fi;
                }
            }

            if (obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings.ContainsKey(BestConfigFirstMin)) {
                int[] ids = obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings[BestConfigFirstMin];
                int id = ids[Instance.GameRandom.Next(0, ids.Length)];
                ModularShipTemplate mst = obj.UnitData.ModularShipTemplates[id];
                foreach (ForegroundObjectType fot in mst.ModuleTypes) {
                    if (fot == ForegroundObjectType.None)
                        continue;
                    GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip);
                    gc.Fill(new object[] { -1, (int)fot, obj.PlayerNumber, obj.CurrentPlanet.PlanetNumber, obj.LocationCenter.X, obj.LocationCenter.Y, -1 });
                    Instance.RequestGameCommand(gc);
                }
            }
        }
        public void RemoveFgObject(ForegroundObject obj, bool TriggerEvents) {
            if (obj == null || obj.HasBeenRemoved)
                return;
            if (obj.FGObjectNumber >= 0) {
                if (!globalFgObjectsInternal.ContainsKey(obj.FGObjectNumber))
                    return;

                globalFgObjectsInternal.Remove(obj.FGObjectNumber);
                if (obj.IsPlayerUnit) {
                    AILoop.Instance.QueueAICommand(AICommand.Create("RemoveUnit", "", obj.FGObjectNumber));
                    GlobalShipCount--;
                    players[obj.PlayerNumber].RemoveShip(obj);
                }
            }

            obj.Health = 0;
            obj.RemovalEventCleanup(TriggerEvents);

            if (obj.FGObjectNumber < 0) {
                DatabaseContent.ReplaceReusableObject(obj);
            }


        }
    }
}
