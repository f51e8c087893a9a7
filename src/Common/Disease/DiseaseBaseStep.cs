/*
 * Gives each healing step a lifecycle. StepEnter sets StepInProgress, raises OnStepEnter and
 * starts the enter coroutine. StepExit starts the exit coroutine, which waits for the end of the
 * frame and then marks the step completed and raises OnStepExit. Subclasses customise a step
 * through Init and the coroutines.
 */
using System;
using System.Collections;
using Zenject;
using UnityEngine;

namespace Common.Disease
{
    public class DiseaseBaseStep : MonoBehaviour
    {
        [Inject] protected readonly SoundsChecker _soundManager;
        
        [NonSerialized]
        public bool StepInProgress;

        [NonSerialized]
        public bool StepCompleted;

        public event Action<DiseaseBaseStep> OnStepEnter;

        public event Action<DiseaseBaseStep> OnStepExit;

        protected virtual IEnumerator StepEnterCoroutine()
        {
            yield return new WaitForEndOfFrame();
        }

        protected virtual IEnumerator StepExitCoroutine()
        {
            yield return new WaitForEndOfFrame();
            // Makes exit idempotent: if StepExit runs twice, the second coroutine finds
            // StepCompleted already set and raises no second OnStepExit.
            if (StepCompleted)
            {
                yield break;
            }
            StepInProgress = false;
            StepCompleted = true;
            OnStepExit?.Invoke(this);
        }

        public virtual void Init()
        {
        }

        public virtual void StepEnter()
        {
            StepInProgress = true;
            OnStepEnter?.Invoke(this);
            // The coroutine is started by its name string, and Unity resolves that name to the
            // virtual method, so a subclass override is the one that runs.
            StartCoroutine("StepEnterCoroutine");
        }

        protected virtual void StepExit()
        {
            StartCoroutine("StepExitCoroutine");
        }
    }
}
