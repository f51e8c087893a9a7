/*
 * Moves the ointment stick for three seconds along a Catmull-Rom path through the local positions
 * of the _path points, then ends healing. The scale step resizes only the stick, to the parent's
 * local scale.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class OintmentInstrument : DiseaseBaseInstrument
{
    [SerializeField]
    private Transform _stick;
    [SerializeField]
    private List<Transform> _path;



    protected override void SetRelativelyScaleOne(float time)
    {
        _stick.DOScale(transform.parent.localScale, time);
    }

    protected override void StartHealing(DiseaseBaseInstrumentTarget target)
    {
        var path = new List<Vector3>();
        // These local positions become the stick's local path, so the path points need to share
        // the stick's parent.
        _path.ForEach(a => path.Add(a.localPosition));
        _soundManager.PlaySfx("d_swoosh");
        _stick.DOLocalPath(path.ToArray(), 3f, PathType.CatmullRom,PathMode.Ignore).OnComplete(EndHealing);
    }
}
