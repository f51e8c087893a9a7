// Stand-in for 2D Toolkit's tk2dUITouch: one touch (or the mouse) in screen pixels.
using UnityEngine;

public struct tk2dUITouch
{
    public tk2dUITouch(TouchPhase phase, int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
        this.phase = phase;
        this.fingerId = fingerId;
        this.position = position;
        this.deltaPosition = deltaPosition;
        this.deltaTime = deltaTime;
    }

    public TouchPhase phase { get; }
    public int fingerId { get; }
    public Vector2 position { get; }
    public Vector2 deltaPosition { get; }
    public float deltaTime { get; }
}
