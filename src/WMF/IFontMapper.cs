/*
 * Translates one font name string into another through a single Map method.
 */
namespace Obmevel.Utils.WMF
{
	public interface IFontMapper
	{
		string Map(string name);
	}
}
