namespace drataVio.battle
{
	/// <summary>
	/// The side a battle unit belongs to, seen from the player.
	/// </summary>
	public enum BattlePartyType
	{
		OWN,
		OPPONENT
	}
}
