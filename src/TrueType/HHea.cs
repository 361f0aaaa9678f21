using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the hhea table.
    /// </summary>
    public class HHea
    {

        #region Own Members

        /// <summary>
        /// Number of horizontal metrics
        /// </summary>
        private ushort _numberOfHMetrics;

        #endregion

        #region Properties

        /// <summary>
        /// Number of horizontal metrics
        /// </summary>
        public ushort NumberOfHMetrics {
            get { return _numberOfHMetrics; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            // Skip version, ascender, descender, line gap, advance width max, min left and right
            // side bearings, x max extent, caret slope and offset, reserved words and data format
            stream.Position += 34;
            _numberOfHMetrics = stream.ReadUnsignedShort();
        }

        #endregion
    }
}
