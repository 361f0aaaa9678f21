using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the maxp table.
    /// </summary>
    public class MaxP
    {

        #region Own Members

        /// <summary>
        /// Number of glyphs
        /// </summary>
        private ushort _numGlyphs;

        #endregion

        #region Properties

        /// <summary>
        /// Number of glyphs
        /// </summary>
        public ushort NumGlyphs {
            get { return _numGlyphs; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            stream.ReadInt();
            _numGlyphs = stream.ReadUnsignedShort();
        }

        #endregion
    }
}
