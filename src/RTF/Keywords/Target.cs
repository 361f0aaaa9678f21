/*
 * Categories a keyword can target: formatting, symbols, font and color tables, property levels,
 * fields, images, or Skip.
 */
namespace Obmevel.Utils.RTF.Keywords
{
	/// <summary>
	/// Can be applied to.
	/// </summary>
	public enum Target
	{
		Default,
		Format,
		Symbol,
		Unicode,
		FontTable,
		ColorTable,
		InfoGroup,
		DocumentProperties,
		SectionProperties,
		ParagraphProperties,
		TableProperties,
		CharacterProperties,
		Field,
		Image,
		Skip
	}
}
