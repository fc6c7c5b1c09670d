using System;
using System.Collections.Generic;

namespace Mercury.Collections.Abstract
{
    /// <summary>
    /// A dictionary that keeps a list of values under each key.
    /// </summary>
    public interface IMultiDictionary<TKey, TValue>
    {
        bool Add(TKey key, TValue value);
        bool TryGetValue(TKey key, out IReadOnlyList<TValue> values);
    }
}

namespace Mercury.Nucleus.Collections
{
    /// <summary>
    /// Keeps every value added under a key, in the order of adding.
    /// </summary>
    [Serializable]
    public class ListMultiDictionary<TKey, TValue> : Mercury.Collections.Abstract.IMultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> lists = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Returns whether the value was added.
        /// </summary>
        public virtual bool Add(TKey key, TValue value)
        {
            if (!lists.TryGetValue(key, out var list)) lists.Add(key, list = new List<TValue>());
            list.Add(value);
            return true;
        }

        public bool TryGetValue(TKey key, out IReadOnlyList<TValue> values)
        {
            var found = lists.TryGetValue(key, out var list);
            values = list;
            return found;
        }
    }

    /// <summary>
    /// Keeps each value at most once under a key; adding it again changes nothing.
    /// </summary>
    [Serializable]
    public class UniqueListMultiDictionary<TKey, TValue> : ListMultiDictionary<TKey, TValue>
    {
        public override bool Add(TKey key, TValue value)
        {
            if (TryGetValue(key, out var values) && ((List<TValue>)values).Contains(value)) return false;
            return base.Add(key, value);
        }
    }
}
