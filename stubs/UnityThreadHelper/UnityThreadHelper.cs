// Stand-in for the UnityThreadHelper asset: a kept helper object whose dispatcher runs queued actions on the engine loop.
using UnityEngine;

public class UnityThreadHelper : MonoBehaviour
{
    private static UnityThreadHelper _helper;
    private readonly UnityThreading.Dispatcher _dispatcher = new UnityThreading.Dispatcher();

    // Valid once EnsureHelper ran (on the main thread).
    public static UnityThreading.Dispatcher Dispatcher => _helper._dispatcher;

    public static void EnsureHelper()
    {
        if (_helper != null)
            return;
        var go = new GameObject("[UnityThreadHelper]");
        DontDestroyOnLoad(go);
        _helper = go.AddComponent<UnityThreadHelper>();
    }

    private void Update() => _dispatcher.ProcessTasks();
}
