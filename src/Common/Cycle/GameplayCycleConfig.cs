/*
 * Pairs one character with one disease in a cycle, along with its content type and the progress
 * flags the game changes at runtime. Setting Healed to true also raises JustHealed, which stays
 * set until a caller clears it. Setting Healed to false leaves JustHealed as it is.
 */
using Common.Configs;
using UnityEngine;

namespace Common.Cycle
{
    public class GameplayCycleConfig
    {
        [SerializeField] private CharacterID _character;
        [SerializeField] private DiseaseID _disease;
        
        private bool _healed = false;
        public bool Healed
        {
            get => _healed;
            set
            {
                _healed = value;
                // JustHealed marks a fresh heal for whoever reads it. Nothing in this class ever
                // resets it.
                if (value)
                    _justHealed = true;
            }
        }

        private bool _justHealed = false;
        public bool JustHealed
        {
            get => _justHealed;
            set => _justHealed = value;
        }

        private bool _declineHealing = false;
        public bool DeclineHealing
        {
            get => _declineHealing;
            set => _declineHealing = value;
        }

        /// <summary>
        /// This class only stores the flag. GameplayCycleDeclineHealingStateReset clears it
        /// together with DeclineHealing.
        /// </summary>
        private bool _declineHealingStateShowed = false;
        public bool DeclineHealingStateShowed
        {
            get => _declineHealingStateShowed;
            set => _declineHealingStateShowed = value;
        }
        
        private ContentType _contentType;

        public GameplayCycleConfig(CharacterID character, DiseaseID disease, ContentType contentType)
        {
            _disease = disease;
            _character = character;
            _contentType = contentType;
        }


        public CharacterID Character => _character;
        public DiseaseID Disease => _disease;
        public ContentType ContentType => _contentType;
    }

    
}
