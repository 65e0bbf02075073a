using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// One turn as the host issues it (GameForm.RunNextCycle):
    /// "turn|NextServerGameSecond|seed base|GZip'd command state strings, one per line|doFullRun|cyclesPerTurn|gameSpeed|addedNetwork".
    /// </summary>
    public class NextTurnData
    {
        public int Turn;
        public int GameSecond;
        /// <summary>Seed of the turn's GameRandom: the host's seed base with the turn, so every machine draws the same numbers.</summary>
        public int NextRandom;
        public List<GameCommand> TurnCommands = new List<GameCommand>();
        public bool DoFullRun;
        public int CyclesPerTurn;
        public int GameSpeed;
        public int AddedNetwork;

        public NextTurnData(string TurnMessage)
        {
            string[] parts = TurnMessage.Split('|');
            Turn = Convert.ToInt32(parts[0]);
            GameSecond = Convert.ToInt32(parts[1]);
            NextRandom = unchecked(Convert.ToInt32(parts[2]) + Turn);
            if (parts[3] != "")
            {
                foreach (string state in Compressor.DecompressStringGZip(parts[3]).Split('\n'))
                {
                    GameCommand command = GameCommand.CreateFromStateString(state);
                    if (command != null)
                    {
                        TurnCommands.Add(command);
                    }
                }
            }
            DoFullRun = Convert.ToBoolean(parts[4]);
            CyclesPerTurn = Convert.ToInt32(parts[5]);
            GameSpeed = Convert.ToInt32(parts[6]);
            AddedNetwork = Convert.ToInt32(parts[7]);
        }
    }
}
