/*
 * A healing step run as a coroutine: every cat plays the drink animation, a gulp sound follows one
 * second later, the noses fade toward black over one second, and the step exits 1.3 seconds after
 * the fade starts.
 */
using System.Collections.Generic;
using Common.Disease;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatsHealingDrinkTea : DiseaseBaseStep
{
    [Inject]
    private SoundManager _soundManager;

    [SerializeField]
    private List<Animator> _animators;
    [SerializeField]
    private List<SpriteRenderer> _noses;
    protected override System.Collections.IEnumerator StepEnterCoroutine()
    {
        _animators.ForEach(a=> a.SetTrigger("drink"));
        yield return new WaitForSeconds(1);
        _soundManager.PlaySfx("d_gulp", string.Empty, null);
        yield return new WaitForSeconds(1);
        var prevColor = _noses[0].color;
        // Every nose lerps from the first nose's color, so all noses fade from that one shared
        // start color.
        DOTween.To(x => _noses.ForEach(a=> a.color = Color.Lerp(prevColor, Color.black, x)), 0f, 1, 1);
        yield return new WaitForSeconds(1.3f);
        StepExit();
    }
}
