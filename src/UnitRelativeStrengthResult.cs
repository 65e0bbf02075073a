namespace AIWar
{
	/// <summary>
	/// One fight of the unit relative-strength export: how the attacker fared against the defender.
	/// </summary>
	public class UnitRelativeStrengthResult
	{
		public ForegroundObjectType AttackerType;
		public ForegroundObjectType DefenderType;
		public int AttackerHealthPercentRemaining;
		public int AttackerTimeTaken;
	}
}
