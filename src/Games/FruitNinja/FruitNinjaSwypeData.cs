/*
 * Pairs a fruit with the 2D finger position recorded when a swipe first reached it. The swipe
 * controller pops the fruit once the finger is at a different position over it.
 */
using UnityEngine;

namespace Games.FruitNinja
{
    public class FruitNinjaSwypeData
    {
        #region .:Fields:.
        private Vector2 _fruitDetectedPos;
        private FruitNinjaBaseFruit _detectedFruit;
        #endregion

        #region .:Properties:.
        public Vector2 FruitDetectedPos
        {
            get
            {
                return _fruitDetectedPos;
            }

            set
            {
                _fruitDetectedPos = value;
            }
        }
        public FruitNinjaBaseFruit DetectedFruit
        {
            get
            {
                return _detectedFruit;
            }

            set
            {
                _detectedFruit = value;
            }
        }
        #endregion
    }
}
