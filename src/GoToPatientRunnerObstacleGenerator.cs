/*
 * Keeps a rolling queue of obstacles along the run. After Init builds one pool per prefab and
 * StartObstacleGeneration is called, Update places the first obstacle beyond the screen edge. It
 * adds a new obstacle whenever the last one comes within the camera's half-width, and releases the
 * oldest once it is more than the generation distance behind. Obstacles are spaced by that
 * distance along x in the run direction, on random lines. Other runner code walks the queue with
 * GetNextObstacle and reads GetLastObstaclePos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Games.GoToPatientRunner;

public class GoToPatientRunnerObstacleGenerator : MonoBehaviour
{
	private tk2dCamera _mainCamera;

	private List<Transform> _lines;
	private List<GoToPatientRunnerObstacleController> _obstaclePrefabs;
	private List<GenericPool<GoToPatientRunnerObstacleController>> _pooledObstacles = new List<GenericPool<GoToPatientRunnerObstacleController>>();

	private List<GoToPatientRunnerObstacleController> _generatedObstacles = new List<GoToPatientRunnerObstacleController>();
	public List<GoToPatientRunnerObstacleController> GeneratedObstacles { get { return _generatedObstacles; } }

	private bool _isForwardRunner;

	private float _obstacleGenerationDistance;

	private bool _isInited;
	private bool _isGenerationStarted;

	public void Init(DiContainer container, List<GoToPatientRunnerObstacleController> obstaclePrefabs, List<Transform> lines, bool forwardRunner, tk2dCamera mainCamera, float obstacleGenerationDistance)
	{
		_lines = lines;
		_mainCamera = mainCamera;
		_isForwardRunner = forwardRunner;
		_obstaclePrefabs = obstaclePrefabs;
		_obstacleGenerationDistance = obstacleGenerationDistance;

		_obstaclePrefabs.ForEach(obj =>
		{
			_pooledObstacles.Add(new GenericPool<GoToPatientRunnerObstacleController>(container, obj.gameObject, 3, transform));
		});

		_isInited = true;
	}

	public void StartObstacleGeneration()
	{
		_isGenerationStarted = true;
	}

	public void StopObstacleGeneration()
	{
		_isGenerationStarted = false;
	}

	private void GenerateFirstObstacle()
	{
		GenerateObstacle();
	}

	public Vector3 GetLastObstaclePos()
	{
		// Expects at least one generated obstacle. For a jump-over obstacle it returns the point
		// beyond the obstacle.
		var lastObstacle = _generatedObstacles.Last();
		if (lastObstacle is GoToPatientRunnerObstacleJumpOverController)
			return (lastObstacle as GoToPatientRunnerObstacleJumpOverController).AfterObstacleStopPoint.position;
		return lastObstacle.StopPoint.position;
	}

	public GoToPatientRunnerObstacleController GetNextObstacle(GoToPatientRunnerObstacleController currentObstacle)
	{
		// A null current obstacle starts at -1, so the first obstacle is returned. An obstacle not
		// in the list also gets -1 from FindIndex, and the last obstacle gives null.
		var index = -1;
		if (currentObstacle != null)
			index = _generatedObstacles.FindIndex(obj => obj == currentObstacle);

		if (index + 1 >= _generatedObstacles.Count)
			return null;

		return _generatedObstacles[index + 1];
	}

	public void GenerateObstacle(int count = 1)
	{
		// Shuffles the pools with random sort keys. Within one call each pool is drawn once before
		// any repeats; after that, picks fall back to random pools.
		var orderedPooledObstacles = _pooledObstacles.OrderBy(obj => UnityEngine.Random.Range(0, 1.0f)).ToList();

		for (var i = 0; i < count; i++)
		{
			var obstacleSource = orderedPooledObstacles.IsNullOrEmpty() ? _pooledObstacles.GetRandomItem() : orderedPooledObstacles.RemoveRandomItem();

			var spawnedObstacle = obstacleSource.GetObjectFromPool();
			spawnedObstacle.MyPool = obstacleSource;

			var randomLine = _lines.GetRandomItem();

			if (_generatedObstacles.IsNullOrEmpty())
			{
				// The first obstacle goes at camera x plus half the screen width plus the
				// generation distance, mirrored for a backward run: camera 0, width 10 and
				// distance 4 give x 9, or -9 backward.
				var firstPos = new Vector3(_mainCamera.transform.position.x + (_isForwardRunner ? 1 : -1) * _mainCamera.ScreenExtents.width / 2.0f + (_isForwardRunner ? 1 : -1) * _obstacleGenerationDistance, randomLine.position.y, randomLine.position.z);
				firstPos.y -= 0.5f;
				spawnedObstacle.transform.position = firstPos;
			}
			else
			{
				var newObstaclePos = new Vector3(_generatedObstacles.Last().transform.position.x + (_isForwardRunner ? 1 : -1) * _obstacleGenerationDistance, randomLine.position.y, randomLine.position.z);
				newObstaclePos.y -= 0.5f;
				spawnedObstacle.transform.position = newObstaclePos;
			}
			
			if (!_isForwardRunner)
				spawnedObstacle.Reverce();

			_generatedObstacles.Add(spawnedObstacle);
		}
	}

	void Update() 
	{
		if (!_isInited || !_isGenerationStarted)
			return;

		if (_generatedObstacles.IsNullOrEmpty())
		{
			GenerateFirstObstacle();
			return;
		}

		var firstObstacle = _generatedObstacles.First();
		var lastObst = _generatedObstacles.Last();

		if (_isForwardRunner)
		{
			// Once the oldest obstacle is more than the generation distance past the trailing
			// screen edge, it goes back to its pool. At most one is removed per frame.
			if (firstObstacle.transform.position.x < _mainCamera.transform.position.x - _mainCamera.ScreenExtents.width / 2.0f - _obstacleGenerationDistance)
			{
				firstObstacle.Release();
				_generatedObstacles.RemoveAt(0);
			}

			// At most one obstacle is added per frame, and only while the newest one has not yet
			// passed the camera's leading half-width.
			if (lastObst.transform.position.x < _mainCamera.transform.position.x + _mainCamera.ScreenExtents.width / 2.0f)
			{
				GenerateObstacle(1);
			}
		}
		else
		{
			// Mirror of the forward branch: trailing and leading edges swap sides, so the
			// comparisons flip.
			if (firstObstacle.transform.position.x > _mainCamera.transform.position.x + _mainCamera.ScreenExtents.width / 2.0f + _obstacleGenerationDistance)
			{
				firstObstacle.Release();
				_generatedObstacles.RemoveAt(0);
			}

			if (lastObst.transform.position.x > _mainCamera.transform.position.x - _mainCamera.ScreenExtents.width / 2.0f)
			{
				GenerateObstacle(1);
			}
		}
	}
}
