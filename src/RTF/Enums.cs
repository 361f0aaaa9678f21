/*
 * Declares two enums for the RTF code: Format (Default, Bin, Hex) and Mode (Default, Skip).
 */
namespace Obmevel.Utils.RTF
{
	public enum Format
	{
		Default,
		Bin,
		Hex
	}

	public enum Mode
	{
		Default,
		Skip
	}
}
