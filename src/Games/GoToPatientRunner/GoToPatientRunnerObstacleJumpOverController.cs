/*
 * An obstacle the characters pass by moving to a second stop point beyond it. It is marked
 * avoided, and the callback runs, only when that move completes. Reverce mirrors both stop points.
 */
using System;
using UnityEngine;

namespace Games.GoToPatientRunner
{
	public class GoToPatientRunnerObstacleJumpOverController : GoToPatientRunnerObstacleController
	{
		[SerializeField] private Transform _afterObstacleStopPoint;
		public Transform AfterObstacleStopPoint { get { return _afterObstacleStopPoint; } }

		public override void OvercomeObstacle(GoToPatientRunnerCharactersController charactersController, Action onComplete)
		{
			charactersController.MoveCharactersTo(_afterObstacleStopPoint, () =>
			{
				_obstacleAvoided = true;
				if (onComplete != null)
					onComplete();
			});
		}

		public override void Reverce()
		{
			_afterObstacleStopPoint.localPosition = -_afterObstacleStopPoint.localPosition;
			base.Reverce();
		}
	} 
}
