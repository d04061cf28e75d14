/// <summary>
/// Serializable counts of kills and eyes plus the current side jump power.
/// </summary>
[System.Serializable]
public class PlayerStats
{
	[System.Serializable]
	public class SideJumpPower
	{
		public float duration;
		public float power;
	}

	public int kills;
	public int eyes;
	public SideJumpPower sideJump;

	public void SetSideJump (SideJumpPower sideJumpPower)
	{
		sideJump = sideJumpPower;
	}
}
