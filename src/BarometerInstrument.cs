/*
 * Drives a pump-style instrument by tweening its parts. StartHealing cross-fades two sprite groups
 * and then turns on clicking. Each press on the clicking zone squeezes the pear, sends a pulse
 * along the hose waypoints, turns the arrow and grows the sleeve. Each release springs the pear
 * back and then calls ClickCalc. _isPressed, _isDowning and OnRelease link a press to its release,
 * so the spring-back always waits for the 0.7 s squeeze. ClicksFilled deflates the parts, fades
 * the sprites back and hands control to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class BarometerInstrument : DiseaseClickingInstument, ITutorialItem
{
	[SerializeField] private List<tk2dBaseSprite> _compactSprites;
	[SerializeField] private List<tk2dBaseSprite> _healingSprites;
	[SerializeField] private Transform _pear;
	[SerializeField] private Transform _hosePulse;
	[SerializeField] private Transform _arrow;

	[SerializeField] private Transform _sleeve;
	[SerializeField] private List<Transform> _pulseWay;
	/// <summary>
	/// True while the 0.7 s squeeze tween of _pear is running; the squeeze's OnComplete sets it
	/// back to false.
	/// </summary>
	private bool _isDowning;
	private bool _isPressed;
	/// <summary>
	/// Holds a release that arrived mid-squeeze. The squeeze's OnComplete invokes it once, and it
	/// sets itself to null when it runs.
	/// </summary>
	private System.Action OnRelease;

	protected override void StartHealing (DiseaseBaseInstrumentTarget target)
	{
		base.StartHealing (target);
		// Over 0.5 s the healing sprites fade from 0 to 1 alpha while the compact sprites fade
		// from 1 to 0. Clicking is turned on only after the fade ends, so presses made during the
		// fade are ignored.
		DOTween.To (x =>
			    {
				    _healingSprites.ForEach (a => a.SetAlpha (x));
				    _compactSprites.ForEach (a => a.SetAlpha (1f - x));
			    }, 0f, 1f, 0.5f)
			    .OnComplete (() =>
			    {
				    ClickingEnable = true;
				    RegisterForTutorial ();
			    });
	}

	protected override void ClickingZoneDown ()
	{
		if (!ClickingEnable)
		{
			return;
		}

		base.ClickingZoneDown ();

		_isPressed = true;
		_isDowning = true;
		RunHosePulse();
		// Both tweens add to the current values, so repeated presses build up. For example, three
		// presses turn the arrow by -195 degrees and grow a sleeve at scale 1 to 1.3.
		_arrow.DOLocalRotate (new Vector3 (0, 0, -65f), 0.7f, RotateMode.LocalAxisAdd)
		      .SetEase (Ease.OutBack);
		_sleeve.DOScale (_sleeve.localScale + Vector3.one * 0.1f, 0.7f)
		       .SetEase (Ease.OutBack);
		_pear.DOScale (0.9f, 0.7f)
		     .OnComplete (() =>
		     {
			     _isDowning = false;
			     OnRelease?.Invoke ();
		     });
	}

	protected override void ClickingZoneClick ()
	{
		// A release counts only after a registered press. The release also turns clicking off, so
		// each press gives at most one ClickCalc.
		if (!ClickingEnable || !_isPressed)
		{
			return;
		}

		_isPressed = false;

		ClickingEnable = false;
		// If the squeeze is still running, the spring-back is deferred until the squeeze finishes.
		// In both branches, ClickCalc runs after the 0.1 s return to scale 1.
		if (_isDowning)
		{
			OnRelease = () =>
			            {
				            _pear.DOScale (1, 0.1f)
				                 .OnComplete (ClickCalc);
				            OnRelease = null;
			            };
		}
		else
		{
			_pear.DOScale (1, 0.1f)
			     .OnComplete (ClickCalc);
		}
	}

	private void RunHosePulse()
	{
		_soundManager.PlaySfx ("d_t_pump");
		// Resets the pulse to the hose origin before each run. The two 0.35 s yoyo scale loops
		// last 0.7 s, the same as the path tween, so the pulse grows and shrinks exactly once
		// along the way.
		_hosePulse.localScale = Vector3.zero;
		_hosePulse.DOScale (1.2f, 0.35f)
		          .SetLoops (2, LoopType.Yoyo)
		          .SetEase (Ease.OutCubic);
		List<Vector3> path = new List<Vector3> ();
		_hosePulse.localPosition = Vector3.zero;
		_hosePulse.localRotation = Quaternion.Euler (Vector3.zero);
		_pulseWay.ForEach (a => { path.Add (a.localPosition); });
		_hosePulse.DOLocalPath (path.ToArray (), 0.7f, PathType.CatmullRom, PathMode.Sidescroller2D)
		          .SetLookAt (0.01f);
	}

	/// <summary>
	/// The sleeve deflates to scale 1 and the arrow turns +60 degrees over 2 s. After a 3 s delay
	/// the sprites fade back over 0.5 s, so base.ClicksFilled and the tutorial unregistering happen
	/// 3.5 s after this call.
	/// </summary>
	protected override void ClicksFilled ()
	{
		_soundManager.PlaySfx ("d_airout");
		_sleeve.DOScale (Vector3.one, 2f).SetEase (Ease.Linear);
		_arrow.DOLocalRotate (new Vector3 (0, 0, 60), 2f, RotateMode.LocalAxisAdd)
		      .SetEase (Ease.Linear);
		DOTween.To (x =>
			    {
				    _healingSprites.ForEach (a => a.SetAlpha (x));
				    _compactSprites.ForEach (a => a.SetAlpha (1f - x));
			    }, 1f, 0f, 0.5f)
			    .SetDelay (3f)
			    .OnComplete (() =>
			    {
				    base.ClicksFilled();
				    UnregisterFromTutorial();
			    }
			    );
	}

	[Header("Tutorial")]
	[SerializeField] private Transform _tutorHand;
	public bool HelpAvailable => ClickingEnable;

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
		// Replaces the prefab reference with the new instance, so Show and Hide toggle the clone.
		// The clone sits 10 units toward negative z and 1 unit above the pear.
		_tutorHand = Instantiate (_tutorHand);
		Vector3 pos = _pear.position;
		pos.z -= 10;
		pos.y += 1;
		_tutorHand.position = pos;
		_tutorHand.gameObject.SetActive (false);
	}

	public void ShowTutorial ()
	{
		_tutorHand.gameObject.SetActive (true);
	}

	public void HideTutorial ()
	{
		_tutorHand.gameObject.SetActive (false);
	}
}
