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
            Payload("MusicShop", tileTester.transform, Vector3.zero);
        }

        public static void BuildSubmerser()
        {
            Camera("MainCamera", new Vector3(0, 0, -10), 5f);
            _ = TouchDispatcher.Instance;
            var block = Obj("Block", null, typeof(Submerser));
            foreach (var (field, value) in new[] { ("m_AppearBuoyancy", 0.01f), ("m_AppearDrag", 0.15f), ("m_DropHeight", 0.5f), ("m_FloatBuoyancy", 0.025f), ("m_FloatDamping", 0.1f) })
                Set(block.GetComponent<Submerser>(), field, value);
            Set(block.GetComponent<Submerser>(), "m_ContentTintSteps", 7);
            var body = Obj("Body", block.transform).transform;
            var content = Obj("Content", body, typeof(SubmersibleContentExample)).GetComponent<SubmersibleContentExample>();
            Set(content, "m_TopColor", new Color(0.5f, 0.8f, 0.3f));
            Set(content, "m_FrontColor", new Color(0.4f, 0.3f, 0.2f));
            Set(content, "m_TopRenderer", Visual("Top", content.transform, 2f, 2f).GetComponent<MeshRenderer>());
            Set(content, "m_FrontRenderer", Visual("Side", content.transform, 2f, 0.5f, new Vector3(0, -1.2f, 0)).GetComponent<MeshRenderer>());
            var submersible = Obj("Submersible", body, typeof(Submersible)).GetComponent<Submersible>();
            Set(submersible, "m_Transform", body);
            Set(submersible, "m_Content", content);
            Set(submersible, "m_SubmersedFront", Shape("Front", body, new Vector3(0, -1f, 0)));
            Set(submersible, "m_SubmersedTop", Shape("SubmersedTop", body, Vector3.zero));
            Set(submersible, "m_SubmersedStencil", Obj("Stencil", body, typeof(SubmersedStencil)).GetComponent<SubmersedStencil>());
            Set(submersible, "m_MinElevation", -1f);
            Set(submersible, "m_Thickness", 0.25f);
            Set(Obj("Controller", null, typeof(SubmerserTestController)).GetComponent<SubmerserTestController>(), "m_Submerser", block.GetComponent<Submerser>());
        }

        static SubmersedShape Shape(string name, Transform parent, Vector3 position)
        {
            var shape = Visual(name, parent, 2f, 0.5f, position).AddComponent<SubmersedShape>();
            Set(shape, "m_WaterColor", new Color(0.298f, 0.682f, 0.902f));
            Set(shape, "m_SubmersedColor", new Color(0.278f, 0.639f, 0.843f));
            Set(shape, "m_MinScale", 0.8f);
            var rippler = shape.gameObject.AddComponent<SubmersedShapeRippler>();
            Set(rippler, "m_Speed", 0.02f);
            Set(rippler, "m_Materials", new[] { shape.GetComponent<MeshRenderer>().sharedMaterial });
            return shape;
        }
    }
}
