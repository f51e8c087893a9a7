/*
 * Spawns ice cubes on a timer. Init builds one pool per prefab, and StartSpawn repeats SpawnLoop
 * every _spawnTimer seconds until StopSpawn is called. Each cube starts at a random x between the
 * side anchors at the top and falls straight down to the bottom anchor, then goes back to its
 * pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Common.IceCollect
{
	public class IceCollectIceSpawner : MonoBehaviour
	{
		[Inject] private DiContainer _diContainer;

		[SerializeField] private float _spawnTimer;

		[SerializeField] private tk2dCameraAnchor _leftspawnPos;
		[SerializeField] private tk2dCameraAnchor _rightSpawnPos;
		[SerializeField] private tk2dCameraAnchor _topPos;
		[SerializeField] private tk2dCameraAnchor _bottomPos;

		private List<IceCollectIceController> _iceCubesPrefabs;
		private List<GenericPool<IceCollectIceController>> _iceCubesPools;

		public void Init(List<IceCollectIceController> iceCubesPrefabs)
		{
			_iceCubesPrefabs = iceCubesPrefabs;

			_iceCubesPools = new List<GenericPool<IceCollectIceController>>();
			_iceCubesPrefabs.ForEach(obj =>
				{
					_iceCubesPools.Add(new GenericPool<IceCollectIceController>(_diContainer, obj.gameObject, 3, transform));
				});
		}

		public void StartSpawn()
		{
			InvokeRepeating("SpawnLoop", _spawnTimer, _spawnTimer);
		}

		public void StopSpawn()
		{
			CancelInvoke("SpawnLoop");
		}

		private void SpawnLoop()
		{
			var cube = GetNewCube();
			var spawnPos = GetSpawnPos();
			var target = new Vector3(spawnPos.x, _bottomPos.transform.position.y, spawnPos.z);

			cube.transform.position = spawnPos;
			// With SetSpeedBased, 5 is a speed in units per second rather than a duration. The
			// collider is turned back on when the tween starts.
			cube.transform.DOMove(target, 5.0f)
				.SetSpeedBased()
				.SetEase(Ease.InCubic)
				.OnStart(cube.Reuse)
				.OnComplete(cube.Release);
		}

		private IceCollectIceController GetNewCube()
		{
			var cubePool = _iceCubesPools.GetRandomItem();
			var cube = cubePool.GetObjectFromPool();
			// The cube remembers its source pool so that Release returns it there.
			cube.Pool = cubePool;

			return cube;
		}

		private Vector3 GetSpawnPos()
		{
			var startPos = _leftspawnPos.transform.position;
			var finishPos = _rightSpawnPos.transform.position;
			// A random t from 0 to 1 picks x between the two side anchors; y and z come from the
			// top anchor.
			return new Vector3(Mathf.Lerp(startPos.x, finishPos.x, Random.Range(0.0f, 1.0f)), _topPos.transform.position.y, _topPos.transform.position.z);
		}
	} 
}
