using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SagoCoroutine;
using SagoTouch;
using SagoUtils;
using SagoAudio;
using PixelPerfect;
using UnityEngine;

namespace Town
{
    /// <summary>
    /// Serializable pairing of a tile base type with a GridLayout, so that Layouts can be edited in
    /// the inspector.
    /// </summary>
    [Serializable]
    public class WorldLayout
    {
        [SerializeField] public TileBaseType Type;
        [SerializeField] public GridLayout Layout;
    }

    /// <summary>
    /// Holds a Width by Height array of Slot objects under GridContainer, records which IGriddable
    /// occupies each slot, and scrolls the container sideways as a strip that wraps. Create must
    /// run first: it builds the slots and then calls Initialize, which hooks the Grabber and sets
    /// Target to the container's position. Each frame, UpdatePosition turns horizontal drag into
    /// Target movement, clamped until FullWrap holds. WrapSlots shifts columns by whole grid widths
    /// so the strip seems endless. WaitOnTouchAsync decides whether a touch grabs a griddable, taps
    /// a tile or drags the grid. Column indexes wrap modulo Width in several helpers.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        //  Events
        public event Action<Grid, IGriddable> OnAddGriddable;
        public event Action<Grid, IGriddable> OnRemoveGriddable;
        public event Action<Grid, IGriddable> OnDestroyGriddable;

        [SerializeField] public GameObject TapEffect;
        [SerializeField] public AudioClip LittleSplashSound;
        [SerializeField] public Transform GridContainer;
        [SerializeField] public List<WorldLayout> Layouts;
        [SerializeField] public TileBaseType FillType;

        Transform m_Transform;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

	    Mover m_Mover;
	    public Mover Mover
	    {
	        get
	        {
	            m_Mover = m_Mover ?? GetComponent<Mover>();
	            return m_Mover;
	        }
	    }

        IMovable m_Movable;
        public IMovable Movable
        {
            get
            {
                m_Movable = m_Movable ?? GridContainer.GetComponent<IMovable>();
                return m_Movable;
            }
        }

        Grabber m_Grabber;
        public Grabber Grabber
        {
            get
            {
                m_Grabber = m_Grabber ?? GetComponent<Grabber>();
                return m_Grabber;
            }
        }

        GameObjectPool m_GameObjectPool;

        Camera m_Camera;
        Camera Camera
        {
            get
            {
                m_Camera = m_Camera ?? Grabber.Camera;
                return m_Camera;
            }
        }

        /// <summary>
        /// True while GrabGrid has stored a touch; ReleaseGrid clears it.
        /// </summary>
        public bool IsGrabbed { get { return Touch != null; } }

        int Height { get; set; }
        int Width { get; set; }
        Slot[,] Slots { get; set; }


        float SlotWidth { get { return 1f; } }
        float SlotHeight { get { return 0.95f; } }

        GameObjectPool SplashPool { get; set; }

        SagoTouch.Touch Touch { get; set; }
        Vector2 PreviousTouchPosition { get; set; }

	    Vector2 Target { get; set; }
        float TargetClampRight { get; set; }
        float TargetClampLeft { get; set; }

        float PercentageUntilFullWrap { get { return 0.97f; } }

        /// <summary>
        /// With Width 20 the threshold is 20 × 1 × 0.97 = 19.4. Once the clamp span reaches it,
        /// UpdateTarget stops clamping and the AddWidth methods do nothing. Both clamps start at 0,
        /// so until width is added, Target.x is pinned to 0.
        /// </summary>
        bool FullWrap
        {
            get
            {
                return TargetClampRight - TargetClampLeft >= Width * SlotWidth * PercentageUntilFullWrap;
            }
        }

	    public void Initialize()
        {
            if (Grabber != null)
            {
                Grabber.OnGrab += TestTouch;
                Grabber.OnRelease += ReleaseGrid;
            }
            
            if (TapEffect != null)
            { 
                // The splash pool exists only when TapEffect is assigned; ReleaseGrid checks for
                // it before playing a splash.
                SplashPool = GameObjectPool.Create(TapEffect, 5, GridContainer);
            }

            Target = Movable.Position;
        }

