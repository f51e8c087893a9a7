using UnityEngine;
using Zenject;

/// <summary>
/// Shows the native review prompt on start when it is available.
/// </summary>
public class RateBoxTest : MonoBehaviour
{
	[Inject]
	IOSNativeReview _iosNativeReview;

	private void Start()
	{
		if(_iosNativeReview.IsAvailable)
		{
			_iosNativeReview.Show();
		}
	}

}
