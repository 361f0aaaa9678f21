/*
 * Parses RTF in one pass over an in-memory copy of the stream. Parse hands each byte to group
 * handling (Push, Pop), control words (ControlWord, ControlSymbol, Keyword, Apply) or text (Text,
 * Char, Data). Each group works on a copy of the outer State that is dropped when the group ends,
 * so formatting and destination changes last only for their group; Pop also finishes info fields,
 * the info group and pictures. Char routes text by the current destination into the font table,
 * colour table, info field text or the handler, while fields such as _text, _font, _time and
 * _picture hold the entry in progress between calls.
 */
using System;
namespace Obmevel.Utils.RTF
{
	/// <summary>
	/// Reads an RTF document and reports its info, keywords, characters and pictures to Callback;
	/// Stream and Callback must be set before Parse. The font and colour tables and the current
	/// group state are kept for the handler to read.
	/// </summary>
	public class Reader
	{
		private System.IO.Stream _stream;
		private ICallback _callback;
		private System.Collections.Generic.Dictionary<int, Font.Font> _fonts;
		private System.Collections.Generic.List<System.Drawing.Color> _colors;
		private State.State _state;
		private System.Collections.Generic.Stack<State.State> _states;

		/// <summary>
		/// The whole document; _position is the index of the next unread byte, which ControlWord,
		/// ControlSymbol and \bin handling advance past what they consume.
		/// </summary>
		private byte[] _buffer;
		private int _position;
		/// <summary>
		/// A stateful decoder fed one byte at a time; with a multi-byte code page a lead byte
		/// yields no character and the character comes out with the next byte.
		/// </summary>
		private System.Text.Decoder _decoder;
		private byte[] _byte;
		private char[] _chars;
		private int _skip;
		/// <summary>
		/// True from '{' until the first control word or text byte, so Keyword can tell whether a
		/// word opens its group.
		/// </summary>
		private bool _groupStart;
		/// <summary>
		/// Set by \* and consumed by the very next control word.
		/// </summary>
		private bool _ignorable;
		/// <summary>
		/// Set by \deff and restored into the state by \plain.
		/// </summary>
		private int _defaultFont;

		/// <summary>
		/// Shared by font names and info field text; cleared at each font table \f and at each info
		/// field keyword.
		/// </summary>
		private System.Text.StringBuilder _text;
		private Font.Font _font;
		private int _red, _green, _blue;
		/// <summary>
		/// Distinguishes an entry with no components, the automatic colour, from an explicit black.
		/// </summary>
		private bool _colorSet;
		private Info.Info _info;
		/// <summary>
		/// Year, month, day, hour and minute of the current time field; null until a field keyword
		/// inside \info is seen.
		/// </summary>
		private int[] _time;
		private System.IO.MemoryStream _picture;
		/// <summary>
		/// Pending high hex digit of picture data, -1 when none is waiting.
		/// </summary>
		private int _hex;
		/// <summary>
		/// Declared picture size and scale percentages; \pict resets the sizes to 0 and the scales
		/// to 100.
		/// </summary>
		private int _picw, _pich, _picwgoal, _pichgoal, _picscalex, _picscaley;

	/* Public methods */
		public System.IO.Stream Stream { get { return _stream; } set { _stream = value; } }
		public ICallback Callback { get { return _callback; } set { _callback = value; } }
		public System.Collections.Generic.Dictionary<int, Font.Font> Fonts { get { return _fonts; } }
		/// <summary>
		/// Colour table; the first, empty entry is the automatic colour, Color.Empty.
		/// </summary>
		public System.Collections.Generic.List<System.Drawing.Color> Colors { get { return _colors; } }
		public State.State State { get { return _state; } }

