/*
 * Plays spoken tutor lines after the player stays idle. The timer runs while the controller is
 * enabled and no line is playing, and it restarts on a touch or mouse press. When it reaches the
 * TutorialController's wait, or _tickTime when there is no TutorialController, a line plays.
 * Turning IsEnable off stops the current line.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class VoiceStepTutorialController : MonoBehaviour
{
    [Inject]
    private readonly SoundManager _soundManager;

    [InjectOptional]
    private TutorialController _tutorialController;

    [SerializeField]
    private float _tickTime;
    private float _time;
    private bool _isEnable;
    private bool _isPlaying;
    private List<string> _tutorialLine;
    private string _lastPlayed;

    public bool IsEnable
    {
        get { return _isEnable; }

        set
        {
            _isEnable = value;

            if (!value)
            {
                StopVoiceLine();
            }
        }
    }

    public void SetTutorialLines(List<string> lines)
    {
        // A line still playing is stopped, so the new lines start from a full idle wait.
        StopVoiceLine();
        _tutorialLine = lines;
        _isEnable = true;
    }

    public void StopVoiceLine()
    {
        _isPlaying = false;
        _soundManager.StopSound(SoundKeyType.tag, "tutorVoice");
        ResetTimer();
    }

    public void ResetTimer()
    {
        _time = 0;
    }

    private void PlayTutor()
    {
        ResetTimer();
        _isPlaying = true;

        if (_tutorialLine.Count == 1)
        {
            _lastPlayed = _tutorialLine[0];
        }
        else
        {
            // Chooses at random among lines other than the last one played. For example, if b was
            // last of a, b and c, the choice is a or c.
            _lastPlayed = _tutorialLine.FindAll(a => a != _lastPlayed).GetRandomItem();
        }

        _soundManager.PlayVoice(_lastPlayed, "tutorVoice", () => { _isPlaying = false; });
    }

    private void Update()
    {
        // While a line is playing, presses are not checked here; the PlayVoice callback clears
        // _isPlaying when the line ends.
        if (!_isEnable || _isPlaying)
        {
            return;
        }

        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            StopVoiceLine();
        }

        _time += Time.deltaTime;

        if (_tutorialController == null)
        {
            if (_time >= _tickTime)
            {
                PlayTutor();
            }

            return;
        }

        if (_time >= _tutorialController.GetCurrentTimeTutor)
        {
            PlayTutor();
        }
    }
}
