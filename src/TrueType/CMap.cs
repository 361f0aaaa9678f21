/*
 * Reads a cmap table from the stream's current position and keeps at most one Windows format 4
 * subtable and one Macintosh format 0 subtable, skipping all other records. Load walks the
 * encoding records and jumps to each subtable's offset, counted from the table start. The kept
 * subtables are exposed as Win and Mac, each null when nothing matched. Format4 keeps the segment
 * arrays as read, with each unsigned 16-bit value widened to int.
 */
using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the cmap table.
    /// </summary>
    public class CMap
    {

        /// <summary>
        /// Segment mapping subtable (format 4)
        /// </summary>
        public class Format4
        {
            public int EncodingId;
            public int Length;
            /// <summary>
            /// Twice the segment count, as stored; Load halves it to size the four segment arrays.
            /// </summary>
            public int SegCountX2;
            public int[] EndCount;
            public int[] StartCount;
            public int[] IdDelta;
            public int[] IdRangeOffs;
            public int[] GlyphIdArray;
        }

        /// <summary>
        /// Byte encoding subtable (format 0)
        /// </summary>
        public class Format0
        {
            public int[] GlyphIdArray;
        }

        #region Own Members

        /// <summary>
        /// Windows subtable: platform 3, encoding 1 (or 0 for symbol fonts), format 4
        /// </summary>
        private Format4 _win;

        /// <summary>
        /// Macintosh subtable: platform 1, encoding 0, format 0
        /// </summary>
        private Format0 _mac;

        #endregion

        #region Properties

        /// <summary>
        /// Windows subtable, null if absent
        /// </summary>
        public Format4 Win {
            get { return _win; }
        }

        /// <summary>
        /// Macintosh subtable, null if absent
        /// </summary>
        public Format0 Mac {
            get { return _mac; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Read array of unsigned 16-bit values
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="count">Count</param>
        /// <returns>Values</returns>
        private static int[] ReadArray(InputStream stream, int count)
        {
            int[] values = new int[count];
            for (int i = 0; i < count; i++)
                values[i] = stream.ReadUnsignedShort();
            return(values);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            // Record and subtable offsets count from here, so the caller must first place the
            // stream at the table start.
            int start = stream.Position;
            stream.ReadUnsignedShort();
            int nt = stream.ReadUnsignedShort();
            for (int i = 0; i < nt; i++) {
                // Each 8-byte record follows the 4-byte header; seeking here on each pass undoes
                // the position moves made by reading the previous subtable.
                stream.Position = start + 4 + i * 8;
                int platformId = stream.ReadUnsignedShort();
                int encodingId = stream.ReadUnsignedShort();
                stream.Position = start + (int) stream.ReadUnsignedInt();
                int format = stream.ReadUnsignedShort();
                // An encoding 1 subtable replaces any earlier match, but an encoding 0 one is
                // taken only while none is held, so encoding 1 wins whatever the record order.
                if (platformId == 3 && (encodingId == 1 || encodingId == 0) && format == 4 &&
                    (_win == null || encodingId == 1)) {
                    _win = new Format4();
                    _win.EncodingId = encodingId;
                    _win.Length = stream.ReadUnsignedShort();
                    stream.ReadUnsignedShort();
                    _win.SegCountX2 = stream.ReadUnsignedShort();
                    int segCount = _win.SegCountX2 / 2;
                    // Skips searchRange, entrySelector and rangeShift.
                    stream.Position += 6;
                    _win.EndCount = ReadArray(stream, segCount);
                    // Skips the reserved pad word between EndCount and StartCount.
                    stream.ReadUnsignedShort();
                    _win.StartCount = ReadArray(stream, segCount);
                    _win.IdDelta = ReadArray(stream, segCount);
                    _win.IdRangeOffs = ReadArray(stream, segCount);
                    // The 16 header bytes and four arrays of 2*segCount bytes come before the
                    // glyph ids. For example, Length 48 with segCount 2 gives (48-16-16)/2 = 8
                    // ids, and too short a Length gives none.
                    _win.GlyphIdArray = ReadArray(stream, Math.Max(0, (_win.Length - 16 - 8 * segCount) / 2));
                }
                else
                    if (platformId == 1 && encodingId == 0 && format == 0) {
                        _mac = new Format0();
                        // Skips the length and language words before the 256 one-byte glyph ids.
                        stream.Position += 4;
                        byte[] ids = stream.ReadBlock(256);
                        _mac.GlyphIdArray = new int[256];
                        for (int j = 0; j < 256; j++)
                            _mac.GlyphIdArray[j] = ids[j];
                    }
            }
        }

        #endregion
    }
}
