/*
 * Holds an inspector-assigned list of runner animation controllers and has no behaviour of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Animation.Debuging
{
    public class RunnerTestAnimation : MonoBehaviour
    {
        [SerializeField] private List<RunnerCharacterAnimationController> _chars;
    }
}
