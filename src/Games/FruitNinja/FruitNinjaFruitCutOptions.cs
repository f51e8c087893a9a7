/*
 * One piece of a cut fruit. Lauch hands the sprites to the rigidbody and throws it; Restore
 * freezes the piece and moves it back to its origin for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.FruitNinja
{
    public class FruitNinjaFruitCutOptions : MonoBehaviour
    {
        #region .:Inspector-Fields:.
        [SerializeField]
        private Rigidbody _rigidbody;
        [SerializeField]
        private Vector3 _lauchForce;
        [SerializeField]
        private List<Transform> _mySprites;
        #endregion

        #region .:Methods:.
        public void Lauch(Vector3 originVelocity)
        {
            // The sprites are reparented under the rigidbody so they move with the thrown piece.
            _mySprites.ForEach(obj => obj.SetParent(_rigidbody.transform));
            _rigidbody.isKinematic = false;
            // Clearing leftover motion first makes every launch start from rest.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            // The launch force is rotated into this piece's orientation and the fruit's velocity
            // is added. Example: force (2,0,0) with a 90-degree z rotation and velocity (0,1,0)
            // gives an impulse of (0,3,0).
            _rigidbody.AddForce((transform.rotation * _lauchForce) + originVelocity, ForceMode.Impulse);
        }
        public void Restore()
        {
            // Kinematic first, so physics stops moving the piece while it is placed back at the
            // origin.
            _rigidbody.isKinematic = true;
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            _rigidbody.transform.localPosition = Vector3.zero;
            transform.localPosition = Vector3.zero;
        }
        #endregion
    }
}
