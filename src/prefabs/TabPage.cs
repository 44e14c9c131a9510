namespace prefabs
{
	/// <summary>
	/// A page shown under a tab of a PageCollection.
	/// </summary>
	public class TabPage : Page
	{
		/// <summary>
		/// A disabled tab's button is hidden.
		/// </summary>
		public virtual bool IsEnabled()
		{
			return true;
		}
	}
}
