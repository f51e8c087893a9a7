/*
 * Random picks from lists and a null-or-empty test for any sequence.
 */
using System.Collections.Generic;
using System.Linq;

public static class ListExtensions
{
    public static T GetRandomItem<T>(this List<T> list)
    {
        // The integer Range excludes its maximum, so the index stays below Count.
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T RemoveRandomItem<T>(this List<T> list)
    {
        // Needs a non-empty list: on an empty one, index 0 is out of range.
        var index = UnityEngine.Random.Range(0, list.Count);
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
    {
        // Any stops at the first element.
        return items == null || !items.Any();
    }
}
