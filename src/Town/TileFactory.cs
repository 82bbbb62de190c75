/*
 * Builds tiles and their payloads. CreateTile picks a random prefab from the TileBasePair entry
 * for the requested base type, then instantiates and initializes the Tile. It parents the tile
 * under the factory, gives the tile's TouchArea the factory camera and raises OnCreate. Payloads
 * come from resource references, either at once through CreatePayloadImmediate or through the
 * CreatePayloadAsync coroutine. Both set the reference as the payload's ResourceKey, and the async
 * path hands the payload to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SagoCore.Resources;

namespace Town
{
    /// <summary>
    /// Serializable so entries can be edited in the inspector; each entry maps one base type to its
    /// prefab variants.
    /// </summary>
    [System.Serializable]
    public class TileBasePair
    {
        [SerializeField] public TileBaseType BaseType;
        [SerializeField] public List<GameObject> BasePrefabs;
    }


    public class TileFactory : MonoBehaviour
    {

        [SerializeField] public List<TileBasePair> TileBases;
        [SerializeField] public Camera Camera;
        private Transform m_Transform = null;
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
        public delegate void TileCallback(Tile tile);
        public delegate void PayloadCallback(TilePayload payload);
        public event System.Action<Tile> OnCreate;

        public Tile CreateTile(TileBaseType type)
        {
            GameObject baseType = null;
            foreach (var baseTypePair in TileBases)
            {
                // There is no break, so if several entries share a type, the last match decides
                // the prefab.
                if (baseTypePair.BaseType == type)
                {
                    // Picks any index below Count; with three prefabs that is 0, 1 or 2.
                    baseType = baseTypePair.BasePrefabs[Random.Range(0,  baseTypePair.BasePrefabs.Count)];
                }
            }

            GameObject obj = Object.Instantiate(baseType, Vector3.zero, Quaternion.identity);
            // Makes sure the instance is active before Initialize runs, whatever state the prefab
            // was saved in.
            obj.SetActive(true);
            Tile tile = obj.GetComponent<Tile>();
            tile.Initialize();

            // Parenting keeps world position, so the tile stays at the world origin where it was
            // instantiated.
            tile.Transform.parent = Transform;
            if(tile.TouchArea != null)
            {
                tile.TouchArea.Camera = Camera;
            }
            OnCreate?.Invoke(tile);
            return tile;
        }

        public TilePayload CreatePayloadImmediate(ResourceReference resRef)
        {
            if (resRef == null)
            {
                Debug.Log("Can't create a payload with a null resource reference");
                return null;
            }
            GameObject obj = Object.Instantiate(ResourceReferenceLoader.Load<GameObject>(resRef).asset) as GameObject;
            TilePayload payload = obj.GetComponent<TilePayload>();
            payload.ResourceKey = resRef;
            return payload;
        }

        public void CreatePayload(ResourceReference resRef, PayloadCallback cb)
        {
            // The coroutine runs on this factory, so it stops if the factory's object is
            // deactivated or destroyed.
            StartCoroutine(CreatePayloadAsync(resRef, cb));
        }

        public IEnumerator CreatePayloadAsync(ResourceReference resRef, PayloadCallback cb)
        {
            if(resRef == null)
            {
                yield break;
            }
            var payloadRequest = ResourceReferenceLoader.LoadAsync<GameObject>(resRef);
            // Yielding the request suspends the coroutine until loading finishes.
            yield return payloadRequest;
            if(payloadRequest.asset == null)
            {
                Debug.Log("Couldn't load asset from resource reference");
                yield break;
            }
            GameObject payloadObject = Object.Instantiate(payloadRequest.asset) as GameObject;
            TilePayload payload = payloadObject.GetComponent<TilePayload>();
            if (payload == null)
            {
                // Every failure path ends the coroutine without calling cb, so callers cannot
                // count on getting a callback.
                print("Error: Couldn't find TilePayload script on the payload...");
                yield break;
            }
            payload.ResourceKey = resRef;
            cb(payload);
        }
    }
}
