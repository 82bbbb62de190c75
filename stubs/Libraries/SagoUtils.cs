// Stand-in for the SagoUtils library (formerly imported as CalterelUtils): keyed coroutines, math
// helpers, object pools, random array indexes and depth groups.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SagoUtils
{
    /// <summary>Runs coroutines on a behaviour under string keys: starting a key stops the one
    /// running under it; a key is running until its coroutine ends or is stopped.</summary>
    public class CoroutineHelper
    {
        readonly MonoBehaviour m_Behaviour;
        readonly Dictionary<string, Coroutine> m_Running = new Dictionary<string, Coroutine>();

        public CoroutineHelper(MonoBehaviour behaviour) { m_Behaviour = behaviour; }

        public Coroutine StartCoroutine(string key, IEnumerator routine)
        {
            StopCoroutine(key);
            var co = m_Behaviour.StartCoroutine(routine);
            if (co != null) m_Running[key] = co;
            return co;
        }

        public bool IsRunningCoroutine(string key) => m_Running.TryGetValue(key, out var co) && !co.m_Done;

        /// <summary>The running coroutine to yield on; null when none runs under the key.</summary>
        public Coroutine WaitForCoroutine(string key) => IsRunningCoroutine(key) ? m_Running[key] : null;

        public void StopCoroutine(string key)
        {
            if (m_Running.TryGetValue(key, out var co)) m_Behaviour.StopCoroutine(co);
            m_Running.Remove(key);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Running.Values) m_Behaviour.StopCoroutine(co);
            m_Running.Clear();
        }
    }

    public static class MathUtil
    {
        public static float RandomSign() => UnityEngine.Random.value < 0.5f ? -1f : 1f;

        /// <summary>t wrapped into [-period/2, period/2): the shortest way round a cycle.</summary>
        public static float WrappedPeriodic(float t, float period)
        {
            float r = (t + period / 2f) % period;
            if (r < 0f) r += period;
            return r - period / 2f;
        }
    }

    public interface IPooledObject
    {
        GameObjectPool GameObjectPool { set; }
        void Destroy();
    }

    /// <summary>Keeps inactive copies of a prefab under itself, made from its own copy of the prefab
    /// (so the original may go); Spawn hands one out, Destroy takes it back.</summary>
    public class GameObjectPool : MonoBehaviour
    {
        public enum ExhaustBehaviour { Grow, Ignore }

        GameObject m_Prefab;
        readonly Stack<GameObject> m_Free = new Stack<GameObject>();
        readonly HashSet<GameObject> m_Members = new HashSet<GameObject>();

        public ExhaustBehaviour ExhaustionBehaviour { get; set; }

        public static GameObjectPool Create(GameObject prefab, int poolSize, Transform parent = null)
        {
            var go = new GameObject("Pool (" + prefab.name + ")");
            go.transform.SetParent(parent, false);
            var pool = go.AddComponent<GameObjectPool>();
            pool.m_Prefab = Instantiate(prefab);
            pool.m_Prefab.name = prefab.name;
            pool.m_Prefab.SetActive(false);
            pool.m_Prefab.transform.SetParent(go.transform, false);
            for (int i = 0; i < poolSize; i++) pool.m_Free.Push(pool.Make());
            return pool;
        }

        GameObject Make()
        {
            var go = Instantiate(m_Prefab);
            go.name = m_Prefab.name;
            go.transform.SetParent(transform, false);
            m_Members.Add(go);
            foreach (var pooled in go.GetComponents<IPooledObject>()) pooled.GameObjectPool = this;
            return go;
        }

        /// <summary>An inactive member placed at the world position and activated; when none is
        /// free, a new one (Grow) or null (Ignore).</summary>
        public GameObject Spawn(Vector3 position)
        {
            GameObject go = null;
            while (m_Free.Count > 0 && go == null) go = m_Free.Pop();
            if (go == null)
            {
                if (ExhaustionBehaviour == ExhaustBehaviour.Ignore) return null;
                go = Make();
            }
            go.transform.position = position;
            go.SetActive(true);
            return go;
        }

        public void Destroy(GameObject go)
        {
            if (!m_Members.Contains(go))
            {
                UnityEngine.Object.Destroy(go);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!m_Free.Contains(go)) m_Free.Push(go);
        }
    }

    /// <summary>Indexes 0..count-1 in a shuffled order, reshuffled when used up, never giving the
    /// same index twice in a row.</summary>
    public class RandomArrayIndex
    {
        readonly int m_Count;
        readonly List<int> m_Order = new List<int>();
        int m_Position;

        public RandomArrayIndex(int count)
        {
            m_Count = count;
            Shuffle(-1);
        }

        void Shuffle(int last)
        {
            m_Order.Clear();
            for (int i = 0; i < m_Count; i++) m_Order.Add(i);
            for (int i = m_Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                (m_Order[i], m_Order[j]) = (m_Order[j], m_Order[i]);
            }
            if (m_Count > 1 && m_Order[0] == last) (m_Order[0], m_Order[m_Count - 1]) = (m_Order[m_Count - 1], m_Order[0]);
            m_Position = 0;
        }

        public int Current => m_Count == 0 ? 0 : m_Order[m_Position];

        /// <summary>Moves on, then gives the new current index.</summary>
        public int Next
        {
            get
            {
                if (m_Count == 0) return 0;
                if (++m_Position >= m_Count) Shuffle(m_Order[m_Count - 1]);
                return Current;
            }
        }

        /// <summary>Gives the current index, then moves on.</summary>
        public int Advance
        {
            get
            {
                int current = Current;
                _ = Next;
                return current;
            }
        }
    }

    public interface IDepthGroupElement
    {
        Transform transform { get; }
    }

    public class DepthGroupElement : MonoBehaviour, IDepthGroupElement { }

    /// <summary>Stacks its elements in front of each other, the latest added in front: each gets
    /// the group's z less Spacing times its place.</summary>
    public class DepthGroup : MonoBehaviour
    {
        public float Spacing = 0.01f;
        readonly List<IDepthGroupElement> m_Elements = new List<IDepthGroupElement>();

        public void AddElement(IDepthGroupElement element)
        {
            if (element == null) return;
            m_Elements.Remove(element);
            m_Elements.Add(element);
            Layout();
        }

        public void RemoveElement(IDepthGroupElement element)
        {
            m_Elements.Remove(element);
            Layout();
        }

        void Layout()
        {
            m_Elements.RemoveAll(e => !(e as UnityEngine.Object));
            for (int i = 0; i < m_Elements.Count; i++)
            {
                var t = m_Elements[i].transform;
                var p = t.position;
                t.position = new Vector3(p.x, p.y, transform.position.z - Spacing * (i + 1));
            }
        }
    }
}

namespace SagoUtils.Api { internal static class Namespace { } }
