/*
 * Plays the CatsHealing level through scripted drags and taps and asserts what each stage leaves
 * in the scene. Each test loads the level, advances simulated time with RunUntil or Engine.Run
 * until a stage's first item is enabled, then acts and checks parents, colors, positions, the Log
 * of played sounds and the reported analytics events. Two tests swap in a GameplayCycle before
 * Load, and with it the level begins at the bed step. Ghost and Near find the half-transparent
 * hint and test where it is.
 */
using System.Linq;
using Common.Cycle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CatsScene;

public class CatsHealingTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so Build is registered under the level's name
    /// before every test's Load.
    /// </summary>
    public CatsHealingTests() => Engine.RegisterScene(LevelId.CatsHealing.ToString(), Build);

    [Fact]
    public void FullConfigPlayedByThePlayerEndsWithTheWinPopupAndTheMainMenu()
    {
        Load(LevelId.CatsHealing);
        // An enabled item component marks the start of its step, here and in every later wait.
        RunUntil(() => Hats[0].enabled);
        foreach (var hat in Hats)
            Host.Drag(hat, Basket.transform.position);
        RunUntil(() => Towels[0].enabled, 20);
        Assert.All(Hats, h => Assert.Equal(Basket.transform, h.transform.parent));
        // Only the first cat gets a dragged towel and the other two are tapped, yet the checks
        // below expect every cat dry and every towel back under TowelsBasket.
        Host.Drag(Towels[0], Cats[0].transform.position);
        Host.Tap(Cats[1]);
        Host.Tap(Cats[2]);
        RunUntil(() => Cups[0].enabled, 20);
        Assert.All(Animators, a => Assert.True(a.GetBool("dry")));
        Assert.All(Towels, t => Assert.Equal("TowelsBasket", t.transform.parent.name));
        Host.Drag(Cups[0], Cats[0].transform.position);
        Host.Tap(Cats[1]);
        Host.Tap(Cats[2]);
        RunUntil(() => Cats[0].enabled, 20);
        Assert.All(Noses, n => Assert.Equal(Color.black, n.color));
        Assert.All(Cups, c => Assert.Equal(Vector3.zero, c.transform.localPosition));
        // Each cup ends at local zero under a child of its cat, in the same order as Cats.
        Assert.Equal(Cats.Select(c => c.transform), Cups.Select(c => c.transform.parent.parent));
        Assert.Contains("Sound: d_gulp", Log);
        // Beds[2] is the first cat's own bed; the third test shows that Beds[0] sends it back.
        Host.Drag(Cats[0], Beds[2].transform.position);
        Host.Tap(Beds[0]);
        Host.Tap(Beds[1]);
        RunUntil(() => Find<PopupWin>() != null, 20);
        Assert.All(Cats, c => Assert.False(c.gameObject.activeSelf));
        Assert.Equal(new Vector3(12, -1), Mom.transform.position);
        Assert.All(Beds, b => Assert.Equal(1, b.GetComponentInChildren<tk2dSprite>().color.a));
        var camera = Object.FindObjectOfType<tk2dCamera>();
        Assert.Equal((new Vector3(-3, 2, -10), 4f), (camera.transform.position, camera.ZoomFactor));
        Assert.Equal(new[] { 0f, 1f, 0.79f }, new[] { Day, Stars, Dark }.Select(s => (float)System.Math.Round(s.color.a, 2)));
        Assert.Contains("Sound: popupWin_show", Log);
        // Only GAME events are kept, each identified by its first parameter key, in reporting
        // order.
        Assert.Equal(new[] { "start_L_9", "Time_to_finish_L_9" }, AppMetrica.ReportedEvents.Where(e => e.Name == "GAME").Select(e => e.Parameters.Keys.First()));
        Engine.Run(0.5f);
        Host.Tap((tk2dUIItem)Host.Get(Find<PopupWin>(), "_closeButton"));
        RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
    }

    [Fact]
    public void CycleWithoutRainSkipsToTheBeds()
    {
        // Replaced before Load; with this cycle the hats stay inactive, the hair shows and no hat
        // or towel voice is ever logged.
        Host.Set(Resolve<GameplayCycleHolder>(), "_currentCycle", new GameplayCycle(0, new(), new(), false));
        Load(LevelId.CatsHealing);
        RunUntil(() => Beds[0].enabled);
        Assert.All(Hats, h => Assert.False(h.gameObject.activeSelf));
        Assert.All(Hair, h => Assert.True(h.activeSelf));
        Assert.All(Animators, a => Assert.True(a.GetBool("dryMystacheFast")));
        Assert.All(Noses, n => Assert.Equal(new Color(0, 0, 0, 0.9f), n.color));
        foreach (var bed in Beds)
            Host.Tap(bed);
        RunUntil(() => Find<PopupWin>() != null, 20);
        Assert.Equal(12, Mom.transform.position.x);
        Assert.DoesNotContain(Log, l => l.Contains("v_catsHealing_hats") || l.Contains("v_catsHealing_towels"));
    }

    [Fact]
    public void CatDroppedOnAnotherCatsBedGoesBackWithTheWrongVoice()
    {
        Host.Set(Resolve<GameplayCycleHolder>(), "_currentCycle", new GameplayCycle(0, new(), new(), false));
        Load(LevelId.CatsHealing);
        RunUntil(() => Cats[0].enabled);
        var start = Cats[0].transform.position;
        Host.Drag(Cats[0], Beds[0].transform.position);
        Engine.Run(0.5f);
        Assert.Equal(start, Cats[0].transform.position);
        Assert.Contains(Log, l => l == "Sound: v_disease_wrong" || l == "Sound: v_wrong1");
        Assert.False(Beds[0].IsFilled);
        Host.Drag(Cats[0], Beds[2].transform.position);
        Engine.Run(1);
        Assert.True(Beds[2].IsFilled);
        Assert.False(Cats[0].gameObject.activeSelf);
        Assert.Equal(1, Beds[2].GetComponentInChildren<tk2dSprite>().color.a);
        Assert.Contains("Sound: tap_good", Log);
    }

    [Fact]
    public void IdleHintsLeadAGhostFromEachStepsNextItemToItsTarget()
    {
        Load(LevelId.CatsHealing);
        RunUntil(() => Hats[0].enabled);
        // A hat dropped on another hat instead of the basket ends under Cats[0] with the hair
        // still hidden.
        Host.Drag(Hats[0], Hats[1].transform.position);
        Engine.Run(0.5f);
        Assert.Equal(Hats[0].transform.parent, Cats[0].transform);
        Assert.False(Hair[0].activeSelf);
        Host.Drag(Hats[0], Basket.transform.position);
        Host.Drag(Hats[1], Basket.transform.position);
        // Run twice to show that the hint, with its tutor voice, comes back after a tap on a cat
        // removes it.
        for (var hint = 0; hint < 2; hint++)
        {
            RunUntil(() => Near(Ghost(), Basket.transform.position), 5);
            Assert.Contains("Sound: v_t_catsHealing_hats [tutorVoice]", Log);
            Host.Tap(Cats[0]);
            Assert.Null(Ghost());
        }
        Host.Drag(Hats[2], Basket.transform.position);
        RunUntil(() => Towels[0].enabled, 20);
        // The towel hint ends two units above the first cat; the cup and sleep hints end at their
        // target with z lowered by 20.
        RunUntil(() => Near(Ghost(), Cats[0].transform.position + Vector3.up * 2), 5);
        Host.Drag(Towels[0], Cats[0].transform.position);
        Host.Tap(Cats[1]);
        Host.Tap(Cats[2]);
        RunUntil(() => Cups[0].enabled, 20);
        RunUntil(() => Near(Ghost(), Cats[0].transform.position - Vector3.forward * 20), 5);
        Host.Drag(Cups[0], Cats[0].transform.position);
        Host.Tap(Cats[1]);
        Host.Tap(Cats[2]);
        RunUntil(() => Cats[0].enabled, 20);
        RunUntil(() => Near(SleepGhost, Beds[2].transform.position - Vector3.forward * 20), 5);
    }

    /// <summary>
    /// The hint is the first SpriteRenderer or tk2dSprite whose alpha is exactly 0.5, or null when
    /// there is none.
    /// </summary>
    static Transform Ghost() => Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.color.a == 0.5f).Select(s => s.transform)
        .Concat(Object.FindObjectsOfType<tk2dSprite>().Where(s => s.color.a == 0.5f).Select(s => s.transform)).FirstOrDefault();

    /// <summary>
    /// False for a missing or inactive hint; otherwise true within 0.1 units.
    /// </summary>
    static bool Near(Transform t, Vector3 p) => t != null && t.gameObject.activeInHierarchy && Vector3.Distance(t.position, p) < 0.1f;
}
