using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class holds TrueType constants.
    /// </summary>
    public class Defs
    {

        #region Table Tags

        public static readonly byte[] TagCMap = Tag("cmap");
        public static readonly byte[] TagHead = Tag("head");
        public static readonly byte[] TagLoca = Tag("loca");
        public static readonly byte[] TagHHea = Tag("hhea");
        public static readonly byte[] TagMaxP = Tag("maxp");
        public static readonly byte[] TagHMtx = Tag("hmtx");
        public static readonly byte[] TagName = Tag("name");
        public static readonly byte[] TagOS2 = Tag("OS/2");
        public static readonly byte[] TagPost = Tag("post");
        public static readonly byte[] TagGlyf = Tag("glyf");
        public static readonly byte[] TagCVT = Tag("cvt ");
        public static readonly byte[] TagFPGM = Tag("fpgm");
        public static readonly byte[] TagPrep = Tag("prep");

        #endregion

        #region Offset Table

        /// <summary>
        /// Entry selector (floor of log2) indexed by the count of tables
        /// </summary>
        public static readonly int[] EntrySelector = { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3 };

        #endregion

        #region Private Methods

        /// <summary>
        /// Table tag bytes
        /// </summary>
        /// <param name="tag">Four-character tag</param>
        /// <returns>Tag bytes</returns>
        private static byte[] Tag(string tag)
        {
            return(System.Text.Encoding.ASCII.GetBytes(tag));
        }

        #endregion
    }
}
