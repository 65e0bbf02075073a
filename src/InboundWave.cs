using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// An AI wave on its way: which ships will come out of the wormhole from FromPlanet on ToPlanet, and when.
	/// A wave without ships is a cross-planet attack of ships already in the galaxy, counted by WaveSize.
	/// </summary>
	public class InboundWave
	{
		public const int SHIPS_PER_TURN = 20;

		public int FromPlanetNumber;
		public int ToPlanetNumber;
		public int GameSecondToEmerge;
		public int OwnerNumber;
		public FInt WaveSize = Mat.Zero;
		public Dictionary<ForegroundObjectType, int> Units = new Dictionary<ForegroundObjectType, int>();
		public List<ForegroundObjectType> TypesToAdd = new List<ForegroundObjectType>();
		private bool hasListedTypesToAdd;

		public InboundWave(int FromPlanetNumber, int ToPlanetNumber, int GameSecondToEmerge, int PlayerNumber)
		{
			this.FromPlanetNumber = FromPlanetNumber;
			this.ToPlanetNumber = ToPlanetNumber;
			this.GameSecondToEmerge = GameSecondToEmerge;
			this.OwnerNumber = PlayerNumber;
		}

		public bool IsCrossPlanetAttack
		{
			get
			{
				return Units.Count == 0;
			}
		}

		/// <summary>
		/// Called once per turn. Once the wave is due, its ships come out of the wormhole a few per turn;
		/// when all are out the wave removes itself from GameForm.InboundWaves and returns true.
		/// </summary>
		public bool CheckWave()
		{
			if (!hasListedTypesToAdd)
			{
				hasListedTypesToAdd = true;
				foreach (KeyValuePair<ForegroundObjectType, int> pair in Units)
					for (int i = 0; i < pair.Value; i++)
						TypesToAdd.Add(pair.Key);
			}
			GameForm game = GameForm.Instance;
			if (game.GameSecond < GameSecondToEmerge)
				return false;
			if (ToPlanetNumber >= 0 && ToPlanetNumber < game.planets.Count && TypesToAdd.Count > 0)
			{
				Planet planet = game.planets[ToPlanetNumber];
				Point entry = new Point(0, 0);
				foreach (ForegroundObject wormhole in planet.FgWormholes)
				{
					entry = wormhole.LocationCenter;
					if (wormhole.WormholeEndpoint != null && wormhole.WormholeEndpoint.PlanetNumber == FromPlanetNumber)
						break;
				}
				if (planet == game.CurrentPlanet && !Player.AreSameTeam(OwnerNumber, game.LocalPlayerNumber))
					game.PlaySound("WarpInEnemy", SoundType.Alerts);
				for (int i = 0; i < SHIPS_PER_TURN && TypesToAdd.Count > 0; i++)
				{
					game.AddFgObject(game.GetNextFGObjectNumber(), entry.X, entry.Y, planet, TypesToAdd[0], OwnerNumber,
						false, false, false, true, false, true, true, ActionStatus.Normal);
					TypesToAdd.RemoveAt(0);
				}
				if (TypesToAdd.Count > 0)
					return false;
			}
			game.InboundWaves.Remove(this);
			return true;
		}

		public string GetCommaString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(FromPlanetNumber + "," + ToPlanetNumber + "," + GameSecondToEmerge + "," + OwnerNumber + "," + WaveSize.RawValue + ",");
			foreach (KeyValuePair<ForegroundObjectType, int> pair in Units)
				sb.Append((int)pair.Key + ":" + pair.Value + ";");
			return sb.ToString();
		}

		public static InboundWave ReadCommaString(string CommaString)
		{
			string[] pieces = CommaString.Split(',');
			InboundWave wave = new InboundWave(Convert.ToInt32(pieces[0]), Convert.ToInt32(pieces[1]), Convert.ToInt32(pieces[2]), Convert.ToInt32(pieces[3]));
			wave.WaveSize = FInt.Create(Convert.ToInt64(pieces[4]), false);
			foreach (string unit in pieces[5].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] typeAndCount = unit.Split(':');
				wave.Units[(ForegroundObjectType)Convert.ToInt32(typeAndCount[0])] = Convert.ToInt32(typeAndCount[1]);
			}
			return wave;
		}
	}
}
