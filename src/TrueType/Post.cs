using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the post table.
    /// </summary>
    public class Post
    {

        #region Own Members

        /// <summary>
        /// Italic angle, 16.16 fixed
        /// </summary>
        private int _italicAngle;

        /// <summary>
        /// Fixed pitch flag, non-zero for a monospaced font
        /// </summary>
        private uint _isFixedPitch;

        #endregion

        #region Properties

        /// <summary>
        /// Italic angle, 16.16 fixed
        /// </summary>
        public int ItalicAngle {
            get { return _italicAngle; }
        }

        /// <summary>
        /// Fixed pitch flag, non-zero for a monospaced font
        /// </summary>
        public uint IsFixedPitch {
            get { return _isFixedPitch; }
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
            _italicAngle = stream.ReadInt();
            // Skip underline position and thickness
            stream.Position += 4;
            _isFixedPitch = stream.ReadUnsignedInt();
        }

        #endregion
    }
}
