using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene named after a level behind the load screen.
/// </summary>
public class LevelChanger : MonoBehaviour
{
    [SerializeField] private GameObject _loadScreen;
    [SerializeField] private float _showTime = 0.5f;
    [SerializeField] private float _hideDelay = 0.5f;

    private bool _loading;

    public event Action OnLoadScreenShow;

    public event Action OnLoadScreenHide;

    /// <summary>
    /// The level of the active scene (Logo when its name is no level).
    /// </summary>
    public LevelId CurrentLevel
    {
        get
        {
            LevelId level;
            Enum.TryParse(SceneManager.GetActiveScene().name, out level);
            return level;
        }
    }

    // What the flag means is not known; it changes nothing. A call while loading is ignored.
    public void StartLoadLevel(LevelId level, bool flag = false)
    {
        if (!_loading)
        {
            StartCoroutine(LoadLevel(level));
        }
    }

    private IEnumerator LoadLevel(LevelId level)
    {
        _loading = true;
        _loadScreen.SetActive(true);
        OnLoadScreenShow?.Invoke();
        yield return new WaitForSeconds(_showTime);
        SceneManager.LoadScene(level.ToString());
        yield return new WaitForSeconds(_hideDelay);
        _loadScreen.SetActive(false);
        _loading = false;
        OnLoadScreenHide?.Invoke();
    }
}

namespace DefaultNamespace
{
}
