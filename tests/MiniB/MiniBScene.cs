/*
 * Builds in code the scenes that MiniBTests plays. One is a room whose single disease config holds
 * one meta step with one crafting step. The others are the salve, tooth remover and fruit cutting
 * windows, plus a balloon emitter. All objects come from Host helpers and are wired by S, which
 * writes private fields by name. Open registers Room as the room level's factory around a freshly
 * built window, loads it and keeps Step and Window for the tests' end checks. Positions are world
 * units on a view 15.36 units tall.
 */
using System;
using System.Linq;
using Common.Cycle;
using Common.Disease;
using Common.Salve;
using Common.ToothRemover;
using Games.FruitNinja;
using UnityEngine;
using Xunit;
using Zenject;

// A room with one crafting step whose minigame window is built here, and a balloon scene
public abstract class MiniBTest : GameTest
{
    /// <summary>
    /// Set by the scene factory during Load, so it is only valid after Open.
    /// </summary>
    protected DiseaseCraftingPopupStep Step;
    protected Transform Window;

    /// <summary>
    /// Matches a whole log line. A key logged with a tag must include it, as in "v_i_…
    /// [PopupSalve.ProductVoice]".
    /// </summary>
    protected bool Played(string key) => Log.Contains("Sound: " + key);

    /// <summary>
    /// `window` is a factory, so every load builds a new controller. With `shown` false it returns
    /// once the controller exists, without waiting for InProgress or y 0, so tests can act while
    /// the window slides in.
    /// </summary>
    protected T Open<T>(Func<T> window, bool shown = true) where T : BaseHealingMinigameController
    {
        Engine.RegisterScene(LevelId.ShurupRoom.ToString(), () => Step = Room(window()));
        Load(LevelId.ShurupRoom);
        RunUntil(() => Find<T>() != null && (!shown || Find<T>().GameState == GameState.InProgress));
        Window = (Transform)Host.Get(Find<T>(), "_window");
        Assert.True(!shown || Window.localPosition.y == 0);
        return Find<T>();
    }

    /// <summary>
    /// `kv` alternates field names and values. An odd count throws on its last name, since kv[i +
    /// 1] is read. Returns `o` so calls can nest inside field values.
    /// </summary>
    protected static T S<T>(T o, params object[] kv)
    {
        for (var i = 0; i < kv.Length; i += 2)
            Host.Set(o, (string)kv[i], kv[i + 1]);
        return o;
    }

    /// <summary>
    /// Orthographic size 7.68 gives a view 15.36 tall. That is the offset at which hidden windows
    /// are parked, and the height at which Salve's mixing panel sits above its collecting panel.
    /// </summary>
    private static tk2dCamera Camera()
    {
        var cam = Host.Camera();
        cam.transform.position = new Vector3(0, 0, -100);
        cam.ScreenCamera.orthographicSize = 7.68f;
        return cam;
    }

    /// <summary>
    /// Wiring runs from the scene context through the game and its config to the meta step and the
    /// crafting step, whose `_craftingWindow` is the built minigame. The disease id is the current
    /// disease of the project-wide GameplayCycleHolder. Music uses the "music_room" key.
    /// </summary>
    private static DiseaseCraftingPopupStep Room(BaseHealingMinigameController window)
    {
        S(Host.SceneContext(), "_mainCamera", Camera(), "_tutorialController", Host.Add<TutorialController>("Tutorial"),
            "_voiceStepTutorialController", Host.Add<VoiceStepTutorialController>("VoiceTutorial"));
        var game = Host.Add<DiseaseGameController>("Game");
        var step = S(Host.Add<DiseaseCraftingPopupStep>("Step", game.transform), "_craftingWindow", window);
        var config = S(Host.Add<DiseaseConfig>("Config", game.transform), "_diseaseId", ProjectContext.Instance.Container.Resolve<GameplayCycleHolder>().CurrentCycle.CurrentDisease,
            "_diseaseSteps", new[] { S(new DiseaseMetaStep(), "_currentSteps", new[] { step }) });
        S(game, "_diseaseConfigs", new[] { config }, "_bgMusicController", S(Host.Add<BgMusicController>("Music"), "_musicKey", "music_room"));
        return step;
    }

