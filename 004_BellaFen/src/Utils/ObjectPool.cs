using System;
using System.Collections.Generic;

namespace BellaFen.Utils
{
    /// <summary>
    /// Keeps up to capacity stored objects for reuse; New hands out a stored one or makes a new one
    /// with the factory, Store runs onStore and keeps the object while there is room.
    /// </summary>
    public class ObjectPool<T>
    {
        private readonly Stack<T> _stored = new Stack<T>();
        private readonly int _capacity;
        private readonly Action<T> _onStore;
        private readonly Func<T> _factory;

        public ObjectPool(int capacity, Action<T> onStore, Func<T> factory)
        {
            _capacity = capacity;
            _onStore = onStore;
            _factory = factory;
        }

        public T New()
        {
            return _stored.Count > 0 ? _stored.Pop() : _factory();
        }

        public void Store(T item)
        {
            _onStore(item);
            if (_stored.Count < _capacity)
            {
                _stored.Push(item);
            }
        }
    }
}
