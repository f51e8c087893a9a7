/*
 * Builds a patient room whose disease has a single crafting popup step that opens a given minigame
 * window, and builds three minigame controllers for that window: ear check, eye check and ice
 * collect. The minigames are created under Host.Prefabs through Game, which sets each controller's
 * _isHiding to true and hands back its _window transform so every part is parented there. Build
 * wires the camera, progress bar, scene context, one disease with one step, and the game
 * controller with room music.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Cycle;
using Common.Disease;
using Common.EarCheck;
using Common.EyeCheck;
using Common.IceCollect;
using UnityEngine;
using Zenject;
using static Host;

// A patient's room healing the cycle's disease by one crafting step, and the minigame window prefabs it opens
public static class MiniARoom
{
    public static DiseaseCraftingPopupStep Build(BaseHealingMinigameController window)
    {
        // The camera sits at z -100; the bar's show and hide points at y 4 and y 7 share its z of
        // -60.
        var cam = Camera();
        cam.transform.position = new Vector3(0, 0, -100);
        var bar = Add<GUIProgressBarController>("ProgressBar", null, 0, 7, -60);
        Set(Set(bar, "_showPoint", Obj("Show", null, 0, 4, -60).transform), "_hidePoint", Obj("Hide", null, 0, 7, -60).transform);
        Set(Set(Set(Set(SceneContext(), "_mainCamera", cam), "_progressBar", bar), "_tutorialController", Add<TutorialController>("Tutorial")),
            "_voiceStepTutorialController", Add<VoiceStepTutorialController>("VoiceTutorial"));
        var step = Set(Add<DiseaseCraftingPopupStep>("CraftingStep"), "_craftingWindow", window);
        // The disease takes its id from the current cycle's current disease, so the room heals
        // whatever the resolved cycle holds.
        var disease = Set(Add<DiseaseConfig>("Disease"), "_diseaseId", ProjectContext.Instance.Container.Resolve<GameplayCycleHolder>().CurrentCycle.CurrentDisease);
        Set(disease, "_diseaseSteps", new List<DiseaseMetaStep> { Set(new DiseaseMetaStep(), "_currentSteps", new List<DiseaseBaseStep> { step }) });
        Set(Set(Add<DiseaseGameController>("Game"), "_diseaseConfigs", new List<DiseaseConfig> { disease }),
            "_bgMusicController", Set(Add<BgMusicController>("BgMusic"), "_musicKey", "music_room"));
        return step;
    }

    /// <summary>
    /// The controller is named after its type, and window is read back from its _window field.
    /// </summary>
    private static T Game<T>(out Transform window) where T : BaseHealingMinigameController
    {
        var game = Set(Add<T>(typeof(T).Name, Prefabs), "_isHiding", true);
        window = (Transform)Get(game, "_window");
        return game;
    }

    /// <summary>
    /// Any T built here sits on the same object as a tk2dUIItem button, with z defaulting to 0.
    /// </summary>
    private static T Item<T>(string name, Transform parent, float x, float y, float z = 0) where T : Component
        => Button<tk2dUIItem>(name, parent, x, y, z).gameObject.AddComponent<T>();

    public static EarCheckGameController EarCheck()
    {
        var game = Game<EarCheckGameController>(out var window);
        // The four variants sit at x -4.5, -1.5, 1.5 and 4.5 (i * 3 - 4.5), and each id serves
        // both as the object name and as its audio clip id.
        Set(game, "_variants", new[] { "d_cow", "d_dog", "d_duck", "d_frog" }.Select((id, i) =>
        {
            var v = Item<EarCheckVariant>(id, window, i * 3 - 4.5f, 0);
            return Fill(Set(Set(Set(v, "_audioClipID", id), "_gameController", game), "_boxCollider", v.GetComponent<BoxCollider>()));
        }).ToList());
        Set(Item<EarCheckRepeatSoundButton>("RepeatButton", window, 0, -3), "_earCheckGameController", game);
        // The three loud wave sprites start with a clear colour.
        Set(Add<EarCheckLoudAnimation>("Loud", window, 0, 3), "_loudSprites", Enumerable.Range(0, 3).Select(i =>
        {
            var wave = Add<tk2dSprite>("Wave" + i, window);
            wave.color = Color.clear;
            return (tk2dBaseSprite)wave;
        }).ToList());
        return game;
    }

    public static EyeCheckGameController EyeCheck()
    {
        var game = Game<EyeCheckGameController>(out var window);
        var ids = new[] { EyeCheckItemID.Circle, EyeCheckItemID.Square, EyeCheckItemID.Star };
        // Places stand at x -4, 0 and 4, and items at x -2, 0 and 2. Both lists follow ids, so
        // places[i] in each item's drag tutorial has the item's own id.
        var places = ids.Select((id, i) =>
        {
            var place = Set(Set(Add<EyeCheckItemPlace>("Place" + id, window, i * 4 - 4, 2, 1), "_placeID", id), "_gameController", game);
            place.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
            return place;
        }).ToList();
        var items = ids.Select((id, i) =>
        {
            var item = Set(Item<EyeCheckItem>("Item" + id, window, i * 2 - 2, -4), "_itemId", id);
            var tutorial = Set(Set(Add<EyeCheckDragTutorial>("Tutorial", item.transform), "_instrument", item), "_target", places[i]);
            tutorial.gameObject.AddComponent<tk2dSprite>();
            return item;
        }).ToList();
        // Four waypoints at x -4.5 to 4.5, one more than there are items.
        Set(Set(Set(game, "_places", places), "_items", items), "_itemsWPs", Enumerable.Range(0, 4).Select(i => Obj("Point" + i, window, i * 3 - 4.5f, -2).transform).ToList());
        return game;
    }

    public static IceCollectGameController IceCollect()
    {
        // The game is won after 3 cubes, from a single cube prefab whose collider is a trigger.
        var game = Set(Game<IceCollectGameController>(out var window), "_winCubesCount", 3);
        var cube = Obj("IceCube", Prefabs).AddComponent<BoxCollider>();
        cube.isTrigger = true;
        Set(game, "_iceCubesPrefabs", new List<IceCollectIceController> { Set(cube.gameObject.AddComponent<IceCollectIceController>(), "_collider", cube) });
        var spawner = Set(Obj("Spawner", window).AddComponent<IceCollectIceSpawner>(), "_spawnTimer", 1.5f);
        // The four spawn anchors sit at x -6 and 6 on y 6, at (0, 6) and at (0, -6).
        tk2dCameraAnchor Anchor(float x, float y) => Obj("Anchor", window, x, y).AddComponent<tk2dCameraAnchor>();
        Set(Set(Set(Set(spawner, "_leftspawnPos", Anchor(-6, 6)), "_rightSpawnPos", Anchor(6, 6)), "_topPos", Anchor(0, 6)), "_bottomPos", Anchor(0, -6));
        var pack = Obj("IcePack", window, 0, -3).AddComponent<IceCollectIcePack>();
        pack.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        pack.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // The pack moves along y -3 between borders at x -7 and 8.5; its kinematic body goes with
        // the cubes' trigger colliders.
        Set(Set(Set(pack, "_gameController", game), "_leftBorder", Obj("Left", window, -7, -3).transform), "_rightBorder", Obj("Right", window, 8.5f, -3).transform);
        Set(pack, "_iceCubePath", new[] { 0.8f, 0f }.Select(y => Obj("Path", pack.transform, 0, y).transform).ToList());
        Set(Set(Item<IceCollectArrowButton>("LeftArrow", window, -8, -4.5f), "_icePack", pack), "direction", Vector3.left);
        Set(Set(Item<IceCollectArrowButton>("RightArrow", window, 8, -4.5f), "_icePack", pack), "direction", Vector3.right);
        var control = Set(Item<IceCollectControlButton>("ControlButton", window, 0, -4.5f), "_icePack", pack);
        // The control button's collider is 14 wide, a wide strip along the bottom between the
        // arrows at x -8 and 8.
        control.GetComponent<BoxCollider>().size = new Vector3(14, 1, 1);
        return Set(game, "_iceSpawner", spawner);
    }
}
