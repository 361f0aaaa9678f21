using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the hmtx table.
    /// </summary>
    public class HMtx
    {

        /// <summary>
        /// Horizontal metric of a glyph
        /// </summary>
        public class Metric
        {
            /// <summary>
            /// Advance width
            /// </summary>
            public ushort AdvanceWidth;
        }

        #region Own Members

        /// <summary>
        /// HHea table
        /// </summary>
        private HHea _hhea;

        /// <summary>
        /// MaxP table
        /// </summary>
        private MaxP _maxp;

        /// <summary>
        /// Metrics, one per glyph
        /// </summary>
        private Metric[] _metrics;

        #endregion

        #region Properties

        /// <summary>
        /// HHea table
        /// </summary>
        public HHea HHea {
            get { return _hhea; }
            set { _hhea = value; }
        }

        /// <summary>
        /// MaxP table
        /// </summary>
        public MaxP MaxP {
            get { return _maxp; }
            set { _maxp = value; }
        }

        /// <summary>
        /// Metrics, one per glyph
        /// </summary>
        public Metric[] Metrics {
            get { return _metrics; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream; glyphs past the long metrics take the last advance width
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            int n = _hhea.NumberOfHMetrics;
            int k = Math.Max(_maxp.NumGlyphs, n);
            _metrics = new Metric[k];
            ushort advanceWidth = 0;
            for (int i = 0; i < k; i++) {
                _metrics[i] = new Metric();
                if (i < n)
                    advanceWidth = stream.ReadUnsignedShort();
                _metrics[i].AdvanceWidth = advanceWidth;
                // Skip the left side bearing
                stream.ReadShort();
            }
        }

        #endregion
    }
}
