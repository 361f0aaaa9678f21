using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the OS/2 table.
    /// </summary>
    public class OS2
    {

        #region Own Members

        /// <summary>
        /// Version
        /// </summary>
        private ushort _version;

        /// <summary>
        /// Weight class
        /// </summary>
        private ushort _usWeightClass;

        /// <summary>
        /// Font selection flags
        /// </summary>
        private ushort _fsSelection;

        /// <summary>
        /// Typographic ascender
        /// </summary>
        private short _sTypoAscender;

        /// <summary>
        /// Typographic descender
        /// </summary>
        private short _sTypoDescender;

        /// <summary>
        /// Windows ascent
        /// </summary>
        private ushort _usWinAscent;

        /// <summary>
        /// Windows descent
        /// </summary>
        private ushort _usWinDescent;

        /// <summary>
        /// Code page ranges
        /// </summary>
        private uint[] _ulCodePageRange;

        /// <summary>
        /// Capital height
        /// </summary>
        private short _sCapHeight;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public OS2()
        {
            _ulCodePageRange = new uint[2];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Version
        /// </summary>
        public ushort Version {
            get { return _version; }
        }

        /// <summary>
        /// Weight class
        /// </summary>
        public ushort USWeightClass {
            get { return _usWeightClass; }
        }

        /// <summary>
        /// Font selection flags
        /// </summary>
        public ushort FSSelection {
            get { return _fsSelection; }
        }

        /// <summary>
        /// Typographic ascender
        /// </summary>
        public short STypoAscender {
            get { return _sTypoAscender; }
        }

        /// <summary>
        /// Typographic descender
        /// </summary>
        public short STypoDescender {
            get { return _sTypoDescender; }
        }

        /// <summary>
        /// Windows ascent
        /// </summary>
        public ushort USWinAscent {
            get { return _usWinAscent; }
        }

        /// <summary>
        /// Windows descent
        /// </summary>
        public ushort USWinDescent {
            get { return _usWinDescent; }
        }

        /// <summary>
        /// Code page ranges (version 1 and up)
        /// </summary>
        public uint[] ULCodePageRange {
            get { return _ulCodePageRange; }
        }

        /// <summary>
        /// Capital height (version 2 and up)
        /// </summary>
        public short SCapHeight {
            get { return _sCapHeight; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            int start = stream.Position;
            _version = stream.ReadUnsignedShort();
            stream.ReadShort();
            _usWeightClass = stream.ReadUnsignedShort();
            stream.Position = start + 62;
            _fsSelection = stream.ReadUnsignedShort();
            stream.Position += 4;
            _sTypoAscender = stream.ReadShort();
            _sTypoDescender = stream.ReadShort();
            stream.ReadShort();
            _usWinAscent = stream.ReadUnsignedShort();
            _usWinDescent = stream.ReadUnsignedShort();
            if (_version >= 1) {
                _ulCodePageRange[0] = stream.ReadUnsignedInt();
                _ulCodePageRange[1] = stream.ReadUnsignedInt();
            }
            if (_version >= 2) {
                stream.ReadShort();
                _sCapHeight = stream.ReadShort();
            }
        }

        #endregion
    }
}
