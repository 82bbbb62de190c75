/*
 * Test harness for tile behaviours. On Awake it spawns a copy of BaseTile beside each TilePayload
 * found beneath this object. Place, Deactivate and TappedActivation forward the matching call,
 * with a null argument, to every ITileActivation component in its children.
 */
using UnityEngine;

namespace Town {
	public class BehaviourTester : MonoBehaviour {
		public GameObject BaseTile;

		// Use this for initialization
		private void Awake () {
			var payloads = GetComponentsInChildren<TilePayload>();
			foreach(var payload in payloads)
			{
				SetupPayload(payload);
			}
		}

		public void Place()
		{
			var activations = GetComponentsInChildren<ITileActivation>();
			foreach(var activation in activations)
			{
				activation.PlacedActivation(null);
			}
		}

		public void Deactivate()
		{
			var activations = GetComponentsInChildren<ITileActivation>();
			foreach(var activation in activations)
			{
				activation.Deactivate(null);
			}
		}

		public void TappedActivation()
		{
			var activations = GetComponentsInChildren<ITileActivation>();
			foreach(var activation in activations)
			{
				activation.TappedActivation(null);
			}
		}

		private void SetupPayload(TilePayload payload)
		{
			// Without a BaseTile, payloads get no visual copy and Awake spawns nothing.
			if(BaseTile == null)
			{
				return;
			}

			// Each copy is a new root object, not parented to this tester, and is switched on
			// explicitly.
			var tileVisual = GameObject.Instantiate(BaseTile);
			tileVisual.SetActive(true);
			var visualTransform = tileVisual.GetComponent<Transform>();
			// Puts the copy 5 units along world +z from the payload's position.
			visualTransform.position = payload.Transform.position + Vector3.forward * 5f;
		}
	}
}
