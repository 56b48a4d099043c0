/// <summary>
/// Plain record linking a credit entry to appearance, script and rear-hair ids, where rearHairId
/// defaults to -1.
/// </summary>
public class UniqueCreditAgentInfo
{
	public int creditIndex = 0;
	
	public int appearanceId;
	
	public int scriptId;
	
	public int rearHairId = -1;
}
