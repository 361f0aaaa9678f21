using System.IO;


namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class represents a TrueType file directory.
    /// </summary>
    public class Directory
    {

        #region Own Members

        /// <summary>
        /// Table tag
        /// </summary>
        private byte[] _tag;

        /// <summary>
        /// Checksum
        /// </summary>
        private uint _checksum;

        /// <summary>
        /// Offset
        /// </summary>
        private uint _offset;

        /// <summary>
        /// Length
        /// </summary>
        private uint _length;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Directory()
        {
            _tag = null;
            _checksum = 0;
            _offset = 0;
            _length = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Table tag
        /// </summary>
        public byte[] Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// File checksum
        /// </summary>
        public uint Checksum
        {
            get { return _checksum; }
            set { _checksum = value; }
        }

        /// <summary>
        /// Offset
        /// </summary>
        public uint Offset
        {
            // Offset counts from the start of the font image, which is how Font positions its
            // input stream on a table.
            get { return _offset; }
            set { _offset = value; }
        }

        /// <summary>
        /// Length
        /// </summary>
        public uint Length
        {
            get { return _length; }
            set { _length = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            // A table record is 16 bytes in this fixed order: a 4-byte tag, then checksum, offset
            // and length as unsigned 32-bit values. Changing the order or count of these reads
            // misaligns every following record.
            _tag = stream.ReadBlock(4);
            _checksum = stream.ReadUnsignedInt();
            _offset = stream.ReadUnsignedInt();
            _length = stream.ReadUnsignedInt();
        }

        #endregion
    }
}
