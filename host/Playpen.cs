// The developer playpens: scenes for trying the game's parts outside the town. "Playpen" holds the
// camera mover, a BehaviourTester with a few payloads and a TileTester; "SubmerserPlaypen" holds a
// Submerser driven by its test controller (which takes every touch, so it has a scene of its own).
using SagoTouch;
using Town;
using UnityEngine;
using static Host.Assets;
using static Host.Make;

namespace Host
{
    public static class Playpen
    {
        static GameObject Payload(string name, Transform parent, Vector3 position)
        {
            var payload = Object.Instantiate((GameObject)Resources.Load("Payloads/" + name, typeof(GameObject)));
            payload.name = name;
            payload.transform.SetParent(parent, false);
            payload.transform.localPosition = position;
            return payload;
        }

        public static void Build()
        {
            var camera = Camera("MainCamera", new Vector3(0, 0, -10), 5f);
            Obj("Playpen", null, typeof(PayloadSceneController)).GetComponent<PayloadSceneController>().Camera = camera.transform;
            _ = TouchDispatcher.Instance;

            var tester = Obj("BehaviourTester", null, new Vector3(0, 1.5f, 0), typeof(BehaviourTester)).GetComponent<BehaviourTester>();
            tester.BaseTile = Engine.MakePrefab(Visual("BaseTile", null, 1f, 1f));
            string[] payloads = { "School", "Castle", "Geyser", "RadioTower", "WindTurbine" };
            for (int i = 0; i < payloads.Length; i++) Payload(payloads[i], tester.transform, new Vector3(-4f + 2f * i, 0, 0));

            var tileTester = Obj("TileTester", null, new Vector3(0, -2.5f, 0), typeof(TileActivator), typeof(TouchArea), typeof(TouchAreaObserver), typeof(TileTester));
            var area = tileTester.GetComponent<TouchArea>();
            area.Camera = camera;
            area.Bounds = new Rect(-0.5f, -0.5f, 1f, 1.5f);
            Payload("MusicShop", tileTester.transform, Vector3.zero).transform.Find("Body").GetComponent<Bouncer>().StartHidden = false;
        }

        public static void BuildSubmerser()
        {
            Camera("MainCamera", new Vector3(0, 0, -10), 5f);
            _ = TouchDispatcher.Instance;
            var block = Obj("Block", null, typeof(Submerser));
            Prefabs.Float(block.GetComponent<Submerser>());
            var body = Obj("Body", block.transform).transform;
            var content = Obj("Content", body, typeof(SubmersibleContentExample)).GetComponent<SubmersibleContentExample>();
            Set(content, "m_TopColor", new Color(0.5f, 0.8f, 0.3f));
            Set(content, "m_FrontColor", new Color(0.4f, 0.3f, 0.2f));
            Set(content, "m_TopRenderer", Visual("Top", content.transform, 2f, 2f).GetComponent<MeshRenderer>());
            Set(content, "m_FrontRenderer", Visual("Side", content.transform, 2f, 0.5f, new Vector3(0, -1.2f, 0)).GetComponent<MeshRenderer>());
            Prefabs.Submersible(body, content, Shape("Front", body, new Vector3(0, -1f, 0)), Shape("SubmersedTop", body, Vector3.zero));
            Set(Obj("Controller", null, typeof(SubmerserTestController)).GetComponent<SubmerserTestController>(), "m_Submerser", block.GetComponent<Submerser>());
        }

        static SubmersedShape Shape(string name, Transform parent, Vector3 position)
        {
            var shape = Prefabs.Shape(name, parent, position, 2f, 0.5f);
            var rippler = shape.gameObject.AddComponent<SubmersedShapeRippler>();
            Set(rippler, "m_Speed", 0.02f);
            Set(rippler, "m_Materials", new[] { shape.GetComponent<MeshRenderer>().sharedMaterial });
            return shape;
        }
    }
}
