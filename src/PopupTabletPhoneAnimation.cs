/*
 * Declares a MonoBehaviour component whose Start and Update callbacks have empty bodies.
 */
using DG.Tweening;
using UnityEngine;

public class PopupTabletPhoneAnimation : MonoBehaviour
{
    #region Methods

    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion
}
