namespace Obmevel.Utils.RTF.Keywords
{
	/// <summary>
	/// Control word as read: its name without the backslash, its numeric parameter if any and its
	/// class from the keyword table.
	/// </summary>
	public class Keyword
	{
		private string _name;
		private bool _hasParameter;
		private int _parameter;
		private Target _target;

		public Keyword( string name, bool hasParameter, int parameter, Target target )
		{
			_name = name;
			_hasParameter = hasParameter;
			_parameter = parameter;
			_target = target;
		}

		public string Name { get { return _name; } }
		public bool HasParameter { get { return _hasParameter; } }
		public int Parameter { get { return _parameter; } }
		public Target Target { get { return _target; } }
	}
}