		public void Parse()
		{
			System.IO.MemoryStream copy;
			byte c;

			copy = new System.IO.MemoryStream();
			_stream.CopyTo( copy );
			// Holding the whole document in an array lets control words look ahead and \bin jump
			// over raw bytes.
			_buffer = copy.ToArray();
			_position = 0;
			_fonts = new System.Collections.Generic.Dictionary<int, Font.Font>();
			_colors = new System.Collections.Generic.List<System.Drawing.Color>();
			_state = new State.State();
			_states = new System.Collections.Generic.Stack<State.State>();
			_byte = new byte[1];
			_chars = new char[2];
			_text = new System.Text.StringBuilder();
			_skip = 0;
			_defaultFont = 0;
			// Text decodes as code page 1252 until \ansicpg selects another.
			SetCodePage( 1252 );

			_callback.StartDocument( this );
			// Bytes are read one at a time until the buffer ends; an unclosed group needs no
			// special handling here.
			while( _position < _buffer.Length )
			{
				c = _buffer[_position++];
				switch( c )
				{
					case (byte)'{':	Push(); break;
					case (byte)'}':	Pop(); break;
					case (byte)'\\':	ControlWord(); break;
					case (byte)'\r':
					// Bare line breaks in the source are not content; paragraph marks come from
					// \par or a backslash before the break.
					case (byte)'\n':	break;
					// Any other byte is content and ends the group-start window even inside a
					// skipped group.
					default:			_groupStart = false;
									if( _state.Mode == Mode.Skip ) break;
									// Picture text is its hex data.
									if( _state.Destination == Keywords.Target.Image ) Data( Format.Hex, c ); else Text( c );
									break;
				}
			}
			_callback.EndDocument( this );
		}

	/* Internal methods */
		private void SetCodePage( int codePage )
		{
			_decoder = System.Text.Encoding.GetEncoding( codePage ).GetDecoder();
		}

		private void Push()
		{
			// The saved state is the outer group's; the inner group changes only its copy.
			_states.Push( _state );
			_state = _state.Copy();
			_groupStart = true;
			_ignorable = false;
			// A pending \* or fallback count never carries into a new group.
			_skip = 0;
		}

		/// <summary>
		/// Ends a group: restores the outer state and finishes what the group held, an info field,
		/// the info group or a picture. An unbalanced '}' is ignored.
		/// </summary>
		private void Pop()
		{
			State.State inner;

			// An unbalanced '}' leaves the outermost state in place.
			if( _states.Count == 0 ) return;
			inner = _state;
			_state = _states.Pop();
			_groupStart = false;
			_ignorable = false;
			_skip = 0;
			// A skipped group finishes nothing, even if it held a field or picture.
			if( inner.Mode == Mode.Skip ) return;
			// Runs only when the field was set in the group just closed; for {\title Report}
			// inside \info the inner Field is "title" and the outer is null, so the title is
			// stored.
			if( inner.Field != null && inner.Field != _state.Field ) Field( inner.Field );
			// A nested group that kept its parent's destination, such as one inside \pict, must
			// not finish the picture early.
			if( inner.Destination == _state.Destination ) return;
			if( inner.Destination == Keywords.Target.InfoGroup ) _callback.ProcessInfo( this, _info );
			if( inner.Destination == Keywords.Target.Image ) Picture();
		}

		/// <summary>
		/// Text byte or \'hh: decoded through the document's code page; a fallback character after
		/// \u is dropped.
		/// </summary>
		private void Text( byte c )
		{
			if( _skip > 0 ) { _skip--; return; }
			_byte[0] = c;
			// A zero count means the decoder holds a lead byte and is waiting for the next one.
			if( _decoder.GetChars( _byte, 0, 1, _chars, 0 ) == 1 ) Char( _chars[0] );
		}

		/// <summary>
		/// Sends a character where the current group's text goes: the font or colour table (where ';'
		/// ends an entry), an info field, or the handler.
		/// </summary>
		private void Char( char ch )
		{
			switch( _state.Destination )
			{
				case Keywords.Target.FontTable:
					// Name text collects until ';' ends the entry; {\f1\fswiss Sans;} stores font
					// 1 as "Sans" with family Swiss.
					if( ch != ';' ) { _text.Append( ch ); break; }
					// A ';' with no \f before it stores nothing.
					if( _font == null ) break;
					_font.Name = _text.ToString().Trim();
					_fonts[_font.Number] = _font;
					_font = null;
					break;
				case Keywords.Target.ColorTable:
					if( ch != ';' ) break;
					// \red255\green0\blue0; adds red; a bare ';' adds Color.Empty, the automatic
					// colour.
					_colors.Add( _colorSet ? System.Drawing.Color.FromArgb( _red, _green, _blue ) : System.Drawing.Color.Empty );
					_red = _green = _blue = 0;
					_colorSet = false;
					break;
				case Keywords.Target.InfoGroup:
					// Text directly in the info group, outside any field, is dropped.
					if( _state.Field != null ) _text.Append( ch );
					break;
				default:
					_callback.ProcessChar( this, ch );
					break;
			}
		}

