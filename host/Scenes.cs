// The scenes, built in code from the game's real classes with their serialized fields set, as the
// scene files would hold them: 0 the logo, 1 the town with the parents' area, 2 the promo pop-up,
// 3 and 4 the developers' playpens.
using GalviBex.PromoPopup;
using SagoCore.Scenes;
using SagoNavigation;
using TalsaVio.Depth;
using UnityEngine;
using UnityEngine.UI;
using static Host.Make;

namespace Host
{
    public static class Scenes
    {
        public const int Logo = 0, Town = 1, Promo = 2, Playpen = 3, SubmerserPlaypen = 4;

        public static void Register()
        {
            Engine.RegisterScene(Logo, "Logo", BuildLogo);
            Engine.RegisterScene(Town, "Town", BuildTown);
            Engine.RegisterScene(Promo, "Promo", BuildPromo);
            Engine.RegisterScene(Playpen, "Playpen", Host.Playpen.Build);
            Engine.RegisterScene(SubmerserPlaypen, "SubmerserPlaypen", Host.Playpen.BuildSubmerser);
            var content = ScriptableObject.CreateInstance<global::Town.ContentInfo>();
            content.TagManager.Layers = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Tiles", "Characters", "Props" };
            Resources.Register("Town/ContentInfo", content);
            SceneNavigator.BuildIndexes["town"] = Town;
            SceneNavigator.BuildIndexes["promo"] = Promo;
            var platform = Engine.MakePrefab(new GameObject("AndroidSettings", typeof(WellaNia.ProductInfo)));
            platform.GetComponent<WellaNia.ProductInfo>().AnalyticsName = "Town";
            Resources.Register("PlatformSettings/Android", platform);
            Engine.Build(Prefabs.Build);
        }

        static void BuildLogo()
        {
            Camera("MainCamera", new Vector3(0, 0, -10), 5f);
            var logo = Obj("Logo", null, typeof(Canvas), typeof(LogoCtrl));
            Obj("LogoImg", logo.transform, typeof(Image));
        }

        static void BuildTown()
        {
            var camera = Camera("MainCamera", new Vector3(0, TownScene.MenuY, -10), 5f);
            Obj("AudioManager", null, typeof(SagoAudio.AudioManager));
            if (!SceneNavigator.Instance) Obj("SceneNavigator", null, typeof(SceneNavigator));
            BuildParentsArea();
            BuildChannelSwitches();
            TownScene.Build(camera);
        }

        /// <summary>The publisher's parents' area: main button, part panels and secondary panels.</summary>
        static void BuildParentsArea()
        {
            if (PatriarchCtrUIManager.Instance) return; // kept from an earlier load by DontDestroyOnLoad
            var root = Obj("Patriarch", null, typeof(Canvas), typeof(PatriarchCtrUIManager)).transform;
            var manager = root.GetComponent<PatriarchCtrUIManager>();
            manager.mainBtnSpOFF = new Sprite("MainBtnOff");
            manager.mainBtnSpON = new Sprite("MainBtnOn");

            var mainBtn = Button("MainMenuBtn", root, "家长");
            mainBtn.gameObject.AddComponent<MainMenuBtn>();
            mainBtn.GetComponent<Image>().sprite = manager.mainBtnSpOFF;

            var partTemp = Obj("PartTemp", root).transform;
            PartPanel("PartPanel1", partTemp);
            PartPanel("PartPanel2", partTemp);

            var secondary = Obj("Secondary", root).transform;
            var buy = Panel("BuyPanel", secondary, PanelType.BuyP, typeof(BuyPanel));
            var buyBtn = Button("BuyBtn", buy, "购买");
            Inactive(Obj("Image", buyBtn.transform, typeof(Image)));
            Label("Text", Panel("CallPanel", secondary, PanelType.CallP, typeof(CallPanel)), "客服电话");
            Label("Text", Panel("EvaluatePanel", secondary, PanelType.EvaluateP, typeof(EvaluatePanel)), "给我们评价");
            var top = Panel("TopToPayPanel", secondary, PanelType.TopToPayP, typeof(TopToPayPanel));
            Button("YesBtn", top, "是");
            Button("NoBtn", top, "否");
            var cdKey = Panel("CDKeyPanel", secondary, PanelType.CDKeyP, typeof(CDKeyPanel));
            Obj("CDKeyInput", cdKey, typeof(Image), typeof(InputField));
            Button("YesBtn", cdKey, "兑换");
            Label("TipTex", cdKey, "");
            var sound = Panel("SoundPanel", secondary, PanelType.SoundP, typeof(SoundPanel));
            Obj("Toggle", sound, typeof(Image), typeof(Toggle));

            var yyht = Obj("YYHT", root, typeof(YYHT)).GetComponent<YYHT>();
            yyht.page = Obj("Page", yyht.transform, typeof(Image));
            Label("Text", yyht.page.transform, "健康游戏忠告");
        }

