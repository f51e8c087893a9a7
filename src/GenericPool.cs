using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Pool of injected prefab copies: a released object is deactivated and handed out again; an
/// empty pool makes a new copy.
/// </summary>
public class GenericPool<T> where T : Component
{
    private readonly DiContainer _container;
    private readonly GameObject _prefab;
    private readonly Transform _parent;
    private readonly Stack<T> _free = new Stack<T>();

    public GenericPool(DiContainer container, GameObject prefab, int initialCount, Transform parent)
    {
        _container = container;
        _prefab = prefab;
        _parent = parent;
        for (int i = 0; i < initialCount; i++)
        {
            ReleaseObject(Create());
        }
    }

    private T Create()
    {
        return _container.InstantiatePrefabForComponent<T>(_prefab, _parent);
    }

    public T GetObjectFromPool()
    {
        var obj = _free.Count > 0 ? _free.Pop() : Create();
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void ReleaseObject(T obj)
    {
        obj.gameObject.SetActive(false);
        _free.Push(obj);
    }
}
