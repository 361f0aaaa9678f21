/*
 * Enumerates eight markup element kinds, from Default at zero to WhiteSpace at seven.
 */
namespace Obmevel.Utils.Markup
{
	public enum ElementType
	{
		Default			= 0,
		StartTag		= 1,
		EndTag		= 2,
		Content		= 3,
		Comment		= 4,
		Declaration	= 5,
		Instruction	= 6,
		WhiteSpace	= 7
	}
}
