using System;

namespace scene.audio
{
	/// <summary>
	/// Audio channels; bit flags so several can be stopped at once, e.g. SOUND | AMBIENCE.
	/// </summary>
	[Flags]
	public enum AudioClass
	{
		SOUND = 1 << 0,
		AMBIENCE = 1 << 1,
		MUSIC = 1 << 2
	}
}
