using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class writes big-endian values to a growing byte buffer.
    /// </summary>
    public class OutputStream
    {

        #region Own Members

        /// <summary>
        /// Written bytes
        /// </summary>
        private Collections.ByteArray _data;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public OutputStream()
        {
            _data = new Collections.ByteArray();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Buffer, may be longer than Size
        /// </summary>
        public byte[] Buffer
        {
            get { return _data.Buffer; }
        }

        /// <summary>
        /// Size
        /// </summary>
        public int Size
        {
            get { return _data.Size; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Write unsigned 16-bit value
        /// </summary>
        /// <param name="value">Value</param>
        public void WriteUnsignedShort(ushort value)
        {
            _data.Add(new byte[] { (byte) (value >> 8), (byte) value }, 0, 2);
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
            _data.Add(block, 0, block.Length);
        }

        #endregion
    }
}
