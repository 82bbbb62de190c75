/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Town {
	public class PayloadGenerator : MonoBehaviour {
	}
}
