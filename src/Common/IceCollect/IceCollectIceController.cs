/*
 * A falling ice cube that hands itself to the ice pack on trigger contact and then disables its
 * collider so it can't be caught twice; Reuse turns the collider back on for its next spawn from
 * the pool.
 */
using UnityEngine;

namespace Common.IceCollect
{
	public class IceCollectIceController : MonoBehaviour
	{
		[SerializeField] private BoxCollider _collider;

		private GenericPool<IceCollectIceController> _myPool;
		public GenericPool<IceCollectIceController> Pool { set { _myPool = value; } }

		public void Release()
		{
			if (_myPool == null)
				return;

			_myPool.ReleaseObject(this);
		}

		public void Reuse()
		{
			_collider.enabled = true;
		}

		private void OnTriggerEnter(Collider other)
		{
			var icePack = other.transform.GetComponent<IceCollectIcePack>();
			if (icePack == null)
				return;

			icePack.AddIceCube(this);
			_collider.enabled = false;
		}
	} 
}
