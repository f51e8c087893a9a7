/*
 * Launches pooled fruit on a timer for the fruit-ninja game. Init keeps only the prefabs whose
 * product the current cycle needs and builds one pool of size 10 for each of them. StartLaucher
 * then fires a launch every _lauchTime seconds until StopLaucher is called. Each launch takes a
 * random pool, places the fruit at a random x along the bottom area and kicks it upward with an
 * impulse.
 */
using System.Collections.Generic;
using UnityEngine;

using Common.Cycle;

using Zenject;

namespace Games.FruitNinja
{
	public class FruitNinjaFruitLaucher : MonoBehaviour
	{
		[Inject]
		private DiContainer _diContainer;
		[Inject]
		private GameplayCycleHolder _cycleHolder;

		[SerializeField]
		private FruitNinjaGameController _gameController;
		[SerializeField]
		private List<FruitNinjaBaseFruit> _fruitPrefabs;
		[SerializeField]
		private BoxCollider _topAreaBoxCollider;
		[SerializeField]
		private BoxCollider _bottomAreaBoxCollider;
		[SerializeField]
		private Transform _cupMidPoint;
		[SerializeField]
		private Transform _fruitPoolParent;

		private List<GenericPool<FruitNinjaBaseFruit>> _fruitPools = new List<GenericPool<FruitNinjaBaseFruit>>();

		[SerializeField]
		private float _lauchTime = 1f;

		public void Init()
		{
			_fruitPrefabs = _fruitPrefabs.FindAll(delegate(FruitNinjaBaseFruit obj)
			{
				return _cycleHolder.CurrentCycle.ProductsToCollect.Contains(obj.ProductId);
			});

			_fruitPrefabs.ForEach(delegate (FruitNinjaBaseFruit obj)
			{
				_fruitPools.Add(new GenericPool<FruitNinjaBaseFruit>(_diContainer, obj.gameObject, 10, _fruitPoolParent));
			});
		}

		public void StartLaucher()
		{
			InvokeRepeating("LauchFruitByRigidbody", _lauchTime, _lauchTime);
		}

		public void StopLaucher()
		{
			CancelInvoke("LauchFruitByRigidbody");
		}

		private void LauchFruitByRigidbody()
		{ 
			Vector3 begin = _bottomAreaBoxCollider.transform.position;
			// For a width of 8, the offset is 4 minus a value in [0, 8], so x lands within ±4 of
			// the area's centre.
			begin.x += _bottomAreaBoxCollider.size.x / 2f - Random.Range(0f, _bottomAreaBoxCollider.size.x);
			// Integer Random.Range excludes 10, so z shifts by one of -4.0 through 3.6 in steps of
			// 0.4.
			begin.z += Random.Range(-10, 10) * 0.4f;

			Vector3 end = _topAreaBoxCollider.transform.position;
			end.y += _topAreaBoxCollider.size.y / 2f - Random.Range(0f, _topAreaBoxCollider.size.y);
			end.x += _topAreaBoxCollider.size.x / 2f - Random.Range(0f, _topAreaBoxCollider.size.x);

			GenericPool<FruitNinjaBaseFruit> pool = _fruitPools.GetRandomItem();
			FruitNinjaBaseFruit fruitClone = pool.GetObjectFromPool();
			fruitClone.ReleasePool = pool;
			fruitClone.CupMidPoint = _cupMidPoint;

			// The sideways push points toward the bottom area's centre, so fruit from either side
			// drifts inward; the upward component is 15 to 16.
			Vector3 lauchForce = new Vector3(Random.Range(0f, 2f) * Mathf.Sign(_bottomAreaBoxCollider.transform.position.x - begin.x), Random.Range(15f, 16f), 0f);

			// Velocities are zeroed so the fruit starts from rest before the impulse is added.
			fruitClone.Rigidbody.velocity = Vector3.zero;
			fruitClone.Rigidbody.angularVelocity = Vector3.zero;
			fruitClone.transform.position = begin;
			fruitClone.GameController = _gameController;
			fruitClone.Rigidbody.AddForce(lauchForce, ForceMode.Impulse);
		}
	}
}
