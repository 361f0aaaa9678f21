using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class writes big-endian values to a growing byte buffer.
    /// </summary>
    public class OutputStream
    {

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
        public OutputStream()
        {
            _buffer = new byte[1024];
            _size = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Buffer, may be longer than Size
        /// </summary>
        public byte[] Buffer
        {
            get { return _buffer; }
        }

        /// <summary>
        /// Size
        /// </summary>
        public int Size
        {
            get { return _size; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes room for more bytes
        /// </summary>
        /// <param name="size">Count of bytes to add</param>
        private void Reserve(int size)
        {
            int capacity = _buffer.Length;
            while (_size + size > capacity)
                capacity += capacity;
            if (capacity > _buffer.Length) {
                byte[] nv = new byte[capacity];
                System.Array.Copy(_buffer, nv, _size);
                _buffer = nv;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Write unsigned 16-bit value
        /// </summary>
        /// <param name="value">Value</param>
        public void WriteUnsignedShort(ushort value)
        {
            Reserve(2);
            _buffer[_size++] = (byte) (value >> 8);
            _buffer[_size++] = (byte) value;
        }

        /// <summary>
        /// Write unsigned 32-bit value
        /// </summary>
        /// <param name="value">Value</param>
        public void WriteUnsignedInt(uint value)
        {
            WriteUnsignedShort((ushort) (value >> 16));
            WriteUnsignedShort((ushort) value);
        }

        /// <summary>
        /// Write block of bytes
        /// </summary>
        /// <param name="block">Block</param>
        public void WriteBlock(byte[] block)
        {
            Reserve(block.Length);
            System.Array.Copy(block, 0, _buffer, _size, block.Length);
            _size += block.Length;
        }

        #endregion
    }
}