    /// <summary>
    /// Pop effects are named PopRed and PopGreen, in palette order, so a popped balloon's colour
    /// picks its effect, and the test finds the clone by that name. The two anchors at (-8, -9) and
    /// (8, 9) give the emitter its corners.
    /// </summary>
    protected static BaloonEmitter Balloons()
    {
        S(Host.SceneContext(), "_mainCamera", Camera());
        var effects = new[] { "Red", "Green" }.Select(c => Host.Add<ParticleSystem>("Pop" + c, Host.Prefabs)).ToList();
        return S(Host.Add<BaloonEmitter>("Emitter"), "_baloonSample", Host.Button<Baloon>("Baloon", Host.Prefabs), "_palette", new[] { Color.red, Color.green },
            "_popEffectSamples", effects, "_leftBottomAnchor", Host.Obj("LB", null, -8, -9).transform, "_rightTopAnchor", Host.Obj("RT", null, 8, 9).transform);
    }

    /// <summary>
    /// The controller is created under Host.Prefabs, with a child "Window" returned through `w`,
    /// and starts with `_isHiding` true.
    /// </summary>
    private static T Win<T>(out Transform w) where T : BaseHealingMinigameController
    {
        var game = Host.Add<T>(typeof(T).Name, Host.Prefabs);
        w = Host.Obj("Window", game.transform).transform;
        return S(game, "_window", w, "_isHiding", true);
    }

    /// <summary>
    /// A collider plus a tk2dUIItem make the object tappable and draggable by the Host input
    /// helpers.
    /// </summary>
    private static T Item<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        var go = Host.Obj(name, parent, x, y);
        go.AddComponent<BoxCollider>();
        go.AddComponent<tk2dUIItem>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Every ProductID value except the first, in declaration order.
    /// </summary>
    private static readonly ProductID[] Ids = Enum.GetValues(typeof(ProductID)).Cast<ProductID>().Skip(1).ToArray();

    /// <summary>
    /// The collecting panel sits at the window origin and the mixing panel 15.36 above it. The
    /// mixer has a 3 × 3 collider at y 2, and its product path runs from "In", 2 above it, to the
    /// mixer itself. Six shelves lie at x = 2i − 5 (-5 … 5), y -4. Three request places lie at x
    /// -2, 0, 2, y 6. Each product prefab carries a drag tutorial whose instrument is the product.
    /// </summary>
    protected static PopupSalve Salve()
    {
        var game = Win<PopupSalve>(out var w);
        Transform collect = Host.Obj("Collecting", w).transform, mixing = Host.Obj("Mixing", w, 0, 15.36f).transform;
        var mixer = Host.Obj("Mixer", collect, 0, 2).AddComponent<PopupSalveMixer>();
        mixer.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        S(mixer, "_popupSalve", game, "_productPath", new[] { Host.Obj("In", mixer.transform, 0, 2).transform, mixer.transform });
        var products = Ids.Select(id =>
        {
            var p = Item<PopupSalveProduct>(id.ToString(), Host.Prefabs);
            S(p, "_productId", id, "uiItem", p.GetComponent<tk2dUIItem>());
            Host.Add<tk2dSprite>("Sprite", S(Host.Add<PopupSalveDragTutorial>("TutorParent", p.transform), "_instrument", p).transform);
            return p;
        });
        return S(game, "_productPrefabs", products.ToList(), "_mixer", mixer,
            "_productsPivots", Enumerable.Range(0, 6).Select(i => Host.Obj("Shelf" + i, collect, i * 2 - 5, -4).transform).ToList(),
            "_productsForPanel", Ids.Select(id => S(Host.Add<ProductRequest>(id.ToString(), Host.Prefabs), "_productId", id)).ToList(),
            "_panelPivots", Enumerable.Range(0, 3).Select(i => Host.Add<PopupSalveHeaderItemPlace>("Place" + i, collect, i * 2 - 2, 6)).ToList(),
            "_beginSound", "v_salve_begin", "_mixBeginSound", "v_salve_mix", "_collectingWindow", collect, "_mixingWindow", mixing,
            "_uiMixerItem", Host.Button<tk2dUIItem>("MixerButton", mixing), "_spoon", Host.Obj("Spoon", mixing).transform,
            "_coloredSprite", new[] { Host.Add<tk2dSprite>("Salve", mixing) }, "_finishColor", Color.green,
            "_mixWay", new[] { Host.Obj("Way0", mixing, -1).transform, Host.Obj("Way1", mixing, 1).transform }, "_hand", Host.Obj("Hand", mixing).transform);
    }

