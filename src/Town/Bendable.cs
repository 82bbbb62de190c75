using UnityEngine;

namespace Town
{
	/// <summary>
	/// Marks the part of a tile that bends.
	/// </summary>
	public class Bendable : MonoBehaviour
	{
	}
}
