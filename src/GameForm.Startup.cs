/*
 * Brings the main game window up and then runs the game inside its Load handler. It checks Steam
 * and other running copies and builds the core collections and players. Unless the form is
 * UI-less, it places the window, shows a splash screen while loading data, sounds, music, images
 * and buttons, and then checks the license key. After that the handler does not return: it loops,
 * calling gameLoop and pumping messages, until the form is disposed, and paces each pass. The key
 * checks rebuild a key from its numeric prefix with a seeded MersenneTwister and compare the
 * result to the whole key.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Drawing.Imaging;
using SlimDX;
using SlimDX.Direct3D9;
using Kjs.AppLife.Update.Controller;

namespace AIWar
{
    public partial class GameForm : Form
    {
        private void GameForm_Load(object sender, EventArgs e)
        {
            if (!IsUILess)
            {
                {
                    // RunningCheck returns an empty string when nothing is wrong; any other text
                    // is appended to the localized message and startup is aborted.
                    var ret = Steamworks.RunningCheck();
                    if (ret != "")
                    {
                        MessageBox.Show(Language.Current.GetValue("SteamExit") + Environment.NewLine + ret);
                        Application.Exit();
                        return;
                    }
                }

                // GetProcessesByName also returns this process, so more than two means at least
                // two other copies are already running.
                if (Process.GetProcessesByName("AIWar").Length > 2)
                {
                    ShowPopup(Language.Current.GetValue("AlreadyOpenT"), Language.Current.GetValue("AlreadyOpenA"));
                    Application.Exit();
                    return;
                }
                // With exactly one other copy, a single monitor leaves no screen for this one.
                // With more monitors startup continues, and IsSecondGameOnMachine later moves the
                // window to Screen.AllScreens[1].
                if (Process.GetProcessesByName("AIWar").Length > 1 && Screen.AllScreens.Length == 1)
                {
                    ShowPopup(Language.Current.GetValue("AlreadyOpenT"), Language.Current.GetValue("AlreadyOpenB"));
                    Application.Exit();
                    return;
                }
                RegistryBroker.Instance.InitializeKeys();
            }

            // These collections are created on every load, UI-less mode included, before anything
            // below uses them.
            gameImages = new Dictionary<string, GameImage>();
            globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
            planets = new List<Planet>();
            JournalEntries = new List<JournalEntry>();
            InboundWaves = new List<InboundWave>();

            GalaxyDisplay = GameSettings.LastGalaxyDisplay;
            GalaxyFilter = GameSettings.LastGalaxyFilter;

            // Existing Player objects are kept; only empty slots of the ten are filled, each new
            // Player built with its slot index.
            if (players == null) { players = new Player[10]; }
            for (int i = 0; i < 10; i++)
            {
                if (players[i] == null)
                {
                    Player newPlayer = new Player(i);
                    players[i] = newPlayer;
                }
            }

            if (!IsUILess)
            {
                // The window is moved to the top-left of the chosen screen first, because the
                // splash position below is computed from this form's Top, Left, Width and Height.
                Rectangle bound = Screen.PrimaryScreen.Bounds;
                if (IsSecondGameOnMachine)
                {
                    bound = Screen.AllScreens[1].Bounds;
                }
                ShowInTaskbar = true;
                Top = bound.Top;
                Left = bound.Left;
                Application.DoEvents();
                Windows.Splash.Instance.Top = Top + (Height - Windows.Splash.Instance.Height) / 2;
                Windows.Splash.Instance.Left = Left + (Width - Windows.Splash.Instance.Width) / 2;
                Windows.Splash.Instance.Show();
                Windows.Splash.Instance.BringToFront();
                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Start"));

                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Tut"));
                ShipTypeData.Initialize();
                AITypeData.Initialize();
                AIMinorFactionData.Initialize();
                Tutorial.Initialize();

                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Win"));
                // Minimizing and then restoring, with DoEvents in between, lets the form process
                // each state change before the next.
                WindowState = FormWindowState.Minimized;
                Application.DoEvents();
                WindowState = FormWindowState.Normal;

                HideAllWindows();
                Application.DoEvents();
                if (GameSettings.SnapCursor)
                {
                    // Bounds of a top-level form is in screen coordinates, which is what
                    // Cursor.Clip takes, so the cursor is held inside the window.
                    Cursor.Clip = Bounds;
                }
            }
            else
            {
                // Without a UI the form skips the Steam, instance and registry checks and all
                // asset loading, and is only shown as a normal bordered window.
                FormBorderStyle = FormBorderStyle.Fixed3D;
                ShowInTaskbar = true;
                Application.DoEvents();
                WindowState = FormWindowState.Normal;
            }


            Focus();
            BringToFront();
            Circle.Initialize(IsUILess);
            if (!IsUILess)
            {
                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Sounds"));
                sounds = new Dictionary<string, GameSoundGroup>();
                DirectSoundWrapper.Initialize(this);
                // The folder is converted to the platform separator for the search. Each sound is
                // keyed by its file name without extension, so a later file with the same name
                // replaces an earlier entry. The path given to GameSoundGroup is converted back to
                // backslashes.
                string[] SoundFiles = Directory.GetFiles(@"Sounds\".Replace('\\', Path.DirectorySeparatorChar), "*.ogg");
                foreach (string soundFile in SoundFiles)
                {
                    sounds[Path.GetFileNameWithoutExtension(soundFile)] = new GameSoundGroup(soundFile.Replace(Path.DirectorySeparatorChar, '\\'));
                }
                VoiceCommands.Intialize();


                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Music"));
                musicList = new List<string>();
                musicRemainingList = new List<string>();
                {
                    // Base game tracks are listed first and expansion tracks are appended below,
                    // so musicList holds both in that order.
                    var files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "\\Music\\Ingame".Replace('\\', Path.DirectorySeparatorChar), "*.ogg");
                    foreach (string file in files)
                    {
                        musicList.Add(file);
                    }
                    // The three fixed tracks become absolute by prefixing the base directory, so
                    // before this they must hold paths relative to it.
                    titleMusic = AppDomain.CurrentDomain.BaseDirectory + titleMusic;
                    victoryMusic = AppDomain.CurrentDomain.BaseDirectory + victoryMusic;
                    defeatMusic = AppDomain.CurrentDomain.BaseDirectory + defeatMusic;

                    string folder = "";
                    // Only TrialOnly or Available expansions contribute. A TitleTheme.ogg in any
                    // of them replaces the title track, so when several have one, the last
                    // enumerated wins. Their Ingame folders add tracks to musicList.
                    foreach (KeyValuePair<int, ExpansionsStatus> expansion in ExpansionStatuses)
                    {
                        var status = expansion.Value;
                        if (status == ExpansionsStatus.TrialOnly ||
                            status == ExpansionsStatus.Available)
                        {
                            folder = AppDomain.CurrentDomain.BaseDirectory + "\\Expansions\\" + expansion.Key + "\\Music\\";
                            if (Directory.Exists(folder))
                            {
                                if (File.Exists(folder + "TitleTheme.ogg"))
                                {
                                    titleMusic = folder + "TitleTheme.ogg";
                                }
                                folder += "Ingame\\";
                                if (Directory.Exists(folder))
                                {
                                    files = Directory.GetFiles(folder, "*.ogg");
                                    foreach (string file in files)
                                    {
                                        musicList.Add(file);
                                    }
                                }
                            }
                        }
                    }

                    // Title music starts only when music is enabled and sound is available;
                    // otherwise currentMusic is left untouched.
                    if (!GameSettings.DisableMusic && !DirectSoundWrapper.IsSoundDisabled)
                    {
                        currentMusic = new GameMusic(titleMusic);
                    }
                    Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Images"));
                    LoadImages();
                    Starfield.Initialize();
                    // imagesNotFoundList is filled during LoadImages; anything in it is reported
                    // in one popup, and startup carries on.
                    if (imagesNotFoundList.Length > 0)
                    {
                        ShowPopup(Language.Current.GetValue("errImageLoadT"),
                            Language.Current.GetValue("errImageLoad1") + Environment.NewLine +
                            imagesNotFoundList.ToString());
                    }
                }

                PopupListbox = new GameListbox();
                ButtonRows = new List<GameButton[]>();
                // Seven rows get fixed sizes: 17, 15, then five of 20. The loop below fills every
                // slot with a type None button that knows its row and column, so no slot stays
                // null.
                ButtonRows.Add(new GameButton[17]);
                ButtonRows.Add(new GameButton[15]);
                ButtonRows.Add(new GameButton[20]);
                ButtonRows.Add(new GameButton[20]);
                ButtonRows.Add(new GameButton[20]);
                ButtonRows.Add(new GameButton[20]);
                ButtonRows.Add(new GameButton[20]);
                ButtonRow0 = ButtonRows[0];
                {
                    int rowIndex = 0;
                    foreach (var buttonRow in ButtonRows)
                    {
                        for (int i = 0; i < buttonRow.Length; i++)
                        {
                            buttonRow[i] = new GameButton(rowIndex, i, GameButtonType.None);
                        }
                        rowIndex++;
                    }
                }
                BuyTechButton = new GameButton(5, 5, GameButtonType.Buy);
                // Only the first row gets types here; slot 2 and slots 13 to 16 keep type None.
                ButtonRow0[0].Type = GameButtonType.PauseAll;
                ButtonRow0[1].Type = GameButtonType.MoveStyle;
                ButtonRow0[3].Type = GameButtonType.ShipColony;
                ButtonRow0[4].Type = GameButtonType.ShipCommand;
                ButtonRow0[5].Type = GameButtonType.ShipEngineer;
                ButtonRow0[6].Type = GameButtonType.ShipManufactory;
                ButtonRow0[7].Type = GameButtonType.ShipMobileBuilder;
                ButtonRow0[8].Type = GameButtonType.ShipScience;
                ButtonRow0[9].Type = GameButtonType.ShipScouts;
                ButtonRow0[10].Type = GameButtonType.ShipSpaceDock;
                ButtonRow0[11].Type = GameButtonType.Reactors;
                ButtonRow0[12].Type = GameButtonType.LowPower;
                ButtonSelectedIndex = 14;
                ButtonGiveIndex = 15;
                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_DB"));
                DatabaseContent.Update();
                Achievement.Initialize();

                Instance.BaseStarfieldStyle = Configuration.PermanentRandom.Next(1, 14000001);
                Windows.Splash.Instance.SetLabelStatus(Language.Current.GetValue("Start_Finishing"));
                // With an invalid key, the view is reset to the origin at zoom one and the key
                // window is shown. GameStart is entered in both branches, which differ only in the
                // second argument.
                if (!IsValidLicenseKey(GameSettings.LicenseKey))
                {
                    Direct3DWrapper.SetViewportCenter(0, 0);
                    Direct3DWrapper.SetZoom(Mat.One, true, true, Mat.Zero);
                    Windows.LicenseKey.Instance.Show();
                    SetRunStatus(AIWar.RunStatus.GameStart, false);
                }
                else
                {
                    SetRunStatus(AIWar.RunStatus.GameStart, true);
                }

                if (Instance.GameSettings.AutomaticallyCheckForUpdates)
                {
                    Windows.Updates.Instance.CheckAllUpdates();
                }
            }
            // Chart export runs in either mode after setup. It calls DatabaseContent.Update itself
            // because the UI-less path never did.
            if (IsExportingUnitRelativeChart)
            {
                DatabaseContent.Update();
                StartExportUnitRelativeChart(false);
            }

            {
                // The handler stays in this loop until the form is disposed, so Load never returns
                // during play; DoEvents keeps input and painting alive between passes.
                Stopwatch sw = new Stopwatch();
                int waitTime = 0;
                int surplusTime = 0;
                while (!IsDisposed)
                {
                    // sw times one pass of gameLoop plus DoEvents. While exporting it is never
                    // started, and after the first exporting pass it is stopped and set to null,
                    // so there is no pacing during export.
                    if (IsExportingUnitRelativeChart == false)
                    {
                        sw.Start();
                    }
                    gameLoop();

                    Application.DoEvents();
                    if (IsExportingUnitRelativeChart)
                    {
                        if (sw != null)
                        {
                            sw.Stop();
                            sw = null;
                        }
                    }
                    else
                    {
                        sw.Stop();
                        // Each pass aims at 50 ms, and waitTime is what remains of that. Sleeping
                        // happens only at GameSpeed 1; at other speeds passes run back to back.
                        waitTime = 50 - (int)sw.ElapsedMilliseconds;
                        sw.Reset();
                        if (GameSpeed == 1)
                        {
                            if (turnSWFull.IsRunning)
                            {
                                // surplusTime compares a budget of 50 ms per ProcessCycle step
                                // with what turnSWFull has measured. Example: a pass takes 20 ms,
                                // so waitTime is 30; with ProcessCycle 4 and 215 ms elapsed,
                                // surplus is -15 and the sleep shrinks to 15 ms. A positive
                                // surplus is ignored, so a sleep never exceeds 50 ms.
                                surplusTime = (ProcessCycle * 50) - (int)turnSWFull.ElapsedMilliseconds;
                            }
                            else
                            {
                                surplusTime = 0;
                            }
                            if (surplusTime < 0)
                            {
                                waitTime += surplusTime;
                            }
                            if (waitTime > 0)
                            {
                                Thread.Sleep(waitTime);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steam builds accept any key. Otherwise a key passes if it is listed in licenseKeys, or
        /// if it has the form prefix-a-b-c, where the numeric prefix seeds a MersenneTwister and
        /// the three groups equal its first three Next(100, 9999) results.
        /// </summary>
        public bool IsValidLicenseKey(string LicenseKey)
        {
            if (IS_STEAM_VERSION)
            {
                return true;
            }
            if (licenseKeys.ContainsKey(LicenseKey))
            {
                return true;
            }

            int i = LicenseKey.IndexOf("-");
            if (i < 0) { return false; }

            // A prefix that Convert.ToInt32 rejects ends in the empty catch and gives false. The
            // final comparison is exact, so extra text or spaces fail.
            try
            {
                string firstPart = LicenseKey.Substring(0, i);

                MersenneTwister gen = new MersenneTwister(Convert.ToInt32(firstPart));
                string genLicense = firstPart + "-";
                for (int j = 0; j < 3; j++)
                {
                    if (j > 0) { genLicense += "-"; }
                    genLicense += (gen.Next(100, 9999)).ToString();
                }
                if (genLicense == LicenseKey) { return true; }
            }
            catch { }
            return false;
        }


        /// <summary>
        /// Uses the same scheme as IsValidLicenseKey, with no Steam or list shortcut. The generator
        /// first skips 2 × ExpansionNumber values, so each expansion expects different groups from
        /// the same prefix; for expansion 1 the groups come from draws three to five.
        /// </summary>
        public bool IsValidExpansionKey(string LicenseKey, int ExpansionNumber)
        {
            int i = LicenseKey.IndexOf("-");
            if (i < 0) { return false; }

            try
            {
                string firstPart = LicenseKey.Substring(0, i);

                MersenneTwister gen = new MersenneTwister(Convert.ToInt32(firstPart));
                for (int j = 0, count = ExpansionNumber + ExpansionNumber; j < count; j++)
                {
                    gen.Next();
                }
                string genLicense = firstPart + "-";
                for (int j = 0; j < 3; j++)
                {
                    if (j > 0) { genLicense += "-"; }
                    genLicense += (gen.Next(100, 9999)).ToString();
                }
                if (genLicense == LicenseKey) { return true; }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Centers uc in the client area; for example, a 1024×768 client and a 400×300 control give
        /// (312, 234). Hide only clears Visible and never shows the control. While the Steam
        /// overlay is active, the control is placed 10000 pixels higher, off screen. It is added to
        /// Controls only when it has no parent, so calling this again just re-centers it.
        /// </summary>
        public void SetControlToCenterOfThis(UserControl uc, bool Hide)
        {
            if (Hide)
            {
                uc.Visible = false;
            }
            Point p = new Point(0, 0);
            p.X += (ClientSize.Width - uc.Width) / 2;
            p.Y += (ClientSize.Height - uc.Height) / 2;
            if (Steamworks.IsOverlayActive)
            {
                p.Y -= 10000;
            }

            uc.Location = p;

            if (uc.Parent == null)
            {
                Controls.Add(uc);
            }
        }
    }
}
