/*
 * Marks a background object with the tile base type that selects it.
 */
using UnityEngine;

namespace Town
{
	public class BackgroundSwitcher : MonoBehaviour
	{
		[SerializeField]
		public TileBaseType BackgroundType;
	}
}
