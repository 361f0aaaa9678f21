using System;
namespace Obmevel.Utils.WMF
{
	/// <summary>
	/// Entry of the playback handle table; a plain Object holds the slot of a palette, region or
	/// other object that is not drawn with.
	/// </summary>
	public class Object
	{
		protected ObjectType _type;

		public Object()
		{
			_type = ObjectType.Default;
		}

		public ObjectType Type { get { return _type; } }

		public virtual void Load( InputStream stream )
		{
		}
	}
}
