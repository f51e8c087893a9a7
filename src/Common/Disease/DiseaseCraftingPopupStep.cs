/*
 * Shows a healing minigame as one disease step. Init creates the minigame through the container,
 * prepares it and keeps it hidden. Entering the step shows the minigame, starts it and exits the
 * step when the game raises OnGameEnd.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.Disease
{
    public class DiseaseCraftingPopupStep : DiseaseBaseStep
    {
        [SerializeField] private BaseHealingMinigameController _craftingWindow;

        [Inject]
        protected readonly DiContainer _diContainer;

        public override void Init()
        {
            base.Init();

            // Creating it through the container fills its injected fields, and the field then
            // refers to this new copy in place of the prefab.
            _craftingWindow = _diContainer.InstantiatePrefabForComponent<BaseHealingMinigameController>(_craftingWindow);
            _craftingWindow.transform.position = Vector3.forward * -50;
            _craftingWindow.InitGame();
            _craftingWindow.gameObject.SetActive(false);
        }

        public override void StepEnter()
        {
            base.StepEnter();

            _craftingWindow.gameObject.SetActive(true);
            _craftingWindow.OnGameEnd += StepExit;
            _craftingWindow.StartGame();
        }

        protected override void StepExit()
        {
            // The handler is removed on exit so that entering the step again does not add a second
            // StepExit call.
            _craftingWindow.OnGameEnd -= StepExit;
            base.StepExit();
        }
    }
}
