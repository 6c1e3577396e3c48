namespace TankBattles.Simulation
{
	/// <summary>
	/// Grip tier of the ground: hard, medium, soft.
	/// </summary>
	public enum TerrainKind
	{
		Hard = 0,
		Medium = 1,
		Soft = 2,
	}
}
