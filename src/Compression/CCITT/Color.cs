/*
 * Enumerates two colors, black as zero and white as one.
 */
namespace Obmevel.Utils.Compression.CCITT
{
	public enum Color
	{
		Black	= 0,
		White	= 1
	}
}
