using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalleLix
{
    /// <summary>
    /// Serializable list wrapper; subclass it per element type so Unity can serialize it and the
    /// Reorderable attribute can draw it.
    /// </summary>
    [Serializable]
    public class ReorderableArray<T> : IEnumerable<T>
    {
        [SerializeField]
        private List<T> array = new List<T>();

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public int Length { get { return array.Count; } }

        public void Add(T item) { array.Add(item); }

        public bool Remove(T item) { return array.Remove(item); }

        public void Clear() { array.Clear(); }

        public IEnumerator<T> GetEnumerator() { return array.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return array.GetEnumerator(); }
    }

    /// <summary>
    /// Inspector options for drawing a ReorderableArray field as a reorderable list.
    /// </summary>
    public class ReorderableAttribute : PropertyAttribute
    {
        public bool singleLine;
        public bool paginate;
        public int pageSize;
        public string elementNameProperty;
        public Type surrogateType;
        public string surrogateProperty;
    }
}
