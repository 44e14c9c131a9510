using UnityEngine;

namespace prefabs
{
	/// <summary>
	/// Overlay popup for a payment offer; nothing in the code opens it yet.
	/// </summary>
	public class PaymentPopup : MonoBehaviour
	{
	}
}
