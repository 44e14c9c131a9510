/*
 * Feeds group search results to an InfiniteScroll. SetData stores the list and its count,
 * OnPostSetupItems hooks the item update callback and sizes the content to that count, and
 * OnUpdateItem fills or hides each recycled row by index.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using drataVio.models;
using drataVio.core.actions;
using drataVio.models.profiles;

namespace prefabs {
	[RequireComponent(typeof(InfiniteScroll))]
	public class GroupListScroller : MonoBehaviour, IInfiniteScrollSetup {
	
		List<SearchGroup.GroupInfo> _data;

		/// <summary>
		/// Row count; SetData overwrites it with the data count, and it bounds both the content
		/// height and the valid indices.
		/// </summary>
		[SerializeField, Range(1, 99)] int _max = 30;
	
		public void SetData(List<SearchGroup.GroupInfo> data) {
			_max = data.Count;
			_data = data;
		}

		public void ToFirst() {
			GetComponent<InfiniteScroll>().Restart(Vector2.up);
		}

		public void OnPostSetupItems() {
			InfiniteScroll scroller = GetComponent<InfiniteScroll>();
			scroller.onUpdateItem.AddListener(OnUpdateItem);
			transform.parent.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;

			RectTransform rectTransform = GetComponent<RectTransform>();
			Vector2 sizeDelta = rectTransform.sizeDelta;
			// Content height is item size times row count as it stands when setup runs, e.g. 30
			// rows of ItemScale 100 give 3000.
			sizeDelta.y = scroller.ItemScale * _max;
			rectTransform.sizeDelta = sizeDelta;
		}

		public void OnUpdateItem(int index, GameObject obj) {
			// Indices outside 0..count-1 hide the row instead of reading past the list.
			if(index < 0 || index >= _max) {
				obj.SetActive(false);
				return;
			}
			obj.SetActive(true);
			obj.GetComponent<GroupListEntry>().SetData(_data[index]);
		}
	}
}
