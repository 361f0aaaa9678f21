/*
 * Pairs Unicode code points with glyph names in one static array, AGLMap, whose items are AGLItem
 * values holding a code and a name. Entries run in three blocks: ASCII 0x20 to 0x7E ascending,
 * then 0xA0 to 0xFF ascending, then the characters that code page 1252 places at bytes 0x80 to
 * 0x9F, in byte order. The array as a whole is therefore not sorted by code point, so a search by
 * code cannot use binary search. Two names occur twice, "space" for 0x0020 and 0x00A0 and "hyphen"
 * for 0x002D and 0x00AD, so a search by name that stops at its first match from the start yields
 * the ASCII code.
 */
using System;

namespace Obmevel.Utils.TrueType {
    /// <summary>
    /// This class holds Unicode constants.
    /// </summary>
    public class UnicodeDefs
    {

        /// <summary>
        /// Adobe Glyph List entry
        /// </summary>
        public struct AGLItem
        {
            /// <summary>
            /// Unicode character code
            /// </summary>
            public int GlyphCode;

            /// <summary>
            /// Glyph name
            /// </summary>
            public string GlyphName;

            /// <summary>
            /// Main constructor
            /// </summary>
            /// <param name="glyphCode">Unicode character code</param>
            /// <param name="glyphName">Glyph name</param>
            public AGLItem(int glyphCode, string glyphName)
            {
                // The constructor assigns both fields, but default(AGLItem) or new AGLItem()
                // bypasses it and holds code 0 with a null GlyphName, so code that reads names
                // from items not taken from AGLMap has to allow for null.
                GlyphCode = glyphCode;
                // AGLItem is a value type, so reading an entry of AGLMap into a variable copies
                // the code and the reference to the name string; assigning to that variable's
                // fields leaves the array entry as it was.
                GlyphName = glyphName;
            }
        }

        #region Adobe Glyph List

