using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads big-endian values from a byte buffer.
    /// </summary>
    public class InputStream
    {

        #region Own Members

        /// <summary>
        /// Buffer
        /// </summary>
        private byte[] _buffer;

        /// <summary>
        /// Position
        /// </summary>
        private int _position;

        #endregion

        #region Properties

        /// <summary>
        /// Buffer
        /// </summary>
        public byte[] Buffer
        {
            get { return _buffer; }
            set { _buffer = value; _position = 0; }
        }

        /// <summary>
        /// Position
        /// </summary>
        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Read unsigned 32-bit value
        /// </summary>
        /// <returns>Value</returns>
        public uint ReadUnsignedInt()
        {
            uint value = (uint) (_buffer[_position] << 24 | _buffer[_position + 1] << 16 |
                _buffer[_position + 2] << 8 | _buffer[_position + 3]);
            _position += 4;
            return(value);
        }

        /// <summary>
        /// Read signed 32-bit value
        /// </summary>
        /// <returns>Value</returns>
        public int ReadInt()
        {
            return((int) ReadUnsignedInt());
        }

        /// <summary>
        /// Read unsigned 16-bit value
        /// </summary>
        /// <returns>Value</returns>
        public ushort ReadUnsignedShort()
        {
            ushort value = (ushort) (_buffer[_position] << 8 | _buffer[_position + 1]);
            _position += 2;
            return(value);
        }

        /// <summary>
        /// Read signed 16-bit value
        /// </summary>
        /// <returns>Value</returns>
        public short ReadShort()
        {
            return((short) ReadUnsignedShort());
        }

        /// <summary>
        /// Read block of bytes
        /// </summary>
        /// <param name="size">Size</param>
        /// <returns>Block</returns>
        public byte[] ReadBlock(int size)
        {
            byte[] block = new byte[size];
            ReadBlock(block, 0, size);
            return(block);
        }

        /// <summary>
        /// Read block of bytes
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="size">Size</param>
        public void ReadBlock(byte[] buffer, int size)
        {
            ReadBlock(buffer, 0, size);
        }

        /// <summary>
        /// Read block of bytes
        /// </summary>
        /// <param name="buffer">Buffer</param>
        /// <param name="offset">Offset in buffer</param>
        /// <param name="size">Size</param>
        public void ReadBlock(byte[] buffer, int offset, int size)
        {
            System.Array.Copy(_buffer, _position, buffer, offset, size);
            _position += size;
        }

        #endregion
    }
}
