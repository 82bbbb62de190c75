// Stand-in for the localization library: references to localized strings and prefabs. There is
// one language; a prefab reference loads the prefab it holds.
using UnityEngine;

namespace TallaTo
{
    public class LocalizedStringReference : ScriptableObject { }

    public class LocalizedPrefabReference : ScriptableObject
    {
        public GameObject Prefab;

        public LocalizedResourceReferenceLoaderRequest<GameObject> Load() => new LocalizedResourceReferenceLoaderRequest<GameObject>(Prefab);
    }

    public class LocalizedResourceReferenceLoaderRequest<T> : CustomYieldInstruction where T : Object
    {
        public LocalizedResourceReferenceLoaderRequest(T asset) { this.asset = asset; }

        public T asset { get; }
        public override bool keepWaiting => false;
    }
}
