/*
 * Builds a test scene for the cat healing game out of bare GameObjects and components, wiring
 * private fields with name-value pairs, and keeps the built parts in static fields so tests can
 * reach them. Build wires the scene context and game controller first. It then makes the mother
 * with three hidden baskets for hats, towels and tea, and three cats that each carry towel, tea
 * and sleep components over one shared collider and UI item. Beds, day and night sprites and the
 * disease steps follow. The main configuration runs the steps in play order, and a shorter skip
 * configuration reuses the same sleep and getting-dark step instances. The static fields hold only
 * what the last Build call made.
 */
using System.Collections.Generic;
using System.Linq;
using Common.CatsHealing;
using Common.Disease;
using UnityEngine;
using static Host;

// The cats healing scene: three cats with hats, the mother with the hats basket, towels and tea, beds, getting dark
public static class CatsScene
{
    /// <summary>
    /// Hats, Cats, Noses, Hair and Animators are indexed by cat, 0 to 2, in the order the cats are
    /// laid out left to right.
    /// </summary>
    public static CatsHealingHats[] Hats;
    public static CatsHealingTowels[] Towels;
    public static CatsHealingTea[] Cups;
    public static CatsHealingCatsToSleepCat[] Cats;
    /// <summary>
    /// Beds[i] stands above Cats[i] at the same x, but its _idCat is 2 - i: bed 0 is tagged for cat
    /// 2 and bed 2 for cat 0, and only bed 1 matches the cat below it.
    /// </summary>
    public static CatsHealingCatsToSleepBed[] Beds;
    public static CatsHealingHatsBasket Basket;
    public static CatsHealingMomsController Mom;
    public static SpriteRenderer[] Noses;
    public static GameObject[] Hair;
    public static Animator[] Animators;
    public static tk2dSprite Day, Stars, Dark;
    public static Transform SleepGhost;

