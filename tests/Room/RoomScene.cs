/*
 * Builds a patient room in code for the healing tests: a character with symptom components, eyes
 * and pupils, one instrument and one target for every HealingInstrumentID, an instruments case, a
 * trash case, a camera, tutorials and a DiseaseConfig for every disease. Register binds a level
 * name to a builder that stores the new room in Current, so tests reach its parts after each load.
 * The chosen disease gets the given meta steps, where H.None stands for a symptoms step; every
 * other disease gets none. Targets and zones start inactive, and the game is expected to enable
 * them as steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Disease;
using UnityEngine;
using static Host;
using H = HealingInstrumentID;
using S = DiseaseSymptomsID;

// A patient's room: the character with symptoms, eyes, pupils and instrument targets, the instruments case and the
// trash, camera, tutorials and a DiseaseConfig per disease; the given one gets the meta steps (None: symptoms step).
public class RoomScene
{
    /// <summary>
    /// Replaced on every load of a registered room, so it always refers to the latest build.
    /// </summary>
    public static RoomScene Current;
    public CharacterSymptomsController Char;
    public CharacterEyesController Eyes;
    public HealingCase Case, Trash;
    public tk2dCamera Camera;
    public GameObject Cotton;
    public List<PupilController> Pupils;
    public readonly Dictionary<H, DiseaseBaseInstrument> Tools = new Dictionary<H, DiseaseBaseInstrument>();
    public readonly Dictionary<H, DiseaseBaseInstrumentTarget> Targets = new Dictionary<H, DiseaseBaseInstrumentTarget>();
    public readonly Dictionary<H, tk2dUIItem> Zones = new Dictionary<H, tk2dUIItem>();
    public readonly Dictionary<Type, AbstractCharacterSymptom> Symptoms = new Dictionary<Type, AbstractCharacterSymptom>();
    /// <summary>
    /// One bed per character, each switched by DeactivatingObjectByCharacterId; RoomTests expects
    /// only the current patient's bed to stay active.
    /// </summary>
    public GameObject[] Beds;

    /// <summary>
    /// Each inner array is one meta step, and its instruments are the steps inside it.
    /// </summary>
    public static void Register(LevelId level, DiseaseID disease, params H[][] metaSteps) =>
        Engine.RegisterScene(level.ToString(), () => Current = new RoomScene(disease, metaSteps));

    private RoomScene(DiseaseID disease, H[][] metaSteps)
    {
        var scene = SceneContext();
        Camera = Camera();
        Beds = new[] { CharacterID.Shurup, CharacterID.Gonya }.Select(id => Set(Add<DeactivatingObjectByCharacterId>(id + "Bed"), "_characterId", id).gameObject).ToArray();
        Char = Add<CharacterSymptomsController>("Character", null, 0, 1, 2);
        var closed = Obj("ClosedEyes", Char.transform);
        // The closed-eyes object holds Base and Hurt children and starts inactive; the eyes
        // controller shows it for blinks and hurts.
        Eyes = Set(Set(Set(Add<CharacterEyesController>("Eyes", Char.transform, 0, 1), "_currentClosedEyes", closed), "_baseClosedEyes", Obj("Base", closed.transform)),
            "_hurtClosedEyes", Obj("Hurt", closed.transform));
        Set(Set(Eyes, "_blinkingRange", new Vector2(2, 3)), "_openedEyesScaleMinimum", 0.2f);
        closed.SetActive(false);
        // Two pupils sit at x -0.5 and 0.5; each pupil is re-parented under its pupil parent while
        // keeping its local position, so offsets are measured from that parent.
        Pupils = Enumerable.Range(0, 2).Select(i => Set(Add<PupilController>("Pupil" + i, Eyes.transform, i - 0.5f), "_maxOffset", 0.2f)).ToList();
        Pupils.ForEach(p => ((Transform)Get(p, "_pupil")).SetParent((Transform)Get(p, "_pupilParent"), false));
        Symptom<CharacterSymptomTiredEyes>(DiseaseID.TiredEyes, S.TiredEyes, "_char", Eyes, "_whiteEyes", new List<tk2dSprite> { Add<tk2dSprite>("White", Eyes.transform) });
        Symptom<CharacterSymptomSnuffleNose>(DiseaseID.Snuffle, S.SnuffleNose, "_diseaseColor", Color.red, "_healedColor", Color.white);
        Symptom<CharacterSymptomToothPain>(DiseaseID.ToothPain, S.ToothPain);
        Symptom<HotHeadSymptoms>(DiseaseID.Fever, S.HotHead, "_color", Color.red, "_sprites", new List<tk2dSprite> { Add<tk2dSprite>("Face", Char.transform) });
        // Fever has three symptom components, so a single disease can map to several components.
        Symptom<HotHeadSwitchSymptoms>(DiseaseID.Fever, S.HotHead);
        Symptom<SweatSymptoms>(DiseaseID.Fever, S.Sweat);
        // The cotton comes from the ear symptom's own field and starts hidden; the ears pincer
        // target below takes its transform.
        Cotton = (GameObject)Get(Symptom<CottonInEarSymptom>(DiseaseID.EarHurt, S.CottonInEar), "_cotton");
        Cotton.SetActive(false);

        // Both cases start at y -8, their hide pivot; the case's show pivot is at y -3.5.
        Case = MakeCase("Instruments", -2);
        Trash = MakeCase("Trash", 5);
        // Every enum value except None gets both a tool and a target.
        foreach (H id in Enum.GetValues(typeof(H)))
            if (id != H.None)
                MakeTool(id);

        var voiceTutorial = Add<VoiceStepTutorialController>("VoiceTutorial");
        var game = Set(Add<DiseaseGameController>("Game"), "_bgMusicController", Set(Add<BgMusicController>("BgMusic"), "_musicKey", "music_room"));
        // Configs are built in enum order; only the disease given to Register receives meta steps.
        Set(game, "_diseaseConfigs", Enum.GetValues(typeof(DiseaseID)).Cast<DiseaseID>().Select(d => Config(d, d == disease ? metaSteps : new H[0][])).ToList());
        Set(Set(Set(Set(scene, "_mainCamera", Camera), "_mainCameraController", Set(Add<MainCameraController>("CameraController"), "_camera", Camera)), "_instrumentsCase", Case), "_trashCase", Trash);
        Set(Set(Set(Set(scene, "_removebleTooth", Obj("Tooth", Char.transform).transform), "_tutorialController", Add<TutorialController>("Tutorial")), "_voiceStepTutorialController", voiceTutorial), "_character", Char);
        Set(scene, "_gameControllers", new List<BaseAbstractGameController> { game });
    }

    private T Symptom<T>(DiseaseID disease, S id, params object[] fields) where T : AbstractCharacterSymptom
    {
        // Extra fields arrive as name, value pairs; an odd count would throw at fields[i + 1].
        var symptom = Set(Set(Add<T>(typeof(T).Name, Char.transform), "_desease", disease), "_diseaseSymptomsId", id);
        for (var i = 0; i < fields.Length; i += 2)
            Set(symptom, (string)fields[i], fields[i + 1]);
        // Stored by type, so a second component of the same type would replace the first in
        // Symptoms.
        return (T)(Symptoms[typeof(T)] = symptom);
    }

    // The collector is the case's drop place; the instruments dropped in become its children.
    private HealingCase MakeCase(string name, float x)
    {
        var box = Set(Set(Add<HealingCase>(name, null, x, -8), "_showPivot", Obj("Show", null, x, -3.5f).transform), "_hidePivot", Obj("Hide", null, x, -8).transform);
        // The collector is a None target that receives dropped instruments; its instrument
        // waypoint is its own transform.
        var collector = Target<DiseaseBaseInstrumentTarget>(H.None, box.transform, 0, 0);
        return Set(box, "_collector", Set(collector, "_instrumentWp", collector.transform));
    }

    private static T Target<T>(H id, Transform parent, float x, float y) where T : DiseaseBaseInstrumentTarget
    {
        var target = Set(Add<T>(id + "Target", parent, x, y), "_instrumentId", id);
        // Each target gets a BoxCollider and is deactivated at once.
        Set(target, "_collider", target.gameObject.AddComponent<BoxCollider>()).gameObject.SetActive(false);
        return target;
    }

    /// <summary>
    /// Points are spaced one unit apart at y 0.5; for a count of 2 they sit at x -0.5 and 0.5.
    /// </summary>
    private static Transform[] Points(Component parent, int count) =>
        Enumerable.Range(0, count).Select(i => Obj("Point" + i, parent.transform, i - 0.5f, 0.5f).transform).ToArray();

    private void MakeTool(H id)
    {
        // Targets form a grid of three rows: with integer division, id 4 gives x = 1 - 2.5 = -1.5
        // and y = 1 - 1 = 0.
        float x = (int)id / 3 - 2.5f, y = (int)id % 3 - 1;
        DiseaseBaseInstrumentTarget target;
        if (id == H.Endoscope)
            target = Set(Target<EndoscopeTarget>(id, Char.transform, x, y), "_earsWp", Points(Char, 2));
        else if (id == H.EarsPincer)
            target = Set(Set(Target<EarsPincerTarget>(id, Char.transform, x, y), "_wps", Points(Char, 2)), "_cotton", Cotton.transform);
        else if (id == H.FreezeGel)
            target = Target<FreezeGelTarget>(id, Char.transform, x, y);
        else if (id == H.EarsDrops || id == H.EyesDrops || id == H.Spray || id == H.Toothbrush || id == H.ToothPincer)
            target = Set(Target<DiseaseMultyWpInstrumentTarget>(id, Char.transform, x, y), "_spraingPoints", Points(Char, id == H.EarsDrops || id == H.EyesDrops || id == H.Spray ? 2 : 1));
        else
            target = Target<DiseaseBaseInstrumentTarget>(id, Char.transform, x, y);
        Targets[id] = target;

        DiseaseBaseInstrument tool;
        switch (id)
        {
            case H.Thermometer:
                tool = Tool<ThermometerInstrument>();
                ((tk2dUIProgressBar)Get(tool, "_scale")).slicedSpriteBar = Add<tk2dSlicedSprite>("Bar", tool.transform);
                break;
            case H.Barometer: tool = Set(Tool<BarometerInstrument>(), "_pulseWay", Points(Case, 2)); break;
            case H.NoseCleaner: tool = Set(Tool<NoseCleanerInstrument>(), "_pulseWay", Points(Case, 2)); break;
            case H.Endoscope: tool = Tool<EndoscopeInstrument>(); Set(tool, "_clickingZone", Zone(id, tool, "_clickingZoneUiItem")); break;
            case H.EarsPincer: tool = Tool<EarsPincerInstruments>(); Set(tool, "_targetClick", Zone(id, tool, "_targetClickItem")); break;
            case H.EarsDrops: tool = Tool<EarsDropsInstrument>(); break;
            case H.EyesDrops: tool = Tool<EyesDropsInstrument>(); break;
            case H.Spray: tool = Set(Tool<DiseaseSprayInstrument>(), "_makingHurt", true); break;
            case H.Handkerchief: tool = Tool<HandkerchiefInstrument>(); break;
            case H.Ointment: tool = Set(Tool<OintmentInstrument>(), "_path", Points(Case, 2)); break;
            case H.Tea: tool = Tool<TeaInstrument>(); break;
            case H.FreezeGel: tool = Tool<FreezeGelInstrument>(); break;
            case H.ToothFresher: tool = Tool<ToothFresherInstrument>(); break;
            case H.Toothbrush: tool = Tool<ToothbrushInstrument>(); break;
            // Every id not matched above gets the tooth pincer, with its tooth remover mini game
            // and a click zone.
            default:
                tool = Set(Tool<ToothPincerInstrument>(), "_miniGame", ToothRemover());
                Set(tool, "_targetClick", Zone(id, tool, "_targetClickItem"));
                break;
        }
        if (tool is DiseaseClickingInstument)
            Zone(id, Set(Set(tool, "_clicks", 3), "_tutorHand", Obj("Hand", Prefabs).transform), "_clickingZone");
        if (tool is EarsDropsInstrument || tool is EyesDropsInstrument || tool is DiseaseSprayInstrument)
            Set(tool, "_clickingZone", Zone(id, tool, "_uiItem"));
        Set(Set(Set(tool, "_instrumentId", id), "uiItem", tool.GetComponent<tk2dUIItem>()), "_soundOnPlace", "d_place");
        // Only eye drops, nose cleaner and thermometer name a symptom to heal; all others get
        // S.None.
        Set(Set(tool, "_healeChar", true), "_symptomsID", id == H.EyesDrops ? S.TiredEyes : id == H.NoseCleaner ? S.SnuffleNose : id == H.Thermometer ? S.HotHead : S.None);
        // Tea is not sent to the trash, and freeze gel is not collected at all, which decides
        // where Heal drops them afterwards.
        Set(Set(tool, "_collectingToTrash", id != H.Tea), "_isCollecting", id != H.FreezeGel);
        Set(Set(tool, "_zooming", id == H.Endoscope), "_zoom", 2f);
        // Every tool gets a drag tutorial, which RoomTests sees as a second instance of the tool.
        Set(tool.gameObject.AddComponent<InstrumentDragTutorial>(), "_instrument", tool);
        Tools[id] = tool;

        // Each tool is a button under the case, at its origin with z -1.
        T Tool<T>() where T : DiseaseBaseInstrument => Button<T>(id.ToString(), Case.transform, 0, 0, -1);
    }

    // The tooth remover window the tooth pincer opens: forceps sweeping over one sick tooth.
    private static BaseHealingMinigameController ToothRemover()
    {
        // The forceps sweep between pivots at x -3 and 3, over a single tooth at y -1.
        var game = Add<Common.ToothRemover.ToothRemoverGameController>("ToothRemover", Prefabs);
        var forceps = Set(Add<Common.ToothRemover.ToothRemoverForcepsController>("Forceps", game.transform), "_gameController", game);
        Set(Set(forceps, "_leftPivot", Obj("Left", game.transform, -3).transform), "_rightPivot", Obj("Right", game.transform, 3).transform);
        var tooth = Add<Common.ToothRemover.ToothRemoverToothController>("Tooth", game.transform, 0, -1);
        return Set(Set(game, "_forcepsController", forceps), "_tooths", new List<Common.ToothRemover.ToothRemoverToothController> { tooth });
    }

    private Transform Zone(H id, DiseaseBaseInstrument tool, string field)
    {
        // The zone is a button on the tool that starts hidden; it is stored in Zones under the id,
        // replacing any earlier one, and set into the tool's named field.
        var zone = Button<tk2dUIItem>("Zone", tool.transform, 0, 0, -1);
        zone.gameObject.SetActive(false);
        Set(tool, field, Zones[id] = zone);
        return zone.transform;
    }

    private DiseaseConfig Config(DiseaseID disease, H[][] metaSteps)
    {
        var config = Set(Set(Set(Add<DiseaseConfig>(disease + "Config"), "_diseaseId", disease), "_soundBegin", "v_disease_begin"), "_soundEnd", "v_disease_end");
        // A None entry becomes a DiseaseSymptomsEnable step bound to the character and disease,
        // and any other id becomes an instrument step.
        return Set(config, "_diseaseSteps", metaSteps.Select(steps => Set(new DiseaseMetaStep(), "_currentSteps", steps.Select(id => id == H.None
            ? Set(Set(Add<DiseaseSymptomsEnable>("Symptoms", config.transform), "_character", Char), "_disease", disease)
            : Step(id, config.transform)).ToList())).ToList());
    }

    private static DiseaseBaseStep Step(H id, Transform parent)
    {
        // Voice lines follow the id, as in v_d_EyesDrops and v_d_end_EyesDrops.
        var step = Set(Set(Set(Add<DiseaseBaseStepInstrument>("Step" + id, parent), "_instrumentId", id), "_beginLine", "v_d_" + id), "_endHealingLine", "v_d_end_" + id);
        foreach (var lines in new[] { "_beginTutorLines", "_onHealingTutorLines", "_onEndHealingLines" })
            Set(step, lines, new List<string> { "v_hint" + lines });
        return Set(step, "_makeHappy", true);
    }
}
