/*
 * Plays the salve, tooth remover and fruit cutting minigames and the balloon emitter end to end on
 * scenes that MiniBTest builds. Inputs are taps, drags and scripted touches, and results are
 * judged by logged sounds, positions and game state. Most tests open a window, act, then call
 * Ended. GrabWhenAhead and Swipe time their input against moving objects, and Flying picks a fruit
 * that can still be cut.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Salve;
using Common.ToothRemover;
using Games.FruitNinja;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MiniBTests : MiniBTest
{
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so counts drop once things are deactivated.
    /// </summary>
    private static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Waits up to `seconds` for the step to complete, then expects the window inactive and parked
    /// 15.36 below.
    /// </summary>
    private void Ended(float seconds = 15)
    {
        RunUntil(() => Step.StepCompleted, seconds);
        Assert.False(Window.gameObject.activeInHierarchy);
        Assert.Equal(-15.36f, Window.localPosition.y, 3);
    }

    [Fact]
    public void SalveRequestedIngredientsDroppedInTheMixerThenTheMixerTapped()
    {
        var salve = Open(Salve);
        Assert.True(Played("v_salve_begin"));
        var places = salve.GetComponentsInChildren<PopupSalveHeaderItemPlace>();
        var wanted = places.Select(p => p.GetComponentInChildren<ProductRequest>().ProductId).ToList();
        // Three different requests, drawn from six products on six shelves.
        Assert.Equal(3, wanted.Distinct().Count());
        Assert.Equal(6, All<PopupSalveProduct>().Length);
        RunUntil(() => All<Transform>().Any(t => t.name == "TutorParent(Clone)"));
        var ghost = All<tk2dSprite>().Single(s => s.transform.parent.name == "TutorParent(Clone)");
        Assert.Equal(0.5f, ghost.color.a);
        // The tutorial ghost must sit at the x of one requested product.
        Assert.Contains(All<PopupSalveProduct>().Single(p => p.transform.position.x == ghost.transform.position.x).ProductId, wanted);
        // Products are dropped in request order, so wanted[0]'s tagged voice is the first one
        // checked.
        foreach (var id in wanted)
            Host.Drag(All<PopupSalveProduct>().First(p => p.ProductId == id), Find<PopupSalveMixer>().transform.position);
        Assert.True(Played("v_i_" + wanted[0] + " [PopupSalve.ProductVoice]"));
        RunUntil(() => places.All(p => p.transform.Find("iconOk").gameObject.activeSelf));
        Assert.False(ghost.gameObject.activeInHierarchy);
        var button = salve.GetComponentsInChildren<tk2dUIItem>().Single(i => i.name == "MixerButton");
        // The mixer button turns on within 6 s of the last drop, and the mix voice has played by
        // then.
        RunUntil(() => button.enabled, 6);
        Assert.True(Played("v_salve_mix"));
        Host.Tap(button);
        Ended();
        Assert.True(Played("d_blend"));
        // The tap blends the salve, which ends tinted with `_finishColor` green.
        Assert.Equal(Color.green, salve.GetComponentsInChildren<tk2dSprite>(true).Single(s => s.name == "Salve").color);
    }

    [Fact]
    public void SalveAnUnrequestedIngredientOrAMissedDropGoesBackAndADroppedOneIsLocked()
    {
        var salve = Open(Salve);
        var mixer = Find<PopupSalveMixer>().transform.position;
        var wanted = salve.GetComponentsInChildren<ProductRequest>().Select(p => p.ProductId).ToList();
        var wrong = All<PopupSalveProduct>().First(p => !wanted.Contains(p.ProductId));
        var right = All<PopupSalveProduct>().First(p => wanted.Contains(p.ProductId));
        var homes = new[] { wrong.transform.position, right.transform.position };
        Host.Drag(wrong, mixer);
        // Five units right of the mixer is outside its 3 × 3 collider, so this drop is a miss even
        // for a requested product.
        Host.Drag(right, mixer + Vector3.right * 5);
        Engine.Run(1);
        // After 1 s both products are back home, with two tap_fail sounds, no tap_good and no
        // request marked OK.
        Assert.Equal(homes, new[] { wrong.transform.position, right.transform.position });
        Assert.Equal(2, Log.Count(l => l == "Sound: tap_fail"));
        Assert.False(Played("tap_good"));
        Assert.All(salve.GetComponentsInChildren<PopupSalveHeaderItemPlace>(), p => Assert.False(p.transform.Find("iconOk").gameObject.activeSelf));
        Host.Drag(right, mixer);
        RunUntil(() => Played("tap_good"));
        // Once accepted, a product stays at the mixer when dragged away, and tap_good is not
        // played again.
        Host.Drag(right, mixer + Vector3.right * 5);
        Engine.Run(1);
        Assert.Equal(mixer, right.transform.position);
        Assert.Single(Log, l => l == "Sound: tap_good");
    }

    [Fact]
    public void SalveWithFewerShelfPlacesThanProductsAsksForShelfOnesAndAReplayWaitsForTheMixerTap()
    {
        // Dropping the first three pivots leaves three shelves. Only three products are laid out,
        // and each request must be among them, otherwise Single throws.
        var salve = Open(() => { var s = Salve(); ((List<Transform>)Host.Get(s, "_productsPivots")).RemoveRange(0, 3); return s; });
        var button = salve.GetComponentsInChildren<tk2dUIItem>().Single(i => i.name == "MixerButton");
        for (var round = 0; round < 2; round++)
        {
            if (round > 0)
            {
                // Round 1 replays the same controller by reactivating it and calling InitGame then
                // StartGame.
                salve.gameObject.SetActive(true);
                salve.InitGame();
                salve.StartGame();
                RunUntil(() => salve.GameState == GameState.InProgress);
            }
            var shelf = All<PopupSalveProduct>();
            Assert.Equal(3, shelf.Length);
            foreach (var request in salve.GetComponentsInChildren<ProductRequest>())
                Host.Drag(shelf.Single(p => p.ProductId == request.ProductId), Find<PopupSalveMixer>().transform.position);
            RunUntil(() => button.enabled, 6);
            // Five idle seconds add no d_blend, so the count equals the round number: blending
            // waits for the tap.
            Engine.Run(5);
            Assert.Equal(round, Log.Count(l => l == "Sound: d_blend"));
            Host.Tap(button);
            RunUntil(() => salve.GameState == GameState.Ended);
        }
        Assert.False(Played("tap_fail"));
    }

    /// <summary>
    /// Waits for a frame on which the forceps move toward the tooth with a gap between 0.5 and 2.5,
    /// then taps Grab. Example: forceps at x -1.5 moving right with the tooth at 0 gives a gap of
    /// 1.5, so it fires. `last` starts at the current x, so the first frame has dir 0 and never
    /// fires.
    /// </summary>
    private void GrabWhenAhead(Transform forceps, Component tooth)
    {
        var last = forceps.position.x;
        RunUntil(() =>
        {
            float x = forceps.position.x, dir = x - last, gap = tooth.transform.position.x - x;
            last = x;
            return dir != 0 && Mathf.Sign(dir) == Mathf.Sign(gap) && Mathf.Abs(gap) > 0.5f && Mathf.Abs(gap) < 2.5f;
        });
        Host.Tap(Find<ToothRemoverGrabToothButton>());
    }

    [Fact]
    public void ToothRemoverTheFrozenToothPulledThreeTimes()
    {
        var game = Open(Tooth);
        // The cheeks start red (224, 47, 54).
        Assert.All(game.GetComponentsInChildren<tk2dSprite>().Where(s => s.name == "Cheek"), c => Assert.Equal(new Color32(224, 47, 54, 255), (Color32)c.color));
        var ill = game.Tooths.Single(t => t.IsFreezed);
        Assert.Same(game.Tooths[1], ill);
        var forceps = Find<ToothRemoverForcepsController>().transform;
        // Each of three grabs raises GrabCount by one and adds one tap_good.
        for (var i = 1; i <= 3; i++)
        {
            GrabWhenAhead(forceps, ill);
            RunUntil(() => ill.GrabCount == i);
            Assert.Equal(i, Log.Count(l => l == "Sound: tap_good"));
        }
        Ended();
        // The frozen tooth ends up parented to the forceps, after two right-tooth pain voices and
        // the away voice.
        Assert.Equal(2, Log.Count(l => l == "Sound: v_toothPain_right"));
        Assert.True(Played("v_t_toothGame_away"));
        Assert.Same(forceps, ill.transform.parent);
    }

    [Fact]
    public void ToothRemoverAPressPastTheLastToothIsMissedAndTheSweepGoesOn()
    {
        var game = Open(Tooth);
        var forceps = Find<ToothRemoverForcepsController>();
        ((Transform)Host.Get(forceps, "_leftPivot")).localPosition = new Vector3(-6, 3);
        ((Transform)Host.Get(forceps, "_rightPivot")).localPosition = new Vector3(6, 3);
        var last = 0f;
        // Waits until |x| > 4 while moving outward (dir × x > 0), for example x 4.2 moving right,
        // where no tooth is in reach.
        RunUntil(() =>
        {
            float x = forceps.transform.position.x, dir = x - last;
            last = x;
            return Mathf.Abs(x) > 4 && dir * x > 0;
        });
        Host.Tap(Find<ToothRemoverGrabToothButton>());
        Engine.Step();
        // The forceps still move one step after the tap, so the missed press did not stop the
        // sweep. A normal grab on the middle tooth still works afterwards.
        Assert.NotEqual(last, forceps.transform.position.x);
        GrabWhenAhead(forceps.transform, game.Tooths[1]);
        RunUntil(() => game.Tooths[1].GrabCount == 1);
    }

    [Fact]
    public void ToothRemoverAPressAsTheWindowSlidesInGrabsAWrongToothThatIsPutBack()
    {
        var game = Open(Tooth, false);
        var button = Find<ToothRemoverGrabToothButton>();
        // The button sits at local y -5 in the window, so y > -7 means it is still sliding in.
        RunUntil(() => button.transform.position.y > -7);
        var forceps = Find<ToothRemoverForcepsController>().transform;
        var teeth = game.Tooths.Select(t => (t.transform, t.transform.parent, t.transform.localPosition)).ToList();
        Host.Tap(button);
        Host.Tap(button);
        RunUntil(() => Played("v_toothPain_wrong"));
        Assert.True(Played("tap_fail"));
        // The wrongly grabbed tooth is put back: every tooth keeps its first parent and local
        // position.
        Assert.All(teeth, t => Assert.Equal((t.parent, t.localPosition), (t.transform.parent, t.transform.localPosition)));
        var x = forceps.position.x;
        RunUntil(() => forceps.position.x != x);
        // The forceps resume sweeping at y 3. Despite two taps only one log line starts with
        // "Tooth", and the middle tooth is untouched.
        Assert.Equal(3f, forceps.localPosition.y, 3);
        Assert.Equal(1, Log.Count(l => l.StartsWith("Tooth")));
        Assert.Equal(0, game.Tooths[1].GrabCount);
    }

    private static void Swipe(Component fruit, Vector3 across)
    {
        // Four single-step touch frames along `across` through the fruit centre at offsets -3,
        // -0.4, 0.4 and 3. For a fruit at x 1 swiped right they land at x -2, 0.6, 1.4 and 4.
        foreach (var (at, phase) in new[] { (-3f, TouchPhase.Began), (-0.4f, TouchPhase.Moved), (0.4f, TouchPhase.Moved), (3f, TouchPhase.Ended) })
        {
            Input.SetTouches(new Touch(0, Host.ScreenPoint(fruit.transform.position + across * at), phase));
            Engine.Step();
        }
    }

    /// <summary>
    /// A fruit that can be cut and lies within 4 units of y 0.
    /// </summary>
    private static FruitNinjaBaseFruit Flying() =>
        All<FruitNinjaBaseFruit>().FirstOrDefault(f => f.GetComponent<Collider>().enabled && Mathf.Abs(f.transform.position.y) < 4);

    [Fact]
    public void FruitCuttingTenFruitsCutBySwipes()
    {
        Open(Fruits);
        Assert.True(Played("v_fruitNinja_begin"));
        // Capped at 3000 iterations. Each one is either a single step or a four-step swipe.
        for (var frame = 0; frame < 3000 && !Step.StepCompleted; frame++)
        {
            var fruit = Flying();
            if (fruit == null)
                Engine.Step();
            else
                Swipe(fruit, Vector3.right);
        }
        Ended();
        Assert.Equal(10, Log.Count(l => l == "Sound: fruitNinja_slice"));
    }

    [Fact]
    public void FruitCuttingTheSwipeAngleChoosesTheCutAndTheTimeLimitEndsItOnce()
    {
        Open(Fruits);
        RunUntil(() => Flying() != null);
        var fruit = Flying();
        Swipe(fruit, Vector3.up);
        // The chosen cut is the one whose slice effect plays. An upward swipe picks the 90° cut,
        // and its halves are released from kinematic.
        var cut = fruit.GetComponentsInChildren<FruitNinjaFruitCut>().Single(c => c.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(90f, cut.CutAngle);
        Assert.False(fruit.GetComponent<Collider>().enabled);
        Assert.All(cut.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
        // With no more cutting, the time limit ends the game within 40 s, logging " End end" once.
        Ended(40);
        Assert.Equal(1, Log.Count(l => l.EndsWith(" End end")));
    }

    [Fact]
    public void BalloonsRiseATapPopsOneWithTheEffectOfItsColourUntilInterrupted()
    {
        BaloonEmitter emitter = null;
        Engine.RegisterScene("Balloons", () => emitter = Balloons());
        SceneManager.LoadScene("Balloons");
        var pops = 0;
        // The callback counts pops.
        emitter.StartBaloonsEmission(() => pops++);
        Baloon baloon = null;
        RunUntil(() => (baloon = All<Baloon>().FirstOrDefault(b => b.transform.position.y > -4)) != null);
        // Position and expected effect name are captured before the tap deactivates the balloon.
        var (at, effect) = (baloon.transform.position, baloon.Color == Color.red ? "PopRed(Clone)" : "PopGreen(Clone)");
        Host.Tap(baloon);
        Assert.Equal(1, pops);
        Assert.True(Played("s_ballon_smash"));
        Assert.False(baloon.gameObject.activeSelf);
        var pop = All<ParticleSystem>().Single(p => p.name == effect);
        Assert.Equal(at.x, pop.transform.position.x);
        // The pop effect appears at the balloon's x and no more than 0.5 above it.
        Assert.True(pop.transform.position.y - at.y < 0.5f);
        emitter.Interrupt();
        // Four seconds after Interrupt no active balloon remains and no further pop was counted.
        Engine.Run(4);
        Assert.Empty(All<Baloon>());
        Assert.Equal(1, pops);
    }
}
