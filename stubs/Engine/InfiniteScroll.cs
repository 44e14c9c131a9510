// Stand-in for the InfiniteScroll uGUI component (a recycling list of rows) and its setup interface. The scene builder
// sets `itemPrototype` (the row object, copied for each row). At Start the rows are made as children, the
// IInfiniteScrollSetup components of the object get OnPostSetupItems, then onUpdateItem is raised for each row with
// its index. There is no scrolling input, so the rows keep indices 0..count-1.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public interface IInfiniteScrollSetup {
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject item);
}

public class InfiniteScroll : UIBehaviour {
	const int instantiateItemCount = 9;

	public GameObject itemPrototype;
	public UnityEvent<int, GameObject> onUpdateItem = new UnityEvent<int, GameObject>();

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

	// Starts the list again: the setup components lay out again for the current data and the rows are filled from
	// index 0. Before Start there is nothing to restart.
	public void Restart(Vector2 normalizedPosition) {
		if (_items.Count == 0) return;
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
