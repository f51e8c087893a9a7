/*
 * Runs one disease's meta steps one after another. Init prepares the optional character and every
 * meta step. StartHealing plays the optional opening voice and then enters the first step. Each
 * time a step finishes, the head of the list is removed and the next step is entered. After the
 * last step, the optional closing voice plays and OnDeseaseHealed is raised.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using System;

namespace Common.Disease
{
    public class DiseaseConfig : MonoBehaviour
    {
        [Inject] private readonly SoundsChecker _soundManager;

        [InjectOptional] private CharacterSymptomsController _char;
        [SerializeField] private DiseaseID _diseaseId;
        /// <summary>
        /// The list is consumed as healing goes on: each finished step is removed from the front,
        /// so the list is empty once healing completes.
        /// </summary>
        [SerializeField] private List<DiseaseMetaStep> _diseaseSteps;
        [SerializeField] private string _soundBegin;
        [SerializeField] private string _soundEnd;

        public DiseaseID DiseaseId
        {
            get { return _diseaseId; }
        }

        public event Action OnDeseaseHealed;

        public void Init()
        {
            if (_char != null)
            {
                _char.Init ();
                _char.EnableDisease(_diseaseId);
            }
            _diseaseSteps.ForEach(
                obj =>
            {
                obj.Init();
            });
        }

        public void StartHealing()
        {
            if (string.IsNullOrEmpty(_soundBegin))
            {
                // Without an opening voice the first step starts at once; otherwise the step
                // starts in the voice's completion callback.
                _diseaseSteps.First().StepEnter();
                _diseaseSteps.First().OnMetaStepExit += OnStepComplete;
                return;
            }
            _soundManager.PlayVoice(_soundBegin, string.Empty, () =>
            {
                _diseaseSteps.First().StepEnter();
                _diseaseSteps.First().OnMetaStepExit += OnStepComplete;
            });
        }

        private void OnStepComplete(DiseaseMetaStep metaStep)
        {
            // Unsubscribes from the finished head and then removes it. For example, with three
            // steps the count goes 3, 2, 1, 0, and at 0 healing completes. The next step is
            // subscribed before it is entered.
            _diseaseSteps.First().OnMetaStepExit -= OnStepComplete;
            _diseaseSteps.RemoveAt(0);
            if (_diseaseSteps.IsNullOrEmpty())
            {
                if (!string.IsNullOrEmpty(_soundEnd))
                {
                    _soundManager.PlayVoice(_soundEnd, string.Empty, () =>
                    {
                        HealComplete();
                    });
                }
                else
                {
                    HealComplete();    
                }
            }
            else
            {
                Debug.Log("Count: " + _diseaseSteps.Count);
                _diseaseSteps.First().OnMetaStepExit += OnStepComplete;
                _diseaseSteps.First().StepEnter();    
            }
        }

        private void HealComplete()
        {
            if (OnDeseaseHealed != null) OnDeseaseHealed();
        }
    }
}
