/*
 * Finishes the step at once. It plays the fast dry trigger on each listed animator, swaps which
 * objects are shown, and turns each nose black while keeping its current alpha. It then exits the
 * step inside the same StepEnter call.
 */
using System.Collections.Generic;
using Common.Disease;
using UnityEngine;

public class CatsHealingSkipSteps : DiseaseBaseStep
{
    [SerializeField] private List<GameObject> _objectToDisable;
    [SerializeField] private List<GameObject> _objectsToEnable;
    [SerializeField] private List<Animator> _animator;
    [SerializeField] private List<SpriteRenderer> _noses;

    public override void StepEnter()
    {
        base.StepEnter();
        _animator.ForEach(a => a.SetTrigger("dryMystacheFast"));

        _objectToDisable.ForEach(a => a.SetActive(false));
        _objectsToEnable.ForEach(a => a.SetActive(true));
        _noses.ForEach(a =>
        {
            Color color = Color.black;
            color.a = a.color.a;
            a.color = color;
        });
        StepExit();
    }
}
