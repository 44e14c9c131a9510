using System.Linq;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
	/// <summary>
	/// HUD badge with the number of unit batches in production (town next entries of class
	/// "unitBattle" or "unitDefense"); hidden at zero.
	/// </summary>
	public class TrainingBubble : MonoBehaviour
	{
		public Text text;

		public void Refresh()
		{
			int num = Models.town.next.Values.Count(n => n.clazz == "unitBattle" || n.clazz == "unitDefense");
			text.text = num.ToString();
			gameObject.SetActive(num > 0);
		}
	}
}
