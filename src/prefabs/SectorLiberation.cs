using drataVio.core.serverEvent;

namespace prefabs
{
	/// <summary>
	/// Full-screen notice that the map was cleared; its close button moves the feedback queue on
	/// (FeedbackController.Next).
	/// </summary>
	public class SectorLiberation : FullscreenWindow
	{
		public void OnClearMapEvent(ClearMapEvent e)
		{
			// The event carries no data; the window shows its fixed content.
		}
	}
}
