using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class reads and represents the name table.
    /// </summary>
    public class Name
    {

        #region Own Members

        /// <summary>
        /// Names by name ID
        /// </summary>
        private string[] _names;

        #endregion

        #region Properties

        /// <summary>
        /// Names by name ID, empty where absent
        /// </summary>
        public string[] Names {
            get { return _names; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Load data from stream; Windows Unicode names take precedence over Macintosh Roman ones
        /// </summary>
        /// <param name="stream">Stream</param>
        public void Load(InputStream stream)
        {
            _names = new string[256];
            for (int i = 0; i < _names.Length; i++)
                _names[i] = "";
            int start = stream.Position;
            stream.ReadUnsignedShort();
            int count = stream.ReadUnsignedShort();
            int storage = start + stream.ReadUnsignedShort();
            bool[] windows = new bool[_names.Length];
            for (int i = 0; i < count; i++) {
                stream.Position = start + 6 + i * 12;
                int platformId = stream.ReadUnsignedShort();
                int encodingId = stream.ReadUnsignedShort();
                int languageId = stream.ReadUnsignedShort();
                int nameId = stream.ReadUnsignedShort();
                int length = stream.ReadUnsignedShort();
                stream.Position = storage + stream.ReadUnsignedShort();
                if (nameId >= _names.Length)
                    continue;
                if (platformId == 3 && (encodingId == 1 || encodingId == 0) &&
                    (!windows[nameId] || languageId == 0x409)) {
                    _names[nameId] = System.Text.Encoding.BigEndianUnicode.GetString(stream.ReadBlock(length));
                    windows[nameId] = true;
                }
                else
                    if (platformId == 1 && encodingId == 0 && _names[nameId].Length == 0)
                        _names[nameId] = System.Text.Encoding.ASCII.GetString(stream.ReadBlock(length));
            }
        }

        #endregion
    }
}
