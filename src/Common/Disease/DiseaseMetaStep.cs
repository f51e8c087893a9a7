/*
 * Groups base steps that run in parallel. StepEnter subscribes to every step and enters each one,
 * and the group relays the steps' enter and exit events. When every step reports StepCompleted, it
 * unsubscribes and raises OnMetaStepExit. Its two flags let it enter at most once and complete at
 * most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Common.Disease
{


    [Serializable]
    public class DiseaseMetaStep
    {
        [SerializeField] private List<DiseaseBaseStep> _currentSteps;

        private bool _metaStepInProgress;
        private bool _metaStepComplete;

        public event Action<DiseaseMetaStep> OnMetaStepEnter;

        public event Action<DiseaseMetaStep> OnMetaStepExit;

        public event Action<DiseaseBaseStep> OnStepEnter;

        public event Action<DiseaseBaseStep> OnStepExit;

        public virtual void Init()
        {
            _currentSteps.ForEach(
                obj => { obj.Init(); });
        }

        public void StepEnter()
        {
            // Once the group has been entered or completed, later calls are ignored, so it cannot
            // be restarted.
            if (_metaStepInProgress || _metaStepComplete)
            {
                return;
            }

            _metaStepInProgress = true;
            _currentSteps.ForEach(
                obj =>
                {
                    // Inside this class, OnStepEnter is the backing delegate, so this adds only
                    // the handlers present at this moment. Handlers added later are not relayed,
                    // and a null delegate adds nothing. All subscriptions happen before the step's
                    // StepEnter, which raises its enter event synchronously.
                    obj.OnStepEnter += OnStepEnter;
                    obj.OnStepExit += OnOneStepComplete;
                    obj.StepEnter();
                });
            OnMetaStepEnter?.Invoke(this);
        }

        private void OnOneStepComplete(DiseaseBaseStep baseStep)
        {
            if (_metaStepComplete)
            {
                return;
            }

            OnStepExit?.Invoke(baseStep);
            // For example, with two steps, the first exit is only relayed, and the second exit
            // finds all steps completed and calls StepExit.
            if (_currentSteps.TrueForAll(obj => obj.StepCompleted))
            {
                StepExit();
            }
        }

        private void StepExit()
        {
            if (_metaStepComplete)
            {
                return;
            }

            _metaStepInProgress = false;
            _metaStepComplete = true;
            _currentSteps.ForEach(obj =>
            {
                obj.OnStepEnter -= OnStepEnter;
                obj.OnStepExit -= OnOneStepComplete;
            });
            OnMetaStepExit?.Invoke(this);
        }
    }
}
