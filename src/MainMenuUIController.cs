/*
 * Switches between two UI groups by activating one list of objects and deactivating the other.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuUIController : MonoBehaviour {

	[SerializeField] private List<Transform> _mainMenuUIObjList;
	[SerializeField] private List<Transform> _collectIngredientsUIObjList;

	public void SwitchOnMainMenuUI()
	{		
		_mainMenuUIObjList.ForEach(obj => SwitchOn(obj.gameObject, true));
		_collectIngredientsUIObjList.ForEach(obj => SwitchOn(obj.gameObject, false));
	}

	public void SwitchOnCollectIngredientsUI()
	{
		_mainMenuUIObjList.ForEach(obj => SwitchOn(obj.gameObject, false));
		_collectIngredientsUIObjList.ForEach(obj => SwitchOn(obj.gameObject, true));
	}

	private void SwitchOn(GameObject go, bool state)
	{
		// SetActive is called only when the state differs, so objects already in the wanted state
		// are left untouched.
		if (go.activeSelf != state)
		{
			go.SetActive(state);
		}
	}
	
}
