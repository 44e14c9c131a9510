/*
 * Feeds a list of profiles into the InfiniteScroll on the same object. SetData stores the list and
 * its count, and OnPostSetupItems hooks item updates and sizes the content to fit every entry.
 * OnUpdateItem then fills or hides each recycled item by its index.
 */
using System.Collections.Generic;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.Events;

namespace prefabs
{
	[RequireComponent( typeof( InfiniteScroll ) )]
	public class RankingScroller : MonoBehaviour, IInfiniteScrollSetup
	{
		private List< IProfile > _data;
		[ SerializeField, Range( 1, 99 ) ]
		private int _max = 50;

		public void SetData( List< IProfile > data )
		{
			// The inspector value of _max is replaced by the data count, so the content height and
			// index bounds follow the list size.
			_max = data.Count;
			_data = data;
		}

		public void ToFirst()
		{
			GetComponent<InfiniteScroll>().Restart(Vector2.up);
		}

		public void OnPostSetupItems()
		{
			InfiniteScroll scroll = GetComponent<InfiniteScroll>();
			scroll.onUpdateItem.AddListener( OnUpdateItem );

			transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

			RectTransform rectTransform = GetComponent<RectTransform>();
			Vector2 sizeDelta = rectTransform.sizeDelta;
			// The height is item size times entry count; for example, 50 entries at 80 each give
			// 4000.
			sizeDelta.y = scroll.ItemScale * _max;
			rectTransform.sizeDelta = sizeDelta;
		}

		public void OnUpdateItem( int index, GameObject obj )
		{
			// Items whose index falls outside the data are hidden rather than filled.
			if ( index < 0 || index >= _max )
			{
				obj.SetActive( false );
				return;
			}

			obj.SetActive( true );
			_data[ index ].Accept( obj.GetComponent<RankingEntry>() );
		}
	}
}
