/*
 * On placement, picks one DecorationCollection child at random and scales its Decoration children
 * up one after another, each after its own wait. Taps are forwarded to every decoration of that
 * same collection. The chosen collection and its decoration list are cached on first use, so a
 * tile keeps one collection once it has been picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
	public class DecorateActivation : MonoBehaviour, ITileActivation
	{
		private Transform m_Transform;
		private DecorationCollection m_ActiveCollection;
		private List<Decoration> m_Decorations;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		private DecorationCollection ActiveCollection
		{
			get
			{
				// The random pick happens only while nothing is cached; when there are no
				// collections it returns null without caching, so later calls search again.
				if (m_ActiveCollection == null)
				{
					var decorationCollections = new List<DecorationCollection>(this.GetComponentsInChildren<DecorationCollection>());

					if (decorationCollections.Count == 0)
					{
						return null;
					}

					m_ActiveCollection = decorationCollections[Random.Range(0, decorationCollections.Count)];
				}

				return m_ActiveCollection;
			}
		}

		private List<Decoration> Decorations
		{
			get
			{
				if (ActiveCollection == null)
				{
					return null;
				}

				// Decorations are read from the chosen collection only, not from any sibling
				// collections.
				m_Decorations = m_Decorations ?? new List<Decoration>(ActiveCollection.GetComponentsInChildren<Decoration>());
				return m_Decorations;
			}
		}
		
		public void PlacedActivation(Tile tile)
		{
			if (this.Decorations != null)
			{
				// Runs on the tile's CoroutineRunner, which is also handed to each decoration's
				// ScaleUp.
				tile.CoroutineRunner.StartCoroutine(this.ActivateDecorationsAsync(tile.CoroutineRunner));
			}
		}

		public void TappedActivation(Tile tile)
		{
			if (this.Decorations != null)
			{
				foreach (var decoration in this.Decorations)
				{
					decoration.Tapped();
				}
			}
		}

		public void Deactivate(Tile tile)
		{
		}

		private IEnumerator ActivateDecorationsAsync(CoroutineRunner coroutineRunner)
		{
			foreach (var decoration in this.Decorations)
			{
				// Waits add up in sequence: with waits of 0.2 and 0.3, the second decoration
				// scales up 0.5 s after placement.
				yield return new WaitForSeconds(decoration.WaitTime);
				// Skips scaling if this component or the decoration was destroyed during the wait.
				if (this != null && decoration != null)
				{
					decoration.ScaleUp(coroutineRunner);
				}
			}
		}
	}
}
