/*
 * Runs the tooth-removal minigame. InitGame tints the cheeks for the current character. It then
 * resets every tooth and freezes one random tooth that has a freeze object. StartGame sets the
 * tutorial voice line and starts the forceps sweep. The forceps call EndGame after the frozen
 * tooth's third successful grab.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Zenject;
using Common.Cycle;

namespace Common.ToothRemover
{
    public class ToothRemoverGameController : BaseHealingMinigameController
    {
        [Inject] private readonly GameplayCycleHolder _cycleHolder;
        [Inject] private readonly VoiceStepTutorialController _voiceStepTutorial;

        [SerializeField] private List<tk2dBaseSprite> _cheeks;

        [SerializeField] private ToothRemoverForcepsController _forcepsController;
        [SerializeField] private List<ToothRemoverToothController> _tooths;
        private ToothRemoverToothController _frozenTooth;

        /// <summary>
        /// Read by the forceps to pick the nearest tooth to grab.
        /// </summary>
        public List<ToothRemoverToothController> Tooths { get { return _tooths; } }

        /// <summary>
        /// Cheek tint per character; any character not listed gets white.
        /// </summary>
        Dictionary<CharacterID, Color> _charactersCheeksColors = new Dictionary<CharacterID, Color>() {
            { CharacterID.Cupcake, new Color32(231, 168, 204, 255) },
            { CharacterID.Gonya, new Color32(255, 255, 255, 255) },
            { CharacterID.Sazhik, new Color32(0, 0, 0, 255) },
            { CharacterID.Noodik, new Color32(141, 159, 167, 255) },
            { CharacterID.Shurup, new Color32(224, 47, 54, 255) }
        };

        public override void InitGame()
        {
            // Cheeks and the frozen tooth are set up before the base initialisation runs.
            ColorCheeks();
            GenerateIllTooth();
            base.InitGame();
        }

        public override void StartGame()
        {
            _voiceStepTutorial.SetTutorialLines(new List<string>() { "v_t_toothGame_use" });
            _forcepsController.StartMove();

            base.StartGame();
        }

        private void ColorCheeks()
        {
            Color cheeksColor = Color.white;

            if (_charactersCheeksColors.ContainsKey(_cycleHolder.CurrentCycle.CurrentCharacter))
            {
                cheeksColor = _charactersCheeksColors[_cycleHolder.CurrentCycle.CurrentCharacter];
            }

            _cheeks.ForEach(obj => {
                obj.color = cheeksColor;
            });
        }

        private void GenerateIllTooth()
        {
            // Init hides every freeze object first, so only the tooth chosen below shows one.
            _tooths.ForEach(obj => {
                obj.Init();
            });

            // Only teeth with a freeze object are candidates, since Freeze does nothing without
            // one.
            _frozenTooth = _tooths.FindAll(obj => obj.CanFreeze).GetRandomItem();
            _frozenTooth.Freeze();
        }

        /// <summary>
        /// Plays the departure voice and swaps the tutorial line before base end-of-game handling.
        /// </summary>
        public override void EndGame()
        {
            _soundManager.PlayVoice("v_t_toothGame_away");
            _voiceStepTutorial.SetTutorialLines(new List<string>() { "v_t_toothGame_away" });

            base.EndGame();
        }
    }
}
