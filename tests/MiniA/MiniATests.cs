/*
 * Drives the ear check, eye check and ice collect minigames through the crafting step of a room
 * that MiniARoom builds. Each test loads that room, steps engine time and reads private fields by
 * name. It then injects taps, drags or touches and judges the result by the shared Log of played
 * sounds, the progress bar counter text and object positions. Open sets `_step` while the scene
 * loads and returns the running controller. AssertStepEnded reads `_step` again after a win, so
 * Open must run first in every test.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Disease;
using Common.EarCheck;
using Common.EyeCheck;
using Common.IceCollect;
using UnityEngine;
using Xunit;
using static Host;

public class MiniATests : GameTest
{
    /// <summary>
    /// Assigned by the scene factory that Open registers, so it stays null until Load runs that
    /// factory.
    /// </summary>
    private DiseaseCraftingPopupStep _step;

    /// <summary>
    /// Resolved again on every access. The ear check tests ask it which clip is currently playing.
    /// </summary>
    private static SoundManager Sounds => Resolve<SoundManager>();

    /// <summary>
    /// Takes the first AudioSource on the sound manager that is playing the clip named
    /// "music_room". First throws if none is playing, so reading this also proves the room music is
    /// on.
    /// </summary>
    private static float MusicVolume => Sounds.GetComponents<AudioSource>().First(a => a.isPlaying && a.clip.name == "music_room").volume;

    /// <summary>
    /// Private `_counterText` of the progress bar. In the ear check it counts the picks still
    /// needed, going from "3" down to "0".
    /// </summary>
    private static string Counter => ((TMPro.TMP_Text)Get(Find<GUIProgressBarController>(), "_counterText")).text;

    /// <summary>
    /// Loads the room with the given minigame as the step's window and waits until the game is
    /// fully running. A single step must leave the window inactive. It must turn active within 2 s,
    /// sitting below the view (y &lt; -10) while the step is in progress. Within 1 s more the game
    /// must reach InProgress exactly when the window lands at y 0.
    /// </summary>
    private T Open<T>(T prefab) where T : BaseHealingMinigameController
    {
        // The factory must be registered before Load, because it runs during loading and is where
        // `_step` gets its value.
        Engine.RegisterScene(LevelId.ShurupRoom.ToString(), () => _step = MiniARoom.Build(prefab));
        Load(LevelId.ShurupRoom);
        Engine.Step();
        var game = (T)Get(_step, "_craftingWindow");
        Assert.False(game.gameObject.activeSelf);
        RunUntil(() => game.gameObject.activeSelf, 2);
        var window = (Transform)Get(game, "_window");
        Assert.True(_step.StepInProgress && window.localPosition.y < -10);
        // The game is expected to start only once the slide-in has ended, which is why the next
        // line can demand y exactly 0.
        RunUntil(() => game.GameState == GameState.InProgress, 1);
        Assert.Equal(0f, window.localPosition.y);
        return game;
    }

    // The window slid out, the step ended, its disease healed: the room unlocks a product
    private void AssertStepEnded(BaseHealingMinigameController game)
    {
        // StepCompleted comes first. Only after it is the window expected inactive and parked at
        // -15.36, checked to three decimals.
        RunUntil(() => _step.StepCompleted, 3);
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(-15.36f, ((Transform)Get(game, "_window")).localPosition.y, 3);
        // The unlock popup appears some time after completion, so it gets its own wait of up to 3
        // s.
        RunUntil(() => Find<PopupUnlock>() != null, 3);
    }

    [Fact]
    public void EarCheckOpenedByItsStepEndsAfterThreeSoundsArePicked()
    {
        var game = Open(MiniARoom.EarCheck());
        var variants = (List<EarCheckVariant>)Get(game, "_variants");
        // After 0.6 s the loud-animation sprites are fully opaque and the room music is ducked to
        // 0.5. The progress bar sits at y 4 and shows 3.
        Engine.Run(0.6f);
        Assert.All((List<tk2dBaseSprite>)Get(Find<EarCheckLoudAnimation>(), "_loudSprites"), w => Assert.Equal(1f, w.color.a));
        Assert.Equal(0.5f, MusicVolume, 3);
        Assert.Equal(4f, Find<GUIProgressBarController>().transform.position.y, 3);
        Assert.Equal("3", Counter);
        var picked = new List<EarCheckVariant>();
        // `left` is the number of picks still needed after this tap, so the counter must read 2,
        // 1, 0 in turn. Each round waits for whichever variant's clip is playing and taps that
        // variant.
        for (var left = 2; left >= 0; left--)
        {
            RunUntil(() => variants.Any(v => Sounds.IsPlayed(v.AudioClipId)), 3);
            picked.Add(variants.First(v => Sounds.IsPlayed(v.AudioClipId)));
            Tap(picked.Last());
            Assert.Equal(left.ToString(), Counter);
        }
        // Three distinct picks show that no sound already picked was played again.
        Assert.Equal(3, picked.Distinct().Count());
        AssertStepEnded(game);
        Assert.All(picked, v => Assert.Equal(Vector3.zero, v.transform.localScale));
        // At the end every picked variant has shrunk to zero scale, and the progress bar has moved
        // from y 4 to y 7.
        Assert.Equal(7f, Find<GUIProgressBarController>().transform.position.y, 3);
    }

    [Fact]
    public void EyeCheckOpenedByItsStepEndsWhenEveryItemIsDraggedOntoItsPlace()
    {
        var game = Open(MiniARoom.EyeCheck());
        var items = (List<EyeCheckItem>)Get(game, "_items");
        var places = (List<EyeCheckItemPlace>)Get(game, "_places");
        var points = ((List<Transform>)Get(game, "_itemsWPs")).Select(p => p.position).ToList();
        Assert.Contains("Sound: v_eyeCheckGame_begin", Log);
        RunUntil(() => items.All(i => i.Collider.enabled), 2);
        // Every item must stand exactly on one of the `_itemsWPs` points, each on a different one.
        // IndexOf gives -1 for an item off every point, and the filter drops it, which makes the
        // count fall below 3.
        Assert.Equal(3, items.Select(i => points.IndexOf(i.transform.position)).Where(i => i >= 0).Distinct().Count());
        // 2.5 s of idling brings in the tutorial ghost, expected at half transparency.
        Engine.Run(2.5f);
        var ghost = Object.FindObjectsOfType<tk2dSprite>().Single(s => s.name == "Tutorial(Clone)");
        Assert.Equal(0.5f, ghost.color.a);
        foreach (var item in items)
        {
            // Compare pairs a place with an item's id. A correct drop plays the item's tagged
            // voice, turns off its collider and hides the ghost.
            var place = places.First(p => p.Compare(item.ItemId));
            Drag(item, place.transform.position);
            Assert.Contains("Sound: v_eyeCheckGame_" + item.ItemId + " [Healing.EyeCheckGame.ItemVoice]", Log);
            Assert.False(item.Collider.enabled || ghost.gameObject.activeSelf);
            // 0.6 s lets the item finish moving onto the place's `_itemPivot`.
            Engine.Run(0.6f);
            Assert.Equal(((Transform)Get(place, "_itemPivot")).position, item.transform.position);
        }
        AssertStepEnded(game);
    }

    [Fact]
    public void IceCollectOpenedByItsStepEndsWhenThePackHeldUnderTheCubesCatchesEnough()
    {
        var game = Open(MiniARoom.IceCollect());
        var control = Find<IceCollectControlButton>();
        var pack = Find<IceCollectIcePack>();
        var finger = ScreenPoint(control.transform.position);
        // The touch begins on the control button. Later Moved touches steer the pack by their x
        // only.
        Input.SetTouches(new Touch(0, finger, TouchPhase.Began));
        Engine.Step();
        var caught = 0;
        // Every frame the finger x is moved to the lowest enabled cube still above the pack, so
        // the pack waits under the next cube to fall. With no such cube the finger stays where it
        // is. `caught` counts the d_icedrop sounds so far. The loop ends when the game leaves
        // InProgress, within 7 s.
        RunUntil(() =>
        {
            var cube = Object.FindObjectsOfType<IceCollectIceController>().Where(c => c.GetComponent<Collider>().enabled && c.transform.position.y > pack.transform.position.y)
                .OrderBy(c => c.transform.position.y).FirstOrDefault();
            finger.x = cube != null ? ScreenPoint(cube.transform.position).x : finger.x;
            Input.SetTouches(new Touch(0, finger, TouchPhase.Moved));
            caught = Log.Count(l => l == "Sound: d_icedrop");
            return game.GameState != GameState.InProgress;
        }, 7);
        // Exactly three catches win, with the counter going from 3 to 0.
        Assert.Equal(3, caught);
        Assert.Equal("0", Counter);
        // The finger is lifted before the slide-out is awaited.
        Input.SetTouches(new Touch(0, finger, TouchPhase.Ended));
        AssertStepEnded(game);
    }

    [Fact]
    public void EarCheckRefusesAPickWhoseSoundIsNotPlayingAndPlaysTheSoundAgain()
    {
        var game = Open(MiniARoom.EarCheck());
        var variants = (List<EarCheckVariant>)Get(game, "_variants");
        RunUntil(() => variants.Any(v => Sounds.IsPlayed(v.AudioClipId)), 3);
        // Once some variant's clip is playing, `wrong` is the first variant whose clip is not.
        var wrong = variants.First(v => !Sounds.IsPlayed(v.AudioClipId));
        // Baseline for the EarCheck-tagged use voice, so the replays below can be counted.
        var voices = Log.Count(l => l == "Sound: v_t_earCheckGame_use [EarCheck]");
        // A wrong tap plays tap_fail and stops every sound tagged EarCheck at once.
        Tap(wrong);
        Assert.Contains("Sound: tap_fail", Log);
        Assert.False(Sounds.IsPlayedTag("EarCheck"));
        // At 0.3 s the wrong variant is tilted and cannot be tapped. By 1.8 s it is upright and
        // tappable again, and the use voice has played once more on its own.
        Engine.Run(0.3f);
        Assert.NotEqual(0f, wrong.transform.eulerAngles.z);
        Assert.False(wrong.GetComponent<Collider>().enabled);
        Engine.Run(1.5f);
        Assert.Equal(voices + 1, Log.Count(l => l == "Sound: v_t_earCheckGame_use [EarCheck]"));
        Assert.Equal(0f, wrong.transform.eulerAngles.z, 3);
        Assert.True(wrong.GetComponent<Collider>().enabled);
        // A refused pick costs nothing, so the counter still reads 3.
        Assert.Equal("3", Counter);
        // The repeat button plays the use voice again immediately, without a wait.
        Tap(Find<EarCheckRepeatSoundButton>());
        Assert.Equal(voices + 2, Log.Count(l => l == "Sound: v_t_earCheckGame_use [EarCheck]"));
        Assert.Equal(GameState.InProgress, game.GameState);
    }

    [Fact]
    public void EyeCheckRefusesADropOnAnotherPlaceOrBesideItsOwn()
    {
        var game = Open(MiniARoom.EyeCheck());
        var items = (List<EyeCheckItem>)Get(game, "_items");
        var places = (List<EyeCheckItemPlace>)Get(game, "_places");
        RunUntil(() => items.All(i => i.Collider.enabled), 2);
        var item = items[0];
        var origin = item.transform.position;
        var own = places.First(p => p.Compare(item.ItemId));
        // Two bad targets: another item's place, and a point 2.5 units right of the item's own
        // place. Each must play tap_fail and return the item to where it started within 0.4 s. Log
        // is cleared so the second tap_fail check cannot be met by the first.
        foreach (var to in new[] { places.First(p => p != own).transform.position, own.transform.position + Vector3.right * 2.5f })
        {
            Drag(item, to);
            Assert.Contains("Sound: tap_fail", Log);
            Engine.Run(0.4f);
            Assert.Equal(origin, item.transform.position);
            Log.Clear();
        }
        // After both refusals no place is filled and the item can still be dragged, so the correct
        // drop that follows still counts.
        Assert.True(places.All(p => !p.ItemPlaced) && item.DragEnabled);
        Drag(item, own.transform.position);
        Engine.Run(0.6f);
        Assert.True(own.ItemPlaced);
        Assert.Equal(GameState.InProgress, game.GameState);
    }

    [Fact]
    public void IceCollectArrowsMoveThePackWhileHeldUpToTheBorderAndMissedCubesReturnToThePool()
    {
        Open(MiniARoom.IceCollect());
        var pack = Find<IceCollectIcePack>().transform;
        var arrow = Object.FindObjectsOfType<IceCollectArrowButton>().First(a => a.name == "RightArrow");
        var at = ScreenPoint(arrow.transform.position);
        // The right arrow is held for 0.5 s and then released. One second later the pack x must
        // lie between 3 and 4, so it did not keep sliding toward the border.
        Input.SetTouches(new Touch(0, at, TouchPhase.Began));
        Engine.Run(0.5f);
        Input.SetTouches(new Touch(0, at, TouchPhase.Ended));
        Engine.Run(1f);
        Assert.InRange(pack.position.x, 3f, 4f);
        // Held for 8 s, the pack stops at the border, x 8.5. No cube falls into it there and the
        // counter stays 3. The spawner holds all 3 cube instances, inactive ones included, so
        // missed cubes came back to it.
        Input.SetTouches(new Touch(0, at, TouchPhase.Began));
        Engine.Run(8f);
        Assert.Equal(8.5f, pack.position.x, 3);
        Assert.DoesNotContain("Sound: d_icedrop", Log);
        Assert.Equal("3", Counter);
        Assert.Equal(3, Find<IceCollectIceSpawner>().GetComponentsInChildren<IceCollectIceController>(true).Length);
    }
}
