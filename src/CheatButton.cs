/*
 * Hides its own GameObject as soon as the component awakens.
 */
using UnityEngine;

public class CheatButton : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
