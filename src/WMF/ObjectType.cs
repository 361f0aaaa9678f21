/*
 * Kinds of graphics object (Font, Brush, Pen), plus a Default value.
 */
namespace Obmevel.Utils.WMF
{
	public enum ObjectType
	{
		Default,
		Font,
		Brush,
		Pen
	}
}
