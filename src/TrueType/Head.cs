using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the head table.
    /// </summary>
    public class Head
    {

        #region Own Members

        /// <summary>
        /// Version
        /// </summary>
        private int _version;

        /// <summary>
        /// Font revision
        /// </summary>
        private int _fontRevision;

        /// <summary>
        /// Checksum adjustment
        /// </summary>
        private uint _checkSumAdjustment;

        /// <summary>
        /// Magic number
        /// </summary>
        private uint _magicNumber;

        /// <summary>
        /// Flags
        /// </summary>
        private ushort _flags;

        /// <summary>
        /// Units per EM
        /// </summary>
        private ushort _unitsPerEm;

        /// <summary>
        /// Creation time
        /// </summary>
        private uint[] _created;

        /// <summary>
        /// Modification time
        /// </summary>
        private uint[] _modified;

        /// <summary>
        /// X minimum
        /// </summary>
        private short _xMin;

        /// <summary>
        /// Y minimum 
        /// </summary>
        private short _yMin;

        /// <summary>
        /// X maximum
        /// </summary>
        private short _xMax;

        /// <summary>
        /// Y maximum
        /// </summary>
        private short _yMax;

        /// <summary>
        /// Mac style
        /// </summary>
        private ushort _macStyle;

        /// <summary>
        /// Lowest recommended PPEM
        /// </summary>
        private ushort _lowestRecPPEM;

        /// <summary>
        /// Font direction hint
        /// </summary>
        private short _fontDirectionHint;

        /// <summary>
        /// Index to loc format
        /// </summary>
        private short _indexToLocFormat;

        /// <summary>
        /// Glyph data format
        /// </summary>
        private short _glyphDataFormat;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Head()
        {
            _version = 0;
            _fontRevision = 0;
            _checkSumAdjustment = 0;
            _magicNumber = 0;
            _flags = 0;
            _unitsPerEm = 0;
            // Load writes into these arrays rather than replacing them, so Created and Modified
            // must hold at least 2 elements when Load runs.
            _created = new uint[2];
            _modified = new uint[2];
            _xMin = 0;
            _yMin = 0;
            _xMax = 0;
            _yMax = 0;
            _macStyle = 0;
            _lowestRecPPEM = 0;
            _fontDirectionHint = 0;
            _indexToLocFormat = 0;
            _glyphDataFormat = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Version
        /// </summary>
        public int Version {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Font revision
        /// </summary>
        public int FontRevision {
            get { return _fontRevision; }
            set { _fontRevision = value; }
        }

        /// <summary>
        /// Checksum adjustment
        /// </summary>
        public uint CheckSumAdjustment {
            get { return _checkSumAdjustment; }
            set { _checkSumAdjustment = value; }
        }

        /// <summary>
        /// Magic number
        /// </summary>
        public uint MagicNumber {
            get { return _magicNumber; }
            set { _magicNumber = value; }
        }

        /// <summary>
        /// Flags
        /// </summary>
        public ushort Flags {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Units per EM
        /// </summary>
        public ushort UnitsPerEm {
            get { return _unitsPerEm; }
            set { _unitsPerEm = value; }
        }

        /// <summary>
        /// Creation time
        /// </summary>
        public uint[] Created {
            get { return _created; }
            set { _created = value; }
        }

        /// <summary>
        /// Modification time
        /// </summary>
        public uint[] Modified {
            get { return _modified; }
            set { _modified = value; }
        }

        /// <summary>
        /// X minimum
        /// </summary>
        public short XMin {
            get { return _xMin; }
            set { _xMin = value; }
        }

        /// <summary>
        /// Y minimum 
        /// </summary>
        public short YMin {
            get { return _yMin; }
            set { _yMin = value; }
        }

        /// <summary>
        /// X maximum
        /// </summary>
        public short XMax {
            get { return _xMax; }
            set { _xMax = value; }
        }

        /// <summary>
        /// Y maximum
        /// </summary>
        public short YMax {
            get { return _yMax; }
            set { _yMax = value; }
        }

        /// <summary>
        /// Mac style
        /// </summary>
        public ushort MacStyle {
            get { return _macStyle; }
            set { _macStyle = value; }
        }

        /// <summary>
        /// Lowest recommended PPEM
        /// </summary>
        public ushort LowestRecPPEM {
            get { return _lowestRecPPEM; }
            set { _lowestRecPPEM = value; }
        }

        /// <summary>
        /// Font direction hint
        /// </summary>
        public short FontDirectionHint {
            get { return _fontDirectionHint; }
            set { _fontDirectionHint = value; }
        }

        /// <summary>
        /// Index to loc format
        /// </summary>
        public short IndexToLocFormat {
            get { return _indexToLocFormat; }
            set { _indexToLocFormat = value; }
        }

        /// <summary>
        /// Glyph data format
        /// </summary>
        public short GlyphDataFormat {
            get { return _glyphDataFormat; }
            set { _glyphDataFormat = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            // Fields are read in file order, 54 bytes in all. Version and fontRevision are 16.16
            // fixed values read as int, so 1.0 is 0x00010000. Reordering any read shifts every
            // later field.
            _version = stream.ReadInt();
            _fontRevision = stream.ReadInt();
            _checkSumAdjustment = stream.ReadUnsignedInt();
            // Read but not checked here.
            _magicNumber = stream.ReadUnsignedInt();
            _flags = stream.ReadUnsignedShort();
            // Font treats 0 here as no scale, so ValueToPoints and the ascent, descent and height
            // values then stay 0.
            _unitsPerEm = stream.ReadUnsignedShort();
            // The 64-bit dates are stored high word first, so index 1 receives the high half and
            // index 0 the low half.
            _created[1] = stream.ReadUnsignedInt();
            _created[0] = stream.ReadUnsignedInt();
            _modified[1] = stream.ReadUnsignedInt();
            _modified[0] = stream.ReadUnsignedInt();
            // The bounding box is in font units; Font scales it by UnitsPerEm to 1000 units per
            // em.
            _xMin = stream.ReadShort();
            _yMin = stream.ReadShort();
            _xMax = stream.ReadShort();
            _yMax = stream.ReadShort();
            _macStyle = stream.ReadUnsignedShort();
            _lowestRecPPEM = stream.ReadUnsignedShort();
            _fontDirectionHint = stream.ReadShort();
            // Font reads loca with 2-byte entries when this is 0 and with 4-byte entries
            // otherwise, and divides the loca length by that size.
            _indexToLocFormat = stream.ReadShort();
            _glyphDataFormat = stream.ReadShort();
        }

        #endregion
    }
}
