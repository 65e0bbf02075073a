/*
 * Loads the AI voice clips into per-category lists and plays them on the host with cooldowns.
 * Intialize fills the full lists. ExecuteAIVoiceCommand copies a full list into a shuffled partial
 * list, takes entries out of it at random and sends the chosen clip's partial filename as a game
 * command. ResetAIVoiceHistory clears the cooldowns and partial lists so that they rebuild on the
 * next play.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace AIWar
{
    public class VoiceCommands
    {
        public static Dictionary<AIVoiceCommand, List<GameSound>> AICommandListsFull = new Dictionary<AIVoiceCommand, List<GameSound>>();
        public static Dictionary<AIVoiceCommand, List<GameSound>> AICommandListsPartial = new Dictionary<AIVoiceCommand, List<GameSound>>();
        public static Dictionary<AIVoiceCommand, int> AICommandsLastPlayed = new Dictionary<AIVoiceCommand, int>();
        public static Dictionary<string, GameSound> AllVoiceCommands = new Dictionary<string, GameSound>();

        public static int LastVoiceGameSecond = 0;

        /// <summary>
        /// Returns at once if any clip is already registered, so calling it again does nothing.
        /// Every category from Insult up to, but not including, Length gets both of its lists
        /// before any clip is added.
        /// </summary>
        public static void Intialize()
        {
            if (VoiceCommands.AllVoiceCommands.Count > 0)
            {
                return;
            }
            for (AIVoiceCommand command = AIVoiceCommand.Insult; command < AIVoiceCommand.Length; command++)
            {
                AICommandListsFull[command] = new List<GameSound>();
                AICommandListsPartial[command] = new List<GameSound>();
            }

            AddFileToLists("AI\\Bah Pitiful Humans", Language.Current.GetValue( "BahPitifulHumans" ),  AICommandListsFull[AIVoiceCommand.Insult]);
            AddFileToLists("AI\\Bottom of the Barrel", Language.Current.GetValue("BottomOfTheBarrel"),  AICommandListsFull[AIVoiceCommand.Insult]);
            AddFileToLists("AI\\Commander Flee", Language.Current.GetValue("CommanderFlee"),  AICommandListsFull[AIVoiceCommand.Insult]);
            AddFileToLists("AI\\Did you really", Language.Current.GetValue("DidYouReally"),  AICommandListsFull[AIVoiceCommand.HumanFailure]);
            AddFileToLists("AI\\Did you think", Language.Current.GetValue("DidYouThink"),  AICommandListsFull[AIVoiceCommand.HumanFailure]);
            AddFileToLists("AI\\How stupid", Language.Current.GetValue("HowStupid"),  AICommandListsFull[AIVoiceCommand.HumanFailure]);
            AddFileToLists("AI\\Oh Look", Language.Current.GetValue("OhLook"),  AICommandListsFull[AIVoiceCommand.Insult]);
            AddFileToLists("AI\\Tactical School", Language.Current.GetValue("TacticalSchool"),  AICommandListsFull[AIVoiceCommand.Insult]);
            AddFileToLists("AI\\Why Lives", Language.Current.GetValue("WhyLives"),  AICommandListsFull[AIVoiceCommand.HumanFailure]);
            AddFileToLists("AI\\TauntAvenger", Language.Current.GetValue("TauntAvenger"), AICommandListsFull[AIVoiceCommand.Avenger]);
        }

        /// <summary>
        /// The path is built with backslashes and then converted to the platform separator. A
        /// missing file is skipped unless TestMode is on. In TestMode a clip without buffers still
        /// becomes a GameSound holding null, so the lists stay populated. Any exception discards
        /// that clip silently.
        /// </summary>
        public static void AddFileToLists(string Filename, string RelatedText, params List<GameSound>[] Lists)
        {
            string FullFilename = ("Sounds\\Voice\\" + Filename + ".ogg").Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(FullFilename) && !GameForm.TestMode)
            {
                return;
            }
            try
            {
                var buffers = DirectSoundWrapper.CreateSoundBuffersFromOgg(FullFilename,1);
                GameSound CommandSound = null;
                if (buffers != null && buffers.Length > 0)
                {
                    CommandSound = new GameSound(buffers[0]);
                }
                else
                {
                    CommandSound = new GameSound(null);
                }
                if (CommandSound != null)
                {
                    CommandSound.RelatedText = RelatedText;
                    CommandSound.PartialFilename = Filename;
                    // Keyed by the partial filename, which is the same string
                    // ExecuteAIVoiceCommand places in the game command.
                    VoiceCommands.AllVoiceCommands[CommandSound.PartialFilename] = CommandSound;
                    foreach (List<GameSound> List in Lists)
                    {
                        List.Add(CommandSound);
                    }
                }
            }
            catch
            {
            }
        }

        #region Clear Stored Commands on Full Sync
        /// <summary>
        /// Skipped in UI-less mode. Emptying the partial lists makes each category reshuffle from
        /// its full list on the next play.
        /// </summary>
        public static void ResetAIVoiceHistory()
        {
            if (GameForm.IsUILess)
            {
                return;
            }
            VoiceCommands.AICommandsLastPlayed.Clear();
            VoiceCommands.LastVoiceGameSecond = 0;
            for (AIVoiceCommand command = AIVoiceCommand.Insult; command < AIVoiceCommand.Length; command++)
            {
                AICommandListsPartial[command].Clear();
            }
        }
        #endregion

        public static void ExecuteAIVoiceCommand(AIVoiceCommand Command)
        {
            if (!GameForm.Instance.IsGameHost)
            {
                return;
            }
            // At most one voice line per game second across all categories.
            if (LastVoiceGameSecond == GameForm.Instance.GameSecond)
            {
                return;
            }

            if (AICommandsLastPlayed.ContainsKey(Command))
            {
                // The cooldown is 300 seconds by default and 60 for Insult and HumanFailure. For
                // example, an insult last played at second 100 is refused at second 150, because
                // 100 + 60 = 160 > 150, and is allowed at second 160.
                int MinimumTimeBetween = 300;
                switch (Command)
                {
                    case AIVoiceCommand.Insult:
                        MinimumTimeBetween = 60;
                        break;
                    case AIVoiceCommand.HumanFailure:
                        MinimumTimeBetween = 60;
                        break;
                    default:
                        break;
                }
                if ((AICommandsLastPlayed[Command] + MinimumTimeBetween) > GameForm.Instance.GameSecond)
                {
                    return;
                }
            }
            // Both timestamps are written before the list is checked, so a category with no clips
            // still starts its cooldown.
            LastVoiceGameSecond = GameForm.Instance.GameSecond;
            AICommandsLastPlayed[Command] = GameForm.Instance.GameSecond;

            var PartialList = AICommandListsPartial[Command];
            if (PartialList.Count == 0)
            {
                var FullList = AICommandListsFull[Command];
                // Each clip is both appended and prepended, so the list holds every clip twice: 3
                // insults give 6 entries, and a clip can play at most twice before the list
                // refills.
                for (int i = 0; i < FullList.Count; i++)
                {
                    PartialList.Add(FullList[i]);
                    PartialList.Insert(0, FullList[i]);
                }
                Configuration.Randomize( PartialList, Configuration.PermanentRandom );
                Configuration.Randomize( PartialList, Configuration.PermanentRandom );
                Configuration.Randomize( PartialList, Configuration.PermanentRandom );
            }
            if (PartialList.Count <= 0)
            {
                return;
            }

            // The random pick is removed from the list, so it is not drawn again until its second
            // copy or the next refill.
            int nextIndex = Configuration.PermanentRandom.Next(0, PartialList.Count);
            GameSound CommandSound = PartialList[nextIndex];
            PartialList.RemoveAt(nextIndex);

            // Only the clip's partial filename is sent; playback happens through the requested
            // game command rather than here.
            GameCommand Command2 = GameCommand.Create(GameCommandType.PlayAIVoiceCommandClient, false);
            Command2.Fill(CommandSound.PartialFilename);
            GameForm.Instance.RequestGameCommand(Command2);
        }
    }
}
