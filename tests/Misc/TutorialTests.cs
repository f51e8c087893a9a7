/*
 * Checks idle hints: the ghost drag hint in the ingredients game, which appears after two idle
 * seconds on the first visit and after ten on later ones until a touch, and the main menu's voice
 * hints, which play at intervals and never repeat the same line twice in a row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : MiscTest
{
    /// <summary>
    /// The ghost counts as shown while any tk2dSprite named "TutorParent(Clone)" exists.
    /// </summary>
    private static bool Ghost => Object.FindObjectsOfType<tk2dSprite>().Any(s => s.name == "TutorParent(Clone)");

    private static void Touch()
    {
        // One touch at the origin in the Began phase, delivered by a single engine step.
        Input.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began));
        Engine.Step();
    }

    [Fact]
    public void GhostHintComesAfterTwoIdleSecondsOnTheFirstVisitAndTenAfterUntilATouch()
    {
        // StartCollect runs twice in the same test, so the second pass is a later visit; each pass
        // checks 0.1 s before and 0.1 s after the expected delay.
        foreach (var wait in new[] { 2f, 10f })
        {
            StartCollect();
            Engine.Run(wait - 0.1f);
            Assert.False(Ghost);
            Engine.Run(0.2f);
            Assert.True(Ghost);
            Engine.Run(5f);
            Assert.True(Ghost);
            Touch();
            Assert.False(Ghost);
        }
    }

    [Fact]
    public void VoiceHintsComeAfterIdleTimeAndNeverRepeatTwiceInARow()
    {
        Load(LevelId.MainMenu);
        var voice = Find<VoiceStepTutorialController>();
        voice.SetTutorialLines(new List<string> { "v_t_a", "v_t_b", "v_t_c" });
        // Sixty touches, one per step, come before the idle time is measured.
        for (var i = 0; i < 60; i++)
            Touch();
        Engine.Run(1.9f);
        Assert.False(Resolve<SoundManager>().IsPlayedTag("tutorVoice"));
        Engine.Run(60f);
        var lines = Log.Where(l => l.EndsWith("[tutorVoice]")).ToList();
        // Over 60 idle seconds the voice line count must fall between 15 and 20, using more than
        // one distinct line.
        Assert.InRange(lines.Count, 15, 20);
        Assert.True(lines.Distinct().Count() > 1);
        // Zip pairs each line after the first with the line before it, so no two neighbours may be
        // equal.
        Assert.All(lines.Skip(1).Zip(lines), pair => Assert.NotEqual(pair.First, pair.Second));
    }
}
