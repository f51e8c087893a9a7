/*
 * Base class for slice effects, which a cut plays at its angle.
 */
using UnityEngine;

namespace Games.FruitNinja
{
    public abstract class FruitNinjaBaseFruitEffect : MonoBehaviour
    {
        public abstract void PlayEffect(float angle);
        public abstract void Restore();
    }
}
