/*
 * Tracks every Character under this object and runs their spawning, grabbing and per-frame
 * movement. Initialize must run first: it creates the spawned list, subscribes to each character's
 * grab and drop events, marks each one at home and deactivates it. Spawning places a character,
 * files it as dropped, offsets its target and starts a coroutine that plays sparkles and a sound
 * and then reveals it. UpdateCharacterManager moves grabbed characters toward their target and
 * damps and moves the rest. Grab and drop move the character's depth element between GrabbedGroup
 * and DroppedGroup and pass the event on to listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SagoCoroutine;
using SagoTouch;
using TalsaVio;
using UnityEngine;
using SagoUtils;
using SagoSlider;
using SagoAudio;

namespace Town
{
    public class CharacterManager : MonoBehaviour
    {
        public event Action<Character> OnCharacterGrab;
        public event Action<Character> OnCharacterDrop;
        public event Action<Character> OnCharacterMove;

        [SerializeField] public AudioClip SparklyRevealSound;
        [SerializeField] public ParticleSystem Sparkles;
        [SerializeField] public DepthGroup GrabbedGroup;
        [SerializeField] public DepthGroup DroppedGroup;

        Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        List<Character> m_ActiveCharacters;
        List<Character> ActiveCharacters
        {
            get
            {
                // Built on first access with includeInactive true, so characters deactivated by
                // Initialize stay in the list; SpawnCharacter addresses characters by their
                // position in it.
                m_ActiveCharacters = m_ActiveCharacters ?? new List<Character>(GetComponentsInChildren<Character>(true));
                return m_ActiveCharacters;
            }
        }

        /// <summary>
        /// Created only in Initialize, so calling either SpawnCharacter before Initialize throws on
        /// this null list.
        /// </summary>
        List<Character> SpawnedCharacters;

	    Mover m_Mover;
	    Mover Mover
	    {
	        get
	        {
	            m_Mover = m_Mover ?? GetComponent<Mover>();
	            return m_Mover;
	        }
	    }

        public void Initialize()
        {
            SpawnedCharacters = new List<Character>();
            foreach (Character character in ActiveCharacters)
            {
                character.OnGrab += GrabbedCharacter;
                character.OnDrop += DroppedCharacter;
                character.SetAtHome(true);
                character.gameObject.SetActive(false);
            }
        }

        public void UpdateCharacterManager()
        {
            UpdateCharacterPositions();
        }

        /// <summary>
        /// Chooses by tile type rather than at random: Dirt gives index 2, Concrete 1, Grass 3 and
        /// any other type 0, so Grass needs at least four characters in the list.
        /// </summary>
        public void SpawnCharacter(Vector2 pos, TileBaseType worldType)
        {
            int randIndex = 0;
            if (worldType == TileBaseType.Dirt)
            {
                randIndex = 2;
            }
            else if (worldType == TileBaseType.Concrete)
            {
                randIndex = 1;
            }
            else if (worldType == TileBaseType.Grass)
            {
                randIndex = 3;
            }
            else
            {
                randIndex = 0;
            }

            // This overload skips the SpawnedCharacters check, so the same character can be
            // respawned; it is listed only once, which the other overload's count check needs.
            Character randomChar = ActiveCharacters[randIndex];

            randomChar.Spawn(pos);
            // Routing through DroppedCharacter puts the depth element in DroppedGroup and raises
            // OnCharacterDrop, exactly as a release would.
            DroppedCharacter(randomChar);
            if (!SpawnedCharacters.Contains(randomChar))
            {
                SpawnedCharacters.Add(randomChar);
            }
            // Normalizing the random point fixes the offset at exactly 0.75 units; only its
            // direction is random.
            randomChar.TargetPosition += UnityEngine.Random.insideUnitCircle.normalized * 0.75f;

            StartCoroutine(RevealCharacter(randomChar, 0f));
        }

        public void SpawnCharacter(Vector2 pos)
        {
            // Once every character is spawned this returns; without it the loop below would never
            // find a free character and would not end.
            if (SpawnedCharacters.Count == ActiveCharacters.Count)
            {
                return;
            }

            int randIndex = 0;
            Character randomChar = ActiveCharacters[randIndex];

            // Index 0 is tried first and kept if free; otherwise indexes are drawn at random
            // (upper bound exclusive) until an unspawned character comes up.
            while (SpawnedCharacters.Contains(randomChar))
            {
                randIndex = UnityEngine.Random.Range(0, ActiveCharacters.Count);
                randomChar = ActiveCharacters[randIndex];
            }

            randomChar.Spawn(pos);
            // This overload lowers the character 0.4 units below pos and delays the reveal by 0.9
            // seconds.
            randomChar.Transform.position -= Vector3.up * 0.4f;
            DroppedCharacter(randomChar);
            SpawnedCharacters.Add(randomChar);
            randomChar.TargetPosition += UnityEngine.Random.insideUnitCircle.normalized * 0.75f;

            StartCoroutine(RevealCharacter(randomChar, 0.9f));
        }
        
        void GrabbedCharacter(Character character)
        {
            // The element is removed from one group before being added to the other, so it sits in
            // only one at a time.
            DroppedGroup.RemoveElement(character.DepthGroupElement);
            GrabbedGroup.AddElement(character.DepthGroupElement);
            if (OnCharacterGrab != null)
            {
                OnCharacterGrab(character);
            }
        }

        void DroppedCharacter(Character character)
        {
            GrabbedGroup.RemoveElement(character.DepthGroupElement);
            DroppedGroup.AddElement(character.DepthGroupElement);
            if (OnCharacterDrop != null)
            {
                OnCharacterDrop(character);
            }
        }

        void UpdateCharacterPositions()
        {
            foreach (Character character in ActiveCharacters)
            {
                // Grabbed characters follow TargetPosition. Others keep 70% of their velocity on
                // each call, for example 1.0 then 0.7 then 0.49, so they slow to a stop.
                if (character.Grabber.IsGrabbed)
                {
                    Mover.MoveTowards(character.Movable, character.TargetPosition);
                    if (OnCharacterMove != null)
                    {
                        OnCharacterMove(character);
                    }
                    continue;
                }

                character.Movable.Velocity *= 0.7f;
                Mover.Move(character.Movable);
            }
        }

        IEnumerator RevealCharacter(Character character, float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            // One shared particle system is moved 0.3 units above the character, so overlapping
            // reveals all play at the latest position.
            Sparkles.GetComponent<Transform>().position = character.Transform.position + Vector3.up * 0.3f;
            Sparkles.Play();
            character.Reveal();
            SagoAudio.AudioManager.Instance.Play(SparklyRevealSound);
        }
    }
}
