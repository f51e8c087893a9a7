/*
 * Touch button that sends each press to the forceps as a grab attempt; action and release do
 * nothing.
 */
using UnityEngine;

namespace Common.ToothRemover
{
    public class ToothRemoverGrabToothButton : AbstractToucheObject
    {
        [SerializeField] private ToothRemoverForcepsController _forcepsController;

        protected override void Presed()
        {
            _forcepsController.GrabTooth();
        }

        protected override void Action() {}

        protected override void Released() {}
    }
}
