/*
 * Plays left-leg particles for leg 0, right-leg particles for 1 or any negative value, and nothing
 * above 1.
 */
using UnityEngine;

public class RunnerSplashLegs : MonoBehaviour 
{
    [SerializeField] private ParticleSystem _lLeg;
    [SerializeField] private ParticleSystem _rLeg;

    public void Splash(int leg)
    {
        if (leg > 1) return;
        if (leg == 0)
            _lLeg.Play();
        else
            _rLeg.Play();
    }
}
