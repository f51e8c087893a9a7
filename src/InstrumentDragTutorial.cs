/*
 * Registers with the tutorial controller while enabled. As a hint, it shows a half-transparent
 * clone of the instrument that glides to the target over and over until it is hidden. Help is
 * offered only while dragging is enabled and a target exists.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class InstrumentDragTutorial : MonoBehaviour, ITutorialItem
{
	[Inject] private DiContainer _diContainer;
	[Inject] TutorialController _tutorialController;
	[SerializeField] private DiseaseBaseInstrument _instrument;

	protected Transform _ghostClone;

	public bool HelpAvailable => _instrument.DragEnabled && _instrument.InstrumentTarget != null;

	private void OnEnable ()
	{
		RegisterForTutorial ();
	}

	private void OnDisable ()
	{
		UnregisterFromTutorial ();
	}

	public void RegisterForTutorial ()
	{
		_tutorialController.RegisterItem (this);
	}

	public void UnregisterFromTutorial ()
	{
		_tutorialController.UnregisterItem (this);
	}

	public void MakeTutorialGhost ()
	{
		if (_ghostClone != null)
		{
			Destroy(_ghostClone.gameObject);
		}
		
		// Clones this object through the container so injected fields are filled. It then removes
		// this component from the clone, so the clone carries no tutorial behaviour of its own.
		_ghostClone = _diContainer.InstantiatePrefabForComponent<InstrumentDragTutorial> (this).transform;
		Destroy (_ghostClone.GetComponent<InstrumentDragTutorial> ());
		// The world scale becomes the clone's local scale, so the clone has the same visible size
		// as the instrument.
		_ghostClone.localScale = transform.lossyScale;
		_ghostClone.rotation = transform.rotation;
		_ghostClone.GetComponentsInChildren<tk2dBaseSprite> ().ToList ().ForEach (obj =>
		{
			obj.color = new Color (obj.color.r, obj.color.g, obj.color.b, 0.5f);
		});
		_ghostClone.gameObject.SetActive (false);
	}

	public void ShowTutorial ()
	{
		// The clone starts 10 units toward negative z. It waits 1 s, moves for 1.5 s, hides
		// itself, and then calls ShowTutorial again, so the hint repeats every 2.5 s until
		// HideTutorial.
		_ghostClone.position = transform.position - Vector3.forward * 10f;
		_ghostClone.DOMove(_instrument.InstrumentTarget.transform.position, 1.5f)
			.SetDelay(1f)
			.SetEase(Ease.InOutCubic)
			.OnStart (() =>
			{
				if (!_ghostClone.gameObject.activeSelf)
				{
					_ghostClone.gameObject.SetActive (true);
				}
			})
			.OnComplete (() =>
			{
				if (_ghostClone.gameObject.activeSelf)
				{
					_ghostClone.gameObject.SetActive (false);
				}
				ShowTutorial (); 
			});
	}

	public void HideTutorial ()
	{
		// The move tween's target is _ghostClone, so killing by that target stops the repeating
		// loop.
		if (DOTween.IsTweening(_ghostClone))
		{
			DOTween.Kill (_ghostClone);
		}

		if (_ghostClone.gameObject.activeSelf)
		{
			_ghostClone.gameObject.SetActive (false);
		}
	}
}
