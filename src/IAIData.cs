namespace AIWar
{
	/// <summary>
	/// Marks the classes of the AI thread's mirror of the game (AIUnit, AIUnitRollup).
	/// </summary>
	public interface IAIData
	{
	}
}
