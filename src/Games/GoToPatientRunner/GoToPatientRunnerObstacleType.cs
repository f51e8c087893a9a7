/*
 * Obstacle kinds used by the GoToPatientRunner game.
 */
namespace Games.GoToPatientRunner
{
    public enum GoToPatientRunnerObstacleType
    {
        Stump,
        Stone,
        Mole,
        Bush,
        Plash
    }
}
