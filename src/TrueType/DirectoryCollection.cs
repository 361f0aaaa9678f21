using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class implements a collection of Directory instances.
    /// </summary>
    public class DirectoryCollection {

        #region Own Members

        /// <summary>
        /// Buffer
        /// </summary>
        private Directory[] _buffer;

        /// <summary>
        /// Size
        /// </summary>
        private int _size;

        /// <summary>
        /// Capacity
        /// </summary>
        private int _capacity;

        /// <summary>
        /// Grow Capacity
        /// </summary>
        private int _growCapacity;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public DirectoryCollection()
            : this(10)
        {
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="capacity">Initial capacity</param>
        public DirectoryCollection(int capacity) {
            _capacity = capacity;
            _growCapacity = 0;
            _buffer = new Directory[capacity];
            _size = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Buffer
        /// </summary>
        public Directory[] Buffer {
            // The backing array is as long as the capacity, not Size; slots from Size onward are
            // not entries.
            get { return _buffer; }
        }

        /// <summary>
        /// Size
        /// </summary>
        public int Size {
            get { return _size; }
        }

        /// <summary>
        /// GrowCapacity
        /// </summary>
        public int GrowCapacity {
            get { return _growCapacity; }
            set { _growCapacity = value; }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public Directory this[int index] {
            // Only the array bounds are checked here, not Size.
            get { return _buffer[index]; }
            set { _buffer[index] = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Grows buffer capacity
        /// </summary>
        private void Grow() {
            // With no fixed step the capacity doubles, 10 to 20 to 40. A capacity of 0 becomes 1
            // so growth cannot stall.
            if (_growCapacity == 0)
                _capacity += _capacity > 0 ? _capacity : 1;
            else
                _capacity += _growCapacity;
            Directory[] nv = new Directory[_capacity];

            for (int i = 0; i < _size; i++)
                nv[i] = _buffer[i];
            _buffer = nv;
        }

        /// <summary>
        /// Shift array elements to right
        /// </summary>
        /// <param name="index">Start element</param>
        /// <param name="shift">Shift size</param>
        private void ShiftRight(int index, int shift) {
            // Moves elements from the end backwards so none is overwritten before it is copied.
            // The caller must already have room for _size + shift entries. Example: size 3, index
            // 1, shift 2 moves slot 2 to 4 and slot 1 to 3, leaves slots 1 and 2 null for the
            // caller to fill, and sets size to 5.
            int i = 0;
            while (_size - i > index) {
                i++;
                _buffer[_size + shift - i] = _buffer[_size - i];
                _buffer[_size - i] = null;
            }
            _size += shift;
        }

        /// <summary>
        /// Shift array elements to left
        /// </summary>
        /// <param name="index">Start element</param>
        /// <param name="shift">Shift size</param>
        private void ShiftLeft(int index, int shift) {
            // Copies the elements from index onward down to index - shift, dropping the shift
            // elements just before index. Copies outside 0 to _size - 1 are skipped. Example: size
            // 5, ShiftLeft(2, 1) copies slots 2, 3 and 4 to 1, 2 and 3, and size becomes 1 + 3 =
            // 4.
            int i = index - shift;
            int j = index;
            int k = i;
            int s = 0;
            while (k < _size) {
                if (i >= 0 && i < _size && j >= 0 && j < _size) {
                    _buffer[i] = _buffer[j];
                    s++;
                }
                i++;
                j++;
                k++;
            }
            _size = index - shift + s;
            // A shift wider than index would give a negative size, so it is clamped to zero.
            if (_size < 0)
                _size = 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add element
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Position of added element</returns>
        public int Add(Directory value)
        {
            if (_size >= _capacity)
                Grow();
            _buffer[_size] = value;
            _size++;
            return(_size - 1);
        }

        /// <summary>
        /// Add array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        public void Add(Directory[] buffer)
        {
            Add(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Add array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="size">Size</param>
        public void Add(Directory[] buffer, int size)
        {
            Add(buffer, 0, size);
        }

        /// <summary>
        /// Add array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="offset">Offset</param>
        /// <param name="size">Size</param>
        public void Add(Directory[] buffer, int offset, int size)
        {
            int i = offset;
            int s = buffer.Length;
            // The end is clamped to the source length, so a size past the end of the array copies
            // only what is there.
            if (s > offset + size)
                s = offset + size;
            // One Grow may not be enough for a large range or a small fixed step, so it repeats
            // until the whole range fits.
            while (_size + s - i > _capacity)
                Grow();
            while (i < s) {
                _buffer[_size] = buffer[i];
                _size++;
                i++;
            }
        }

        /// <summary>
        /// Insert element
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="index">Position</param>
        public void Insert(Directory value, int index)
        {
            // An index at or past the end appends, so an insert never leaves a gap of nulls.
            if (index >= _size) {
                Add(value);
                return;
            }
            // Growth must come before ShiftRight, which writes up to slot _size.
            if (_size >= _capacity)
                Grow();
            ShiftRight(index, 1);
            _buffer[index] = value;
        }

        /// <summary>
        /// Insert array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="index">Position</param>
        public void Insert(Directory[] buffer, int index)
        {
            Insert(buffer, 0, buffer.Length, index);
        }

        /// <summary>
        /// Insert array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="size">Size</param>
        /// <param name="index">Position</param>
        public void Insert(Directory[] buffer, int size, int index)
        {
            Insert(buffer, 0, size, index);
        }

        /// <summary>
        /// Insert array of elements
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="offset">Offset</param>
        /// <param name="size">Size</param>
        /// <param name="index">Position</param>
        public void Insert(Directory[] buffer, int offset, int size, int index)
        {
            if (index >= _size) {
                Add(buffer, offset, size);
                return;
            }
            int i = offset;
            int s = buffer.Length;
            if (s > offset + size)
                s = offset + size;
            while (_size + s - i > _capacity)
                Grow();
            ShiftRight(index, s - i);
            while (i < s) {
                _buffer[index] = buffer[i];
                index++;
                i++;
            }
        }

        /// <summary>
        /// Remove element
        /// </summary>
        /// <param name="index">Position</param>
        public void Remove(int index) {
            ShiftLeft(index + 1, 1);
        }

        /// <summary>
        /// Remove elements
        /// </summary>
        /// <param name="index">Position</param>
        /// <param name="count">Count</param>
        public void Remove(int index, int count) {
            ShiftLeft(index + count, count);
        }

        /// <summary>
        /// Clear collection
        /// </summary>
        public void Clear() {
            // Nulls the used slots so the collection stops referencing removed directories.
            for (int i = 0; i < _size; i++)
                _buffer[i] = null;
            _size = 0;
        }

        /// <summary>
        /// Search element
        /// </summary>
        /// <param name="tag">Table tag</param>
        /// <returns>Directory index</returns>
        public int IndexOf(byte[] tag) {
            // Linear search; with duplicate tags the first match wins, and -1 means no match.
            for (int i = 0; i < _size; i++) {
                Directory di = _buffer[i];
                if (Utils.Equal(di.Tag, tag))
                    return(i);
            }
            return(-1);
        }

        /// <summary>
        /// Search directory
        /// </summary>
        /// <param name="tag">Table tag</param>
        /// <returns>Directory, or null if the collection lacks the table</returns>
        public Directory Find(byte[] tag) {
            int i = IndexOf(tag);
            return(i >= 0 ? _buffer[i] : null);
        }

        #endregion
    }
}
