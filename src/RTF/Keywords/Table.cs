/*
 * Maps each control word name to its Target class through one static dictionary, filled when the
 * type is first used and only read afterwards. Find is the only lookup, and any name not listed
 * comes back as Default. The reader combines that class with whether the word opens its group or
 * follows \* to decide whether to skip the group.
 */
namespace Obmevel.Utils.RTF.Keywords
{
	/// <summary>
	/// Class of each known control word: those the reader acts on and the common ones of each
	/// other kind. Destinations listed as Skip are ignored with their whole group.
	/// </summary>
	public class Table
	{
		private static readonly System.Collections.Generic.Dictionary<string, Target> _targets = Build();

		private static System.Collections.Generic.Dictionary<string, Target> Build()
		{
			System.Collections.Generic.Dictionary<string, Target> targets = new System.Collections.Generic.Dictionary<string, Target>();
			// The reader acts on these by name; bin in particular has its data jumped or copied in
			// Reader.Apply.
			Add( targets, Target.Format, "rtf ansi mac pc pca ansicpg deff bin" );
			Add( targets, Target.Symbol, "par line tab emdash endash bullet lquote rquote ldblquote rdblquote emspace enspace" );
			Add( targets, Target.Unicode, "u uc" );
			Add( targets, Target.FontTable, "fonttbl fnil froman fswiss fmodern fscript fdecor ftech fbidi fcharset fprq" );
			Add( targets, Target.ColorTable, "colortbl red green blue" );
			Add( targets, Target.InfoGroup, "info title subject author manager company operator category keywords comment doccomm creatim revtim printim yr mo dy hr min sec version edmins nofpages nofwords nofchars" );
			Add( targets, Target.DocumentProperties, "paperw paperh margl margr margt margb deftab widowctrl viewkind facingp landscape" );
			Add( targets, Target.SectionProperties, "sectd sect sbknone sbkpage cols colsx pgwsxn pghsxn marglsxn margrsxn" );
			Add( targets, Target.ParagraphProperties, "pard ql qc qr qj qd li ri fi sb sa sl slmult keep keepn s" );
			Add( targets, Target.TableProperties, "trowd trgaph trleft cellx cell row intbl clvertalt clvertalc" );
			Add( targets, Target.CharacterProperties, "plain f fs b i ul ulnone cf cb highlight strike sub super nosupersub caps scaps lang" );
			Add( targets, Target.Field, "field fldinst fldrslt fldlock" );
			Add( targets, Target.Image, "pict shppict pngblip jpegblip wmetafile emfblip picw pich picwgoal pichgoal picscalex picscaley" );
			// These skip only when they are the first control word of their group; elsewhere they
			// are applied as usual, which changes nothing, and passed to the handler.
			Add( targets, Target.Skip, "stylesheet listtable listoverridetable rsidtbl generator themedata colorschememapping datastore latentstyles nonshppict xmlnstbl revtbl filetbl" );
			return targets;
		}

		private static void Add( System.Collections.Generic.Dictionary<string, Target> targets, Target target, string names )
		{
			// Names are split on single spaces, so each list must use one space between names; a
			// name in two lists would keep the later class because the indexer overwrites.
			foreach( string name in names.Split( ' ' ) ) targets[name] = target;
		}

		/// <summary>
		/// Class of a control word; Default for one the table lacks.
		/// </summary>
		public static Target Find( string name )
		{
			Target target;
			// Lookup uses the default string comparison, so names are case-sensitive.
			return _targets.TryGetValue( name, out target ) ? target : Target.Default;
		}
	}
}
