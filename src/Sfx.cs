/// <summary>
/// Centrally located enum list of callable sound effects in the game.
/// </summary>
public class Sfx
{
	/// <summary>
	/// Members have implicit values in declaration order, so inserting a member shifts the values
	/// of those after it.
	/// </summary>
	public enum Effect
	{
		NewWave,
		CrabDie,
		Collect_Metagame,
		PurchaseFish,
		Build_Octopus_Start,
		Build_Octopus_Done,
		Build_Fish_Start,
		Build_Fish_Done,
		Longnose,
	}

}
