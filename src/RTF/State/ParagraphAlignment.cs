/*
 * Horizontal alignment choices for a paragraph, from left-aligned to distributed.
 */
namespace Obmevel.Utils.RTF.State
{
	#region ENUMS
	public enum ParagraphAlignment
	{
		LeftAligned,
		Centered,
		RightAligned,
		Justified,
		Distributed
	};
	#endregion
}
