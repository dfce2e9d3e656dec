/// <summary>
/// Each level adds 0.5 to the multiplier, so level 2 gives 2.0.
/// </summary>
public static class UpgradeInfo {
	public static float GetMultiplierPower(int level){
		return 1f + 0.5f * level;
	}
}
