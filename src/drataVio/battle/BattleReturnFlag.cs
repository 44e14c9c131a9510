using System;

namespace drataVio.battle
{
	/// <summary>
	/// Where BattleController.Hide goes when a battle view is left: the map, or else the player's
	/// own town (outpost); OPEN_REPORTS also opens the battle reports window.
	/// </summary>
	[Flags]
	public enum BattleReturnFlag
	{
		RETURN_TO_OUTPOST = 0,
		RETURN_TO_MAP = 1 << 0,
		OPEN_REPORTS = 1 << 1
	}
}
