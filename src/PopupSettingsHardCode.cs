/*
 * Places this object below the header by the header's rendered height, then raises it by _offset.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;
using SmartLocalization;

public class PopupSettingsHardCode : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro _header = null;
	[SerializeField]
	private float _offset = 0;

	private IEnumerator Start()
	{
		// Waits for the end of the first frame so that renderedHeight holds the height of the
		// laid-out text. For example, with the header at y 2, a height of 0.5 and an offset of
		// 0.1, the object lands at y 1.6.
		yield return new WaitForEndOfFrame();
		transform.position = _header.transform.position - Vector3.up * _header.renderedHeight + Vector3.up * _offset;
	}
}
