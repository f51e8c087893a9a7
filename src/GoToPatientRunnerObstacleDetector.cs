/*
 * A trigger that rides with the lead character. When an obstacle enters it, the obstacle's
 * animation starts and the character is told the obstacle type; on exit, both are reversed.
 */
using UnityEngine;
using Games.GoToPatientRunner;

public class GoToPatientRunnerObstacleDetector : MonoBehaviour
{
	[SerializeField] private GoToPatientRunnerGameController _gameController;
	[SerializeField] private GoToPatientRunnerCharactersController _charactersController;
	[SerializeField] private GoToPatientRunnerCharacter _character;

	private void OnTriggerEnter(Collider other)
	{
		var obstacle = other.GetComponent<GoToPatientRunnerObstacleController>();
		if (obstacle == null)
			return;

		obstacle.StartAnimation(_charactersController);
		_character.EnterObstacle(obstacle.ObstacleType);
	}

	private void OnTriggerExit(Collider other)
	{
		var obstacle = other.GetComponent<GoToPatientRunnerObstacleController>();
		if (obstacle == null)
			return;

		obstacle.StopAnimation();
		_character.ExitObstacle(obstacle.ObstacleType);
	}

	public void Init(Transform firstCharacter, Vector3 offset, bool forward)
	{
		transform.SetParent(firstCharacter);
		// Parented to the first character and placed offset.x ahead in the run direction: an
		// offset x of 2 becomes -2 for a backward run, and y and z are zero.
		transform.localPosition = new Vector3(forward ? offset.x : -offset.x, 0, 0);
	}
}
