using System;

namespace Obmevel.Utils.Collections {
    /// <summary>
    /// This class implements a growing array of bytes.
    /// </summary>
    public class ByteArray {

        #region Own Members

        /// <summary>
        /// Buffer
        /// </summary>
        private byte[] _buffer;

        /// <summary>
        /// Size
        /// </summary>
        private int _size;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ByteArray() {
            _buffer = new byte[256];
            _size = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Buffer, may be longer than Size
        /// </summary>
        public byte[] Buffer {
            get { return _buffer; }
        }

        /// <summary>
        /// Size
        /// </summary>
        public int Size {
            get { return _size; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="offset">Offset</param>
        /// <param name="size">Size</param>
        public void Add(byte[] buffer, int offset, int size) {
            int capacity = _buffer.Length;
            while (_size + size > capacity)
                capacity += capacity;
            if (capacity > _buffer.Length) {
                byte[] nv = new byte[capacity];
                System.Array.Copy(_buffer, nv, _size);
                _buffer = nv;
            }
            System.Array.Copy(buffer, offset, _buffer, _size, size);
            _size += size;
        }

        #endregion
    }
}