		/// <summary>
		/// Adds picture data: Hex, one digit of the text's hex pairs; Bin, one raw byte of \binN.
		/// </summary>
		private void Data( Format format, int c )
		{
			int digit;

			if( format == Format.Bin ) { _picture.WriteByte( (byte)c ); return; }
			digit = Hex( c );
			// Non-hex bytes such as spaces between digits are skipped without breaking a pair.
			if( digit < 0 ) return;
			if( _hex < 0 ) { _hex = digit; return; }
			// The stored digit is the high nibble: '4' then 'f' writes 0x4F.
			_picture.WriteByte( (byte)( _hex << 4 | digit ) );
			_hex = -1;
		}

		private static int Hex( int c )
		{
			if( c >= '0' && c <= '9' ) return c - '0';
			if( c >= 'a' && c <= 'f' ) return c - 'a' + 10;
			if( c >= 'A' && c <= 'F' ) return c - 'A' + 10;
			return -1;
		}

		private static bool IsLetter( int c )
		{
			return c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z';
		}

		private void ControlWord()
		{
			int start, parameter;
			bool negative, hasParameter;
			string name;

			// A backslash at the very end of the document is ignored.
			if( _position >= _buffer.Length ) return;
			// A non-letter after the backslash is a one-character control symbol.
			if( !IsLetter( _buffer[_position] ) ) { ControlSymbol( _buffer[_position++] ); return; }
			start = _position;
			while( _position < _buffer.Length && IsLetter( _buffer[_position] ) ) _position++;
			name = System.Text.Encoding.ASCII.GetString( _buffer, start, _position - start );
			// A '-' is a sign only when a digit follows; \li-360 reads as name li with parameter
			// -360.
			negative = _position + 1 < _buffer.Length && _buffer[_position] == '-' && System.Char.IsDigit( (char)_buffer[_position + 1] );
			if( negative ) _position++;
			hasParameter = false;
			parameter = 0;
			while( _position < _buffer.Length && System.Char.IsDigit( (char)_buffer[_position] ) )
			{
				hasParameter = true;
				parameter = parameter * 10 + _buffer[_position++] - '0';
			}
			if( negative ) parameter = -parameter;
			// One space ends the control word and is part of it.
			if( _position < _buffer.Length && _buffer[_position] == ' ' ) _position++;
			// The keyword carries its table class so Keyword can decide whether to skip.
			Keyword( new Keywords.Keyword( name, hasParameter, parameter, Keywords.Table.Find( name ) ) );
		}

		private void ControlSymbol( byte c )
		{
			int high, low;

			// \* only marks the next control word and leaves the group-start window open, so
			// {\*\name still counts as opening its group.
			if( c == '*' ) { _ignorable = true; return; }
			_groupStart = false;
			if( _state.Mode == Mode.Skip ) return;
			switch( c )
			{
				// Both hex digits must be present; a truncated \' at the end is dropped.
				case (byte)'\'':	if( _position + 2 > _buffer.Length ) return;
									high = Hex( _buffer[_position++] );
									low = Hex( _buffer[_position++] );
									if( high >= 0 && low >= 0 ) Text( (byte)( high << 4 | low ) );
									return;
				// No-break space.
				case (byte)'~':	Symbol( '\u00A0' ); return;
				// Soft hyphen.
				case (byte)'-':	Symbol( '\u00AD' ); return;
				// Non-breaking hyphen.
				case (byte)'_':	Symbol( '\u2011' ); return;
				case (byte)'\\':
				case (byte)'{':
				// Escaped braces and backslash are literal characters.
				case (byte)'}':	Symbol( (char)c ); return;
				// A backslash before a line break is a paragraph mark.
				case (byte)'\r':
				case (byte)'\n':	Symbol( '\n' ); return;
				// Other control symbols are ignored.
				default:			return;
			}
		}

		private void Symbol( char ch )
		{
			if( _skip > 0 ) { _skip--; return; }
			Char( ch );
		}

