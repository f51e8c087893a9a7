/*
 * Turns the first touch of each frame into fruit pops. A touch that starts on a fruit pops it with
 * a random cut. A drag records where the finger first met a fruit, and when the finger is over
 * that fruit at a different point on a later frame, it pops the fruit along the swipe direction.
 * Fruits already popped while the finger stays on them are remembered so they aren't popped twice.
 * All tracking clears when the finger leaves fruits or lifts. Update calls only MobileInput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Games.FruitNinja
{
    public class FruitNinjaSwypeController : MonoBehaviour
    {
        [Zenject.Inject (Id = "MainCamera")]
        private tk2dCamera _mainCamera;
        private List<FruitNinjaSwypeData> _swypeData = new List<FruitNinjaSwypeData>();
        private List<FruitNinjaBaseFruit> _popedFruites = new List<FruitNinjaBaseFruit>();

        #region .:Methods:.
        private void Update()
        {
            MobileInput();
        }
        private void StandaloneInput()
        {
            var ray = _mainCamera.ScreenCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The result is ignored: on a miss, hit keeps its default value with a null collider,
            // which the next check relies on.
            Physics.Raycast(ray, out hit);
            if (hit.collider == null)
            {
                FruitesFoundOnCurrentUpdate(ray.origin, null);
                return;
            }
            var fruit = hit.collider.GetComponent<FruitNinjaBaseFruit>();
            if (fruit == null)
            {
                FruitesFoundOnCurrentUpdate(ray.origin, null);
                return;
            }

            FruitesFoundOnCurrentUpdate(ray.origin, new List<FruitNinjaBaseFruit> { fruit });
        }
        private void MobileInput()
        {
            if (Input.touchCount == 0)
            {
                // A zero position with a null list only clears the tracking.
                FruitesFoundOnCurrentUpdate(Vector2.zero, null);
                return;
            }
            var touch = Input.touches.First();
            if (touch.phase == TouchPhase.Ended)
            {
                FruitesFoundOnCurrentUpdate(Vector2.zero, null);
                return;
            }

            var ray = _mainCamera.ScreenCamera.ScreenPointToRay(touch.position);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.collider == null)
            {
                FruitesFoundOnCurrentUpdate(ray.origin, null);
                return;
            }
            var fruit = hit.collider.GetComponent<FruitNinjaBaseFruit>();
            if (fruit == null)
            {
                FruitesFoundOnCurrentUpdate(ray.origin, null);
                return;
            }
            if (touch.phase == TouchPhase.Began)
            {
                // A touch that starts on a fruit pops it at once with a random cut; the null list
                // then clears any swipe tracking.
                fruit.PopFruit();
                FruitesFoundOnCurrentUpdate(ray.origin, null);
                return;
            }
            //Move
            FruitesFoundOnCurrentUpdate(ray.origin, new List<FruitNinjaBaseFruit> { fruit });
        }
        private void PopFoundedFruites()
        {
            _swypeData.ForEach(obj => obj.DetectedFruit.PopFruit());
            _swypeData.Clear();
        }
        private void FruitesFoundOnCurrentUpdate(Vector2 currentFingerPos, List<FruitNinjaBaseFruit> fruits)
        {
            // No fruit under the finger ends the swipe, so both the pending fruits and the popped
            // memory are dropped.
            if (fruits.IsNullOrEmpty())
            {
                _swypeData.Clear();
                _popedFruites.Clear();
                return;
            }
            // Forget popped fruits the finger has left, then remove still-remembered ones from
            // this frame's hits so they can't pop again while the finger stays on them.
            _popedFruites.RemoveAll((obj) => fruits.All(fruit => fruit != obj));
            fruits.RemoveAll(obj => _popedFruites.Contains(obj));

            // Keep only tracked fruits that are still under the finger, then start tracking new
            // ones at the current position.
            _swypeData = _swypeData.Where(oldFoundedFruit => fruits.Contains(oldFoundedFruit.DetectedFruit)).ToList();
            var newFruites = fruits.Where(newFruit => _swypeData.All(oldFruit => oldFruit.DetectedFruit != newFruit)).ToList();
            newFruites.ForEach(newFruit => _swypeData.Add(new FruitNinjaSwypeData
            {
                DetectedFruit = newFruit,
                FruitDetectedPos = currentFingerPos,
            }));
            // A tracked fruit pops once the finger is away from where it first saw the fruit, so
            // fruits added this frame wait. The test is exact Vector2 equality.
            var fruitsMustBePop = _swypeData.Where(fruit => fruit.FruitDetectedPos != currentFingerPos).ToList();
            fruitsMustBePop.ForEach(fruit =>
            {
                // Swipe direction measured from the x axis, folded into 0 to 180. Example: a move
                // from (0,0) to (-1,-1) gives -135, which is stored as 45.
                var angle = Vector3.SignedAngle(Vector3.right, currentFingerPos - fruit.FruitDetectedPos, Vector3.forward);
                angle = angle < 0 ? angle + 180 : angle;
                Debug.LogFormat("Pop fruit: {0}", fruit.DetectedFruit.transform.name);
                fruit.DetectedFruit.PopFruit(angle);
                _popedFruites.Add(fruit.DetectedFruit);
            });
            // Popped fruits stop being tracked; _popedFruites now holds them instead.
            _swypeData.RemoveAll(obj => fruitsMustBePop.Any(fruit => fruit.DetectedFruit == obj.DetectedFruit));
        }
        #endregion
    }
}