        public void Create(int height, int width)
        {
            Height = height;
            Width = width;

            // Indexed as [column, row].
            Slots = new Slot[Width, Height];

            for (int row = 0; row < Height; row++)
            {
                for (int col = 0; col < Width; col++)
                {
                    var emptySlotGO = new GameObject();
                    emptySlotGO.name = "Slot_" + row.ToString() + "_" + col.ToString();
                    emptySlotGO.SetActive(true);
                    var emptySlot = emptySlotGO.AddComponent<Slot>();
                    
                    Slots[col, row] = emptySlot;
                    Slots[col, row].SetCoordinate(col, row);
                    emptySlot.Transform.parent = GridContainer;
                    // For example, row 2 and column 3 give local (3, 2.375, 9): x steps by 1, y is
                    // centred half a slot above the row base, and z grows by 4 per row.
                    emptySlot.Transform.localPosition = new Vector3(col * SlotWidth, SlotHeight * 0.5f + row * SlotHeight, (1 + row * 4));
                }
            }

            // Initialize runs last because it reads Movable from GridContainer.
            Initialize();
        }

        #region Actions

        /// <summary>
        /// The clamps cross over: AddWidthLeft raises the right clamp and AddWidthRight lowers the
        /// left clamp.
        /// </summary>
        public void AddWidthLeft(float amount)
        {
            if (FullWrap)
            {
                return;
            }

            TargetClampRight += amount;
        }

        public void AddWidthRight(float amount)
        {
            if (FullWrap)
            {
                return;
            }

            TargetClampLeft -= amount;
        }

        public void UpdatePosition()
        {
            if (IsGrabbed)
            {
                // Only horizontal motion since the previous frame counts: a touch at x 2.0 and
                // then 2.3 moves Target by +0.3.
                var touchPoint = (Vector2)CameraUtils.TouchToWorldPoint(Touch, Transform, Camera);
	            var delta = touchPoint.x - PreviousTouchPosition.x;
                PreviousTouchPosition = touchPoint;
                UpdateTarget(delta);
            }

	        // This runs even when nothing is grabbed, so the container keeps easing toward Target
	        // after a release.
	        Mover.MoveTowards(Movable, Target);
        }

        public void UpdateTarget(float amount)
        {
	        Target = Target + Vector2.right * amount;

            if (!FullWrap)
            {
                Target = new Vector2(Mathf.Clamp(Target.x, TargetClampLeft, TargetClampRight), Target.y);
            }
        }

        /// <summary>
        /// Columns from the right edge index forward, with wrapping, up to the left edge index get
        /// ExitedBounds. Columns from the left edge up to the right edge get EnteredBounds and are
        /// moved next to the view. With Width 10, left 8 and right 2, columns 2 to 7 exit and 8, 9,
        /// 0 and 1 enter. When both edges share an index, neither loop runs.
        /// </summary>
        public void WrapSlots(float leftBound, float rightBound)
        {
            int leftEdgeSlotIndex = SlotIndexAt(new Vector2(leftBound, GridContainer.position.y));
            int rightEdgeSlotIndex = SlotIndexAt(new Vector2(rightBound, GridContainer.position.y));

            for (int i = rightEdgeSlotIndex; i != leftEdgeSlotIndex; i = ClampedSlotIndex(i + 1))
            {
                for (int j = 0; j < Height; j++)
                {
                    if (Slots[i, j].Griddable != null)
                    {
                        Slots[i, j].Griddable.ExitedBounds();
                    }
                }
            }

            for (int i = leftEdgeSlotIndex; i != rightEdgeSlotIndex; i = ClampedSlotIndex(i + 1))
            {
                for (int j = 0; j < Height; j++)
                {
                    if (Slots[i, j].Griddable != null)
                    {
                        Slots[i, j].Griddable.EnteredBounds();
                    }

                    var gap = (rightBound + leftBound) * 0.5f - Slots[i, j].Transform.position.x;
                    // Rounds the distance to whole grid widths: with Width 10, centre x 0 and a
                    // slot at x 9, the gap is -9, -0.9 rounds to -1, and the slot moves by -10 to
                    // x -1.
                    Vector3 offset = Mathf.RoundToInt(gap/(Width * SlotWidth)) * Width * SlotWidth * Vector3.right;
                    Slots[i, j].Transform.position = Slots[i, j].Transform.position + offset;
                }
            }            
        }

        /// <summary>
        /// Returns false for an empty coordinate list or on reaching a slot held by a Permanent
        /// griddable. Coordinates outside the grid are skipped. Each other slot's occupant is
        /// destroyed by ClearSlot before the griddable takes its place. The griddable is parented
        /// to the first slot found.
        /// </summary>
        public bool Add(IGriddable griddable)
        {
            if (griddable.CurrentCoordinates.Count == 0)
            {
                return false;
            }

            Slot presetSlot = null;
            foreach (var coordinate in griddable.CurrentCoordinates)
            {
                var slot = GetSlotFromCoordinate(coordinate);
                if (presetSlot == null)
                {
                    presetSlot = slot;
                }

                if (slot != null)
                {
                    if (slot.IsOccupied && slot.Griddable.Permanent)
                    {
                        return false;
                    }

                    ClearSlot(slot);
                    slot.Griddable = griddable;
                }
            }

            ParentGriddable(griddable, presetSlot);
            griddable.AddedToGrid(this);

            return true;
        }

