/*
 * Button subclass whose ButtonAction is empty, so a press runs nothing here.
 */
using UnityEngine;

public class Coin : AbstractButton
{
    protected override void ButtonAction()
    {
    }
}