		/// <summary>
		/// Applies a control word: skips its group where the rules say so, sends a symbol's
		/// character, or changes the state and reports it to the handler.
		/// </summary>
		private void Keyword( Keywords.Keyword keyword )
		{
			bool first, ignorable;
			string ch;

			// Both flags apply only to the word being read, so they are taken and cleared first.
			first = _groupStart;
			ignorable = _ignorable;
			_groupStart = false;
			_ignorable = false;
			// \binN data is skipped with the group it stands in, or as one fallback character.
			if( _state.Mode == Mode.Skip || _skip > 0 )
			{
				// In a skipped group the \bin bytes are jumped so raw data cannot be read as
				// braces or backslashes.
				if( keyword.Name == "bin" ) _position = Math.Min( _buffer.Length, _position + Math.Max( keyword.Parameter, 0 ) );
				// A control word in the fallback text counts as one character; inside a skipped
				// group the count is left alone.
				if( _skip > 0 && _state.Mode != Mode.Skip ) _skip--;
				return;
			}
			// Three cases skip the rest of the group: a Skip destination that opens it, an unknown
			// word after \*, and \fldinst, so a field keeps only its result text.
			if( keyword.Target == Keywords.Target.Skip && first || keyword.Target == Keywords.Target.Default && ignorable || keyword.Name == "fldinst" )
			{
				_state.Mode = Mode.Skip;
				return;
			}
			if( keyword.Target == Keywords.Target.Symbol )
			{
				switch( keyword.Name )
				{
					case "par":
					case "line":		ch = "\n"; break;
					case "tab":		ch = "\t"; break;
					case "emdash":	ch = "\u2014"; break;
					case "endash":	ch = "\u2013"; break;
					case "bullet":	ch = "\u2022"; break;
					case "lquote":	ch = "\u2018"; break;
					case "rquote":	ch = "\u2019"; break;
					case "ldblquote":	ch = "\u201C"; break;
					case "rdblquote":	ch = "\u201D"; break;
					case "emspace":	ch = "\u2003"; break;
					// Only enspace remains in the Symbol class.
					default:			ch = "\u2002"; break;
				}
				// Symbol words bypass ProcessKeyword and arrive as characters.
				Char( ch[0] );
				return;
			}
			// The state changes before the handler is told, so ProcessKeyword already sees the new
			// state.
			Apply( keyword );
			_callback.ProcessKeyword( this, keyword );
		}

		private void Apply( Keywords.Keyword keyword )
		{
			int p, i;
			bool on;

			p = keyword.Parameter;
			// \b and \b1 turn on, \b0 turns off.
			on = !keyword.HasParameter || p != 0;
			switch( keyword.Name )
			{
				case "u":			Char( (char)( p < 0 ? p + 65536 : p ) );
									// The next UnicodeSkip characters are the fallback for readers
									// without Unicode and are dropped.
									_skip = _state.UnicodeSkip;
									break;
				case "uc":		_state.UnicodeSkip = p; break;
				// The count is clamped to 0 and to the bytes left, so the jump cannot pass the end
				// of the buffer.
				case "bin":		p = Math.Min( Math.Max( p, 0 ), _buffer.Length - _position );
									// Outside a picture the bytes are jumped without being read.
									if( _state.Destination == Keywords.Target.Image ) for( i = 0; i < p; i++ ) Data( Format.Bin, _buffer[_position + i] );
									_position += p;
									break;
				case "ansicpg":	SetCodePage( p ); break;
				case "deff":		_defaultFont = p; break;

				case "fonttbl":	_state.Destination = Keywords.Target.FontTable; break;
				// Outside the font table \f selects a font; inside it starts a new entry whose
				// name follows.
				case "f":			if( _state.Destination != Keywords.Target.FontTable ) { _state.FontNumber = p; break; }
									_font = new Font.Font();
									_font.Number = p;
									_text.Length = 0;
									break;
				case "fcharset":	if( _font != null ) _font.Charset = p; break;
				case "fnil":		Family( Font.FontFamily.Default ); break;
				case "froman":	Family( Font.FontFamily.Roman ); break;
				case "fswiss":	Family( Font.FontFamily.Swiss ); break;
				case "fmodern":	Family( Font.FontFamily.Modern ); break;
				case "fscript":	Family( Font.FontFamily.Script ); break;
				case "fdecor":	Family( Font.FontFamily.Decor ); break;
				case "ftech":		Family( Font.FontFamily.Tech ); break;
				case "fbidi":		Family( Font.FontFamily.Bidi ); break;

				// Each colour table starts with no pending components.
				case "colortbl":	_state.Destination = Keywords.Target.ColorTable;
									_red = _green = _blue = 0;
									_colorSet = false;
									break;
				case "red":		_red = p; _colorSet = true; break;
				case "green":		_green = p; _colorSet = true; break;
				case "blue":		_blue = p; _colorSet = true; break;

				case "info":		_state.Destination = Keywords.Target.InfoGroup;
									_info = new Info.Info();
									break;
				case "title":
				case "subject":
				case "author":
				case "manager":
				case "company":
				case "operator":
				case "category":
				case "keywords":
				case "comment":
				case "doccomm":
				case "creatim":
				case "revtim":
				// Field words count only inside \info; each starts a fresh text buffer and time.
				case "printim":	if( _state.Destination != Keywords.Target.InfoGroup ) break;
									_state.Field = keyword.Name;
									_text.Length = 0;
									_time = new int[5];
									break;
				// Date parts are recorded only after a field keyword has created _time.
				case "yr":		if( _time != null ) _time[0] = p; break;
				case "mo":		if( _time != null ) _time[1] = p; break;
				case "dy":		if( _time != null ) _time[2] = p; break;
				case "hr":		if( _time != null ) _time[3] = p; break;
				case "min":		if( _time != null ) _time[4] = p; break;

				// A new picture resets the data, the pending nibble, the sizes and the scales.
				case "pict":		_state.Destination = Keywords.Target.Image;
									_picture = new System.IO.MemoryStream();
									_hex = -1;
									_picw = _pich = _picwgoal = _pichgoal = 0;
									_picscalex = _picscaley = 100;
									break;
				case "picw":		_picw = p; break;
				case "pich":		_pich = p; break;
				case "picwgoal":	_picwgoal = p; break;
				case "pichgoal":	_pichgoal = p; break;
				case "picscalex":	_picscalex = p; break;
				case "picscaley":	_picscaley = p; break;

				case "plain":		_state.FontNumber = _defaultFont;
									// 24 is 12 points in the half-point units of \fs.
									_state.FontSize = 24;
									_state.Bold = _state.Italic = _state.Underline = false;
									_state.ColorIndex = 0;
									break;
				case "fs":		_state.FontSize = p; break;
				case "b":			_state.Bold = on; break;
				case "i":			_state.Italic = on; break;
				case "ul":		_state.Underline = on; break;
				case "ulnone":	_state.Underline = false; break;
				case "cf":		_state.ColorIndex = p; break;

				case "pard":
				// \pard resets only alignment, the one paragraph property kept here.
				case "ql":		_state.Alignment = RTF.State.ParagraphAlignment.LeftAligned; break;
				case "qc":		_state.Alignment = RTF.State.ParagraphAlignment.Centered; break;
				case "qr":		_state.Alignment = RTF.State.ParagraphAlignment.RightAligned; break;
				case "qj":		_state.Alignment = RTF.State.ParagraphAlignment.Justified; break;
				case "qd":		_state.Alignment = RTF.State.ParagraphAlignment.Distributed; break;
			}
		}

