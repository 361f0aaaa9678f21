using System;

namespace Obmevel.Utils.Collections {
    /// <summary>
    /// This class implements a hash table of integer keys and values.
    /// </summary>
    public class IntHash {

        #region Own Members

        /// <summary>
        /// Keys
        /// </summary>
        private int[] _keys;

        /// <summary>
        /// Values
        /// </summary>
        private int[] _values;

        /// <summary>
        /// Flags show used slots
        /// </summary>
        private bool[] _used;

        /// <summary>
        /// Size
        /// </summary>
        private int _size;

        #endregion

        #region Constructors

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="capacity">Initial capacity</param>
        public IntHash(int capacity) {
            int c = 16;
            while (c < capacity * 2)
                c += c;
            _keys = new int[c];
            _values = new int[c];
            _used = new bool[c];
            _size = 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Find the slot of a key, or the free slot where it belongs
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Slot index</returns>
        private int Slot(int key) {
            int mask = _keys.Length - 1;
            int i = (key * 16777619) & mask;
            while (_used[i] && _keys[i] != key)
                i = (i + 1) & mask;
            return(i);
        }

        /// <summary>
        /// Grows capacity twice
        /// </summary>
        private void Grow() {
            int[] keys = _keys;
            int[] values = _values;
            bool[] used = _used;
            _keys = new int[keys.Length * 2];
            _values = new int[keys.Length * 2];
            _used = new bool[keys.Length * 2];
            for (int i = 0; i < keys.Length; i++) {
                if (used[i]) {
                    int s = Slot(keys[i]);
                    _keys[s] = keys[i];
                    _values[s] = values[i];
                    _used[s] = true;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add element, or replace the value of an existing key
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public void Add(int key, int value) {
            if ((_size + 1) * 2 > _keys.Length)
                Grow();
            int s = Slot(key);
            if (!_used[s]) {
                _used[s] = true;
                _keys[s] = key;
                _size++;
            }
            _values[s] = value;
        }

        /// <summary>
        /// Check that key exists
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>True if key exists</returns>
        public bool Contains(int key) {
            return(_used[Slot(key)]);
        }

        /// <summary>
        /// Value of a key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Value, 0 if the key doesn't exist</returns>
        public int Value(int key) {
            int s = Slot(key);
            return(_used[s] ? _values[s] : 0);
        }

        /// <summary>
        /// All keys
        /// </summary>
        /// <returns>Array of keys</returns>
        public IntArray Keys() {
            IntArray keys = new IntArray(_size);
            for (int i = 0; i < _keys.Length; i++)
                if (_used[i])
                    keys.Add(_keys[i]);
            return(keys);
        }

        #endregion
    }
}
