// Stand-in for the InfiniteScroll uGUI component (a recycling list of rows) and its setup interface. The scene builder
// sets `itemPrototype` (the row object, copied for each row) and may set `instantiateItemCount` (how many rows are
// made). At Start the rows are made as children, the IInfiniteScrollSetup components of the object get
// OnPostSetupItems, then onUpdateItem is raised for each row with its index. There is no scrolling input, so the rows
// keep indices 0..count-1.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public interface IInfiniteScrollSetup {
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject item);
}

public class InfiniteScroll : UIBehaviour {
	public class OnItemPositionChange : UnityEvent<int, GameObject> {
	}

	public GameObject itemPrototype;
	public int instantiateItemCount = 9;
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	List<GameObject> _items = new List<GameObject>();

	// The height of one row: the prototype's height.
	public float ItemScale {
		get {
			RectTransform rt = itemPrototype == null ? null : itemPrototype.transform as RectTransform;
			return rt == null ? 0 : rt.sizeDelta.y;
		}
	}

	void Start() {
		itemPrototype.SetActive(false);
		for (int i = 0; i < instantiateItemCount; i++) {
			GameObject item = Instantiate(itemPrototype);
			item.transform.SetParent(transform, false);
			item.name = i.ToString();
			item.SetActive(true);
			_items.Add(item);
		}
		SetupItems();
	}

	// Starts the list again at the given scroll position: the setup components lay out again for the current data
	// and the rows are filled from index 0. Before Start there is nothing to restart.
	public void Restart(Vector2 normalizedPosition) {
		if (_items.Count == 0) return;
		ScrollRect scrollRect = transform.parent == null ? null : transform.parent.GetComponent<ScrollRect>();
		if (scrollRect != null) scrollRect.normalizedPosition = normalizedPosition;
		onUpdateItem.RemoveAllListeners();
		SetupItems();
	}

	void SetupItems() {
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
			IInfiniteScrollSetup setup = behaviour as IInfiniteScrollSetup;
			if (setup != null) setup.OnPostSetupItems();
		}
		for (int i = 0; i < _items.Count; i++) onUpdateItem.Invoke(i, _items[i]);
	}
}
