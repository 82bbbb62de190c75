/*
 * Pairs an audio animation with a mesh animation in one ScriptableObject asset. Each is exposed
 * through a property whose setter writes the serialized field only when the new value differs from
 * the stored one.
 */
using UnityEngine;
using UnityEngine.Serialization;

using SagoAudio;
using CalterelMesh;

namespace BelraVio
{
	public class CompositeAnimation : ScriptableObject
	{
		[SerializeField] protected AudioAnimation m_AudioAnimation;
		[SerializeField] protected MeshAnimation m_MeshAnimation;

		public AudioAnimation AudioAnimation
		{
			get
			{
				return m_AudioAnimation;
			}
			set
			{
				var hasChanged = (m_AudioAnimation != value);
				if (hasChanged)
				{
					m_AudioAnimation = value;
				}
			}
		}

		public MeshAnimation MeshAnimation
		{
			get
			{
				return m_MeshAnimation;
			}
			set
			{
				var hasChanged = (m_MeshAnimation != value);
				if (hasChanged)
				{
					m_MeshAnimation = value;
				}
			}
		}
	}
}