    /// <summary>
    /// Three teeth at x -3, 0, 3 each sit under their own gum, with grab pivots 1 unit up. The
    /// outer two lose their `_freezeObj`, and the tests expect the middle tooth to be the frozen
    /// one. The forceps hang at y 3 and sweep between pivots at x -3 and 3.
    /// </summary>
    protected static ToothRemoverGameController Tooth()
    {
        var game = Win<ToothRemoverGameController>(out var w);
        var forceps = Host.Obj("Forceps", w, 0, 3).AddComponent<ToothRemoverForcepsController>();
        var teeth = Enumerable.Range(0, 3).Select(i => Host.Add<ToothRemoverToothController>("Tooth" + i, Host.Obj("Gum" + i, w).transform, i * 3 - 3, -1)).ToList();
        teeth.ForEach(t => ((Transform)Host.Get(t, "_grabPivot")).localPosition = Vector3.up);
        S(teeth[0], "_freezeObj", null);
        S(teeth[2], "_freezeObj", null);
        S(forceps, "_gameController", game, "_leftPivot", Host.Obj("Left", w, -3, 3).transform, "_rightPivot", Host.Obj("Right", w, 3, 3).transform);
        S(Host.Button<ToothRemoverGrabToothButton>("Grab", w, 6, -5), "_forcepsController", forceps);
        return S(game, "_forcepsController", forceps, "_tooths", teeth, "_cheeks", new[] { Host.Add<tk2dSprite>("Cheek", w, -5), Host.Add<tk2dSprite>("Cheek", w, 5) });
    }

    /// <summary>
    /// The top (8 × 2 at y 4) and bottom (8 × 1 at y -9) area colliders start disabled. Each fruit
    /// has a 2 × 2 collider, a Rigidbody and two cuts at 0° and 90°. Each cut has two halves
    /// launched with (±3, 3, 0), starting kinematic. The slice effect is kept off on awake so a
    /// test can find the chosen cut by its playing particle system.
    /// </summary>
    protected static FruitNinjaGameController Fruits()
    {
        var game = Win<FruitNinjaGameController>(out var w);
        var launcher = Host.Add<FruitNinjaFruitLaucher>("Launcher", w);
        Host.Add<FruitNinjaSwypeController>("Swype", w);
        BoxCollider top = Host.Add<BoxCollider>("Top", w, 0, 4), bottom = Host.Add<BoxCollider>("Bottom", w, 0, -9);
        top.size = new Vector3(8, 2, 1);
        bottom.size = new Vector3(8, 1, 1);
        top.enabled = bottom.enabled = false;
        var cup = Host.Obj("Cup", w, 0, -6).transform;
        S(launcher, "_gameController", game, "_topAreaBoxCollider", top, "_bottomAreaBoxCollider", bottom, "_cupMidPoint", cup, "_fruitPoolParent", w,
            "_fruitPrefabs", Ids.Select(id =>
            {
                var fruit = Item<FruitNinjaBaseFruit>(id.ToString(), Host.Prefabs);
                fruit.GetComponent<BoxCollider>().size = new Vector3(2, 2, 1);
                var cuts = new[] { 0f, 90f }.Select(angle =>
                {
                    var cut = S(Host.Add<FruitNinjaFruitCut>("Cut" + angle, fruit.transform), "_cutAngle", angle);
                    var effect = Host.Add<FruitNinjaSimpleEffectLaucher>("Effect", cut.transform);
                    ((ParticleSystem)Host.Get(effect, "_sliceEffect")).playOnAwake = false;
                    var halves = new[] { -3, 3 }.Select(x => S(Host.Add<FruitNinjaFruitCutOptions>("Half", cut.transform), "_lauchForce", new Vector3(x, 3, 0))).ToList();
                    halves.ForEach(h => S(h, "_mySprites", new[] { Host.Add<tk2dSprite>("Sprite", h.transform).transform }).GetComponentInChildren<Rigidbody>(true).isKinematic = true);
                    return S(cut, "_cutOptions", halves, "_effectLaucher", effect);
                });
                return S(fruit, "_productId", id, "_uiItem", fruit.GetComponent<tk2dUIItem>(), "_fruitCollider", fruit.GetComponent<BoxCollider>(),
                    "_rigidbody", fruit.gameObject.AddComponent<Rigidbody>(), "_fruitCuts", cuts.ToList());
            }).ToList());
        return S(game, "_fruitLaucher", launcher, "_beginVoice", "v_fruitNinja_begin", "_miniCup", Host.Obj("MiniCup", w, 0, 5).transform, "_cup", cup);
    }
}
