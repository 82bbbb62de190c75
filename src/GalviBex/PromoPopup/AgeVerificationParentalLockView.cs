/*
 * Collects a four-digit birth year from an on-screen keypad, turns it into an age and checks it
 * against an inclusive range. Each key press goes through Add, which stores the digit, recomputes
 * Year, Age and Status in Recalculate, and redraws the four digit slots in Repaint. A passing year
 * fires PassAction at once. A failing year first runs the Shake coroutine, which blocks input and
 * wobbles the view, then calls Fail, which fires FailAction and clears the digits. The owner
 * supplies behaviour through the three Action properties, and TransitionUtil slides the view in
 * and out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GalviBex.PromoPopup
{
    /// <summary>
    /// A view that allows a user to enter their birth year for age-verification
    /// in conjunction with a parental lock.
    /// </summary>
    public class AgeVerificationParentalLockView : View {
        
        #region Constants

        /// <summary>
        /// The total number of characters in the 4-digit year.
        /// </summary>
        const int kCharacterCount = 4;

        #endregion

        #region Nested Classes
        #endregion

        #region Events
        #endregion

        #region Serialized Fields

        /// <summary>
        /// Inclusive age bounds read by Recalculate; a negative minimum, or a maximum below the
        /// minimum, makes every entry resolve to Unknown.
        /// </summary>
        [Header("Config")]
        [SerializeField]
        private int m_MinAge;

        [SerializeField]
        private int m_MaxAge;

        [SerializeField]
        private TallaTo.LocalizedStringReference m_StringReference;

        [Header("UI Elements")]
        [SerializeField]
        private Button m_BackspaceButton;

        [SerializeField]
        private Button m_CancelButton;

        [SerializeField]
        private Text m_InstructionText;

        [SerializeField]
        private Button m_KeypadButton0;

        [SerializeField]
        private Button m_KeypadButton1;

        [SerializeField]
        private Button m_KeypadButton2;

        [SerializeField]
        private Button m_KeypadButton3;

        [SerializeField]
        private Button m_KeypadButton4;

        [SerializeField]
        private Button m_KeypadButton5;

        [SerializeField]
        private Button m_KeypadButton6;

        [SerializeField]
        private Button m_KeypadButton7;

        [SerializeField]
        private Button m_KeypadButton8;

        [SerializeField]
        private Button m_KeypadButton9;

        [SerializeField]
        private Text m_PrivacyText;

        [SerializeField]
        private Text m_TitleText;

        [SerializeField]
        private Text m_YearText0;

        [SerializeField]
        private Text m_YearText1;

        [SerializeField]
        private Text m_YearText2;

        [SerializeField]
        private Text m_YearText3;
        
        #endregion

        #region Internal Fields

        /// <summary>
        /// Digits entered so far, oldest first, never more than kCharacterCount. It is not
        /// serialized, so the Values property creates it on first use.
        /// </summary>
        [NonSerialized]
        private List<int> m_Values;
        
        #endregion

        #region Properties

        /// <summary>
        /// Set by Recalculate; it is -1 while the entry is incomplete or the bounds are invalid.
        /// </summary>
        public int Age { get; private set; }

        public Button BackspaceButton {
            get { return m_BackspaceButton; }
        }
        
        public Button CancelButton {
            get { return m_CancelButton; }
        }

        public Text InstructionText {
            get { return m_InstructionText; }
        }

        public Button KeypadButton0
        {
            get { return m_KeypadButton0; }
        }

        public Button KeypadButton1
        {
            get { return m_KeypadButton1; }
        }

        public Button KeypadButton2
        {
            get { return m_KeypadButton2; }
        }

        public Button KeypadButton3
        {
            get { return m_KeypadButton3; }
        }

        public Button KeypadButton4
        {
            get { return m_KeypadButton4; }
        }

        public Button KeypadButton5
        {
            get { return m_KeypadButton5; }
        }

        public Button KeypadButton6
        {
            get { return m_KeypadButton6; }
        }

        public Button KeypadButton7
        {
            get { return m_KeypadButton7; }
        }

        public Button KeypadButton8
        {
            get { return m_KeypadButton8; }
        }

        public Button KeypadButton9
        {
            get { return m_KeypadButton9; }
        }

        public int MaxAge
        {
            get { return m_MaxAge; }
            set { m_MaxAge = value; }
        }
        
        public int MinAge {
            get { return m_MinAge; }
            set { m_MinAge = value; }
        }

        public Text PrivacyText {
            get { return m_PrivacyText; }
        }

        /// <summary>
        /// Unknown until a full year is entered under valid bounds, then Pass or Fail; Add reads it
        /// right after each digit to decide what happens next.
        /// </summary>
        public AgeVerificationStatus Status { get; private set; }

        public Text TitleText {
            get { return m_TitleText; }
        }

        /// <summary>
        /// Creates the list lazily, because the non-serialized field is not restored by Unity and
        /// starts out null.
        /// </summary>
        private List<int> Values {
            get { return m_Values = m_Values ?? new List<int>(); }
        }

        public int Year { get; private set; }

        public Text YearText0
        {
            get { return m_YearText0; }
        }

        public Text YearText1
        {
            get { return m_YearText1; }
        }

        public Text YearText2
        {
            get { return m_YearText2; }
        }

        public Text YearText3
        {
            get { return m_YearText3; }
        }

        /// <summary>
        /// Set by the owning controller; when one is null the matching method only logs a message.
        /// </summary>
        public Action CancelAction { get; set; }

        public Action FailAction { get; set; }

        public Action PassAction { get; set; }
        
        #endregion

        #region Unity Methods

        /// <summary>
        /// Wires each keypad button to Add with its own digit and the backspace button to Add(-1),
        /// skipping any button left unassigned in the Inspector. The final Repaint shows four
        /// dashes for the empty input.
        /// </summary>
        void Start ()
        {
            if (BackspaceButton) BackspaceButton.onClick.AddListener(() => Add(-1));
            if (CancelButton) CancelButton.onClick.AddListener(Cancel);
            if (KeypadButton0) KeypadButton0.onClick.AddListener(() => Add(0));
            if (KeypadButton1) KeypadButton1.onClick.AddListener(() => Add(1));
            if (KeypadButton2) KeypadButton2.onClick.AddListener(() => Add(2));
            if (KeypadButton3) KeypadButton3.onClick.AddListener(() => Add(3));
            if (KeypadButton4) KeypadButton4.onClick.AddListener(() => Add(4));
            if (KeypadButton5) KeypadButton5.onClick.AddListener(() => Add(5));
            if (KeypadButton6) KeypadButton6.onClick.AddListener(() => Add(6));
            if (KeypadButton7) KeypadButton7.onClick.AddListener(() => Add(7));
            if (KeypadButton8) KeypadButton8.onClick.AddListener(() => Add(8));
            if (KeypadButton9) KeypadButton9.onClick.AddListener(() => Add(9));
            Repaint();
        }
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Handles one key press. Values 0 to 9 append a digit while fewer than four are stored, -1
        /// removes the last digit, and any other value is logged as an error. Presses are ignored
        /// while the group is not interactable, which is how Shake blocks input. Only an append can
        /// reach a verdict, because only the fourth digit moves Status away from Unknown.
        /// </summary>
        public void Add(int value) {
            if (!Group.interactable) return;
            if (0 <= value && value <= 9) {
                if (Values.Count < kCharacterCount) {
                    Values.Add(value);
                    Recalculate();
                    Repaint();
                    // Pass acts immediately, while Fail waits until the shake finishes, so the
                    // rejected year stays visible during the animation.
                    switch (Status) {
                        case AgeVerificationStatus.Pass:
                            print("验证通过");
                            Pass();
                            break;
                        case AgeVerificationStatus.Fail:
                        StartCoroutine(Shake(Fail));
                            break;
                    }
                }
            }
            else if (value == -1) {
                // Backspace on empty input does nothing; removing a digit always drops Status back
                // to Unknown.
                if (Values.Count > 0) {
                    Values.RemoveAt(Values.Count - 1);
                    Recalculate();
                    Repaint();
                }
            }
            else {
                Debug.LogErrorFormat("Invalid value: {0}", value);
            }
        }

        public virtual void Cancel() {
            if (CancelAction != null) CancelAction();
            else Debug.Log("Not implemented");
        }

        public virtual void Clear() {
            Values.Clear();
            Recalculate();
            Repaint();
        }

        /// <summary>
        /// Clears only after notifying, so FailAction can still read the Year, Age and Status of
        /// the rejected entry.
        /// </summary>
        public virtual void Fail() {
            if (FailAction != null) FailAction();
            else Debug.Log("Not implemented");
            Clear();
        }

        public virtual void Pass() {
            if (PassAction != null) PassAction();
            else Debug.Log("Not implemented");
        }

        /// <summary>
        /// Shows each stored digit in its slot and a dash in the rest; with 1 and 9 entered, the
        /// slots read 1, 9, -, -.
        /// </summary>
        public override void Repaint ()
        {
            base.Repaint();
            for (int i = 0; i < kCharacterCount; ++i) {
                YearTextAt(i).text = i < Values.Count ? Values[i].ToString() : "-";
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Maps 0 to 9 onto the keypad buttons; any other index returns null.
        /// </summary>
        public Button KeypadButtonAt(int index) {
            switch (index) {
                case 0: return KeypadButton0;
                case 1: return KeypadButton1;
                case 2: return KeypadButton2;
                case 3: return KeypadButton3;
                case 4: return KeypadButton4;
                case 5: return KeypadButton5;
                case 6: return KeypadButton6;
                case 7: return KeypadButton7;
                case 8: return KeypadButton8;
                case 9: return KeypadButton9;
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for any slot at or beyond the number of digits stored so far.
        /// </summary>
        public int ValueAt(int index) {
            return index < Values.Count ? Values[index] : -1;
        }

        /// <summary>
        /// Maps 0 to 3 onto the digit slots; other indexes return null, so callers must stay below
        /// kCharacterCount.
        /// </summary>
        public Text YearTextAt(int index) {
            switch (index) {
                case 0: return m_YearText0;
                case 1: return m_YearText1;
                case 2: return m_YearText2;
                case 3: return m_YearText3;
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the year by joining the four digits as text and parsing the result, so leading
        /// zeros vanish: 0, 0, 4, 2 gives Year 42. Age is the current calendar year minus Year,
        /// ignoring month and day. A future year gives a negative Age, which fails because MinAge
        /// is at least 0. Status is Pass only when MinAge &lt;= Age &lt;= MaxAge.
        /// </summary>
        private void Recalculate()
        {
            if (Values.Count == kCharacterCount && MinAge >= 0 && MaxAge >= MinAge)
            {
                StringBuilder builder = new StringBuilder(kCharacterCount);
                for (int i = 0; i < kCharacterCount; ++i)
                    builder.Append(Mathf.Max(Values[i], 0));

                Year = int.Parse(builder.ToString());
                Age = DateTime.Now.Year - Year;
                Status = Age >= MinAge && Age <= MaxAge
                    ? AgeVerificationStatus.Pass
                    : AgeVerificationStatus.Fail;
            }
            else
            {
                Year = -1;
                Age = -1;
                Status = AgeVerificationStatus.Unknown;
            }
        }
        #endregion

        #region Animation Action Methods
        /// <summary>
        /// A movement that shakes the UI horizontally a few times to indicate to the
        /// user that a mistake was made
        /// </summary>
private IEnumerator Shake(Action callback)
{
  // Saves the prior interactable state so the end of the shake restores it rather than forcing
  // input back on.
  bool interactable = Group.interactable;
  //禁止点击
  Group.interactable = false;

  float shakeDuration = 0.05f; // 单次 shake 总时间
  float shakeDistance = 10; // 左右偏移量
  float startX = Transform.localPosition.x;
  float minShakeX = startX - shakeDistance;
  float maxShakeX = startX + shakeDistance;
  // Five 0.05 second moves alternate 10 units left and right of the start, then a sixth returns to
  // it, so the shake lasts about 0.3 seconds before the callback runs.
  int numberOfShakes = 5;

  for (int i = 0; i < numberOfShakes; i++)
  {
    yield return SmoothMoveHorizontal(i % 2 == 0 ? minShakeX : maxShakeX, shakeDuration);
  }

  // 回到起始位置
  yield return SmoothMoveHorizontal(startX, shakeDuration);

  // The callback runs while input is still blocked, so Fail's Clear and any FailAction finish
  // before key presses are accepted again.
  if (callback != null) callback();
  Group.interactable = interactable;
}

/// <summary>
/// Eases localPosition.x toward xTarget with SmoothStep over duration seconds, keeping the starting
/// y and z. The loop can exit before t reaches 1, so the final assignment snaps exactly onto the
/// target.
/// </summary>
private IEnumerator SmoothMoveHorizontal(float xTarget, float duration)
{
  float elapsed = 0f;
  Vector3 start = Transform.localPosition;
  Vector3 target = start;
  target.x = xTarget;

  while (elapsed < duration)
  {
    float t = (elapsed / duration);
    float x = Mathf.SmoothStep(start.x, target.x, t);
    Transform.localPosition = new Vector3(x, start.y, start.z);
    elapsed += Time.deltaTime;
    yield return null;
  }

  Transform.localPosition = target;
}
        #endregion

        #region Transition Action Methods

        /// <summary>
        /// Appearing and disappearing reuse the shared slide transitions.
        /// </summary>
        public override IEnumerator Appear(bool animated) {
            return TransitionUtil.SlideIn(this, animated);
        }

        public override IEnumerator Disappear(bool animated) {
            return TransitionUtil.SlideOut(this, animated);
        }
        #endregion
    }
}
