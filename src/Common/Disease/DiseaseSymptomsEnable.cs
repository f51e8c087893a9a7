/*
 * A step that turns on a disease on a character during Init. When entered, it asks to exit at
 * once, so it finishes one frame later through the base exit coroutine.
 */
using UnityEngine;

namespace Common.Disease
{
    public class DiseaseSymptomsEnable : DiseaseBaseStep
    {
        [SerializeField] private CharacterSymptomsController _character;
        [SerializeField] private DiseaseID _disease;

        public override void Init()
        {
            _character.EnableDisease(_disease);
        }

        public override void StepEnter()
        {
            base.StepEnter();
            StepExit();
        }
    }
}