        /// <summary>
        /// Clears every slot pointing at the griddable without destroying it, and calls
        /// RemovedFromGrid only if at least one slot matched.
        /// </summary>
        public void Remove(IGriddable griddable)
        {
            bool removed = false;

            foreach (var slot in Slots)
            {
                if (slot.Griddable == griddable)
                {
                    slot.Griddable = null;
                    removed = true;
                }
            }

            if (removed)
            {
                griddable.RemovedFromGrid(this);
            }
        }

        public List<IGriddable> GetNeighbours(IGriddable griddable)
        {
            // Expects at least one coordinate and uses the first as the anchor.
            var mainCoord = griddable.CurrentCoordinates[0];
            return GetNeighbours(mainCoord);
        }

        /// <summary>
        /// Checks the eight surrounding cells; columns wrap, so cells next to column 0 include the
        /// last column. A griddable covering several cells can appear more than once.
        /// </summary>
        public List<IGriddable> GetNeighbours(GridCoordinate mainCoord)
        {
            var coordinates = new List<GridCoordinate>
            {
                new GridCoordinate(mainCoord.X - 1, mainCoord.Y + 1),
                new GridCoordinate(mainCoord.X, mainCoord.Y + 1),
                new GridCoordinate(mainCoord.X + 1, mainCoord.Y + 1),
                new GridCoordinate(mainCoord.X - 1, mainCoord.Y),
                new GridCoordinate(mainCoord.X + 1, mainCoord.Y),
                new GridCoordinate(mainCoord.X - 1, mainCoord.Y - 1),
                new GridCoordinate(mainCoord.X, mainCoord.Y - 1),
                new GridCoordinate(mainCoord.X + 1, mainCoord.Y - 1),
            };

            var result = new List<IGriddable>();

            foreach (var coordinate in coordinates)
            {
                var friend = GriddableForCoordinate(coordinate);
                if (friend != null)
                {
                    result.Add(friend);
                }
            }

            return result;
        }

        public IGriddable GriddableForCoordinate(GridCoordinate coordinate)
        {
            // With Width 10, x -1 becomes 9 and 12 becomes 2; x equal to Width is left as it is
            // for GetSlotFromCoordinate to map to 0.
            while (coordinate.X > Width)
            {
                coordinate.X -= Width;
            }
            while (coordinate.X < 0)
            {
                coordinate.X += Width;
            }

            var slot = GetSlotFromCoordinate(coordinate);
            if (slot != null && slot.IsOccupied)
            {
                return slot.Griddable;
            }

            return null;
        }

        public IGriddable GriddableForPosition(Vector2 pos)
        {
            var slot = GetSlotFromWorldPosition(pos);
            if (slot != null)
            {
                return GriddableForCoordinate(slot.Coordinate);
            }

            return null;
        }

        public bool ContainsPoint(Vector2 point)
        {
            // Only the top edge is tested; any point at or below the top of the rows counts as
            // inside.
            if (point.y > GridContainer.position.y + Height * SlotHeight)
            {
                return false;
            }
            return true;
        }

        public List<GridCoordinate> GetCoordinatesForGriddable(IGriddable griddable)
        {
            var coordinates = new List<GridCoordinate>();

            // Samples 0.25 units below the griddable and passes its current anchor, so the
            // leniency snap can keep it in place. Cells held by Permanent griddables are dropped,
            // so the result can be shorter than Dimensions.
            var slot = GetSlotFromWorldPosition(new Vector2(griddable.transform.position.x, griddable.transform.position.y - 0.25f), griddable.CurrentCoordinates.FirstOrDefault());
            if (slot != null)
            {
                var mainCoordinate = slot.Coordinate;
                foreach (var dim in griddable.Dimensions)
                {
                    var newCoordinate = new GridCoordinate(mainCoordinate.X + dim.X, mainCoordinate.Y + dim.Y);

                    var oldGriddable = GriddableForCoordinate(newCoordinate);
                    if (oldGriddable != null && oldGriddable.Permanent)
                    {
                        continue;
                    }

                    coordinates.Add(newCoordinate);
                }
            }

            return coordinates;
        }

        public Vector2 WorldPositionFromCoordinate(GridCoordinate coordinate)
        {
            var slot = GetSlotFromCoordinate(coordinate);
            // A coordinate with no slot gives null here, and reading its Transform then throws.
            return slot.Transform.position;
        }

