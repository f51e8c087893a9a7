// Stand-in for 2D Toolkit's tk2dCameraAnchor: an object placed at a screen anchor (the host places it).
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
}