        /// <summary>
        /// Names of printable Latin-1 characters and of those code page 1252 puts at 0x80-0x9F
        /// </summary>
        public static readonly AGLItem[] AGLMap = {
            new AGLItem(0x0020, "space"), new AGLItem(0x0021, "exclam"), new AGLItem(0x0022, "quotedbl"),
            new AGLItem(0x0023, "numbersign"), new AGLItem(0x0024, "dollar"), new AGLItem(0x0025, "percent"),
            new AGLItem(0x0026, "ampersand"), new AGLItem(0x0027, "quotesingle"), new AGLItem(0x0028, "parenleft"),
            new AGLItem(0x0029, "parenright"), new AGLItem(0x002A, "asterisk"), new AGLItem(0x002B, "plus"),
            new AGLItem(0x002C, "comma"), new AGLItem(0x002D, "hyphen"), new AGLItem(0x002E, "period"),
            new AGLItem(0x002F, "slash"), new AGLItem(0x0030, "zero"), new AGLItem(0x0031, "one"),
            new AGLItem(0x0032, "two"), new AGLItem(0x0033, "three"), new AGLItem(0x0034, "four"),
            new AGLItem(0x0035, "five"), new AGLItem(0x0036, "six"), new AGLItem(0x0037, "seven"),
            new AGLItem(0x0038, "eight"), new AGLItem(0x0039, "nine"), new AGLItem(0x003A, "colon"),
            new AGLItem(0x003B, "semicolon"), new AGLItem(0x003C, "less"), new AGLItem(0x003D, "equal"),
            new AGLItem(0x003E, "greater"), new AGLItem(0x003F, "question"), new AGLItem(0x0040, "at"),
            new AGLItem(0x0041, "A"), new AGLItem(0x0042, "B"), new AGLItem(0x0043, "C"),
            new AGLItem(0x0044, "D"), new AGLItem(0x0045, "E"), new AGLItem(0x0046, "F"),
            new AGLItem(0x0047, "G"), new AGLItem(0x0048, "H"), new AGLItem(0x0049, "I"),
            new AGLItem(0x004A, "J"), new AGLItem(0x004B, "K"), new AGLItem(0x004C, "L"),
            new AGLItem(0x004D, "M"), new AGLItem(0x004E, "N"), new AGLItem(0x004F, "O"),
            new AGLItem(0x0050, "P"), new AGLItem(0x0051, "Q"), new AGLItem(0x0052, "R"),
            new AGLItem(0x0053, "S"), new AGLItem(0x0054, "T"), new AGLItem(0x0055, "U"),
            new AGLItem(0x0056, "V"), new AGLItem(0x0057, "W"), new AGLItem(0x0058, "X"),
            new AGLItem(0x0059, "Y"), new AGLItem(0x005A, "Z"), new AGLItem(0x005B, "bracketleft"),
            new AGLItem(0x005C, "backslash"), new AGLItem(0x005D, "bracketright"), new AGLItem(0x005E, "asciicircum"),
            new AGLItem(0x005F, "underscore"), new AGLItem(0x0060, "grave"), new AGLItem(0x0061, "a"),
            new AGLItem(0x0062, "b"), new AGLItem(0x0063, "c"), new AGLItem(0x0064, "d"),
            new AGLItem(0x0065, "e"), new AGLItem(0x0066, "f"), new AGLItem(0x0067, "g"),
            new AGLItem(0x0068, "h"), new AGLItem(0x0069, "i"), new AGLItem(0x006A, "j"),
            new AGLItem(0x006B, "k"), new AGLItem(0x006C, "l"), new AGLItem(0x006D, "m"),
            new AGLItem(0x006E, "n"), new AGLItem(0x006F, "o"), new AGLItem(0x0070, "p"),
            new AGLItem(0x0071, "q"), new AGLItem(0x0072, "r"), new AGLItem(0x0073, "s"),
            new AGLItem(0x0074, "t"), new AGLItem(0x0075, "u"), new AGLItem(0x0076, "v"),
            new AGLItem(0x0077, "w"), new AGLItem(0x0078, "x"), new AGLItem(0x0079, "y"),
            new AGLItem(0x007A, "z"), new AGLItem(0x007B, "braceleft"), new AGLItem(0x007C, "bar"),
            new AGLItem(0x007D, "braceright"), new AGLItem(0x007E, "asciitilde"), new AGLItem(0x00A0, "space"),
            new AGLItem(0x00A1, "exclamdown"), new AGLItem(0x00A2, "cent"), new AGLItem(0x00A3, "sterling"),
            new AGLItem(0x00A4, "currency"), new AGLItem(0x00A5, "yen"), new AGLItem(0x00A6, "brokenbar"),
            new AGLItem(0x00A7, "section"), new AGLItem(0x00A8, "dieresis"), new AGLItem(0x00A9, "copyright"),
            new AGLItem(0x00AA, "ordfeminine"), new AGLItem(0x00AB, "guillemotleft"), new AGLItem(0x00AC, "logicalnot"),
            new AGLItem(0x00AD, "hyphen"), new AGLItem(0x00AE, "registered"), new AGLItem(0x00AF, "macron"),
            new AGLItem(0x00B0, "degree"), new AGLItem(0x00B1, "plusminus"), new AGLItem(0x00B2, "twosuperior"),
            new AGLItem(0x00B3, "threesuperior"), new AGLItem(0x00B4, "acute"), new AGLItem(0x00B5, "mu"),
            new AGLItem(0x00B6, "paragraph"), new AGLItem(0x00B7, "periodcentered"), new AGLItem(0x00B8, "cedilla"),
            new AGLItem(0x00B9, "onesuperior"), new AGLItem(0x00BA, "ordmasculine"), new AGLItem(0x00BB, "guillemotright"),
            new AGLItem(0x00BC, "onequarter"), new AGLItem(0x00BD, "onehalf"), new AGLItem(0x00BE, "threequarters"),
            new AGLItem(0x00BF, "questiondown"), new AGLItem(0x00C0, "Agrave"), new AGLItem(0x00C1, "Aacute"),
            new AGLItem(0x00C2, "Acircumflex"), new AGLItem(0x00C3, "Atilde"), new AGLItem(0x00C4, "Adieresis"),
            new AGLItem(0x00C5, "Aring"), new AGLItem(0x00C6, "AE"), new AGLItem(0x00C7, "Ccedilla"),
            new AGLItem(0x00C8, "Egrave"), new AGLItem(0x00C9, "Eacute"), new AGLItem(0x00CA, "Ecircumflex"),
            new AGLItem(0x00CB, "Edieresis"), new AGLItem(0x00CC, "Igrave"), new AGLItem(0x00CD, "Iacute"),
            new AGLItem(0x00CE, "Icircumflex"), new AGLItem(0x00CF, "Idieresis"), new AGLItem(0x00D0, "Eth"),
            new AGLItem(0x00D1, "Ntilde"), new AGLItem(0x00D2, "Ograve"), new AGLItem(0x00D3, "Oacute"),
            new AGLItem(0x00D4, "Ocircumflex"), new AGLItem(0x00D5, "Otilde"), new AGLItem(0x00D6, "Odieresis"),
            new AGLItem(0x00D7, "multiply"), new AGLItem(0x00D8, "Oslash"), new AGLItem(0x00D9, "Ugrave"),
            new AGLItem(0x00DA, "Uacute"), new AGLItem(0x00DB, "Ucircumflex"), new AGLItem(0x00DC, "Udieresis"),
            new AGLItem(0x00DD, "Yacute"), new AGLItem(0x00DE, "Thorn"), new AGLItem(0x00DF, "germandbls"),
            new AGLItem(0x00E0, "agrave"), new AGLItem(0x00E1, "aacute"), new AGLItem(0x00E2, "acircumflex"),
            new AGLItem(0x00E3, "atilde"), new AGLItem(0x00E4, "adieresis"), new AGLItem(0x00E5, "aring"),
            new AGLItem(0x00E6, "ae"), new AGLItem(0x00E7, "ccedilla"), new AGLItem(0x00E8, "egrave"),
            new AGLItem(0x00E9, "eacute"), new AGLItem(0x00EA, "ecircumflex"), new AGLItem(0x00EB, "edieresis"),
            new AGLItem(0x00EC, "igrave"), new AGLItem(0x00ED, "iacute"), new AGLItem(0x00EE, "icircumflex"),
            new AGLItem(0x00EF, "idieresis"), new AGLItem(0x00F0, "eth"), new AGLItem(0x00F1, "ntilde"),
            new AGLItem(0x00F2, "ograve"), new AGLItem(0x00F3, "oacute"), new AGLItem(0x00F4, "ocircumflex"),
            new AGLItem(0x00F5, "otilde"), new AGLItem(0x00F6, "odieresis"), new AGLItem(0x00F7, "divide"),
            new AGLItem(0x00F8, "oslash"), new AGLItem(0x00F9, "ugrave"), new AGLItem(0x00FA, "uacute"),
            new AGLItem(0x00FB, "ucircumflex"), new AGLItem(0x00FC, "udieresis"), new AGLItem(0x00FD, "yacute"),
            new AGLItem(0x00FE, "thorn"), new AGLItem(0x00FF, "ydieresis"), new AGLItem(0x20AC, "Euro"),
            new AGLItem(0x201A, "quotesinglbase"), new AGLItem(0x0192, "florin"), new AGLItem(0x201E, "quotedblbase"),
            new AGLItem(0x2026, "ellipsis"), new AGLItem(0x2020, "dagger"), new AGLItem(0x2021, "daggerdbl"),
            new AGLItem(0x02C6, "circumflex"), new AGLItem(0x2030, "perthousand"), new AGLItem(0x0160, "Scaron"),
            new AGLItem(0x2039, "guilsinglleft"), new AGLItem(0x0152, "OE"), new AGLItem(0x017D, "Zcaron"),
            new AGLItem(0x2018, "quoteleft"), new AGLItem(0x2019, "quoteright"), new AGLItem(0x201C, "quotedblleft"),
            new AGLItem(0x201D, "quotedblright"), new AGLItem(0x2022, "bullet"), new AGLItem(0x2013, "endash"),
            new AGLItem(0x2014, "emdash"), new AGLItem(0x02DC, "tilde"), new AGLItem(0x2122, "trademark"),
            new AGLItem(0x0161, "scaron"), new AGLItem(0x203A, "guilsinglright"), new AGLItem(0x0153, "oe"),
            new AGLItem(0x017E, "zcaron"), new AGLItem(0x0178, "Ydieresis")
        };

        #endregion
    }
}
