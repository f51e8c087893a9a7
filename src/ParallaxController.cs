using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its layers along x each frame at Speed times each layer's own factor. Init takes the
/// current Speed as the run speed; SpeedMultiplier then sets Speed to that run speed times the
/// multiplier.
/// </summary>
public class ParallaxController : MonoBehaviour
{
    [Serializable]
    public class Layer
    {
        public Transform Transform;
        public float Factor = 1f;
    }

    [SerializeField] private List<Layer> _layers = new List<Layer>();

    private float _runSpeed;

    public float Speed { get; set; }

    public float SpeedMultiplier
    {
        set { Speed = _runSpeed * value; }
    }

    public void Init()
    {
        _runSpeed = Speed;
    }

    private void Update()
    {
        _layers.ForEach(a => a.Transform.position += Vector3.right * (Speed * a.Factor * Time.deltaTime));
    }
}
