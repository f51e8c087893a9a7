/*
 * Turns a pupil toward a target each frame while enabled, by rotating the parent to face the
 * target and sliding the pupil along the parent's up axis.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PupilController : MonoBehaviour
{
    [SerializeField] private Transform _pupilParent;
    [SerializeField] private Transform _pupil;
    [SerializeField] private float _maxOffset;
    
    [SerializeField] private float _lookCoef = 0.1f;

    [SerializeField] private Transform _target;

    private bool _isEnable;

    public bool IsEnable
    {
        get { return _isEnable; }
        set
        {
            // Turning off recenters the pupil, so it does not stay fixed looking to one side.
            if (!value)
            {
                _pupil.localPosition = Vector3.zero;
            }
            _isEnable = value;
        }
    }

    public void SetTarget(Transform target)
    {
        _target = target;
        _isEnable = true;
    }

    private void Update()
    {
        if (!_isEnable)
        {
            return;
        }

        var direction = _target.position - _pupilParent.position;
        direction.z = 0;
        _pupilParent.up = direction;
        
        // The offset grows with the distance and is capped: a distance of 5 with coefficient 0.1
        // gives 0.5, cut down to the maximum offset if that is smaller.
        _pupil.localPosition = Vector3.up * Mathf.Clamp(direction.magnitude * _lookCoef, 0, _maxOffset); 
    }
}
