/*
 * Builds the Runner level in code: a camera and scene context, a game controller, three runners
 * under one characters controller, one obstacle prefab per obstacle type, the control and
 * lane-change buttons, two parallax layers, a melody source and a progress bar. Each object is
 * made by Add, Button or Obj, and its private serialized fields are filled by name through Set.
 * Set hands back its target, so several writes nest in one expression. Cross-links between the
 * controllers are written only at the end, once every object they point to exists. RunnerTests
 * registers Build as the factory for the Runner level.
 */
using System.Collections.Generic;
using System.Linq;
using Games.GoToPatientRunner;
using UnityEngine;
using static Host;

// The Runner scene: lanes, runners, pooled obstacles, control button, parallax, camera follow, melody, progress bar
public static class RunnerScene
{
    public static void Build()
    {
        var cam = Camera();
        var scene = Set(SceneContext(), "_mainCamera", cam);
        var game = Add<GoToPatientRunnerGameController>("GameController");
        var chars = Add<GoToPatientRunnerCharactersController>("Characters", null, 0, -2);
        var generator = Add<GoToPatientRunnerObstacleGenerator>("Obstacles");
        var melody = Add<GoToPatientRunnerMelodyController>("Melody");
        // The melody controller already holds an AudioSource in _endGameMelody, read back with
        // Get. Giving it a clip and turning off playOnAwake means it plays only when the game
        // starts it, and the tests expect isPlaying to be false before the first tap.
        var clip = (AudioSource)Get(melody, "_endGameMelody");
        clip.clip = AudioClip.Create("runner_melody", 60);
        clip.playOnAwake = false;
        // Two layers with factors 0.8 and 0.4. RunnerTests reads layer 0, the 0.8 one, and expects
        // it past x 5 once the runners pass x 10.
        var parallax = Set(Add<ParallaxController>("Parallax"), "_layers", new[] { 0.8f, 0.4f }.Select(f =>
            new ParallaxController.Layer { Transform = Obj("Layer" + f).transform, Factor = f }).ToList());

        // Three runners, each staggered by its _delay of 0, 0.25 or 0.5. The order of this list
        // becomes the characters controller's _characters list.
        var runners = new[] { 0f, 0.25f, 0.5f }.Select(delay =>
        {
            var c = Set(Add<GoToPatientRunnerCharacter>("Runner" + delay, chars.transform), "_delay", delay);
            Set(c, "_characterAnimationController", Add<RunnerCharacterAnimationController>("Animation", c.transform));
            Set(Add<RunnerCharacterEyesAnimation>("Eyes", c.transform), "_eyesClosingInterval", new Vector2(1, 3));
            Add<RunnerSplashLegs>("Legs", c.transform);
            // Each detector gets back-references to its own runner, the characters controller and
            // the game controller, so a trigger hit can reach all three.
            var detector = Set(Set(Set(Add<GoToPatientRunnerObstacleDetector>("Detector", c.transform, 1), "_character", c),
                "_charactersController", chars), "_gameController", game);
            // The box is a trigger, so obstacles pass through it and raise trigger events instead
            // of colliding. It is thin along x (0.5) but 4 units in y and z.
            var box = detector.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.5f, 4, 4);
            return Set(c, "_obstacleDetector", detector);
        }).ToList();
        Set(chars, "_characters", runners);

        var obstacles = new List<GoToPatientRunnerObstacleController>();
        foreach (GoToPatientRunnerObstacleType type in System.Enum.GetValues(typeof(GoToPatientRunnerObstacleType)))
        {
            // This depends on the enum's declaration order: every type declared up to and
            // including Mole is a jump-over obstacle, Bush gets its own controller, and the rest
            // get the plain controller.
            var jump = type <= GoToPatientRunnerObstacleType.Mole;
            var obstacle = jump ? Button<GoToPatientRunnerObstacleJumpOverController>(type.ToString(), Prefabs)
                : type == GoToPatientRunnerObstacleType.Bush ? Button<GoToPatientRunnerObstacleBushController>(type.ToString(), Prefabs)
                : Button<GoToPatientRunnerObstacleController>(type.ToString(), Prefabs);
            Set(obstacle, "_obstacleType", type);
            ((Transform)Get(obstacle, "_stopPoint")).localPosition = new Vector3(jump ? -1.5f : 1.5f, 0);
            if (jump)
                ((Transform)Get(obstacle, "_afterObstacleStopPoint")).localPosition = new Vector3(1.5f, 0);
            obstacles.Add(obstacle);
        }

        // The button is parented to the camera, so it stays on screen while the camera follows the
        // runners.
        var button = Button<GoToPatientRunnerControlButton>("ControlButton", cam.transform, 0, -4, 9);
        Set(Set(button, "_charactersController", chars), "_helpObj", Add<FloatingAnimation>("Help", button.transform, 0, 1));
        Set(Button<GoToPatientRunnerChangeLineButton>("ChangeLineButton"), "_gameController", game);

        // The bar starts at y 6, the same height as the hide point, and the forward test expects
        // it back at y 6 after the run.
        var bar = Add<GUIProgressBarController>("ProgressBar", cam.transform, 0, 6, 9);
        Set(bar, "_showPoint", Obj("Show", cam.transform, 0, 4, 9).transform);
        Set(bar, "_hidePoint", Obj("Hide", cam.transform, 0, 6, 9).transform);
        // One portrait per CharacterID, each tagged with its id. The tests check which of them are
        // active in each run type.
        Set(bar, "_portraits", System.Enum.GetValues(typeof(CharacterID)).Cast<CharacterID>().Select(id =>
            Set(Add<GUIProgressBarCharacterPortrait>("Portrait" + id, bar.transform), "_characterId", id)).ToList());

        Set(Set(Set(Set(chars, "_gameController", game), "_melodyController", melody), "_obstacleGenerator", generator), "_parallaxController", parallax);
        Set(Set(Set(Set(game, "_gameCamera", cam), "_cameraFollowOffset", new Vector3(-2, 0)), "_cameraFollow", Add<GoToPatientRunnerCameraFollow>("CameraFollow")), "_parallax", parallax);
        // Three lanes at y −2, −2.5 and −3, and a run speed of 4. The Demo test expects a parallax
        // speed of 2 at a speed coefficient of 0.5.
        Set(Set(Set(Set(game, "_lines", new[] { -2f, -2.5f, -3f }.Select(y => Obj("Line", null, 0, y).transform).ToList()), "_runSpeed", 4f), "_charactersController", chars), "_controlButton", button);
        Set(Set(Set(Set(game, "_obstacleGenerationDistance", 6f), "_obstacleGenerator", generator), "_obstaclePrefabs", obstacles),
            "_bgMusicController", Set(Add<BgMusicController>("BgMusic"), "_musicKey", "music_runner"));
        // The scene context receives a single game controller, plus the tutorial and the progress
        // bar.
        Set(Set(Set(scene, "_tutorialController", Add<TutorialController>("Tutorial")), "_progressBar", bar), "_gameControllers", new List<BaseAbstractGameController> { game });
    }
}