        /// <summary>A part panel: a background that closes it when tapped, and its six buttons.</summary>
        static void PartPanel(string name, Transform parent)
        {
            var panel = Inactive(Obj(name, parent, typeof(Image), typeof(Button), typeof(PartPanel))).transform;
            var bg = Obj("BackgroundImg", panel, typeof(Image)).transform;
            foreach (var (button, label) in new[] { ("BuyBtn", "解锁"), ("CallBtn", "联系"), ("SoundBtn", "声音"), ("EvaluateBtn", "评价"), ("CDKeyBtn", "兑换码"), ("CloseBtn", "关闭") })
                Button(button, bg, label);
        }

        /// <summary>A secondary panel: tapping its background closes it; returns its BackgroundImg.</summary>
        static Transform Panel(string name, Transform parent, PanelType type, System.Type script)
        {
            var panel = Inactive(Obj(name, parent, typeof(Image), typeof(Button)));
            if (script != null) ((SecondaryPanelBase)panel.AddComponent(script)).panelType = type;
            var bg = Obj("BackgroundImg", panel.transform, typeof(Image)).transform;
            Button("CloseBtn", bg, "关闭");
            return bg;
        }

        /// <summary>Store-channel switches: the push area shows only on the huawei build, and a
        /// mirror inside it shows its badge while it is shown.</summary>
        static void BuildChannelSwitches()
        {
            var badge = Inactive(Obj("PushBadge", null, typeof(Image)));
            var push = Obj("Push", null, typeof(PushMgr)).transform;
            Obj("Mirror", push, typeof(Alike)).GetComponent<Alike>().m_obj = badge;

            var icon = Obj("PushIcon", push, new Vector3(5.5f, TownScene.MenuY + 3.5f, 0), typeof(Animation), typeof(MeshFilter), typeof(MeshRenderer));
            icon.GetComponent<MeshRenderer>().sharedMaterial = new Material("PushIcon");
            Collider(icon, 1.5f);
            var app = icon.AddComponent<AppUIManager>();
            app.texture = new Texture[] { new Texture("PushIconA"), new Texture("PushIconB") };
            app.pushUrl = new[] { "market://details?id=com.kids.games.a", "market://details?id=com.kids.games.b" };
            app.Panel = Inactive(Obj("PushPanel", null, typeof(Image), typeof(DealPanel)));
            Set(app, "m_NextScene", new SceneReference("promo"));
        }

        /// <summary>The promo pop-up: the promo view, then the parental age gate; it leaves to the town.</summary>
        static void BuildPromo()
        {
            Camera("MainCamera", new Vector3(0, 0, -10), 5f);
            // A screen-space canvas: positions and sizes are in screen pixels.
            var canvas = Obj("Promo", null, new Vector3(Screen.width / 2f, Screen.height / 2f), typeof(RectTransform), typeof(Canvas));
            Size(canvas, Screen.width, Screen.height);
            var layers = Obj("Layers", canvas.transform, typeof(RectTransform), typeof(Layer)).transform;
            Set(canvas.AddComponent<LayerRootHelper>(), "m_RootLayers", new[] { layers.GetComponent<Layer>() });

            var promo = Inactive(Obj("PromoView", layers, typeof(RectTransform), typeof(CanvasGroup), typeof(Layer), typeof(PromoView)));
            var panel = Obj("Panel", promo.transform, typeof(RectTransform), typeof(Image), typeof(PointInView));
            Size(panel, 600, 400);
            var view = promo.GetComponent<PromoView>();
            Set(view, "m_PointInPanelView", panel.GetComponent<PointInView>());
            Set(view, "m_DescriptionText", Label("Description", panel.transform, "来看看我们的新游戏吧"));
            Set(view, "m_CancelButton", Button("CancelButton", panel.transform, "不了"));
            Set(view, "m_ContinueButton", Button("ContinueButton", panel.transform, "好的"));

            var gate = Inactive(Obj("AgeGate", layers, typeof(RectTransform), typeof(CanvasGroup), typeof(Layer), typeof(AgeVerificationParentalLockView)));
            var lockView = gate.GetComponent<AgeVerificationParentalLockView>();
            lockView.MinAge = 18;
            lockView.MaxAge = 120;
            Set(lockView, "m_TitleText", Label("Title", gate.transform, "家长验证"));
            Set(lockView, "m_InstructionText", Label("Instruction", gate.transform, "请输入您的出生年份"));
            for (int i = 0; i < 4; i++) Set(lockView, "m_YearText" + i, Label("Year" + i, gate.transform, "-"));
            for (int i = 0; i < 10; i++) Set(lockView, "m_KeypadButton" + i, Button("Key" + i, gate.transform, i.ToString()));
            Set(lockView, "m_BackspaceButton", Button("Backspace", gate.transform, "←"));
            Set(lockView, "m_CancelButton", Button("Cancel", gate.transform, "取消"));

            var controller = canvas.AddComponent<PromoSceneController>();
            Set(controller, "m_PromoView", view);
            Set(controller, "m_ParentalLockView", lockView);
            Set(controller, "m_NextScene", new SceneReference("town"));
        }
    }
}
