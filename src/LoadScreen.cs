/*
 * Shows a character sprite picked at random each time this object is enabled, skipping whichever
 * sprite is shown right now.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class LoadScreen : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite _charSprite = null;
	[SerializeField]
	private List<string> _charSpritesNames = null;

	private void OnEnable()
	{
		// Removes the current sprite's name from the candidates so that two loads in a row do not
		// show the same character.
		_charSprite.SetSprite(_charSpritesNames.FindAll(obj => obj != _charSprite.CurrentSprite.name).GetRandomItem());
	}
}
