/*
 * Tags an object with a serialized TileBaseType and a fixed resources folder path for payload
 * prefabs.
 */
using UnityEngine;

namespace Town
{
    public class PayloadCategory : MonoBehaviour
    {
        [SerializeField]
        public TileBaseType TileBaseType;

        public string PayloadPrefabPath
        {
            get
            {
                var path = "Assets/Resources/Payloads";

                return path;
            }
        }
    }
}
