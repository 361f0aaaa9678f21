namespace Obmevel.Utils.RTF.State
{
	/// <summary>
	/// Group state, saved at '{' and restored at '}': character and paragraph properties, and where
	/// the reader sends the group's text.
	/// </summary>
	public class State
	{
		private int _fontNumber;
		private int _fontSize = 24;
		private bool _bold;
		private bool _italic;
		private bool _underline;
		private int _colorIndex;
		private ParagraphAlignment _alignment;

		/// <summary>
		/// Font number (\f), size in half points (\fs), colour table index (\cf).
		/// </summary>
		public int FontNumber { get { return _fontNumber; } set { _fontNumber = value; } }
		public int FontSize { get { return _fontSize; } set { _fontSize = value; } }
		public bool Bold { get { return _bold; } set { _bold = value; } }
		public bool Italic { get { return _italic; } set { _italic = value; } }
		public bool Underline { get { return _underline; } set { _underline = value; } }
		public int ColorIndex { get { return _colorIndex; } set { _colorIndex = value; } }
		public ParagraphAlignment Alignment { get { return _alignment; } set { _alignment = value; } }

		/// <summary>
		/// Reader's own: Skip for an ignored group, the destination of the text (Default for the
		/// document), the info field being read, and the \uc count of fallback characters.
		/// </summary>
		internal Mode Mode;
		internal Keywords.Target Destination;
		internal string Field;
		internal int UnicodeSkip = 1;

		internal State Copy()
		{
			return (State)MemberwiseClone();
		}
	}
}
