/*
 * A button that, when enabled with an injected main camera, reparents itself under that camera at
 * local position (0, 0, 10) so it stays on screen. Its action forwards to the game controller's
 * ChangeLine.
 */
using UnityEngine;
using Zenject;

namespace Games.GoToPatientRunner
{
    public class GoToPatientRunnerChangeLineButton : AbstractButton
    {
        [InjectOptional(Id = "MainCamera")]
        private tk2dCamera _mainCamera;
        [SerializeField] private GoToPatientRunnerGameController _gameController;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_mainCamera == null)
            {
                return;
            }
            transform.SetParent(_mainCamera.transform);
            transform.localPosition = new Vector3(0, 0, 10);
        }

        protected override void ButtonAction()
        {
            _gameController.ChangeLine();
        }
    }
}