        public Slot GetSlotFromWorldPosition(Vector2 pos, GridCoordinate? enlargedCoordinate = null)
        {
            // Slot centres sit half a slot above each row base, so shifting down first lets
            // rounding pick the row: local y 1.5 becomes 1.025, then 1.079, which gives row 1.
            pos.y -= SlotHeight * 0.5f;
            var localPos = (Vector2)GridContainer.InverseTransformPoint(pos);

            // After wrapping, rounding can still produce Width, for example 9.6 with Width 10;
            // GetSlotFromCoordinate maps that to column 0.
            localPos.x = ClampedGridPosition(localPos.x);
            float xDiv = localPos.x / SlotWidth;
            int xIndex = Mathf.RoundToInt(xDiv);

            float yDiv = localPos.y / SlotHeight;
            int yIndex = Mathf.RoundToInt(yDiv);

            //  See if should snap to the enlarged griddable
            if (enlargedCoordinate.HasValue)
            {
                var coord = enlargedCoordinate.Value;
                // Snaps back when the rounded index is one cell off but the raw position lies
                // within 0.65 on both axes. For an anchor of (4,2), xDiv 4.55 rounds to 5, but
                // 0.55 < 0.65 and yDiv 2.1 is close, so (4,2) is kept.
                if (Mathf.Abs(xIndex - coord.X) == 1 || Mathf.Abs(yIndex - coord.Y) == 1)
                {
                    var leniency = 0.35f; //  We enforce some leniency for touch tapping large areas
                    if (Mathf.Abs(xDiv - coord.X) < (1f - leniency) && Mathf.Abs(yDiv - coord.Y) < (1f - leniency))
                    {
                        return GetSlotFromCoordinate(coord);
                    }
                }
            }

            return GetSlotFromCoordinate(new GridCoordinate(xIndex, yIndex));
        }
#endregion

#region Private
        Slot GetSlotForTouch(SagoTouch.Touch touch)
        {
            var worldPoint = (Vector2)CameraUtils.TouchToWorldPoint(touch, Transform, Camera);
            return GetSlotFromWorldPosition(worldPoint);
        }

        private Slot GetSlotFromCoordinate(GridCoordinate coord)
        {
            int x = coord.X;
            int y = coord.Y;

            if (x < 0 || y < 0)
            {
                return null;
            }

            // Column Width wraps to 0; other out-of-range or negative indexes give null.
            if (x == Width)
            {
                x = 0;
            }

            if (x >= Slots.GetLength(0) || y >= Slots.GetLength(1))
            {
                return null;
            }

            return Slots[x, y];
        }

        private void ParentGriddable(IGriddable griddable, Slot slot)
        {
            if (slot != null && griddable != null)
            {
                griddable.transform.parent = slot.Transform;
                griddable.transform.localPosition = Vector3.zero;
            }
        }

        public void ClearSlot(Slot slot)
        {
            if (slot != null)
            {
                // The previous occupant is destroyed, not just detached; Add relies on this when
                // it overwrites slots.
                if (slot.IsOccupied)
                {
                    slot.Griddable.Destroy();
                }

                slot.Griddable = null;
            }
        }

        IGriddable GetGriddable(Slot slot)
        {
            return slot.Griddable;
        }

        void TestTouch(Grabber grabber, SagoTouch.Touch touch)
        {
            // The start point is recorded only when no touch is dragging the grid; the decision is
            // then left to the coroutine.
            if (!IsGrabbed)
            {
                PreviousTouchPosition = CameraUtils.TouchToWorldPoint(touch, Transform, Camera);
            }

            StartCoroutine(WaitOnTouchAsync(touch));
        }

        void GrabGrid(SagoTouch.Touch touch)
        {
            // When a drag is already running, the start point is reset to the new touch so the
            // grid does not jump when the new finger takes over.
            if (IsGrabbed)
            {
                PreviousTouchPosition = CameraUtils.TouchToWorldPoint(touch, Transform, Camera);
            }
            Touch = touch;
        }

        void ReleaseGrid(Grabber grabber, SagoTouch.Touch touch)
        {
            // Only the release of the touch dragging the grid matters; a tap on it also plays a
            // splash where it landed.
            if (Touch == touch)
            {
                if (touch.IsTap && SplashPool != null)
                {
                    var pos = CameraUtils.TouchToWorldPoint(touch, Transform, Camera);
                    PlaySplash(pos);
                }

                Touch = null;
            }
        }

