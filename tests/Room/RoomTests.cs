/*
 * Plays RoomScene rooms as a player would and checks the healing flow: steps started by sound
 * lines, instruments dragged onto targets, zones tapped until healing ends, tools put away,
 * symptoms cleared, and the unlock or win popup with its follow-up. Heal is the shared driver; it
 * returns the number of taps a step took, so tests can assert the clicks each instrument needs.
 * Patient chooses the cycle and character before a load, and Watch samples state on every frame
 * while a step runs. Each test registers its own room with its meta steps before loading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Cycle;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Xunit;
using H = HealingInstrumentID;

public class RoomTests : GameTest
{
    private static RoomScene R => RoomScene.Current;

    /// <summary>
    /// A box counts as idle when DOTween is not tweening its transform, that is, when the case is
    /// not sliding.
    /// </summary>
    private static bool Idle(Component box) => !DOTween.IsTweening(box.transform);

    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    private static void Patient(int cycle, CharacterID character)
    {
        Resolve<GameData>().CycleNumber = cycle;
        // The cycle is regenerated after the number is set, and the character is set on the new
        // cycle.
        Resolve<GameplayCycleHolder>().RegenerateNewCycle();
        Resolve<GameplayCycleHolder>().CurrentCycle.CurrentCharacter = character;
    }

    private static void Watch(Action eachFrame, Action body)
    {
        Action<float> handler = dt => eachFrame();
        Engine.Updated += handler;
        // The handler is removed in finally, so a failing body cannot leave a sampler on later
        // frames.
        try { body(); }
        finally { Engine.Updated -= handler; }
    }

    // The player's use of the step's instrument: dragged onto its target, its zone tapped while it shows until the
    // healing ends, then put into the case or the trash. Returns the taps it took.
    private int Heal(H id)
    {
        var tool = R.Tools[id];
        // Tools marked for the trash go to the trash case; all others return to the instruments
        // case.
        var box = tool.CollectingToTrash ? R.Trash : R.Case;
        // Single requires exactly one step for the instrument in the room.
        var step = All<DiseaseBaseStepInstrument>().Single(s => (H)Host.Get(s, "_instrumentId") == id);
        // Waits until the tool has a target and the case has stopped sliding, for at most 20 s.
        RunUntil(() => tool.InstrumentTarget != null && Idle(R.Case), 20);
        Host.Drag(tool, R.Targets[id].transform.position);
        R.Zones.TryGetValue(id, out var zone);
        // Healing counts as over once the step completes or the tool has been sent to the box's
        // collecting target.
        Func<bool> healed = () => step.StepCompleted || tool.InstrumentTarget == box.CollectingTarget;
        var taps = 0;
        while (!healed())
        {
            // Waits for the zone to show and, for tutorial items, for help to be available; tools
            // with no zone simply wait for healing to end.
            RunUntil(() => healed() || zone != null && zone.gameObject.activeInHierarchy && (!(tool is ITutorialItem item) || item.HelpAvailable), 20);
            // ++taps is never 0, so every pass that is not yet healed counts and sends a tap.
            if (!healed() && ++taps > 0)
                Host.Tap(zone);
        }
        if (tool.IsCollecting)
        {
            // The collecting target must be visible and the box still before the drop.
            RunUntil(() => box.CollectingTarget.gameObject.activeInHierarchy && Idle(box));
            Host.Drag(tool, box.CollectingTarget.transform.position);
        }
        RunUntil(() => step.StepCompleted);
        // Collected tools end up inactive, and uncollected ones stay active.
        Assert.NotEqual(tool.IsCollecting, tool.gameObject.activeInHierarchy);
        return taps;
    }

    [Fact]
    public void TiredEyesHealedByDragsAndTapsUnlocksAProductThenShowsTheTablet()
    {
        // Two meta steps: symptoms with eye drops, then tea.
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.TiredEyes, new[] { H.None, H.EyesDrops }, new[] { H.Tea });
        Load(LevelId.ShurupRoom);
        // Only the Shurup bed is active in Shurup's room.
        Assert.Equal(new[] { true, false }, R.Beds.Select(b => b.activeSelf));
        var drops = R.Tools[H.EyesDrops];
        RunUntil(() => drops.InstrumentTarget != null && Idle(R.Case));
        var white = R.Eyes.GetComponentsInChildren<tk2dSprite>().First(s => s.name == "White");
        Assert.Equal(0, white.color.a);
        // The disease's opening line plays before the step line.
        Assert.True(Log.IndexOf("Sound: v_disease_begin") < Log.IndexOf("Sound: v_d_EyesDrops"));
        Assert.Equal(new[] { drops }, R.Tools.Values.Where(t => t.gameObject.activeSelf));
        Assert.Equal(-3.5f, R.Case.transform.position.y);
        Engine.Step();
        // After one step both pupils look toward the drops: the pupil offset has a positive dot
        // product with the direction to the tool.
        Assert.All(R.Pupils, p => Assert.True(Vector3.Dot(((Transform)Host.Get(p, "_pupil")).position - p.transform.position, drops.transform.position - p.transform.position) > 0));

        var closed = (GameObject)Host.Get(R.Eyes, "_currentClosedEyes");
        var closes = new List<float>();
        var was = false;
        // The sampler records each moment the closed eyes become active, so blinks during the heal
        // are timed.
        Watch(() => { if (closed.activeSelf && !was) closes.Add(Time.time); was = closed.activeSelf; }, () => Assert.Equal(2, Heal(H.EyesDrops)));
        Assert.Equal(1, white.color.a);
        Assert.Equal(1, ((tk2dSprite)Host.Get(R.Char, "_smile")).color.a);
        // Some window of 1.1 s must hold five closings, so the drops make the eyes blink quickly.
        Assert.Contains(closes, t => closes.Count(u => u >= t && u < t + 1.1f) == 5);
        Assert.Equal(0, Heal(H.Tea));
        RunUntil(() => Find<PopupUnlock>() != null);
        Assert.True(Log.IndexOf("Sound: v_disease_end") < Log.IndexOf("EndGame"));
        Assert.True(Log.LastIndexOf("Sound: music_room [music]") > Log.IndexOf("Sound: popupWin_show"));
        Assert.True(Resolve<GameplayCycleHolder>().CurrentCycle.DiseaseConfigs.Single(c => c.Character == CharacterID.Shurup).Healed);
        var product = Find<ProductRequest>().ProductId;
        // The unlocked product is saved as 1 under Product.<id>.IsAvailable.
        Assert.Equal(1, PlayerPrefs.GetInt("Product." + product + ".IsAvailable"));
        Assert.Equal(GoToPatientRunnerType.Back, Resolve<GameData>().RunnerType);

        Engine.Run(3);
        Host.Tap(Find<PopupUnlock>().CloseButton);
        RunUntil(() => Find<PopupTablet>() != null);
        Assert.Null(Find<PopupUnlock>());
    }

    [Fact]
    public void TapCountingInstrumentsEndHealingOnTheirLastTap()
    {
        Patient(1, CharacterID.Shurup);
        // EarHurt here has five single-instrument steps, run in order.
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.EarHurt, new[] { H.Endoscope }, new[] { H.EarsPincer }, new[] { H.Barometer }, new[] { H.NoseCleaner }, new[] { H.ToothPincer });
        Load(LevelId.ShurupRoom);
        var zoomed = false;
        // During the endoscope step the camera must reach zoom 2, centred on the target's x, and
        // afterwards return to (0, 0, -10) at zoom 1.
        Watch(() => zoomed |= R.Camera.ZoomFactor == 2 && R.Camera.transform.position.x == R.Targets[H.Endoscope].transform.position.x, () => Assert.Equal(2, Heal(H.Endoscope)));
        Assert.True(zoomed);
        Assert.Equal(new Vector3(0, 0, -10), R.Camera.transform.position);
        Assert.Equal(1, R.Camera.ZoomFactor);
        RunUntil(() => R.Cotton.activeSelf);
        // The pincer needs the cotton to be shown, and removing it hides the cotton.
        Assert.Equal(2, Heal(H.EarsPincer));
        Assert.False(R.Cotton.activeInHierarchy);
        // Barometer and nose cleaner take three taps each, matching the _clicks value of 3.
        Assert.Equal(3, Heal(H.Barometer));
        Assert.Equal(3, Heal(H.NoseCleaner));
        Assert.Equal(0, ((tk2dBaseSprite)Host.Get(R.Symptoms[typeof(CharacterSymptomSnuffleNose)], "_inflammation")).color.a);
        // The tooth pincer ends after one tap and hides the tooth on the character.
        Assert.Equal(1, Heal(H.ToothPincer));
        Assert.False(((Transform)Host.Get(R.Tools[H.ToothPincer], "_toothonChar")).gameObject.activeSelf);
        RunUntil(() => Find<PopupUnlock>() != null);
    }

    [Fact]
    public void SprayPointInstrumentsTakeOneTapAPoint()
    {
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.TiredEyes, new[] { H.EyesDrops }, new[] { H.EarsDrops }, new[] { H.Spray });
        Load(LevelId.ShurupRoom);
        // A step with no opening line starts at once, with its instrument and hints as after one.
        Host.Set(All<DiseaseBaseStepInstrument>().Single(s => (H)Host.Get(s, "_instrumentId") == H.Spray), "_beginLine", "");
        var hurt = ((GameObject)Host.Get(R.Eyes, "_hurtClosedEyes")).transform;
        var hurts = 0;
        Assert.Equal(2, Heal(H.EyesDrops));
        // Counts the frames in which the hurt closed eyes are visible along with their parent
        // during the ear drops step.
        Watch(() => hurts += hurt.gameObject.activeInHierarchy && hurt.parent.gameObject.activeInHierarchy ? 1 : 0, () => Assert.Equal(2, Heal(H.EarsDrops)));
        Assert.True(hurts > 0);
        RunUntil(() => R.Tools[H.Spray].InstrumentTarget != null);
        Assert.True(Find<VoiceStepTutorialController>().IsEnable);
        // Both pupils follow the spray's pupil target.
        Assert.All(R.Pupils, p => Assert.Same(Host.Get(R.Tools[H.Spray], "_pupilTarget"), Host.Get(p, "_target")));
        Assert.Equal(2, Heal(H.Spray));
        Assert.False(hurt.gameObject.activeSelf);
    }

    [Fact]
    public void InstrumentsAskedForWhileTheCaseSlidesOutComeWithItsNextSlideIn()
    {
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.TiredEyes, new[] { H.EyesDrops });
        Load(LevelId.ShurupRoom);
        RunUntil(() => R.Tools[H.EyesDrops].InstrumentTarget != null && Idle(R.Case));
        // Hiding starts the slide out; instruments requested one step later stay unchanged until
        // the case reaches y -8, then appear as it slides back to -3.5.
        R.Case.Hide();
        Engine.Step();
        R.Case.InitInstruments(new List<H> { H.Tea });
        Assert.True(R.Tools[H.EyesDrops].gameObject.activeSelf);
        RunUntil(() => R.Case.transform.position.y == -8);
        Assert.True(R.Tools[H.Tea].gameObject.activeSelf);
        RunUntil(() => Idle(R.Case));
        Assert.Equal(-3.5f, R.Case.transform.position.y);
    }

    [Fact]
    public void TimedInstrumentsHealWithoutTaps()
    {
        // Gonya at cycle 0 with fever: a symptoms step with the thermometer, then six
        // single-instrument steps.
        Patient(0, CharacterID.Gonya);
        RoomScene.Register(LevelId.GonyaRoom, DiseaseID.Fever, new[] { H.None, H.Thermometer }, new[] { H.Handkerchief }, new[] { H.Ointment },
            new[] { H.Tea }, new[] { H.FreezeGel }, new[] { H.ToothFresher }, new[] { H.Toothbrush });
        Load(LevelId.GonyaRoom);
        var sweat = (ParticleSystem)Host.Get(R.Symptoms[typeof(SweatSymptoms)], "_effect");
        RunUntil(() => sweat.isPlaying);
        Assert.Equal(0, Heal(H.Thermometer));
        // The thermometer turns the red face white, while sweating goes on until the later steps.
        Assert.Equal(Color.white, ((tk2dSprite)R.Char.transform.Find("Face").GetComponent<tk2dSprite>()).color);
        Assert.True(sweat.isPlaying);
        foreach (var id in new[] { H.Handkerchief, H.Ointment, H.Tea, H.FreezeGel, H.ToothFresher, H.Toothbrush })
            Assert.Equal(0, Heal(id));
        Assert.False(sweat.isPlaying);
        RunUntil(() => Find<PopupUnlock>() != null);
    }

    [Fact]
    public void InstrumentDroppedOffItsTargetGoesBackAndHealsNothing()
    {
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.TiredEyes, new[] { H.EyesDrops });
        Load(LevelId.ShurupRoom);
        var tool = R.Tools[H.EyesDrops];
        RunUntil(() => tool.InstrumentTarget != null && Idle(R.Case));
        var origin = tool.transform.position;
        // A drop at (4, 3), off the target, sends the tool back within one second without showing
        // its zone, and a normal heal still takes two taps.
        Host.Drag(tool, new Vector3(4, 3));
        Engine.Run(1);
        Assert.Equal(origin, tool.transform.position);
        Assert.False(R.Zones[H.EyesDrops].gameObject.activeSelf);
        Assert.Equal(2, Heal(H.EyesDrops));
    }

    [Fact]
    public void WithEveryProductOpenTheWinPopupLeadsToTheTabletAndTheLastPatientToTheFishRun()
    {
        // With every product unlocked and Gonya healed, the win popup replaces the unlock popup
        // and the runner switches to Fish.
        Resolve<ProductsConfigHolder>().ProductsConfig.ForEach(p => p.UnlockProduct());
        Resolve<GameplayCycleHolder>().CurrentCycle.DiseaseConfigs.Single(c => c.Character == CharacterID.Gonya).Healed = true;
        RoomScene.Register(LevelId.ShurupRoom, DiseaseID.TiredEyes, new[] { H.FreezeGel });
        Load(LevelId.ShurupRoom);
        Heal(H.FreezeGel);
        RunUntil(() => Find<PopupWin>() != null);
        Assert.Null(Find<PopupUnlock>());
        Assert.Equal(GoToPatientRunnerType.Fish, Resolve<GameData>().RunnerType);
        Engine.Run(1);
        Host.Tap(Find<PopupWin>().CloseButton);
        RunUntil(() => Find<PopupTablet>() != null);
    }

    [Fact]
    public void IdlePlayerIsShownTheDragGhostThenTheSqueezeHand()
    {
        Patient(0, CharacterID.Gonya);
        RoomScene.Register(LevelId.GonyaRoom, DiseaseID.Fever, new[] { H.Barometer });
        Load(LevelId.GonyaRoom);
        var tool = R.Tools[H.Barometer];
        // Two barometers exist once the drag tutorial spawns its ghost copy.
        RunUntil(() => All<BarometerInstrument>().Length == 2);
        var ghost = All<BarometerInstrument>().Single(b => b != tool).transform;
        var target = R.Targets[H.Barometer].transform.position;
        var distance = Vector3.Distance(ghost.position, target);
        Engine.Run(0.5f);
        // Within half a second the ghost moves closer to the target, and the begin hint line
        // plays.
        Assert.True(Vector3.Distance(ghost.position, target) < distance);
        Assert.Contains("Sound: v_hint_beginTutorLines [tutorVoice]", Log);
        // Tapping the camera hides the ghost.
        Host.Tap(R.Camera);
        Assert.False(ghost.gameObject.activeSelf);

        Host.Drag(tool, target);
        Func<Transform> hand = () => (Transform)Host.Get(tool, "_tutorHand");
        RunUntil(() => hand().gameObject.activeInHierarchy);
        // After the drop, the squeeze hand appears above the tool's x, and tapping the zone hides
        // it.
        Assert.Equal(tool.transform.position.x, hand().position.x);
        Host.Tap(R.Zones[H.Barometer]);
        Assert.False(hand().gameObject.activeSelf);
    }
}