    /// <summary>
    /// Reads the list two at a time as name then value and passes each pair to Host's Set on the
    /// same target, for example S(game, "_a", x, "_b", y) makes two calls. It returns the target so
    /// calls can nest inside one expression. The list must have an even length, since an odd one
    /// reads fields[i + 1] past the end and throws.
    /// </summary>
    static T S<T>(T target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
            Set(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    /// <summary>
    /// Returns the behaviour it disabled, so it can wrap a construction expression; components
    /// built through it stay off until something enables them again.
    /// </summary>
    static T Off<T>(T b) where T : Behaviour
    {
        b.enabled = false;
        return b;
    }

    /// <summary>
    /// Towels, cups and hats all come from here: one object with a collider, both sprite kinds, the
    /// T component and a tk2dUIItem handed to T's uiItem field, with T left disabled.
    /// </summary>
    static T Item<T>(string name, Transform parent, float x, float y, float z) where T : MonoBehaviour
    {
        var go = Obj(name, parent, x, y, z);
        go.AddComponent<BoxCollider>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<tk2dSprite>();
        return Off(S(go.AddComponent<T>(), "uiItem", go.AddComponent<tk2dUIItem>()));
    }

    /// <summary>
    /// Each step gets its own DiseaseMetaStep holding just that step, so n steps give n meta steps
    /// in the order passed.
    /// </summary>
    static DiseaseConfig Config(params DiseaseBaseStep[] steps) =>
        S(Add<DiseaseConfig>("Config"), "_diseaseSteps", steps.Select(s => S(new DiseaseMetaStep(), "_currentSteps", new[] { s })).ToList());

    public static void Build()
    {
        var scene = SceneContext();
        var game = S(Add<CatsHealingGameController>("Game"), "_bgMusicController", S(Add<BgMusicController>("Music"), "_musicKey", "music_cats"));
        S(scene, "_mainCamera", Camera(), "_tutorialController", Add<TutorialController>("Tutorial"),
            "_voiceStepTutorialController", Add<VoiceStepTutorialController>("Voice"), "_gameControllers", new[] { game });

        // momIn is handed to the mother twice below, as both her drying position and her tea
        // position.
        var momIn = Obj("MomIn", null, 6, -1).transform;
        Mom = Obj("Mom", null, 12, -1).AddComponent<CatsHealingMomsController>();
        var hatsBasket = Obj("HatsBasket", Mom.transform, -1, 0, -1);
        hatsBasket.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        Basket = S(hatsBasket.AddComponent<CatsHealingHatsBasket>(), "_hatWay", new[] { Obj("Up", hatsBasket.transform, 0, 1).transform, Obj("In", hatsBasket.transform).transform });
        var towels = Obj("TowelsBasket", Mom.transform, -1, 0, -1);
        // x = i * 1.2 - 1.2 gives -1.2, 0 and 1.2 for i = 0, 1, 2, centring the three items on
        // their basket; the cups below use the same spacing.
        Towels = Enumerable.Range(0, 3).Select(i => Item<CatsHealingTowels>("Towel" + i, towels.transform, i * 1.2f - 1.2f, 0, -0.1f)).ToArray();
        var tea = Obj("Tea", Mom.transform, -1, 0, -1);
        Cups = Enumerable.Range(0, 3).Select(i => Item<CatsHealingTea>("Cup" + i, tea.transform, i * 1.2f - 1.2f, 0, -0.1f)).ToArray();
        Fill(S(Mom, "_moveBool", "walk", "_hideWp", Obj("MomOut", null, 12, -1).transform, "_dryingPosition", momIn, "_teaPosition", momIn,
            "_basketwithHats", hatsBasket, "_basketWithTowel", towels, "_tea", tea));
        // Set returns the towel, so the same line hands the towel its sprite and then makes that
        // sprite fully transparent.
        foreach (var towel in Towels)
            Set(towel, "_sprite", towel.GetComponent<tk2dSprite>()).GetComponent<tk2dSprite>().SetAlpha(0);
        hatsBasket.SetActive(false);
        towels.SetActive(false);
        tea.SetActive(false);

        Hats = new CatsHealingHats[3];
        Cats = new CatsHealingCatsToSleepCat[3];
        Beds = new CatsHealingCatsToSleepBed[3];
        Noses = new SpriteRenderer[3];
        Hair = new GameObject[3];
        Animators = new Animator[3];
        var towelCats = new CatsHealingTowelsCat[3];
        var teaCats = new CatsHealingTeaCat[3];
        for (var i = 0; i < 3; i++)
        {
            // Cats stand at x = -6, -3 and 0 (i * 3 - 6) at y -2, and the beds below use the same
            // x at y 2.
            var cat = Obj("Cat" + i, null, i * 3 - 6, -2);
            // This one collider starts disabled and, with the UI item below, is shared by the
            // towel and tea components on the same cat.
            var collider = cat.AddComponent<BoxCollider>();
            collider.enabled = false;
            var ui = cat.AddComponent<tk2dUIItem>();
            Animators[i] = cat.AddComponent<Animator>();
            Add<tk2dSprite>("Body", cat.transform);
            Noses[i] = Add<SpriteRenderer>("Nose", cat.transform);
            Noses[i].color = new Color(1, 0.6f, 0.6f, 0.9f);
            // All three per-cat step components start disabled through Off.
            towelCats[i] = Off(Fill(S(cat.AddComponent<CatsHealingTowelsCat>(), "_collider", collider, "_uiItem", ui, "_animator", Animators[i])));
            teaCats[i] = Off(Fill(S(cat.AddComponent<CatsHealingTeaCat>(), "_collider", collider, "_uiItem", ui, "_nose", Noses[i])));
            Cats[i] = Off(S(cat.AddComponent<CatsHealingCatsToSleepCat>(), "uiItem", ui, "_idCat", i, "_char", cat.AddComponent<CharactersAlphaController>()));
            Hair[i] = Obj("Hair", cat.transform, 0, 1);
            Hair[i].SetActive(false);
            // Each hat gets its cat's Hair object, which starts inactive under the cat one unit
            // up.
            Hats[i] = S(Item<CatsHealingHats>("Hat", cat.transform, 0, 1, -1), "_hair", Hair[i]);

            var bed = Obj("Bed" + i, null, i * 3 - 6, 2);
            bed.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
            var sleeping = Obj("Sleeping", bed.transform).AddComponent<CharactersAlphaController>();
            Add<tk2dSprite>("Cat", sleeping.transform).SetAlpha(0);
            Beds[i] = Off(S(bed.AddComponent<CatsHealingCatsToSleepBed>(), "_collider", bed.GetComponent<BoxCollider>(),
                "_uiItem", bed.AddComponent<tk2dUIItem>(), "_idCat", 2 - i, "_char", sleeping));
        }

        SleepGhost = Obj("SleepGhost").transform;
        SleepGhost.gameObject.SetActive(false);
        Day = Add<tk2dSprite>("Day", null, 0, 0, 5);
        Stars = Add<tk2dSprite>("Stars", null, 0, 0, 4);
        // Day sits at z 5, Stars at z 4 and Dark at z -5; Stars and Dark start transparent.
        Dark = Add<tk2dSprite>("Dark", null, 0, 0, -5);
        Stars.SetAlpha(0);
        Dark.SetAlpha(0);
        var steps = Obj("Steps");
        // One Steps object carries every step component, and these sleep and dark instances end
        // both configurations below.
        var sleep = S(steps.AddComponent<CatsHealingDiseaseStepCatsToSleep>(), "_beds", Beds, "_cats", Cats, "_ghost", SleepGhost);
        var dark = S(steps.AddComponent<CatHealingGettingDark>(), "_cameraPos", Obj("NightView", null, -3, 2, -10).transform,
            "_spriteToopacity", new[] { Day }, "_spritesToShow", new[] { Stars }, "_spriteDark", Dark);
        // The main configuration runs take off hats, dry, tea, drink tea, sleep and getting dark.
        // The skip configuration replaces the first four with one CatsHealingSkipSteps that gets
        // the hat objects to disable, the hair to enable, and the animators and noses.
        S(game, "_diseaseConfig", Config(
                S(steps.AddComponent<CatsHealingDiseaseStepTakeOffHats>(), "_hats", Hats, "_mom", Mom, "_basket", Basket),
                S(steps.AddComponent<CatsHealingDeseaseStepDryCats>(), "_towels", Towels, "_mom", Mom, "_cats", towelCats),
                S(steps.AddComponent<CatsHealingDeseaseStepTea>(), "_tea", Cups, "_mom", Mom, "_cats", teaCats),
                S(steps.AddComponent<CatsHealingDrinkTea>(), "_animators", Animators, "_noses", Noses), sleep, dark),
            "_diseaseSkipSteps", Config(S(steps.AddComponent<CatsHealingSkipSteps>(), "_objectToDisable", Hats.Select(h => h.gameObject).ToArray(),
                "_objectsToEnable", Hair, "_animator", Animators, "_noses", Noses), sleep, dark));
    }
}
