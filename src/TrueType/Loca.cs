using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the loca table.
    /// </summary>
    public class Loca
    {

        #region Own Members

        /// <summary>
        /// Flag shows the short format
        /// </summary>
        private bool _short;

        /// <summary>
        /// Count of entries
        /// </summary>
        private int _length;

        /// <summary>
        /// Offsets in bytes
        /// </summary>
        private int[] _offsets;

        #endregion

        #region Properties

        /// <summary>
        /// Flag shows the short format (offsets divided by two)
        /// </summary>
        public bool Short {
            get { return _short; }
            set { _short = value; }
        }

        /// <summary>
        /// Count of entries, set before Load
        /// </summary>
        public int Length {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Offsets in bytes
        /// </summary>
        public int[] Offsets {
            get { return _offsets; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            _offsets = new int[_length];
            for (int i = 0; i < _length; i++) {
                if (_short)
                    _offsets[i] = stream.ReadUnsignedShort() * 2;
                else
                    _offsets[i] = (int) stream.ReadUnsignedInt();
            }
        }

        #endregion
    }
}
