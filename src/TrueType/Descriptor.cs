using System;
using System.Drawing;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class represents a font descriptor, in thousandths of the em.
    /// </summary>
    public class Descriptor
    {

        #region Own Members

        /// <summary>
        /// Font name
        /// </summary>
        private string _fontName;

        /// <summary>
        /// Ascent
        /// </summary>
        private int _fontAscent;

        /// <summary>
        /// Descent
        /// </summary>
        private int _fontDescent;

        /// <summary>
        /// Capital height
        /// </summary>
        private int _fontCapHeight;

        /// <summary>
        /// Vertical stem width
        /// </summary>
        private int _fontStemVertical;

        /// <summary>
        /// Bounding box
        /// </summary>
        private RectangleF _fontBBox;

        /// <summary>
        /// Italic angle in degrees
        /// </summary>
        private float _fontItalicAngle;

        /// <summary>
        /// Flags
        /// </summary>
        private uint _fontFlags;

        #endregion

        #region Properties

        /// <summary>
        /// Font name
        /// </summary>
        public string FontName {
            get { return _fontName; }
            set { _fontName = value; }
        }

        /// <summary>
        /// Ascent
        /// </summary>
        public int FontAscent {
            get { return _fontAscent; }
            set { _fontAscent = value; }
        }

        /// <summary>
        /// Descent
        /// </summary>
        public int FontDescent {
            get { return _fontDescent; }
            set { _fontDescent = value; }
        }

        /// <summary>
        /// Capital height
        /// </summary>
        public int FontCapHeight {
            get { return _fontCapHeight; }
            set { _fontCapHeight = value; }
        }

        /// <summary>
        /// Vertical stem width
        /// </summary>
        public int FontStemVertical {
            get { return _fontStemVertical; }
            set { _fontStemVertical = value; }
        }

        /// <summary>
        /// Bounding box
        /// </summary>
        public RectangleF FontBBox {
            get { return _fontBBox; }
            set { _fontBBox = value; }
        }

        /// <summary>
        /// Italic angle in degrees
        /// </summary>
        public float FontItalicAngle {
            get { return _fontItalicAngle; }
            set { _fontItalicAngle = value; }
        }

        /// <summary>
        /// Flags
        /// </summary>
        public uint FontFlags {
            get { return _fontFlags; }
            set { _fontFlags = value; }
        }

        #endregion
    }
}
