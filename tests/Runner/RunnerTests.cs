/*
 * Plays the Runner level end to end on the engine's simulated clock, using the scene built by
 * RunnerScene. Each test sets GameData.RunnerType before loading, then moves the runners by
 * tapping the control button. The checks cover positions, sound lines in Log, analytics keys
 * reported under "GAME", the melody source, the progress bar and the obstacles the generator
 * created. The Forward and Rewind runs are tapped through to the win popup, whose close button
 * must then load the next level. The Demo tests measure how taps turn into speed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Cycle;
using Games.GoToPatientRunner;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;

public class RunnerTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the Runner scene factory is registered again
    /// before each one.
    /// </summary>
    public RunnerTests() => Engine.RegisterScene(LevelId.Runner.ToString(), RunnerScene.Build);

    private static GoToPatientRunnerGameController Game => Find<GoToPatientRunnerGameController>();
    private static GoToPatientRunnerCharactersController Runners => Find<GoToPatientRunnerCharactersController>();
    private static GUIProgressBarController Bar => Find<GUIProgressBarController>();
    private static GoToPatientRunnerControlButton Button => Find<GoToPatientRunnerControlButton>();
    private static GameObject Hint => ((FloatingAnimation)Get(Button, "_helpObj")).gameObject;
    private static AudioSource Melody => (AudioSource)Get(Find<GoToPatientRunnerMelodyController>(), "_endGameMelody");
    private static List<GoToPatientRunnerObstacleController> Obstacles => Find<GoToPatientRunnerObstacleGenerator>().GeneratedObstacles;
    /// <summary>
    /// Collects the parameter keys of every "GAME" event, so names such as "start_L_3" are matched
    /// as keys, not values.
    /// </summary>
    private static IEnumerable<string> GameEvents => AppMetrica.ReportedEvents.Where(e => e.Name == "GAME").SelectMany(e => e.Parameters.Keys);

    /// <summary>
    /// RunnerType is written before Load so the new level finds it set. One simulated second then
    /// lets the level start up.
    /// </summary>
    private static void Start(GoToPatientRunnerType type)
    {
        Resolve<GameData>().RunnerType = type;
        Load(LevelId.Runner);
        Engine.Run(1);
    }

    /// <summary>
    /// Taps every 0.2 simulated seconds, at most 300 times (60 seconds). The condition is checked
    /// before each tap, so a condition that is already true costs no taps. The final assert turns a
    /// stall into a failure instead of a silent pass.
    /// </summary>
    private static void TapUntil(System.Func<bool> done)
    {
        for (var i = 0; i < 300 && !done(); i++)
        {
            Tap(Button);
            Engine.Run(0.2f);
        }
        Assert.True(done());
    }

    private void CloseWinPopupLoads(LevelId level)
    {
        // Waits for the win popup to appear and runs half a second before tapping close. It then
        // waits until the active scene is named after the expected level.
        RunUntil(() => Find<PopupWin>() != null);
        Engine.Run(0.5f);
        Tap(Find<PopupWin>().CloseButton);
        RunUntil(() => SceneManager.GetActiveScene().name == level.ToString());
    }

    [Fact]
    public void ForwardRunPlayedByTapsEndsInThePatientsRoom()
    {
        // Only the current character's portrait should be active, so the character is chosen
        // before the level loads.
        Resolve<GameplayCycleHolder>().CurrentCycle.CurrentCharacter = CharacterID.Gonya;
        Start(GoToPatientRunnerType.Forward);
        Assert.Contains("Sound: v_runner_frw_begin", Log);
        Assert.Contains("start_L_3", GameEvents);
        Assert.Equal(new[] { CharacterID.Gonya }, ((List<GUIProgressBarCharacterPortrait>)Get(Bar, "_portraits"))
            .Where(p => p.gameObject.activeSelf).Select(p => p.CharacterId));
        Assert.False(((GameObject)Get(Bar, "_mamaIcon")).activeSelf);
        Assert.False(((ParticleSystem)Get(Game, "_rain")).gameObject.activeSelf);
        // A Forward run generates 7 obstacles, all placed beyond x 14 while the runners start at x
        // 0.
        Assert.Equal(7, Obstacles.Count);
        Assert.True(Obstacles.All(o => o.transform.position.x > 14));
        Assert.Equal(0, Runners.transform.position.x);
        Assert.True(Hint.activeSelf);
        Assert.False(Melody.isPlaying);

        var camera = UnityEngine.Camera.main.transform;
        var layer = ((List<ParallaxController.Layer>)Get(Find<ParallaxController>(), "_layers"))[0].Transform;
        TapUntil(() => Runners.transform.position.x > 10);
        Assert.True(Melody.isPlaying);
        Assert.False(Hint.activeSelf);
        // The precision argument of 1 compares the two values rounded to one decimal place.
        Assert.Equal(Runners.LastCharacter.transform.position.x + 6.89f, camera.position.x, 1);
        Assert.True(layer.position.x > 5);
        var progress = (tk2dUIProgressBar)Get(Bar, "_progressBar");
        // With the runners just past x 10, the bar has filled between a tenth and three tenths.
        Assert.InRange(progress.Value, 0.1f, 0.3f);

        // Keeps tapping until the state leaves InProgress, at which point every obstacle must
        // count as avoided.
        TapUntil(() => Game.GameState != GameState.InProgress);
        Assert.True(Obstacles.All(o => o.ObstacleAvoided));
        Assert.Contains("Sound: r_jump", Log);
        Assert.Contains("Sound: r_bush", Log);
        Assert.Contains("Sound: r_splash", Log);
        Assert.Contains("Sound: v_runner_end", Log);
        Assert.Contains("Time_to_finish_L_3", GameEvents);
        Assert.False(Melody.isPlaying);
        // After the run ends, the camera keeps moving: 0.4 units in 0.5 seconds, which is 0.8 per
        // second, checked to two decimals.
        var cameraX = camera.position.x;
        Engine.Run(0.5f);
        Assert.Equal(cameraX + 0.4f, camera.position.x, 2);
        Assert.Equal(1, progress.Value);
        Assert.Equal(6, Bar.transform.position.y, 2);
        CloseWinPopupLoads(LevelId.GonyaRoom);
    }

    [Fact]
    public void RewindRunRunsBackWithTheMotherIntoTheCatsHealing()
    {
        // The Rewind chain ends in CatsHealing, so that scene needs its factory too.
        Engine.RegisterScene(LevelId.CatsHealing.ToString(), CatsScene.Build);
        Start(GoToPatientRunnerType.Rewind);
        Assert.Contains("Sound: v_runner_bck_begin", Log);
        Assert.True(((GameObject)Get(Bar, "_mamaIcon")).activeSelf);
        Assert.DoesNotContain((List<GUIProgressBarCharacterPortrait>)Get(Bar, "_portraits"), p => p.gameObject.activeSelf);
        // A localScale.x of −1 mirrors the bar for the backward run. The last runner's _root is
        // also flipped, and obstacles lie behind x −14.
        Assert.Equal(-1, Bar.transform.localScale.x);
        Assert.True(((ParticleSystem)Get(Game, "_rain")).gameObject.activeSelf);
        Assert.True(((Transform)Get(Runners.LastCharacter, "_root")).localScale.x < 0);
        Assert.True(Obstacles.All(o => o.transform.position.x < -14));

        TapUntil(() => Find<PopupWin>() != null);
        Assert.True(Obstacles.All(o => o.ObstacleAvoided));
        Assert.True(Runners.transform.position.x < -50);
        Assert.Contains("Sound: v_runner_bck_end", Log);
        Assert.DoesNotContain("Sound: v_runner_end", Log);
        // Exactly these two keys are expected, in this order, both under the level number 8.
        Assert.Equal(new[] { "start_L_8", "Time_to_finish_L_8" }, GameEvents);
        // Closing the popup loads CycleResultRewindScene. The level changer must then carry on to
        // CatsHealing with its tutorial enabled.
        CloseWinPopupLoads(LevelId.CycleResultRewindScene);
        RunUntil(() => Find<Common.CatsHealing.CatsHealingGameController>()?.GameState == GameState.InProgress);
        Assert.Equal(LevelId.CatsHealing, Find<LevelChanger>().CurrentLevel);
        Assert.True(Find<TutorialController>().enabled);
    }

    [Fact]
    public void TapsOfTheLastSecondSetTheSpeedAndTheMelodyFollowsIt()
    {
        Start(GoToPatientRunnerType.Demo);
        // A Demo run generates 5 obstacles.
        Assert.Equal(5, Obstacles.Count);
        Tap(Button);
        Tap(Button);
        Engine.Run(1);
        // Two taps in the first second give a coefficient of 0.5. The parallax speed of 2 equals
        // 0.5 × the run speed of 4, and the animator's "Moving" float matches the coefficient.
        Assert.Equal(0.5f, Runners.CurrentSpeedCoef);
        Assert.Equal(2f, Find<ParallaxController>().Speed);
        Assert.Equal(0.5f, ((Animator)Get(Runners.LastCharacter.CharacterAnimationController, "_animator")).GetFloat("Moving"));
        Assert.True(Melody.isPlaying);
        Assert.Equal(1, Melody.volume);
        // The melody's volume follows the Music sound group: 1 while it is on, 0 once it is
        // switched off.
        Resolve<SoundManager>().SetSoundGroupState(SoundGroup.Music, false);
        Assert.Equal(0, Melody.volume);

        // Wall-clock time also passes here, not only simulated time.
        Thread.Sleep(1000);
        Engine.Run(1.5f);
        var x = Runners.transform.position.x;
        Assert.InRange(x, 1, 14);
        // Two more seconds without taps must leave the runners where they are: the coefficient
        // drops to 0, the melody stops and the hint returns.
        Engine.Run(2);
        Assert.Equal(x, Runners.transform.position.x);
        Assert.Equal(0, Runners.CurrentSpeedCoef);
        Assert.False(Melody.isPlaying);
        Assert.True(Hint.activeSelf);
    }

    [Fact]
    public void TapDuringAJumpStartedOnArrivalCountsTowardTheSpeed()
    {
        Start(GoToPatientRunnerType.Demo);
        // x of the first jump obstacle's stop point, so the run can wait until the runners are
        // half a unit past it.
        var stop = Obstacles.OfType<GoToPatientRunnerObstacleJumpOverController>().First().StopPoint.position.x;
        Tap(Button);
        Tap(Button);
        RunUntil(() => Runners.transform.position.x > stop + 0.5f, 20);
        // Half a second after this third tap, the coefficient is 0.75, so the tap made during the
        // jump counts.
        Tap(Button);
        Engine.Run(0.5f);
        Assert.Equal(0.75f, Runners.CurrentSpeedCoef);
    }
}
