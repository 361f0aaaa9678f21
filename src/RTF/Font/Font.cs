namespace Obmevel.Utils.RTF.Font
{
	/// <summary>
	/// Font table entry: its number (\fN), name, family and character set.
	/// </summary>
	public class Font
	{
		private int _number;
		private string _name = "";
		private FontFamily _family;
		private int _charset;

		public int Number { get { return _number; } set { _number = value; } }
		public string Name { get { return _name; } set { _name = value; } }
		public FontFamily Family { get { return _family; } set { _family = value; } }
		public int Charset { get { return _charset; } set { _charset = value; } }
	}
}
