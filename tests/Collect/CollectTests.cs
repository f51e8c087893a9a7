/*
 * Plays the collect-product minigame through simulated taps and drags, starting from the main menu
 * and the tablet's free character. Which product is wanted is read from the ProductRequest under
 * the bubble pivot, and how many are left from the progress bar's counter text. Drop drags a
 * product from the table onto a target and advances one frame. The tests then check the counter,
 * the log of played sounds and events, the thrower's busy state and the tutorial ghost across
 * wins, hints, wrong drops, a busy thrower and an interrupt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.CollectProduct;
using Common.Cycle;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CollectTests : GameTest
{
    private CollectProductController Game => Find<CollectProductController>();
    private CollectProductTargetThrow Thrower => Find<CollectProductTargetThrow>();
    /// <summary>
    /// The basket is whichever CollectProductTarget is not the thrower; Array.Find gives null if
    /// there is none.
    /// </summary>
    private CollectProductTarget Basket => Array.Find(Object.FindObjectsOfType<CollectProductTarget>(), t => t != Thrower);
    private string Counter => ((TMPro.TMP_Text)Host.Get(Find<GUIProgressBarController>(), "_counterText")).text;
    private int Count(string line) => Log.Count(l => l == line);

    /// <summary>
    /// Gives ProductID.None whenever the bubble pivot holds no ProductRequest, which the tests use
    /// to wait for the next request.
    /// </summary>
    private ProductID Asked =>
        ((Transform)Host.Get(Game, "_bubbleProductPivot")).GetComponentInChildren<ProductRequest>()?.ProductId ?? ProductID.None;

    /// <summary>
    /// Only products with an enabled collider count as on the table; First throws if no such
    /// product matches.
    /// </summary>
    private static CollectProductProductController OnTable(Func<ProductID, bool> which) =>
        Object.FindObjectsOfType<CollectProductProductController>().First(p => which(p.ProductId) && p.Collider.enabled);

    /// <summary>
    /// throwOnly leaves the thrower as the only target, set before the first second runs. The run
    /// then taps PlayButton, taps the tablet button of the current cycle's Free character and waits
    /// up to a second for the first request.
    /// </summary>
    private void StartFromTablet(bool throwOnly = false)
    {
        Load(LevelId.MainMenu);
        if (throwOnly)
            Host.Set(Game, "_productsTarget", new List<CollectProductTarget> { Thrower });
        Engine.Run(1f);
        Host.Tap(Array.Find(Object.FindObjectsOfType<PopupShowButton>(), b => b.name == "PlayButton"));
        Engine.Run(3f);
        var free = Resolve<GameplayCycleHolder>().CurrentCycle.DiseaseConfigs.Find(c => c.ContentType == ContentType.Free).Character;
        Host.Tap(Array.Find(Object.FindObjectsOfType<PopupTabletCharacterButton>(), b => b.Character == free));
        RunUntil(() => Asked != ProductID.None, 1f);
    }

    // The asked (or given) product dragged by touch onto the target; returns its id.
    private ProductID Drop(Component target, ProductID id = ProductID.None)
    {
        // Leaving id as None drops whatever is asked at this moment.
        id = id == ProductID.None ? Asked : id;
        Host.Drag(OnTable(p => p == id), target.transform.position);
        // One frame lets the drop be handled before the caller checks the result.
        Engine.Step();
        return id;
    }

    [Fact]
    public void GamePlayedByTouchesEndsInTheWinPopupThatLeadsToTheForwardRunner()
    {
        StartFromTablet();
        // Play moves the camera to x 20 and removes the play button.
        Assert.Equal(20, Camera.main.transform.position.x);
        Assert.False(Find<PopupShowButton>());
        RunUntil(() => Log.Contains("Sound: v_i_" + Asked + " [Collecting]"), 3f);
        Assert.Equal(new[] { "Sound: v_collectProduct_begin [Collecting]", "Sound: v_t_collectProduct [Collecting]" },
            Log.Where(l => l.Contains("[Collecting]")).Take(2));
        Assert.Equal("6", Counter);
        // The counter starts at 6 and each pass drops one product, so the pass with left = 5 waits
        // for "5". The thrower is used while free and the basket while it is busy, and after the
        // last drop no new request is awaited.
        for (var left = 5; left >= 0; left--)
        {
            var id = Drop(Thrower.IsBusy ? Basket : Thrower);
            RunUntil(() => Counter == left.ToString(), 1f);
            if (left > 0)
                RunUntil(() => Asked != id && Asked != ProductID.None, 1f);
        }
        Assert.Equal(1, Count("Sound: v_collectProduct_end"));
        Assert.Contains("Sound: popupWin_show", Log);
        Assert.Equal(GoToPatientRunnerType.Forward, Resolve<GameData>().RunnerType);
        // After the win every product's collider is off, the progress bar is full, and closing the
        // win popup leads to the Runner level.
        Assert.All(Object.FindObjectsOfType<CollectProductProductController>(), p => Assert.False(p.Collider.enabled));
        RunUntil(() => Find<PopupWin>() != null, 1.5f);
        Engine.Run(0.5f);
        Assert.Equal(1f, ((tk2dUIProgressBar)Host.Get(Find<GUIProgressBarController>(), "_progressBar")).Value);
        Host.Tap(Find<PopupWin>().CloseButton);
        RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.Runner, 3f);
        // The finish-time event is logged exactly once per game.
        Assert.Equal(1, Log.Count(l => l.Contains("Time_to_finish_L_2")));
    }

    [Fact]
    public void IdlePlayerHearsTheHintAndSeesAHalfSeenGhostOfTheAskedProductUntilADrop()
    {
        StartFromTablet();
        // Six idle seconds bring the tutor voice and a ghost of the asked product at alpha 0.5
        // that travels to the thrower; a drop then hides it and stops the voice.
        Engine.Run(6f);
        Assert.Contains("Sound: v_t_collectProduct [tutorVoice]", Log);
        var ghost = Object.FindObjectsOfType<tk2dSprite>().Single(g => g.name == "TutorParent(Clone)");
        Assert.Equal((Asked.ToString(), 0.5f), (ghost.CurrentSprite.name, ghost.color.a));
        RunUntil(() => Vector2.Distance(ghost.transform.position, Thrower.transform.position) < 0.2f, 3f);
        Drop(Thrower);
        Assert.False(ghost.gameObject.activeSelf);
        Assert.False(Find<SoundManager>().IsPlayedTag("tutorVoice"));
    }

    [Fact]
    public void ALoneThrowTargetOffersNoHintWhileBusyAndAgainOnceFree()
    {
        StartFromTablet(true);
        // The hint counts as shown while an active TutorParent clone exists.
        Func<bool> hint = () => Object.FindObjectsOfType<tk2dSprite>().Any(g => g.name == "TutorParent(Clone)" && g.gameObject.activeSelf);
        Drop(Thrower);
        // 2.5 seconds after a drop the lone thrower is still busy and shows no hint; the hint must
        // come back within 5 more seconds.
        Engine.Run(2.5f);
        Assert.True(Thrower.IsBusy);
        Assert.False(hint());
        RunUntil(hint, 5f);
    }

    [Fact]
    public void TheLastProductsDroppedFastEndTheGameWithTheBubbleHidden()
    {
        StartFromTablet();
        // left is the game's own list, so left[0] is read again on every pass; the five drops
        // follow one frame apart without waiting for new requests.
        var left = (List<ProductID>)Host.Get(Game, "_productsToCollect");
        Drop(Thrower);
        RunUntil(() => Counter == "5", 1f);
        for (var i = 0; i < 5; i++)
            Drop(Basket, left[0]);
        Engine.Run(1f);
        // With all products in, the request bubble is scaled to zero and the win popup sound has
        // played.
        Assert.Equal(Vector3.zero, ((Transform)Host.Get(Game, "_bubble")).localScale);
        Assert.Contains("Sound: popupWin_show", Log);
    }

    [Fact]
    public void WrongProductIsRefusedWithTheWrongVoiceAndGoesBack()
    {
        StartFromTablet();
        var asked = Asked;
        var product = OnTable(p => p != asked);
        var pivot = product.transform.parent;
        Host.Drag(product, Thrower.transform.position);
        Engine.Step();
        // Right after the drop the wrong product is still within 0.5 of the thrower in x; half a
        // second later it is back at local zero under its old pivot, and the request and counter
        // are unchanged.
        Assert.InRange(product.transform.position.x, Thrower.transform.position.x - 0.5f, Thrower.transform.position.x + 0.5f);
        Assert.Contains("Sound: tap_fail", Log);
        Assert.Contains(Log, l => l.StartsWith("Sound: v_wrong") && l.EndsWith("[CollectProduct.Product.WrongVoice]"));
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, product.transform.localPosition);
        Assert.Equal(pivot, product.transform.parent);
        Assert.Equal(asked, Asked);
        Assert.Equal("6", Counter);
    }

    [Fact]
    public void BusyThrowTargetRefusesTheNextProductWhichTheBasketTakes()
    {
        StartFromTablet();
        var first = Drop(Thrower);
        Assert.True(Thrower.IsBusy);
        RunUntil(() => Asked != first && Asked != ProductID.None, 1.5f);
        var next = OnTable(p => p == Asked);
        // The busy thrower refuses the right product with tap_fail but no wrong voice and sends it
        // home, so the counter stays at 5 until the basket takes it and it drops to 4.
        Drop(Thrower);
        Engine.Run(0.5f);
        Assert.Contains("Sound: tap_fail", Log);
        Assert.DoesNotContain(Log, l => l.StartsWith("Sound: v_wrong"));
        Assert.Equal(Vector3.zero, next.transform.localPosition);
        Assert.Equal("5", Counter);

        Drop(Basket);
        Assert.Equal("4", Counter);
        RunUntil(() => !next.gameObject.activeSelf, 1.5f);
        // The thrower becomes free again within two seconds and turns busy on its next drop.
        RunUntil(() => !Thrower.IsBusy, 2f);
        Drop(Thrower);
        Assert.True(Thrower.IsBusy);
    }

    [Fact]
    public void InterruptReturnsToTheMenuWithAFreshTableAndNoVoices()
    {
        StartFromTablet();
        var first = Drop(Thrower);
        RunUntil(() => Asked != first && Asked != ProductID.None, 1.5f);
        var oldTable = Object.FindObjectsOfType<CollectProductProductController>();
        Host.Tap(Find<CollectProductInterruptButton>());
        // Counting the log right after the tap lets the voice check see only lines written after
        // the interrupt.
        var tapped = Log.Count;
        Engine.Run(5f);
        Assert.Equal(GameState.Inited, Game.GameState);
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
        Assert.True(Find<PopupShowButton>());
        Assert.False(Find<CollectProductInterruptButton>());
        Assert.DoesNotContain(Log.Skip(tapped), l => l.StartsWith("Sound: v_"));
        Assert.All(oldTable, p => Assert.False(p));
        var table = Object.FindObjectsOfType<CollectProductProductController>();
        // The fresh table holds 10 products, each at local zero on its own Pivot parent with its
        // collider on, and covers every product the cycle asks for.
        Assert.Equal(10, table.Length);
        Assert.All(table, p => Assert.True(p.Collider.enabled && p.transform.localPosition == Vector3.zero && p.transform.parent.name.StartsWith("Pivot")));
        Assert.Equal(10, table.Select(p => p.transform.parent).Distinct().Count());
        Assert.All(Resolve<GameplayCycleHolder>().CurrentCycle.ProductsToCollect, id => Assert.Contains(table, p => p.ProductId == id));
        // The progress bar is back at y 7 after the interrupt.
        Assert.Equal(7, Find<GUIProgressBarController>().transform.position.y);
    }
}
