using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class holds TrueType helper methods.
    /// </summary>
    public class Utils
    {

        #region Public Methods

        /// <summary>
        /// Compare two byte arrays
        /// </summary>
        /// <param name="a">First array</param>
        /// <param name="b">Second array</param>
        /// <returns>True if both hold the same bytes</returns>
        public static bool Equal(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
                return(false);
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return(false);
            return(true);
        }

        /// <summary>
        /// Table checksum: the sum of big-endian 32-bit words, the last one padded with zeros
        /// </summary>
        /// <param name="table">Table data</param>
        /// <returns>Checksum</returns>
        public static uint Checksum(byte[] table)
        {
            uint sum = 0;
            for (int i = 0; i < table.Length; i++)
                sum += (uint) table[i] << (24 - 8 * (i & 3));
            return(sum);
        }

        #endregion
    }
}