		private void Family( Font.FontFamily family )
		{
			if( _font != null ) _font.Family = family;
		}

		/// <summary>
		/// Stores the text or time of an info field whose group has ended.
		/// </summary>
		private void Field( string field )
		{
			string text;
			DateTime time;

			text = _text.ToString();
			// Month, day, hour and minute are added to January 1 of the year: month 3, day 5 adds
			// 2 months and 4 days.
			time = _time[0] <= 0 ? DateTime.MinValue : new DateTime( _time[0], 1, 1 ).AddMonths( _time[1] - 1 ).AddDays( _time[2] - 1 ).AddHours( _time[3] ).AddMinutes( _time[4] );
			switch( field )
			{
				case "title":		_info.Title = text; break;
				case "subject":	_info.Subject = text; break;
				case "author":	_info.Author = text; break;
				case "manager":	_info.Manager = text; break;
				case "company":	_info.Company = text; break;
				case "operator":	_info.Operator = text; break;
				case "category":	_info.Category = text; break;
				case "keywords":	_info.Keywords = text; break;
				case "comment":	_info.Comment = text; break;
				case "doccomm":	_info.DocComment = text; break;
				case "creatim":	_info.CreationTime = time; break;
				case "revtim":	_info.RevisionTime = time; break;
				case "printim":	_info.PrintTime = time; break;
			}
		}

		/// <summary>
		/// Decodes a finished picture and reports it with its goal size in twips, scaled by
		/// \picscalex and \picscaley, or else \picw and \pich; one that cannot be decoded is passed
		/// over.
		/// </summary>
		private void Picture()
		{
			System.Drawing.Image image;

			// The stream is rewound because the data was just written into it.
			_picture.Position = 0;
			// Image.FromStream throws ArgumentException for data it cannot decode.
			try { image = System.Drawing.Image.FromStream( _picture ); }
			catch( ArgumentException ) { return; }
			// Example: \picwgoal1440 with \picscalex50 reports a width of 1440 * 50 / 100 = 720.
			_callback.ProcessImage( this, image,
				_picwgoal > 0 ? _picwgoal * _picscalex / 100 : _picw,
				_pichgoal > 0 ? _pichgoal * _picscaley / 100 : _pich );
		}
	}
}
