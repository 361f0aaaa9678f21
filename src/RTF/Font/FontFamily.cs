namespace Obmevel.Utils.RTF.Font
{
	/// <summary>
	/// Font family.
	/// </summary>
	public enum FontFamily
	{
		/// <summary>
		/// Default is the zero value, so unset fields read as Default.
		/// </summary>
		Default,
		Roman,
		Swiss,
		Modern,
		Script,
		Decor,
		Tech,
		Bidi
	}
}
