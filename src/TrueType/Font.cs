/*
 * Loads a TrueType font image, either from a file or from a GDI font selected into the screen
 * device context, parses its table directory and core tables, and derives metrics, descriptor
 * flags and per-character widths and glyph IDs. Both constructors fill the image and then call
 * Init, which resets all state, reads the directory records, finds tables by tag and loads each
 * from one shared InputStream moved to that table's offset. A missing table or an empty image sets
 * the corrupted flag; that stops metric derivation and makes Subset do nothing. Callers fill
 * ActiveGlyphs with glyph IDs before calling Subset. Subset keeps those glyphs, glyph 0 and any
 * composite components, then replaces Image and ImageSize with a smaller font built from whichever
 * of ten listed tables the original has.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class represents a TrueType font.
    /// </summary>
    public class Font {

        #region Own Members

        /// <summary>
        /// Font data
        /// </summary>
        private byte[] _image;

        /// <summary>
        /// Image size
        /// </summary>
        private int _imageSize;

        /// <summary>
        /// Directories
        /// </summary>
        private DirectoryCollection _directories;

        /// <summary>
        /// CMap table
        /// </summary>
        private CMap _tableCMap;

        /// <summary>
        /// Head table
        /// </summary>
        private Head _tableHead;

        /// <summary>
        /// Loca table
        /// </summary>
        private Loca _tableLoca;

        /// <summary>
        /// HHea table
        /// </summary>
        private HHea _tableHHea;

        /// <summary>
        /// MaxP table
        /// </summary>
        private MaxP _tableMaxP;

        /// <summary>
        /// HMtx table
        /// </summary>
        private HMtx _tableHMtx;

        /// <summary>
        /// Name table
        /// </summary>
        private Name _tableName;

        /// <summary>
        /// OS/2 table
        /// </summary>
        private OS2 _tableOS2;

        /// <summary>
        /// Post table
        /// </summary>
        private Post _tablePost;

        /// <summary>
        /// Font name
        /// </summary>
        private string _name;

        /// <summary>
        /// Ascent
        /// </summary>
        private float _ascent;

        /// <summary>
        /// Descent
        /// </summary>
        private float _descent;

        /// <summary>
        /// Height
        /// </summary>
        private float _height;

        /// <summary>
        /// Style
        /// </summary>
        private System.Drawing.FontStyle _style;

        /// <summary>
        /// Glyph widths
        /// </summary>
        private Collections.IntHash _glyphWidths;

        /// <summary>
        /// Glyph IDs
        /// </summary>
        private Collections.IntHash _glyphIds;

        /// <summary>
        /// Active glyphs
        /// </summary>
        private Collections.IntHash _activeGlyphs;

        /// <summary>
        /// Font descriptor
        /// </summary>
        private Descriptor _descriptor;

        /// <summary>
        /// Flag shows that this font is a symbolic
        /// </summary>
        private bool _symbolic;

        /// <summary>
        /// Flag shows that this font is corrupted
        /// </summary>
        private bool _corrupted;

        #endregion

        #region Constructors

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="fileName">File name</param>
        public Font(string fileName)
        {
            _image = null;
            _imageSize = 0;
            _corrupted = false;
            FileStream stream = new FileStream(fileName,
                FileMode.Open,
                FileAccess.Read
            );
            // The whole file is read into memory in one block, because every later table lookup
            // seeks by absolute offset into _image.
            _imageSize = (int) stream.Length;
            if (_imageSize > 0) {
                _image = new byte[_imageSize];
                stream.Read(_image, 0, _imageSize);
            }
            else {
                // An empty file leaves no image to parse. Setting _corrupted makes Init return
                // right after its reset, so every table stays null.
                _image = null;
                _imageSize = 0;
                _corrupted = true;
            }
            // The file is closed before Init runs, because Init works only on the in-memory copy.
            stream.Close();
            Init();
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="internalFont">Font</param>
        public Font(System.Drawing.Font internalFont)
        {
            _image = null;
            _imageSize = 0;
            _corrupted = false;

            // A zero window handle makes GetDC return the device context of the whole screen. The
            // font must be selected into a DC before GDI will hand out its raw data.
            IntPtr hWnd = new IntPtr(0);
            IntPtr hDC = GetDC(hWnd);
            IntPtr hFont = internalFont.ToHfont();
            // The previously selected object is kept so that it can be put back before the
            // temporary HFONT is deleted.
            IntPtr hFontDefault = SelectObject(hDC, hFont);
            // With table 0, offset 0 and a null buffer, GetFontData returns the size of the
            // complete font file rather than copying anything. The second call below then fills a
            // buffer of exactly that size.
            _imageSize = (int) GetFontData(hDC, 0, 0, null, 0);

            if (_imageSize > 0) {
                _image = new byte[_imageSize];
                GetFontData(hDC, 0, 0, _image, _imageSize);
            }
            else {
                // A non-positive size means GDI returned no font data. The font is then marked
                // corrupted, in the same way as an empty file.
                _image = null;
                _imageSize = 0;
                _corrupted = true;
            }

            // Cleanup runs in reverse order. The old object is reselected first, so that the HFONT
            // is no longer selected in the DC when DeleteObject runs, and only then is the DC
            // released.
            SelectObject(hDC, hFontDefault);
            DeleteObject(hFont);
            ReleaseDC(hWnd, hDC);

            Init();
        }

        /// <summary>
        /// Init
        /// </summary>
        private void Init()
        {
            // Every field is reset here, so that both constructors start from the same state.
            // Glyph tables and the descriptor exist even for a corrupted font, so callers can use
            // them without null checks.
            _name = null;
            _ascent = 0.0F;
            _descent = 0.0F;
            _height = 0.0F;
            _style = 0;
            _glyphWidths = new Collections.IntHash(256);
            _glyphIds = new Collections.IntHash(256);
            _activeGlyphs = new Collections.IntHash(256);
            _descriptor = new Descriptor();
            _symbolic = false;
            _directories = null;
            _tableCMap = null;
            _tableHead = null;
            _tableLoca = null;
            _tableHHea = null;
            _tableMaxP = null;
            _tableHMtx = null;
            _tableName = null;
            _tableOS2 = null;
            _tablePost = null;

            // A corrupted image has nothing to parse, so all table fields stay null and the
            // metrics stay at zero.
            if (_corrupted)
                return;

            InputStream input = new InputStream();
            input.Buffer = _image;

            //  Read sfntVersion
            input.Position = 0;
            // The sfnt version is read only to move past it. The 16-bit table count follows at
            // offset 4.
            input.ReadUnsignedInt();

            // Read numTables
            int nt = input.ReadUnsignedShort();

            // Read all directories
            _directories = new DirectoryCollection();
            Directory di = null;
            // Directory records begin at offset 12, after the 4-byte version and the numTables,
            // searchRange, entrySelector and rangeShift fields of 2 bytes each. Each Load call
            // consumes 16 bytes: the tag, the checksum, the offset and the length.
            input.Position = 12;
            for (int i = 0; i < nt; i++) {
                di = new Directory();
                di.Load(input);
                _directories.Add(di);
            }

            // Process CMap table
            int ta = FindTablePosition(Defs.TagCMap);
            // FindTablePosition returns -1 and sets _corrupted when the tag is absent, so each
            // table is loaded only if its directory entry exists.
            if (ta >= 0) {
                input.Position = ta;
                _tableCMap = new CMap();
                _tableCMap.Load(input);
            }

            // Process Head table
            ta = FindTablePosition(Defs.TagHead);
            if (ta >= 0) {
                input.Position = ta;
                _tableHead = new Head();
                _tableHead.Load(input);
            }

            // Process Loca table
            di = FindDirectory(Defs.TagLoca);
            if (di != null) {
                input.Position = (int) di.Offset;
                _tableLoca = new Loca();
                // Format 0 stores 16-bit entries and any other format stores 32-bit entries. For
                // example, a loca of 402 bytes gives 201 short entries, or 100 long entries if it
                // is read as long.
                if (_tableHead.IndexToLocFormat == 0) {
                    _tableLoca.Short = true;
                    _tableLoca.Length = (int) di.Length / 2;
                }
                else {
                    _tableLoca.Short = false;
                    _tableLoca.Length = (int) di.Length / 4;
                }
                _tableLoca.Load(input);
            }

            // Process HHea table
            ta = FindTablePosition(Defs.TagHHea);
            if (ta >= 0) {
                input.Position = ta;
                _tableHHea = new HHea();
                _tableHHea.Load(input);
            }

            // Process MaxP table
            ta = FindTablePosition(Defs.TagMaxP);
            if (ta >= 0) {
                input.Position = ta;
                _tableMaxP = new MaxP();
                _tableMaxP.Load(input);
            }

            // Process HMtx table
            ta = FindTablePosition(Defs.TagHMtx);
            if (ta >= 0) {
                input.Position = ta;
                _tableHMtx = new HMtx();
                // HMtx is handed the HHea and MaxP tables before Load, so those two must be loaded
                // before it.
                _tableHMtx.HHea = _tableHHea;
                _tableHMtx.MaxP = _tableMaxP;
                _tableHMtx.Load(input);
            }

            // Process Name table
            ta = FindTablePosition(Defs.TagName);
            if (ta >= 0) {
                input.Position = ta;
                _tableName = new Name();
                _tableName.Load(input);
            }

            // Process OS2 table
            ta = FindTablePosition(Defs.TagOS2);
            if (ta >= 0) {
                input.Position = ta;
                _tableOS2 = new OS2();
                _tableOS2.Load(input);
            }

            // Process Post table
            ta = FindTablePosition(Defs.TagPost);
            if (ta >= 0) {
                input.Position = ta;
                _tablePost = new Post();
                _tablePost.Load(input);
            }

            // Each of the nine tables above is found through FindTablePosition or FindDirectory,
            // and a miss sets _corrupted. Reaching this block therefore means every one of those
            // directory entries exists.
            if (!_corrupted) {

                // Font name
                if (_tableName.Names[6].Length != 0) {
                    _name = _tableName.Names[6];
                    _descriptor.FontName = _name;
                }

                // Font ascent, descent and height
                if (_tableHead.UnitsPerEm != 0) {
                    // These are fractions of the em and not points. For example, USWinAscent 1854
                    // with UnitsPerEm 2048 gives an ascent of about 0.905. Height is the sum of
                    // the ascent and descent ratios.
                    _ascent = (float) _tableOS2.USWinAscent / _tableHead.UnitsPerEm;
                    _descent = (float) _tableOS2.USWinDescent / _tableHead.UnitsPerEm;
                    _height = (float) (_tableOS2.USWinAscent + _tableOS2.USWinDescent) /
                        _tableHead.UnitsPerEm;
                }

                // Font ascent
                _descriptor.FontAscent = ValueToPoints(_tableOS2.STypoAscender, true);

                // Font descent
                _descriptor.FontDescent = ValueToPoints(_tableOS2.STypoDescender, true);

                // Font cap height
                if (_tableOS2.SCapHeight > 0)
                    _descriptor.FontCapHeight = ValueToPoints(_tableOS2.SCapHeight, true);

                // Font stem vertical
                float lfW = _tableOS2.USWeightClass / 65.0F;
                // This is a weight-based estimate: 50 plus the square of weight divided by 65,
                // rounded. Weight 400 gives 6.154 squared, which is 37.87, plus 50.5, or 88.
                // Weight 700 gives 166.
                _descriptor.FontStemVertical = (int) (50.0F + lfW * lfW + 0.5F);

                // Font bounding box
                int llx = ValueToPoints(_tableHead.XMin, true);
                // RectangleF takes a width and a height, so the maximum corners are converted into
                // extents by subtracting the lower-left point.
                int lly = ValueToPoints(_tableHead.YMin, true);
                int urx = ValueToPoints(_tableHead.XMax, true) - llx;
                int ury = ValueToPoints(_tableHead.YMax, true) - lly;
                _descriptor.FontBBox = new RectangleF(llx, lly, urx, ury);

                // Font Italic angle
                _descriptor.FontItalicAngle = _tablePost.ItalicAngle / 65536.0F;

                // Font flags
                bool fixedWidth = _tablePost.IsFixedPitch != 0;
                // Flag 32 is the default. A Windows cmap with encoding 0 swaps it for flag 4 and
                // marks the font symbolic. Bit 1 of fsSelection maps to 64 and bit 32 maps to
                // 262144, and those two bits later drive Italic and Bold in _style.
                uint flags = 32;
                if (_tableCMap.Win != null && _tableCMap.Win.EncodingId == 0) {
                    flags |= 4;
                    flags &= 0xFFFFFFDF;
                    _symbolic = true;
                }
                if (fixedWidth)
                    flags |= 1;
                if ((_tableOS2.FSSelection & 1) == 1)
                    flags |= 64;
                if ((_tableOS2.FSSelection & 32) == 32)
                    flags |= 262144;
                _descriptor.FontFlags = flags;

                // Font widths
                int maxGlyphId = _tableMaxP.NumGlyphs;
                if (_tableCMap.Win != null) {
                    int i = 0;
                    // The Windows subtable is read as a format 4 segment map. The glyph ID array
                    // length is what remains after a 16-byte header and four arrays of segCount
                    // 16-bit values. For example, Length 1000 with 40 segments gives (1000 - 336)
                    // / 2 = 332 entries.
                    int segCount = _tableCMap.Win.SegCountX2 / 2;
                    int glyphIdArrayLength = ((_tableCMap.Win.Length - (16 + 8 * segCount)) / 2);
                    bool in_0XF000_0XF0FF = false;
                    // For OS/2 version 0, or when the top bit of the first code-page range is set,
                    // codes in 0xF000 to 0xF0FF are folded to their low byte below.
                    if (_tableOS2.Version == 0)
                        in_0XF000_0XF0FF = true;
                    else
                        if (_tableOS2.Version > 0 && (_tableOS2.ULCodePageRange[0] & 0x80000000) == 0x80000000)
                            in_0XF000_0XF0FF = true;
                    while (i < segCount) {
                        int start = _tableCMap.Win.StartCount[i];
                        int end = _tableCMap.Win.EndCount[i];

                        for (int startCode = start; startCode <= end; startCode++) {

                            int glyphId = 0;
                            // A zero range offset means the glyph is the code plus the delta,
                            // modulo 65536. For example, code 65 with delta -29 gives glyph 36.
                            if (_tableCMap.Win.IdRangeOffs[i] == 0)
                                glyphId = (startCode + _tableCMap.Win.IdDelta[i]) & 0xFFFF;
                            else {
                                // The range offset is counted in bytes from that segment's own
                                // slot in the range-offset array. Halving it and subtracting the
                                // slots left in that array (segCount - i) turns it into an index
                                // into GlyphIdArray. For example, segCount 4, i 1, offset 8 and
                                // code - start 2 give 4 + 2 - 3 = 3.
                                int index = (_tableCMap.Win.IdRangeOffs[i] / 2 + (startCode - start) - (segCount - i));
                                if (index >= 0 && index < glyphIdArrayLength)
                                    if (_tableCMap.Win.GlyphIdArray[index] != 0)
                                        glyphId = (_tableCMap.Win.GlyphIdArray[index] + _tableCMap.Win.IdDelta[i]) & 0xFFFF;
                            }
                            // Any ID at or above NumGlyphs is clamped to the last glyph, so the
                            // HMtx lookup below stays within the glyph count.
                            if (glyphId >= maxGlyphId)
                                glyphId = maxGlyphId - 1;

                            int unicode = 0;

                            // Add the width of the glyph to the table
                            if (glyphId >= 0 && glyphId < maxGlyphId) {
                                // 61440 to 61695 is 0xF000 to 0xF0FF. For example, 0xF041 is
                                // stored under key 0x41 when the symbol folding is on.
                                if ((startCode >= 61440) && (startCode <= 61695) && in_0XF000_0XF0FF) {
                                    unicode = startCode & 0xFF;
                                }
                                else
                                    unicode = startCode;
                                // Widths are scaled to the 1000-unit em without rounding. Both
                                // tables are keyed by the character code, after folding, and not
                                // by the glyph ID.
                                _glyphWidths.Add(unicode, ValueToPoints(_tableHMtx.Metrics[glyphId].AdvanceWidth, false));
                                _glyphIds.Add(unicode, glyphId);
                            }
                        }
                        i++;
                    }
                }
                // The Mac subtable covers only codes 0 to 255 and fills only keys that the Windows
                // subtable left unset, so Windows mappings take precedence.
                if (_tableCMap.Mac != null) {
                    for (int i = 0; i < 256; i++) {
                        char ch = (char) i;
                        int glyphId = _tableCMap.Mac.GlyphIdArray[i];
                        if (glyphId >= maxGlyphId)
                            glyphId = maxGlyphId - 1;
                        if (glyphId >= 0) {
                            if (!_glyphWidths.Contains(ch))
                                _glyphWidths.Add(ch, ValueToPoints(_tableHMtx.Metrics[glyphId].AdvanceWidth, false));
                            if (!_glyphIds.Contains(ch))
                                _glyphIds.Add(ch, glyphId);
                        }
                    }
                }

                // Font style
                if ((flags & 64) == 64)
                    _style |= FontStyle.Italic;
                if ((flags & 262144) == 262144)
                    _style |= FontStyle.Bold;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Font data
        /// </summary>
        public byte[] Image
        {
            // After Subset this returns the rebuilt subset font and no longer the original image.
            get { return _image; }
        }

        /// <summary>
        /// Image size
        /// </summary>
        public int ImageSize
        {
            get { return _imageSize; }
        }

        /// <summary>
        /// Font directories
        /// </summary>
        public DirectoryCollection Directories
        {
            get { return _directories; }
        }

        /// <summary>
        /// CMap table
        /// </summary>
        public CMap TableCMap {
            get { return _tableCMap; }
        }

        /// <summary>
        /// Head table
        /// </summary>
        public Head TableHead {
            get { return _tableHead; }
        }

        /// <summary>
        /// Loca table
        /// </summary>
        public Loca TableLoca {
            get { return _tableLoca; }
        }

        /// <summary>
        /// HHea table
        /// </summary>
        public HHea TableHHea {
            get { return _tableHHea; }
        }

        /// <summary>
        /// MaxP table
        /// </summary>
        public MaxP TableMaxP {
            get { return _tableMaxP; }
        }

        /// <summary>
        /// HMtx table
        /// </summary>
        public HMtx TableHMtx {
            get { return _tableHMtx; }
        }

        /// <summary>
        /// Name table
        /// </summary>
        public Name TableName {
            get { return _tableName; }
        }

        /// <summary>
        /// OS/2 table
        /// </summary>
        public OS2 TableOS2 {
            get { return _tableOS2; }
        }

        /// <summary>
        /// Post table
        /// </summary>
        public Post TablePost {
            get { return _tablePost; }
        }

        /// <summary>
        /// Font name
        /// </summary>
        public string Name {
            get { return _name; }
        }

        /// <summary>
        /// Ascent
        /// </summary>
        public float Ascent {
            get { return _ascent; }
        }

        /// <summary>
        /// Descent
        /// </summary>
        public float Descent {
            get { return _descent; }
        }

        /// <summary>
        /// Height
        /// </summary>
        public float Height {
            get { return _height; }
        }

        /// <summary>
        /// Style
        /// </summary>
        public FontStyle Style {
            get { return _style; }
        }

        /// <summary>
        /// Widths of glyphs
        /// </summary>
        public Collections.IntHash GlyphWidths {
            // Keys are character codes, with symbol-range codes folded to their low byte, and
            // values are advance widths in 1000-unit em space.
            get { return _glyphWidths; }
        }

        /// <summary>
        /// IDs of glyphs
        /// </summary>
        public Collections.IntHash GlyphIds {
            get { return _glyphIds; }
        }

        /// <summary>
        /// IDs of active glyphs
        /// </summary>
        public Collections.IntHash ActiveGlyphs {
            // Subset reads this set as the glyphs to keep and adds glyph 0 and the composite
            // components to it. It must therefore hold glyph IDs before Subset is called.
            get { return _activeGlyphs; }
        }

        /// <summary>
        /// Font descriptor
        /// </summary>
        public Descriptor Descriptor {
            get { return _descriptor; }
        }

        /// <summary>
        /// Flag shows that this font is a symbolic font
        /// </summary>
        public bool Symbolic
        {
            get { return _symbolic; }
        }

        /// <summary>
        /// Flag shows that this font is corrupted
        /// </summary>
        public bool Corrupted
        {
            get { return _corrupted; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// These Win32 imports are used only by the constructor that takes a System.Drawing.Font,
        /// to pull the raw font bytes through GDI.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hGDIObj);

        [DllImport("gdi32.dll")]
        private static extern IntPtr DeleteObject(IntPtr hGDIObj);

        [DllImport("gdi32.dll")]
        private static extern IntPtr GetFontData(IntPtr hDC, int table, int offset,
            [In, Out] byte[] buffer, int length);

        /// <summary>
        /// Checks that the loca entries of a glyph describe data inside the font image
        /// </summary>
        /// <param name="glyphId">Glyph ID</param>
        /// <param name="glyfPosition">Glyf table position</param>
        /// <returns>True if the glyph data lies inside the image</returns>
        private bool GlyphInBounds(int glyphId, int glyfPosition)
        {
            // A glyph's data spans from its loca entry to the next one, so the next entry must
            // exist. The span must also fit between the glyf table start and the end of the image.
            if (glyphId < 0 || glyphId + 1 >= _tableLoca.Length)
                return false;
            int start = _tableLoca.Offsets[glyphId];
            int end = _tableLoca.Offsets[glyphId + 1];
            return start >= 0 && start <= end && end <= _imageSize - glyfPosition;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Find directory position
        /// </summary>
        /// <param name="tag">Table tag</param>
        /// <returns>Table position</returns>
        public int FindTablePosition(byte[] tag)
        {
            int itp = -1;
            int idi = _directories.IndexOf(tag);
            // A missing tag both returns -1 and marks the font corrupted. A lookup for an optional
            // table therefore has the side effect of disabling metric derivation and Subset.
            if (idi >= 0)
                itp = (int) _directories[idi].Offset;
            else
                _corrupted = true;
            return(itp);
        }

        /// <summary>
        /// Find directory
        /// </summary>
        /// <param name="tag">Table tag</param>
        /// <returns>Directory</returns>
        public Directory FindDirectory(byte[] tag)
        {
            Directory di = _directories.Find(tag);
            // Like FindTablePosition, a missing directory marks the font corrupted in addition to
            // returning null.
            if (di == null)
                _corrupted = true;
            return(di);
        }

        /// <summary>
        /// Convert unit to points
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="round">Flag includes rounding</param>
        /// <returns>Points</returns>
        public int ValueToPoints(int value, bool round)
        {
            int points = 0;
            if (_tableHead.UnitsPerEm != 0) {
                // The value is scaled to a 1000-unit em. Rounding is half away from zero, because
                // the cast truncates toward zero. For example, with UnitsPerEm 2048, 1638 gives
                // 799.8 and then 800, and -410 gives -200.2 and then -200. A zero UnitsPerEm
                // returns 0.
                float fpt = (float) (value * 1000) / _tableHead.UnitsPerEm;
                if (round)
                    if (fpt < 0.0F)
                        fpt = fpt - 0.5F;
                    else
                        fpt = fpt + 0.5F;
                points = (int) fpt;
            }
            return(points);
        }

        /// <summary>
        /// Subset font
        /// </summary>
        public void Subset()
        {
            if (_corrupted)
                return;

            int i, j, k, s, t;
            int tgf;
            // Subsetting needs the original glyf table, so without it the image is left untouched.
            tgf = FindTablePosition(Defs.TagGlyf);
            if (tgf < 0)
                return;

            // Prepare list for glyphs to subset
            Collections.IntArray g = _activeGlyphs.Keys();

            // Subset first glyph every time

            i = 0;
            // Glyph 0 is always kept, because TrueType reserves it as the missing-glyph outline.
            if (!_activeGlyphs.Contains(i)) {
                _activeGlyphs.Add(i, i);
                g.Add(i);
            }

            // Fill active glyphs list with child glyph IDs of composite glyphs

            InputStream input = new InputStream();
            input.Buffer = _image;
            input.Position = tgf;

            s = 0;
            // g grows inside this loop, so components found in composite glyphs are visited in
            // turn, including nested ones. The Contains check stops duplicates and cycles. Glyphs
            // with empty loca spans have no outline and are skipped.
            while (s < g.Size) {
                i = g[s];
                if (GlyphInBounds(i, tgf) && _tableLoca.Offsets[i] != _tableLoca.Offsets[i + 1]) {
                    j = _tableLoca.Offsets[i];
                    int ge = tgf + _tableLoca.Offsets[i + 1];
                    input.Position = tgf + j;
                    int nc = input.ReadShort();
                    // A negative contour count marks a composite glyph. The 8 bytes skipped are
                    // its bounding box, after which component records follow.
                    if (nc < 0) {
                        input.Position += 8;
                        bool he = true;
                        while (he && input.Position + 4 <= ge) {
                            int flags = input.ReadUnsignedShort();
                            int gid = input.ReadUnsignedShort();

                            // Add to active glyphs list if doesn't exist
                            if (GlyphInBounds(gid, tgf) && !_activeGlyphs.Contains(gid)) {
                                _activeGlyphs.Add(gid, gid);
                                g.Add(gid);
                            }

                            // Flag 0x1 means the two arguments are words (4 bytes) instead of
                            // bytes (2). Then a scale (0x8, 2 bytes), an x/y scale (0x40, 4 bytes)
                            // or a 2x2 matrix (0x80, 8 bytes) follows. Flag 0x20 means another
                            // component comes next.
                            if ((flags & 0x1) != 0)
                                input.Position += 4;
                            else
                                input.Position += 2;
                            if ((flags & 0x8) != 0)
                                input.Position += 2;
                            else
                                if ((flags & 0x40) != 0)
                                    input.Position += 4;
                                else
                                    if ((flags & 0x80) != 0)
                                        input.Position += 8;
                            if ((flags & 0x20) == 0)
                                he = false;
                        }
                    }
                }
                s++;
            }
            // Sorting lets the copy loop below walk g in step with ascending glyph indexes.
            g.Sort();

            // Create new glyf table
            t = 0;
            s = 0;
            k = g.Size;
            while (s < k) {
                i = g[s];
                if (GlyphInBounds(i, tgf)) {
                    int gl = _tableLoca.Offsets[i + 1] - _tableLoca.Offsets[i];
                    // If the kept glyphs would total more bytes than the image holds after glyf,
                    // Subset returns before building anything, and the image stays as it was.
                    if (gl > _imageSize - tgf - t)
                        return;
                    t += gl;
                }
                s++;
            }

            // sg keeps the unpadded glyf length for the directory, while the buffer is padded to a
            // multiple of 4. For example, 13 bytes become 16.
            int sg = t;
            t = (t + 3) & ~3;
            byte[] glyf = new byte[t];
            int[] loca = new int[_tableLoca.Length];

            k = 0;
            i = 0;
            s = 0;
            j = loca.Length;
            while (s < j) {
                // Every original glyph keeps a loca slot. Glyphs that are not kept get the same
                // offset as the next slot, which means zero length. For example, if glyph 0 is 20
                // bytes and glyph 3 is 50 bytes, loca starts 0, 20, 20, 20, 70.
                loca[s] = i;
                if (k < g.Size) {
                    if (g[k] == s) {
                        k++;
                        int tp = _tableLoca.Offsets[s];
                        int bk = GlyphInBounds(s, tgf) ? _tableLoca.Offsets[s + 1] - tp : 0;
                        if (bk > 0) {
                            input.Position = tgf + tp;
                            input.ReadBlock(glyf, i, bk);
                            i += bk;
                        }
                    }
                }
                s++;
            }

            // Create new loca table
            t = 0;
            if (_tableLoca.Short)
                t = loca.Length * 2;
            else
                t = loca.Length * 4;

            int sl = t;
            t = (t + 3) & ~3;
            byte[] nloca = new byte[t];
            OutputStream output = new OutputStream();
            s = 0;
            j = loca.Length;
            while (s < j) {
                if (_tableLoca.Short) {
                    // The short format stores offsets divided by 2, while the long format stores
                    // them as they are. Either way the byte array is padded to 4, and sl keeps the
                    // unpadded size.
                    output.WriteUnsignedShort((ushort) (loca[s] / 2));
                }
                else
                    output.WriteUnsignedInt((uint) loca[s]);
                s++;
            }
            Array.Copy(output.Buffer, 0, nloca, 0, output.Size);

            // Create new font
            Collections.Array tl = new Collections.Array();
            // The tags are listed in ascending tag order, as the directory requires. Tables not in
            // this list, such as name, OS/2 and post, are left out of the subset font.
            tl.Add(Defs.TagCMap);
            tl.Add(Defs.TagCVT );
            tl.Add(Defs.TagFPGM);
            tl.Add(Defs.TagGlyf);
            tl.Add(Defs.TagHead);
            tl.Add(Defs.TagHHea);
            tl.Add(Defs.TagHMtx);
            tl.Add(Defs.TagLoca);
            tl.Add(Defs.TagMaxP);
            tl.Add(Defs.TagPrep);
            t = 0;
            s = 0;
            k = tl.Size;
            while (s < k) {
                byte[] tag = (byte[]) tl[s];
                Directory di = _directories.Find(tag);
                if (di != null)
                    t++;
                s++;
            }

            // Write Offset table
            output = new OutputStream();
            // 0x00010000 is the TrueType sfnt version. sr is looked up from the table count and
            // written as entrySelector, and searchRange and rangeShift are derived from it as
            // multiples of 16.
            output.WriteUnsignedInt(0x00010000);
            output.WriteUnsignedShort((ushort) t);
            int sr = Defs.EntrySelector[t];
            output.WriteUnsignedShort((ushort) ((1 << sr) * 16));
            output.WriteUnsignedShort((ushort) sr);
            output.WriteUnsignedShort((ushort) ((t - (1 << sr)) * 16));

            // Write table directories
            i = 16 * t + 12;
            s = 0;
            k = tl.Size;
            while (s < k) {
                byte[] tag = (byte[]) tl[s];
                Directory di = _directories.Find(tag);
                if (di != null) {
                    output.WriteBlock(tag);
                    // glyf and loca get checksums and unpadded lengths from the rebuilt arrays.
                    // Every other table keeps its original checksum and length.
                    if (Utils.Equal(tag, Defs.TagGlyf)) {
                        output.WriteUnsignedInt(Utils.Checksum(glyf));
                        t = sg;
                    }
                    else
                        if (Utils.Equal(tag, Defs.TagLoca)) {
                            output.WriteUnsignedInt(Utils.Checksum(nloca));
                            t = sl;
                        }
                        else {
                            output.WriteUnsignedInt(di.Checksum);
                            t = (int) di.Length;
                        }
                    output.WriteUnsignedInt((uint) i);
                    output.WriteUnsignedInt((uint) t);
                    // Offsets advance by the padded length, so each table starts on a 4-byte
                    // boundary. This matches the padded blocks written in the next loop, which
                    // must visit tables in the same order.
                    t = (t + 3) & ~3;
                    i += t;
                }
                s++;
            }

            // Write tables
            s = 0;
            k = tl.Size;
            while (s < k) {
                byte[] tag = (byte[]) tl[s];
                Directory di = _directories.Find(tag);
                if (di != null) {
                    if (Utils.Equal(tag, Defs.TagGlyf)) {
                        output.WriteBlock(glyf);
                        glyf = null;
                    }
                    else
                        if (Utils.Equal(tag, Defs.TagLoca)) {
                            output.WriteBlock(nloca);
                            nloca = null;
                        }
                        else {
                            // Other tables are copied from their original offsets into a buffer
                            // padded to 4, so the trailing pad bytes are zero.
                            t = (int) di.Length;
                            t = (t + 3) & ~3;
                            byte[] table = new byte[t];
                            input.Position = (int) di.Offset;
                            input.ReadBlock(table, (int) di.Length);
                            output.WriteBlock(table);
                            table = null;
                        }
                }
                s++;
            }

            // Update font image
            _image = output.Buffer;
            _imageSize = output.Size;
        }

        /// <summary>
        /// Find Adobe Glyph List name of char
        /// </summary>
        /// <param name="ch">Char code</param>
        /// <returns>AGL name</returns>
        public string AGLName(char ch) {
            int i, k, u;
            k = UnicodeDefs.AGLMap.Length;
            // The AGL map is searched linearly, and the first entry whose code matches wins.
            for (i = 0; i < k; i++) {
                UnicodeDefs.AGLItem tc = UnicodeDefs.AGLMap[i];
                if (tc.GlyphCode == ch)
                    return(tc.GlyphName);
            }
            // Characters above 0xFF that are missing from the map are named after their glyph ID.
            // For example, glyph 57 gives "g57". Lower codes fall back to "bullet".
            if (ch > 0x00FF) {
                u = _glyphIds.Value(ch);
                return("g" + u.ToString());
            }
            return("bullet");
        }

        /// <summary>
        /// Glyph width
        /// </summary>
        /// <param name="ch">Char code</param>
        /// <returns>Width</returns>
        public int GlyphWidth(char ch) {
            // Characters with no recorded width default to 1000, which is a full em in the
            // 1000-unit scale of ValueToPoints.
            if (_glyphWidths.Contains(ch))
                return(_glyphWidths.Value(ch));
            return(1000);
        }

        /// <summary>
        /// Glyph ID
        /// </summary>
        /// <param name="ch">Char code</param>
        /// <returns>Glyph ID</returns>
        public int GlyphId(char ch) {
            return(_glyphIds.Value(ch));
        }

        #endregion
    }
}
