using System;

namespace Obmevel.Utils.Collections {
    /// <summary>
    /// This class implements a growing array of objects.
    /// </summary>
    public class Array {

        #region Own Members

        /// <summary>
        /// Buffer
        /// </summary>
        private object[] _buffer;

        /// <summary>
        /// Size
        /// </summary>
        private int _size;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Array()
            : this(10)
        {
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="capacity">Initial capacity</param>
        public Array(int capacity) {
            _buffer = new object[capacity > 0 ? capacity : 1];
            _size = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Size
        /// </summary>
        public int Size {
            get { return _size; }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public object this[int index] {
            get { return _buffer[index]; }
            set { _buffer[index] = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add element
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Position of added element</returns>
        public int Add(object value) {
            if (_size >= _buffer.Length) {
                object[] nv = new object[_buffer.Length * 2];
                System.Array.Copy(_buffer, nv, _size);
                _buffer = nv;
            }
            _buffer[_size] = value;
            _size++;
            return(_size - 1);
        }

        #endregion
    }
}
