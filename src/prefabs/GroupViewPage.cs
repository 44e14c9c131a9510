using drataVio.models;

namespace prefabs
{
	/// <summary>
	/// Tab page "group.view": the own group (Models.group) in a GroupView, kept up to date.
	/// </summary>
	public class GroupViewPage : TabPage
	{
		public GroupView view;

		public override bool IsEnabled()
		{
			return Models.user.hasGroup;
		}

		void OnEnable()
		{
			ChangeEventSource<Group>.Changed += OnGroupChanged;
		}

		void OnDisable()
		{
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
		}

		void OnGroupChanged(object sender, ChangedArgs<Group> e)
		{
			if (Models.user.hasGroup)
			{
				view.DisplayGroup(e.Now);
			}
		}
	}
}
