/*
 * Enumerates three modes, pass, vertical and horizontal, numbered zero to two.
 */
namespace Obmevel.Utils.Compression.CCITT
{
	public enum Mode
	{
		Pass			= 0,
		Vertical		= 1,
		Horizontal	= 2
	}
}
