/*
 * Menu of postcards on a scrolling carousel. Each frame it updates the carousel, then the postcard
 * highlight and parallax. Tapping a card that is not the current item scrolls to it. Tapping the
 * current card stamps it at the tap point, stops scrolling, and raises OnSelect with the card's
 * TileBaseType once. Enabling turns scrolling on and subscribes to every PostcardTappable child;
 * disabling reverses both and clears the selection.
 */
using UnityEngine;
using SagoAudio;

namespace Town
{
    namespace Menu
    {
        public class TownMenu : MonoBehaviour
        {
            #region Unity

            /// <summary>
            /// Init moves the menu to this camera's position, so it must be assigned.
            /// </summary>
            [SerializeField]
            private Camera m_Camera;

            private void OnEnable()
            {
                Carousel.SetScrollEnabled(true);
                // Paired with the unsubscribe in OnDisable, so toggling the menu does not stack
                // handlers.
                SubscribeToTappables();
            }

            private void OnDisable()
            {
                // Clearing the flag lets the next enable raise OnSelect again.
                IsSelected = false;
                Carousel.SetScrollEnabled(false);
                UnsubscribeFromTappables();
            }

            private void Start()
            {
                // Runs after OnEnable has already enabled scrolling and subscribed to the
                // tappables.
                Init();
            }

            private void Update()
            {
                // The carousel goes first, so highlight and parallax read card positions after its
                // update this frame.
                Carousel.UpdateCarousel();
                PostcardController.UpdateController();
            }

            #endregion

            #region Components

            private Carousel m_Carousel;
            private Carousel Carousel
            {
                get
                {
                    // GetComponentInChildren also checks this object itself, and the result is
                    // cached on first use.
                    m_Carousel = m_Carousel ?? GetComponentInChildren<Carousel>();
                    return m_Carousel;
                }
            }

            private PostcardController m_PostcardController;
            private PostcardController PostcardController
            {
                get
                {
                    m_PostcardController = m_PostcardController ?? GetComponentInChildren<PostcardController>();
                    return m_PostcardController;
                }
            }

            private PostcardStamper m_PostcardStamper;
            private PostcardStamper PostcardStamper
            {
                get
                {
                    m_PostcardStamper = m_PostcardStamper ?? GetComponentInChildren<PostcardStamper>();
                    return m_PostcardStamper;
                }
            }

            #endregion

            #region Tappables

            public event System.Action<TileBaseType> OnSelect;

            private bool IsSelected { get; set; }

            private void SubscribeToTappables()
            {
                // Only tappables present at enable time are subscribed; ones added later get no
                // handler.
                var tappables = GetComponentsInChildren<PostcardTappable>();
                foreach (var tappable in tappables)
                {
                    tappable.OnTap += OnTap;
                }
            }

            private void UnsubscribeFromTappables()
            {
                var tappables = GetComponentsInChildren<PostcardTappable>();
                foreach (var tappable in tappables)
                {
                    tappable.OnTap -= OnTap;
                }
            }

            private void OnTap(PostcardTappable tappable, Vector2 position)
            {
                // The Postcard must be on the same object as the tappable.
                Postcard card = tappable.GetComponent<Postcard>();
                if (Carousel.IsCurrentItem(card))
                {
                    // Stamping happens on every tap of the current card, even after a selection;
                    // only OnSelect is guarded.
                    ApplyStamp(card, position);
                    SelectPostcard(card);
                }
                else
                {
                    Carousel.ScrollToItem(card);
                }
            }

            private void ApplyStamp(Postcard postcard, Vector2 position)
            {
                // In this class only OnEnable turns scrolling back on after a stamp.
                Carousel.SetScrollEnabled(false);
                PostcardStamper.ApplyStamp(postcard, position);
            }

            private void SelectPostcard(Postcard postcard)
            {
                // Raises OnSelect at most once per enable; with no listener the card is not marked
                // selected, so a later tap can still select it.
                if (!IsSelected && !(OnSelect == null))
                {
                    IsSelected = true;
                    OnSelect(postcard.TileBaseType);
                }
            }


            #endregion

            #region Components

            private Transform m_Transform;
            public Transform Transform
            {
                get
                {
                    m_Transform = m_Transform ?? GetComponent<Transform>();
                    return m_Transform;
                }
            }

            public Vector2 Position
            {
                get
                {
                    return (Vector2)Transform.position;
                }
                set
                {
                    // Copies x and y and keeps the current z.
                    Transform.position = (Vector3)value + Transform.position.z * Vector3.forward;
                }
            }

            private AudioSetElement m_MenuMusic;
            public AudioSetElement MenuMusic
            {
                get
                {
                    m_MenuMusic = m_MenuMusic ?? GetComponent<AudioSetElement>();
                    return m_MenuMusic;
                }
            }

            #endregion

            #region Methods

            public void PlayMusic()
            {
                // Skipped when this object itself has no AudioSetElement.
                if (MenuMusic != null)
                {
                    MenuMusic.FadeIn(1f);
                }
            }

            public void StopMusic()
            {
                if (MenuMusic != null)
                {
                    MenuMusic.FadeOut(0.5f);
                }
            }

            private void Init()
            {
                // The camera position converts to Vector2 and the Position setter keeps the menu's
                // own z, so only x and y follow the camera.
                Position = m_Camera.transform.position;
                // The carousel is initialised after the move, so it starts from the camera-aligned
                // position.
                Carousel.InitCarousel();
            }

            #endregion
        }
    }
}
