/*
 * A pooled, clickable runner obstacle. It reports its type through OnObstacleClick and gives other
 * runner code a stop point and a run speed factor. It is registered with the tutorial controller
 * while enabled. OvercomeObstacle marks it avoided and calls back at once; subclasses can override
 * that and the empty animation hooks. For a reversed run, Reverce mirrors the stop point across
 * the obstacle.
 */
using System;
using UnityEngine;
using Zenject;

namespace Games.GoToPatientRunner
{
	public class GoToPatientRunnerObstacleController : AbstractButton, ITutorialItem
	{
		[Inject] private TutorialController _tutorialController;

		public event Action<GoToPatientRunnerObstacleType> OnObstacleClick;

		[SerializeField] private GoToPatientRunnerObstacleType _obstacleType;
		[SerializeField] private Transform _stopPoint;
		[SerializeField] private float _runSpeedCoef = 1.0f;
		[SerializeField] private Transform _helpObj;

		private Transform _helpObjInstance;
		private bool _helpAvailable;

		/// <summary>
		/// Protected so that subclasses can set it when their own overcome sequence ends.
		/// </summary>
		protected bool _obstacleAvoided;

		private GenericPool<GoToPatientRunnerObstacleController> _myPool;

		public GenericPool<GoToPatientRunnerObstacleController> MyPool
		{
			set { _myPool = value; }
		}

		public GoToPatientRunnerObstacleType ObstacleType
		{
			get { return _obstacleType; }
		}

		public Transform StopPoint
		{
			get { return _stopPoint; }
		}

		public float RunSpeedCoef
		{
			get { return _runSpeedCoef; }
		}

		public bool HelpAvailable
		{
			get { return _helpAvailable; }
			set { _helpAvailable = value; }
		}

		public bool ObstacleAvoided
		{
			get { return _obstacleAvoided; }
		}

		public void Release()
		{
			if (_myPool == null)
				return;

			_myPool.ReleaseObject(this);
		}

		protected override void ButtonAction()
		{
			if (OnObstacleClick != null)
			{
				OnObstacleClick(_obstacleType);
			}
		}

		public virtual void Reverce()
		{
			// Negating the local position mirrors the point across the obstacle's origin, so (1.5,
			// 0, 0) becomes (-1.5, 0, 0).
			_stopPoint.localPosition = -_stopPoint.localPosition;
		}

		protected override void OnEnable()
		{
			// Registration follows the enabled state, so the obstacle is in the tutorial only
			// while enabled.
			base.OnEnable();
			RegisterForTutorial();
		}

		protected override void OnDisable()
		{
			UnregisterFromTutorial();
			base.OnDisable();
		}

		public virtual void OvercomeObstacle(GoToPatientRunnerCharactersController charactersController, Action onComplete)
		{
			_obstacleAvoided = true;
			if (onComplete != null)
				onComplete();
		}

		public virtual void StartAnimation(GoToPatientRunnerCharactersController charactersController)
		{

		}

		public virtual void StopAnimation()
		{

		}

		#region ITutorialItem

		public void RegisterForTutorial()
		{
			_tutorialController.RegisterItem(this);
		}

		public void UnregisterFromTutorial()
		{
			_tutorialController.UnregisterItem(this);
		}

		public void MakeTutorialGhost()
		{
			// The help object is created only once. It is placed two units toward -z from the
			// obstacle and put on the obstacle's layer.
			if (_helpObjInstance != null)
				return;

			_helpObjInstance = Instantiate(_helpObj);
			_helpObjInstance.SetParent(transform);
			_helpObjInstance.position = transform.position - Vector3.forward * 2.0f;
			_helpObjInstance.gameObject.SetLayerRecursively(gameObject.layer);
		}

		public void ShowTutorial()
		{
			// Needs MakeTutorialGhost to have run first.
			_helpObjInstance.gameObject.SetActive(true);
		}

		public void HideTutorial()
		{
			_helpObjInstance.gameObject.SetActive(false);
		}

		#endregion
	}
}
