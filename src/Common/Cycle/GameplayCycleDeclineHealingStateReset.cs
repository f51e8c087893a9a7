/*
 * While enabled, listens for scene loads and skips the first load it sees. On each later load it
 * clears the DeclineHealing and DeclineHealingStateShowed flags on every disease entry of the
 * current cycle. It skips that reset when every unhealed entry is an in-app entry whose healing
 * was declined.
 */
using DefaultNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Common.Cycle
{
    public class GameplayCycleDeclineHealingStateReset : MonoBehaviour
    {
        [Inject] private readonly GameplayCycleHolder _cycleHolder;
        
        private bool _ignoreFirstLevelLoad = true;
        private void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (_ignoreFirstLevelLoad)
            {
                _ignoreFirstLevelLoad = false;
                return;
            }

            var nonHealedDiseases = _cycleHolder.CurrentCycle.DiseaseConfigs.FindAll(obj => obj.Healed == false);
            
            // TrueForAll on an empty list is true, so once every disease is healed the flags are
            // left untouched.
            if (nonHealedDiseases.TrueForAll(obj => obj.ContentType == ContentType.InApp &&
                                                  obj.DeclineHealing)) return;
            
            _cycleHolder.CurrentCycle.DiseaseConfigs.ForEach(obj =>
            {
                obj.DeclineHealing = false;
                obj.DeclineHealingStateShowed = false;
            });
        }
        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneLoaded;
        }
    }
}