        void PlaySplash(Vector3 pos)
        {
            //  make splash
            var splash = SplashPool.Spawn(pos);
            var particle = splash.GetComponent<ParticleSystem>();
            if (particle != null)
            {
                particle.Play();
            }
            if (LittleSplashSound != null)
            {
                var audioPlayer = AudioManager.Instance.Play(LittleSplashSound);
                // Pitch varies at random between 0.8 and 1.2 so that repeated splashes sound
                // different.
                audioPlayer.Source.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                audioPlayer.Volume = 0.7f;
            }
        }

        int SlotIndexAt(Vector2 worldPoint)
        {
            return ClampedSlotIndex(Mathf.RoundToInt(GridContainer.InverseTransformPoint(worldPoint).x / SlotWidth));
        }

        int ClampedSlotIndex(int i)
        {
            // C# % keeps the sign, so -3 with Width 10 gives -3, and adding Width makes it 7.
            i %= Width;
            i += i < 0 ? Width : 0;
            return i;
        }

        float ClampedGridPosition(float x)
        {
            // Same wrap for positions: -0.5 with a grid width of 10 becomes 9.5.
            x %= (Width * SlotWidth);
            if (x < 0)
            {
                x += (Width * SlotWidth);
            }
            return x;
        }

#endregion
#region Coroutines
        IEnumerator WaitOnTouchAsync(SagoTouch.Touch touch)
        {
            //  test grid/griddable touch
            var initialSlot = GetSlotForTouch(touch);
            if (initialSlot == null)
            {
                yield break;
            }

            Slot slot = null;

            // Tries the row below, the touched row and then the row above; the first occupied,
            // non-Permanent griddable that contains the touch wins.
            for (int i = -1; i < 2; i += 1)
            {
                var newCoordinate = new GridCoordinate(initialSlot.Coordinate.X, initialSlot.Coordinate.Y + i);
                var tempSlot = GetSlotFromCoordinate(newCoordinate);

                if (tempSlot == null)
                {
                    continue;
                }

                //  test for griddable
                if (!tempSlot.IsOccupied)
                {
                    continue;
                }

                //  test to see if griddable is being touched
                if (!tempSlot.Griddable.ContainsTouch(touch))
                {
                    continue;
                }

                //  test for permanent
                if (tempSlot.Griddable.Permanent)
                {
                    continue;
                }

                slot = tempSlot;
                break;
            }
            
            //  or if not, grab grid
            if (slot == null)
            {
                GrabGrid(touch);
                yield break;
            }

            // The touch becomes a grab after a 0.35 second hold or after 0.4 inches of vertical
            // travel in either direction, while it stays under 0.7 inches of total movement. When
            // the dpi reads as 0 it falls back to 72, so 60 pixels is 0.83 inches, which counts as
            // a swipe.
            float grabTime = 0.35f;
            float maxMoveInInches = 0.7f;
            float minY = 0.4f;
            slot.Griddable.HoverEnter(slot.Griddable);

            while (slot.IsOccupied && (touch.IsBeganOrMoved || touch.IsStationary) && touch.DistanceMovedInInches < maxMoveInInches)
            {
                if (touch == null)
                {
                    print("null touch");
                    Debug.Break();
                }

                float deltaInInches = Mathf.Abs(touch.Position.y - touch.InitialPosition.y) / Mathf.Max(Screen.dpi, 72f);

                bool swipeUp = deltaInInches > minY;

                if (touch.Duration < grabTime && !swipeUp)
                {
                    yield return null;
                    continue;
                }

                //  or if grabbable, grab it
                var grabbable = slot.Griddable.transform.GetComponent<Grabber>();
                slot.Griddable.HoverExit(slot.Griddable);
                if (grabbable != null)
                {
                    // The grab passes to the griddable's own Grabber if it has one; hover ends
                    // either way.
                    grabbable.Grab(touch);
                }
                yield break;
            }

            // A touch still live here has moved 0.7 inches or more, or its slot has emptied, so it
            // drags the grid instead.
            if (!touch.IsCancelledOrEnded)
            {
                GrabGrid(touch);

                //  this is for buildings and we still have some hover in effect
                if (slot.IsOccupied)
                {
                    slot.Griddable.HoverExit(slot.Griddable);
                }
                yield break;
            }

            //  exit if there's no longer a griddable in the slot AND it's tappable
            if (!slot.IsOccupied)
            { 
                yield break;
            }
            
            // Only a Tile reacts to a tap, by having its Tap method called.
            if (touch.IsTap)
            {
                var tile = slot.Griddable.transform.GetComponent<Tile>();
                if (tile != null)
                {
                    tile.Tap();
                    slot.Griddable.HoverExit(slot.Griddable);
                }
            }

            slot.Griddable.HoverExit(slot.Griddable);
        }
#endregion
    }
}
