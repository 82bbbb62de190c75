/*
 * Serializable record of which neighbours a tile wants, with each side set to Optional, Yes or No.
 * States lists the four edge sides in the order Top, Right, Bottom, Left. Equals compares two
 * configs side by side and treats Optional on either one as a wildcard. The four corner fields are
 * not compared.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Town
{
    [System.Serializable]
    public class SmartConfig
    {
        public enum ConfigState
        {
            /// <summary>
            /// Optional is 0, so fields start as Optional.
            /// </summary>
            Optional = 0,
            Yes,
            No,
        }

        [SerializeField]
        public ConfigState Top;
        [SerializeField]
        public ConfigState Right;
        [SerializeField]
        public ConfigState Bottom;
        [SerializeField]
        public ConfigState Left;
        [SerializeField]
        public ConfigState TopLeft;
        [SerializeField]
        public ConfigState TopRight;
        [SerializeField]
        public ConfigState BottomLeft;
        [SerializeField]
        public ConfigState BottomRight;

        private List<ConfigState> m_States;
        public List<ConfigState> States
        {
            get
            {
                // The list is a snapshot taken on first access; later changes to the side fields,
                // Reset included, do not update it.
                if (m_States == null || m_States.Count == 0)
                {
                    m_States = new List<ConfigState>();
                    m_States.Add(Top);
                    m_States.Add(Right);
                    m_States.Add(Bottom);
                    m_States.Add(Left);
                }

                return m_States;
            }
        }

        /// <summary>
        /// Yes/No/Optional/Yes against Yes/Optional/No/No: sides 1 and 2 are skipped as Optional,
        /// and side 3, Yes against No, returns false.
        /// </summary>
        public static bool Equals(SmartConfig config1, SmartConfig config2)
        {
            for (int i = 0; i < config1.States.Count; i++)
            {
                if (config1.States[i] != ConfigState.Optional && config2.States[i] != ConfigState.Optional)
                {
                    if (config1.States[i] != config2.States[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void Log()
        {
            Debug.Log(Top + ", " + Right + ", " + Bottom + ", " + Left);
        }

        public void Reset()
        {
            // Reset sets every side and corner to No, not to the Optional default.
            Top = ConfigState.No;
            Left = ConfigState.No;
            Right = ConfigState.No;
            Bottom = ConfigState.No;

            TopLeft = ConfigState.No;
            TopRight = ConfigState.No;
            BottomLeft = ConfigState.No;
            BottomRight = ConfigState.No;
        }
    }
}
