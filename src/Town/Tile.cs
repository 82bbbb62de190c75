/*
 * Central component of a placeable tile: it gathers sibling components (grabber, dispensable,
 * griddable, activator, submerser, shadows and motion helpers) and turns their events into Tile
 * events. Initialize must run once after instantiation to wire those subscriptions, adopt any
 * child TilePayload and switch the tile on. The owner then calls UpdateTile every frame. The tile
 * turns off when its Griddable leaves bounds and on again when it reenters, swapping the two
 * bounds subscriptions each time. Dispose unhooks handlers, deactivates the activator, raises
 * OnDispose and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SagoTouch;
using SagoUtils;
using SagoCore.Resources;
using SagoAudio;
using Touch = SagoTouch.Touch;

namespace Town
{
    public class Tile : MonoBehaviour
    {

        [SerializeField] public TileBaseType Type;
        [SerializeField] public List<AudioClip> PlacementSounds;
        [SerializeField] public AudioClip RemovalSound;
        [SerializeField] public AudioClip PayloadGrowSound;
        [SerializeField] public Transform SuggestionMesh;
        [SerializeField] public Transform PayloadContainer;
        [SerializeField] public bool IsOcean;

        public event System.Action<Tile> OnGrab;
        public event System.Action<Tile> OnDrop;
        public event System.Action<Tile> OnTap;
        public event System.Action<Tile> OnAddToGrid;
        public event System.Action<Tile> OnPulledFromDispenser;
        public event System.Action<Tile> OnRemoveFromGrid;
        public event System.Action<Tile> OnDispose;
        public event System.Action<Tile> OnTurnOn;
        public event System.Action<Tile> OnTurnOff;

        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        private TileActivator m_TileActivator = null;
        public TileActivator TileActivator
        {
            get
            {
                m_TileActivator = m_TileActivator ?? GetComponent<TileActivator>();
                return m_TileActivator;
            }
        }

        private TouchArea m_TouchArea = null;
        public TouchArea TouchArea
        {
            get
            {
                m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
                return m_TouchArea;
            }
        }

        private IDepthGroupElement m_DepthGroupElement = null;
        public IDepthGroupElement DepthGroupElement
        {
            get
            {
                m_DepthGroupElement = m_DepthGroupElement ?? GetComponent<IDepthGroupElement>();
                return m_DepthGroupElement;
            }
        }

        private Grabber m_Grabber = null;
        public Grabber Grabber
        {
            get
            {
                m_Grabber = m_Grabber ?? GetComponent<Grabber>();
                return m_Grabber;
            }
        }

        private Bouncer m_Bouncer = null;
        public Bouncer Bouncer
        {
            get
            {
                m_Bouncer = m_Bouncer ?? GetComponent<Bouncer>();
                return m_Bouncer;
            }
        }

        private Shadowable m_Shadowable = null;
        public Shadowable Shadowable
        {
            get
            {
                m_Shadowable = m_Shadowable ?? GetComponent<Shadowable>();
                return m_Shadowable;
            }
        }

        private IDispensable m_Dispensable = null;
        public IDispensable Dispensable
        {
            get
            {
                m_Dispensable = m_Dispensable ?? GetComponent<IDispensable>();
                return m_Dispensable;
            }
        }

        private IGriddable m_Griddable = null;
        public IGriddable Griddable
        {
            get
            {
                m_Griddable = m_Griddable ?? GetComponent<IGriddable>();
                return m_Griddable;
            }
        }

        private IMovable m_Movable = null;
        public IMovable Movable
        {
            get
            {
                m_Movable = m_Movable ?? GetComponent<IMovable>();
                return m_Movable;
            }

        }

        private Bendable m_Bendable = null;
        public Bendable Bendable
        {
            get
            {
               m_Bendable = m_Bendable ?? GetComponentInChildren<Bendable>();
               return m_Bendable;
            }

        }

        private Skewer m_Skewer = null;
        public Skewer Skewer
        {
            get
            {
                m_Skewer = m_Skewer ?? GetComponent<Skewer>();
                return m_Skewer;
            }
        }

        private Mover m_Mover = null;

        private Submerser m_Submerser = null;
        public Submerser Submerser
        {
            get
            {
                m_Submerser = m_Submerser ?? GetComponent<Submerser>();
                return m_Submerser;
            }
        }

        /// <summary>
        /// Example: a velocity of (0.1, 0.15) has magnitude about 0.18, above 0.16, so the tile
        /// counts as moving fast.
        /// </summary>
        public bool IsMovingFast
        {
            get
            {
                return Movable.Velocity.magnitude > MaxDropSpeed;
            }
        }

        /// <summary>
        /// Set only by AddPayload; null until a payload has been adopted.
        /// </summary>
        public TilePayload Payload { get; private set; }
        public bool IsPreloading { get; set; }
        /// <summary>
        /// Must be assigned before AddPayloadAndActivate or a gift tap, which start coroutines on
        /// it without a null check.
        /// </summary>
        public CoroutineRunner CoroutineRunner{get;set;}
        private bool IsHoveredOver { get; set; }
        private float MaxDropSpeed
        {
            get
            {
                return 0.16f;
            }
        }

        public void Initialize()
        {
            // Each sibling component is optional here; only those present get subscriptions.
            if(Grabber != null)
            {
                Grabber.OnGrab += Grabbed;
                Grabber.OnRelease += Dropped;
            }
            if (Dispensable != null)
            {
                Dispensable.OnPulled += PullFromDispenser;
                Dispensable.OnDispensed += AddedToDispenser;
            }
            if (Griddable != null)
            {
                Griddable.OnAddedToGrid += AddedToGrid;
                Griddable.OnRemovedFromGrid += RemovedFromGrid;
                Griddable.OnDestroy += Dispose;
                Griddable.OnHoverEnter += HoverEnter;
                Griddable.OnHoverExit += HoverExit;
                // Normal and immediate hover exits both clear the hover state through the same
                // handler.
                Griddable.OnHoverExitImmediate += HoverExit;
            }
            if(TileActivator != null)
            {
                OnAddToGrid += TileActivator.PlacedActivation;
                OnTap += TileActivator.TappedActivation;
            }
            if(Submerser != null)
            {
                Submerser.Init();
                Submerser.OnImpactWater += Splash;
            }
            TilePayload payload = GetComponentInChildren<TilePayload>();
            if (payload != null)
            {
                AddPayload(payload);
            }
            // Shadowable is used here and in AddPayload without a check, so a tile needs one.
            // TurnOnTile also subscribes the leave-bounds handler.
            TurnOnTile();
            Shadowable.InitializeShadows();
        }

        public void UpdateTile()
        {
            // Griddable is used without a null check, so UpdateTile needs one. Off the grid, the
            // skew follows twice the velocity: (0.1, 0) gives (0.2, 0).
            if (!Griddable.InGrid && Skewer != null)
            {
                Skewer.UpdateSkew(Movable.Velocity * 2f);
            }
            if(Shadowable != null)
            {
                // The shadow target is 1 while another griddable hovers over this tile and 0
                // otherwise.
                float target = IsHoveredOver ? 1f : 0f;
                Shadowable.Enshroud(target);
            }
            // Only land tiles that sit in the grid get submerser updates; ocean tiles skip them.
            if(Griddable.InGrid && !IsOcean && Submerser != null)
            {
                Submerser.UpdateSubmerser();
            }
        }

        public void TurnOnTile()
        {
            // Each call adds one OnExitBounds subscription and TurnOffTile removes one, so on and
            // off must alternate to keep a single subscription.
            Griddable.OnEnterBounds -= TurnOnTile;
            Griddable.OnExitBounds += TurnOffTile;
            gameObject.SetActive(true);
            if (Payload != null)
            {
                // A tile that already carries a payload reruns its placed activation whenever it
                // turns on; this path needs a TileActivator.
                TileActivator.PlacedActivation(this);
            }
            OnTurnOn?.Invoke(this);
        }

        public void TurnOffTile()
        {
            Griddable.OnExitBounds -= TurnOffTile;
            Griddable.OnEnterBounds += TurnOnTile;
            gameObject.SetActive(false);
            OnTurnOff?.Invoke(this);
        }

        public void ReplacePayload(TilePayload payload)
        {
            if (Payload != null)
            {
                // Destroy takes effect at the end of the frame, so the old payload object still
                // exists briefly while the new one is attached.
                UnityEngine.Object.Destroy(Payload.gameObject);
            }
            AddPayload(payload);
        }

        public void AddPayload(TilePayload payload)
        {
            if(payload == null)
            {
                // A null payload leaves the current payload, the name and the activator unchanged.
                Debug.Log("Warning: Trying to add a null payload to " + name);
                return;
            }
            Payload = payload;
            // Example: a payload named House renames the tile Tile_House.
            name = "Tile_" + Payload.name;
            Payload.Transform.parent = PayloadContainer;
            // Reparents the payload, then zeroes its local position so it sits at the container's
            // origin.
            Payload.Transform.localPosition = Vector3.zero;
            if(TileActivator != null)
            {
                // Clears the activation state before the activator switches to the new payload.
                TileActivator.ResetActivation();
                TileActivator.Payload = Payload;
            }
            Shadowable.InitializeShadows();
        }

        public void AddPayloadAndActivate(TilePayload payload, bool tapAfter = false)
        {
            AddPayload(payload);
            // The coroutine waits 0.7 s before the placed activation and, when tapAfter is true,
            // one more second before tapping.
            CoroutineRunner.StartCoroutine(DelayAndTapAsync(tapAfter));
        }

        public void Tap()
        {
            // Inactive tiles ignore taps, for example while turned off after leaving bounds.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if(TileActivator != null)
            {
                TileActivator.TappedActivation(this);
            }
        }

        public void Dispose()
        {
            // Removes the handlers that Initialize added on sibling components before the object
            // goes away.
            if (Grabber != null)
            {
                Grabber.OnGrab -= Grabbed;
                Grabber.OnRelease -= Dropped;
            }
            if (Dispensable != null)
            {
                Dispensable.OnPulled -= PullFromDispenser;
            }
            if (Griddable != null)
            {
                Griddable.OnAddedToGrid -= AddedToGrid;
                Griddable.OnRemovedFromGrid -= RemovedFromGrid;
                Griddable.OnDestroy -= Dispose;
            }
            if(TileActivator != null)
            {
                TileActivator.Deactivation(this);
            }
            // OnDispose fires before Destroy, and Destroy only takes effect at frame end, so
            // listeners still see a live tile.
            OnDispose?.Invoke(this);
            UnityEngine.Object.Destroy(gameObject);
        }


        public void PlayPlacedSound()
        {
            if(PlacementSounds.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
                // can be picked.
                AudioPlayer player = PlayAudioClip(PlacementSounds[UnityEngine.Random.Range(0, PlacementSounds.Count)]);
                if (player != null)
                {
                    float p = 0.05f;
                    // Pitch varies by up to 0.05 around 1, so it falls between 0.95 and 1.05.
                    player.Source.pitch = 1f + UnityEngine.Random.Range(-p, p);
                }
            }
        }

        public void Drop()
        {
            if (Submerser != null)
            {
                Submerser.Drop();
            }
        }

        public void Appear()
        {
            if (Submerser != null)
            {
                Submerser.Appear();
            }
        }

        public void HoverEnter(IGriddable hoveringGriddable)
        {
            IsHoveredOver = true;
            if(Submerser != null)
            {
                Submerser.Press();
            }
        }

        public void HoverExit(IGriddable hoveringGriddable)
        {
            IsHoveredOver = false;
            if (Submerser != null)
            {
                Submerser.Release();
            }
        }

        private void AddedToDispenser(IDispensable dispensable, Dispenser dispenser)
        {
            if(SuggestionMesh != null)
            {
                SuggestionMesh.gameObject.SetActive(true);
            }
        }

        private void PullFromDispenser (IDispensable dispensable, Dispenser dispenser)
        {
            // Runs on this tile, so the shrink stops if the tile's object is deactivated or
            // destroyed.
            StartCoroutine(ScaleDownSuggestionAsync());
        }

        private void Grabbed(Grabber grabber, Touch touch)
        {
            OnGrab?.Invoke(this);
        }

        private void Dropped(Grabber grabber, Touch touch)
        {
            OnDrop?.Invoke(this);
        }

        private void Splash(Submerser submerser)
        {
            Griddable.Splash();
        }

        private void AddedToGrid (Grid grid)
        {
            if(Bouncer != null)
            {
                // Clears motion left over from dragging so the placed tile starts at rest.
                Bouncer.Reset();
            }
            if (Skewer != null)
            {
                Skewer.Reset();
            }
            Movable.Velocity = Vector2.zero;
            // With a payload, placing runs the activator's tapped activation through Tap first;
            // OnAddToGrid then runs PlacedActivation through the subscription made in Initialize.
            if(Payload != null)
            {
                Tap();
            }
            OnAddToGrid?.Invoke(this);
        }

        private void RemovedFromGrid(Grid grid)
        {
            // Bouncer is used here without a check, so removal from the grid needs one.
            Bouncer.AddImpulse(Vector2.one * 0.05f);
            if(RemovalSound != null) {
                AudioManager.Instance.Play(RemovalSound);
            }
            if(TouchArea != null)
            {
                TouchArea.enabled = true;
            }
            // Detaches to the scene root; the parent setter keeps the world position, so the tile
            // does not jump.
            Transform.parent = null;
			if (Submerser != null) {
                Submerser.Deactivate();
			}
            OnRemoveFromGrid?.Invoke(this);
        }

        private AudioPlayer PlayAudioClip(AudioClip audioClip)
        {
            if(audioClip != null)
            {
                return AudioManager.Instance.Play(audioClip);
            }
            return null;
        }

        private IEnumerator DelayAndTapAsync(bool tap)
        {
            yield return new WaitForSeconds(0.7f);
            // The tile may have been destroyed during the wait; Unity's null comparison catches
            // that before any member is touched.
            if (this == null)
            {
                yield break;
            }
            if(TileActivator == null)
            {
                yield break;
            }
            TileActivator.PlacedActivation(this);
            if (tap)
            {
                // The grow sound plays only for non-decorative payloads, pitched at random between
                // 0.8 and 1.2.
                if(PayloadGrowSound != null && !Payload.Decorative)
                {
                    var player = AudioManager.Instance.Play(PayloadGrowSound);
                    player.Source.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
                }
                yield return new WaitForSeconds(1f);
                // Checks again because the tile can be destroyed during the one-second wait.
                if(this != null)
                {
                    Tap();
                }
            }
        }

        private IEnumerator ScaleDownSuggestionAsync()
        {
            if(SuggestionMesh != null)
            {
                // Rechecking SuggestionMesh every frame stops the loop if that transform is
                // destroyed mid-animation.
                while (SuggestionMesh != null && SuggestionMesh.localScale.x > 0.001f)
                {
                    // MoveTowards limits the vector length moved per frame; from (1, 1, 1) the
                    // distance is about 1.73, so the shrink takes about 0.43 s at 4 units per
                    // second.
                    SuggestionMesh.localScale = Vector3.MoveTowards(SuggestionMesh.localScale, Vector3.zero, Time.deltaTime * 4f);
                    yield return null;
                }
            }
            if (SuggestionMesh != null)
            {
                // The loop stops just below 0.001, so this snaps the scale to exactly zero.
                SuggestionMesh.localScale = Vector3.zero;
            }
        }
    }
}
