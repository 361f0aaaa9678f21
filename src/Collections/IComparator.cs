/*
 * Declares one method that compares two objects and returns an int.
 */
namespace Obmevel.Utils.Collections
{
	public interface IComparator
	{
		int Compare( object lvalue, object rvalue );
	}
}
