/*
 * Slice effect that turns an optional particle system to the cut angle around z and plays it.
 * Without a particle system it does nothing, and Restore has nothing to reset.
 */
using UnityEngine;

namespace Games.FruitNinja
{
    public class FruitNinjaSimpleEffectLaucher : FruitNinjaBaseFruitEffect
    {
        #region .:Inspector-Fields:.
        [SerializeField]
        private ParticleSystem _sliceEffect;
        #endregion

        public override void PlayEffect(float angle)
        {
            if (_sliceEffect != null)
            {
                _sliceEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                _sliceEffect.Play();
            }
        }
        public override void Restore()
        {
            return;
        }
    }
}
