/*
 * Drives a town character that can be spawned, revealed, dragged and dressed with props, and plays
 * voice, vehicle and state sounds along the way. Spawn places it at zero scale, and Reveal shows
 * it with a springy scale-up. PutOnProp instantiates a copy of a prop and sends it by its
 * PropPosition to a hand, head or vehicle slot, switching which body-pose objects are active.
 * CurrentItem, CurrentHat, CurrentVehicle and VehiclePlayer hold what is worn and the looping
 * engine sound, and SetAtHome destroys them all. Each frame the character follows the touch while
 * grabbed, and engine volume and pitch follow the movable's speed.
 */
using TalsaVio;
using SagoAudio;
using SagoAudio.Formats.Json;
using SagoCore;
using CalterelMesh;
using SagoTouch;
using SagoUtils;
using SagoUtils.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Town
{
	public class Character : MonoBehaviour
	{
		/// <summary>
		/// Raised with this character when its Grabber reports a grab. OnDrop is raised on every
		/// release, whether it was a tap or not.
		/// </summary>
		public event Action<Character> OnGrab;
		public event Action<Character> OnDrop;
		private Transform m_Transform;
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		private DepthGroupElement m_DepthGroupElement;
		public DepthGroupElement DepthGroupElement
		{
			get
			{
				m_DepthGroupElement = m_DepthGroupElement ?? GetComponent<DepthGroupElement>();
				return m_DepthGroupElement;
			}
		}
		private Dispensable m_Dispensable;
		public Dispensable Dispensable
		{
			get
			{
				m_Dispensable = m_Dispensable ?? GetComponent<Dispensable>();
				return m_Dispensable;
			}
		}
		private Grabber m_Grabber;
		public Grabber Grabber
		{
			get
			{
				m_Grabber = m_Grabber ?? GetComponent<Grabber>();
				return m_Grabber;
			}
		}
		private List<Prop> m_Vehicles;

		[Header("Audio")]
		[SerializeField]
		public AudioClip VoiceOver;

		[SerializeField]
		public AudioClip StateChangeSound;
		[SerializeField]
		public List<AudioClip> VONoises;
		[SerializeField]
		public List<AudioClip> VehicleNoises;

		[SerializeField]
		public AudioClip BoatLoop;
		[SerializeField]
		public AudioClip CarLoop;

		[Header("Body Poses")]
		[SerializeField]
		public GameObject IdleBody;
		[SerializeField]
		public GameObject LeftArm;
		[SerializeField]
		public GameObject RightArm;
		[SerializeField]
		public GameObject Torso;

		[Header("Prop Containers")]
		[SerializeField]
		public Transform LeftProp;
		[SerializeField]
		public Transform RightProp;
		[SerializeField]
		public Transform HeadProp;
		[SerializeField]
		public Transform VehicleProp;

		[Header("Unique Vehicles")]
		[SerializeField]
		public List<Prop> UniqueVehicles;

		private enum Pose
		{
			LeftArm,
			RightArm,
			Idle,
			Driving,
		}

		public Vector2 TargetPosition { get; set; }

		private TalsaVio.BounceScaleBehaviour m_BounceScaleBehaviour;
		public TalsaVio.BounceScaleBehaviour BounceScaleBehaviour
		{
			get
			{
				m_BounceScaleBehaviour = m_BounceScaleBehaviour ?? GetComponent<TalsaVio.BounceScaleBehaviour>();
				return m_BounceScaleBehaviour;
			}
		}

		private MeshAnimatorMultiplexer m_MeshAnimatorMultiplexer;
		private MeshAnimatorMultiplexer ExpressionAnimator
		{
			get
			{
				m_MeshAnimatorMultiplexer = m_MeshAnimatorMultiplexer ?? GetComponentInChildren<MeshAnimatorMultiplexer>();
				return m_MeshAnimatorMultiplexer;
			}
		}

		private IMovable m_Movable;
		public IMovable Movable
		{
			get
			{
				m_Movable = m_Movable ?? GetComponent<IMovable>();
				return m_Movable;
			}
		}

		/// <summary>
		/// Stays false until ScaleUpAsync finishes, and PlayVONoise stays silent while it is false.
		/// </summary>
		private bool HasSpawned { get; set; }
		private Prop CurrentItem { get; set; }
		private Prop CurrentHat { get; set; }
		private Prop CurrentVehicle { get; set; }
		private SagoAudio.AudioPlayer VehiclePlayer { get; set; }

		private void Start()
		{
			Grabber.OnGrab += OnCharacterGrab;
			Grabber.OnRelease += OnRelease;
		}

		private void Update()
		{
			UpdateTargetPosition();
			UpdateVehicleSounds();
		}

		public void Spawn(Vector2 pos)
		{
			Transform.position = new Vector3(pos.x, pos.y, Transform.position.z);
			TargetPosition = Transform.position;
			// Zero scale keeps the character unseen until Reveal scales it up. The z position is
			// kept from the current transform.
			Transform.localScale = new Vector3(0, 0, 1);
		}

		public void Reveal()
		{
			// Passing false clears all props without picking an expression. The left-arm pose is
			// then shown instead of idle.
			SetAtHome(false);
			LeftArm.gameObject.SetActive(true);
			IdleBody.gameObject.SetActive(false);
			RightArm.gameObject.SetActive(false);
			Torso.gameObject.SetActive(false);
			this.gameObject.SetActive(true);
			SagoAudio.AudioManager.Instance.Play(VoiceOver);
			StartCoroutine(ScaleUpAsync());
		}
		
		/// <summary>
		/// Runs for about one second of frames. Each frame springs the scale toward 1 with response
		/// 0.025 and damping 0.9. On the first frame, velocity becomes 0.025 and the scale becomes
		/// 0.025. A sine bob moves the local position by up to 0.07 each frame.
		/// </summary>
		private IEnumerator ScaleUpAsync()
		{
			float scaleValue = 0;
			float response = 0.025f;
			float velocity = 0;
			float damping = 0.9f;
			float timer = 0;
			float scaleTime = 1;
			while(timer <= scaleTime)
			{
				timer += Time.deltaTime;
				velocity += (1 - scaleValue) * response;
				scaleValue += velocity;
				Transform.localScale = new Vector3(scaleValue, scaleValue, 1);
				velocity *= damping;
				Transform.localPosition += Vector3.up * Mathf.Sin(timer * 2 * Mathf.PI) * 0.07f;
				// TargetPosition is set to the bobbed world position, so it tracks the character
				// during the reveal.
				TargetPosition = Transform.parent.TransformPoint(Transform.localPosition);
				yield return null;
			} 
			
			HasSpawned = true;
		}

		public void PutOnProp(Prop prop)
		{
			// A null prop clears everything worn only when a vehicle is worn. With no vehicle,
			// nothing changes.
			if(prop == null)
			{
				if(CurrentVehicle != null)
				{
					SetAtHome();
					Bounce();
				}
				return;
			}
			// The argument acts as a template: a copy is instantiated and equipped, and the
			// template's PropPosition picks the slot.
			var propInstance = GameObject.Instantiate(prop.gameObject);
			
			var newProp  = propInstance.GetComponent<Prop>();
			SetBodyPose(newProp);
			bool vehicleFound = false;
			if(prop.PropPosition == PropPosition.LeftHand || prop.PropPosition == PropPosition.RightHand)
			{
				EquipItem(newProp);
			}
			else if(prop.PropPosition == PropPosition.Head)
			{
				EquipHat(newProp);
			}
			else if(prop.PropPosition == PropPosition.Vehicle)
			{
				EquipVehicle(newProp);
				vehicleFound = true;
			} 
			// A hand item or hat stops the engine loop. EquipItem and EquipHat have already
			// destroyed any vehicle.
			if(!vehicleFound && VehiclePlayer != null)
			{
				VehiclePlayer.Stop();
				VehiclePlayer = null;
			}
			newProp.GetComponent<Transform>().localScale = Vector3.one;
			// An Idle expression is swapped for a random one inside SetExpression.
			SetExpression(newProp.Expression);
		}

		public void SetAtHome(bool setExpression = true)
		{
			IdleBody.gameObject.SetActive(true);
			RightArm.gameObject.SetActive(false);
			LeftArm.gameObject.SetActive(false);
			Torso.gameObject.SetActive(false);
			if(CurrentVehicle != null)
			{
				GameObject.Destroy(CurrentVehicle.gameObject);
				CurrentVehicle = null;
			}
			if(CurrentItem != null)
			{
				GameObject.Destroy(CurrentItem.gameObject);
				CurrentItem = null;
			}
			if(CurrentHat != null)
			{
				GameObject.Destroy(CurrentHat.gameObject);
				CurrentHat = null;
			}
			if(VehiclePlayer != null)
			{
				VehiclePlayer.Stop();
				VehiclePlayer = null;
			}
			if(setExpression)
			{
				SetExpression(Expression.Idle);
			}
		}

		/// <summary>
		/// Only resets the body pose. Worn props and the engine loop are left as they are.
		/// </summary>
		public void Evict()
		{
			IdleBody.gameObject.SetActive(true);
			RightArm.gameObject.SetActive(false);
			LeftArm.gameObject.SetActive(false);
			Torso.gameObject.SetActive(false);
		}

		private void SetBodyPose(Prop prop)
		{
			switch(prop.PropPosition)
			{
				case PropPosition.LeftHand:
					IdleBody.gameObject.SetActive(false);
					RightArm.gameObject.SetActive(false);
					LeftArm.gameObject.SetActive(true);
					Torso.gameObject.SetActive(false);
					break;
				case PropPosition.RightHand:
					IdleBody.gameObject.SetActive(false);
					RightArm.gameObject.SetActive(true);
					LeftArm.gameObject.SetActive(false);
					Torso.gameObject.SetActive(false);
					break;
				case PropPosition.Head:
					// A hat leaves the pose unchanged, except that a worn vehicle also turns on
					// the idle body. EquipHat then destroys that vehicle.
					if(CurrentVehicle != null)
					{	
						IdleBody.gameObject.SetActive(true);
					}
					break;
				case PropPosition.Vehicle:
					IdleBody.gameObject.SetActive(false);
					RightArm.gameObject.SetActive(false);
					LeftArm.gameObject.SetActive(false);
					Torso.gameObject.SetActive(true);
					break;
			}
		}

		private void EquipItem(Prop prop)
		{
			if(CurrentVehicle != null)
			{
				GameObject.Destroy(CurrentVehicle.gameObject);
				CurrentVehicle = null;
			}
			if(CurrentItem != null)
			{
				GameObject.Destroy(CurrentItem.gameObject);
				CurrentItem = null;
			}
			if(prop.PropPosition == PropPosition.LeftHand)
			{
				prop.Transform.parent = LeftProp;
			}
			else
			{
				prop.Transform.parent = RightProp;
			}
			prop.Transform.localPosition = Vector3.zero;
			Bounce();
			CurrentItem = prop;
		}

		private void EquipHat(Prop prop)
		{
			if(CurrentVehicle != null)
			{
				GameObject.Destroy(CurrentVehicle.gameObject);
				CurrentVehicle = null;
			}
			if(CurrentHat != null)
			{
				GameObject.Destroy(CurrentHat.gameObject);
				CurrentHat = null;
			}
			prop.Transform.parent = HeadProp;
			prop.Transform.localPosition = Vector3.zero;
			Bounce();
			CurrentHat = prop;
		}

		private void EquipVehicle(Prop prop)
		{
			// A vehicle of the same type as the current one is dropped. The current vehicle, its
			// sound and its pose stay, and no bounce plays.
			if(CurrentVehicle != null && CurrentVehicle.Type == prop.Type)
			{
				GameObject.Destroy(prop.gameObject);
				return;
			}

			if(CurrentItem != null)
			{
				GameObject.Destroy(CurrentItem.gameObject);
				CurrentItem = null;
			}
			if(CurrentVehicle != null)
			{
				GameObject.Destroy(CurrentVehicle.gameObject);
				CurrentVehicle = null;
			}
			// When a hat whose type is not None is worn and the new vehicle is not a boat, the
			// first UniqueVehicles entry whose Type matches the hat's type is instantiated in its
			// place. The hat itself is kept.
			if(CurrentHat != null && prop.Type != PropType.Boat && CurrentHat.Type != PropType.None)
			{
				GameObject.Destroy(prop.gameObject);
				foreach(var vehicle in UniqueVehicles)
				{
					if(vehicle.Type == CurrentHat.Type)
					{
						var propInstance = GameObject.Instantiate(vehicle.gameObject);
						prop = propInstance.GetComponent<Prop>();
						break;
					}
				}
			}
			prop.Transform.parent = VehicleProp;
			prop.Transform.localPosition = Vector3.zero;
			prop.Transform.localScale = Vector3.one;
			CurrentVehicle = prop;
			Bounce();
			// Any engine loop still playing is stopped before the new vehicle's engine sound
			// starts looping.
			if(VehiclePlayer != null)
			{
				VehiclePlayer.Stop();
				VehiclePlayer = null;
			}
			VehiclePlayer = SagoAudio.AudioManager.Instance.Play(prop.EngineSound);
			VehiclePlayer.Source.loop = true;


		}

		private void SetExpression(Expression expression)
		{
			if(expression == Expression.Idle)
			{
				// Range's int upper bound is exclusive, so Idle becomes one of the enum values 1
				// through 4. The value's name is then used to look up the animator.
				expression = (Expression)UnityEngine.Random.Range(1, 5);
			}
			// The animation change is skipped while the character is not active in the hierarchy.
			if(this.gameObject.activeInHierarchy)
			{
				ExpressionAnimator.Play(ExpressionAnimator.GetAnimator(expression.ToString()));
			}
		}

		private void UpdateTargetPosition()
		{

			if(Grabber.IsGrabbed)
			{
				TargetPosition = Grabber.TouchPosition;
				// While grabbed, the target follows the touch but its y is capped at -1.94. For
				// example, a touch at y = 0 gives a target y of -1.94.
				if(TargetPosition.y > -1.94f)
				{
					TargetPosition = new Vector2(TargetPosition.x, -1.94f);
				}
			}
		}

		private void OnCharacterGrab(Grabber grabber, SagoTouch.Touch touch)
		{
			if(OnGrab != null)
			{
				OnGrab(this);
			}
		}

		private void OnRelease(Grabber grabber, SagoTouch.Touch touch)
		{
			// Only a tap bounces the character. A drag release just raises OnDrop.
			if(touch.IsTap)
			{
				Bounce();
			}

			if(OnDrop != null)
			{
				OnDrop(this);
			}
		}

		private void Bounce()
		{
			// Scale is reset to 1 before the bounce behaviour takes it as its new base, so a
			// bounce never starts from a partly grown or shrunk scale.
			Transform.localScale = Vector3.one;
			BounceScaleBehaviour.ResetInitialScale();
			BounceScaleBehaviour.Trigger();
			PlayVONoise();
			SagoAudio.AudioManager.Instance.Play(StateChangeSound);
		}

		private void PlayVONoise()
		{
			if(!HasSpawned)
			{
				return;
			}
			if(CurrentVehicle != null)
			{
				// While a vehicle is worn, a random vehicle noise plays in place of a voice noise.
				SagoAudio.AudioManager.Instance.Play(VehicleNoises[UnityEngine.Random.Range(0, VehicleNoises.Count)]);
			}
			else
			{
				SagoAudio.AudioManager.Instance.Play(VONoises[UnityEngine.Random.Range(0, VONoises.Count)]);
			}
		}

		private void UpdateVehicleSounds()
		{
			if(VehiclePlayer != null)
			{
				// Volume grows with speed and reaches 1 at a speed of 1/12, about 0.083. Pitch
				// rises from 1.0 by 1.5 times the speed and is capped at 1.15, which it reaches at
				// a speed of 0.1.
				VehiclePlayer.Volume = Mathf.Clamp(Movable.Velocity.magnitude * 12, 0, 1f);
				VehiclePlayer.Source.pitch = (1.0f + Mathf.Clamp(Movable.Velocity.magnitude * 1.5f, 0, 0.15f));
			}
		}
	}
}
