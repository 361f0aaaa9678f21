/*
 * Checks the TrueType Font class against DejaVu files in a fixed system directory, so those files
 * must be installed. It covers names, metrics on a 2048-unit em, glyph lookups, glyph-list names,
 * a subset written to disk and loaded again, and loading through a System.Drawing font. It also
 * covers the DirectoryCollection and IntHash helpers.
 */
using System.Drawing;
using System.IO;
using Obmevel.Utils.Collections;
using Obmevel.Utils.TrueType;
using Xunit;
using Directory = Obmevel.Utils.TrueType.Directory;

namespace Obmevel.Utils.Tests
{
	public class TrueTypeTests
	{
		public const string Fonts = "/usr/share/fonts/truetype/dejavu/";

		[Fact]
		public void LoadsFontFile()
		{
			Obmevel.Utils.TrueType.Font sans = new Obmevel.Utils.TrueType.Font( Fonts + "DejaVuSans.ttf" );
			Assert.Equal( "DejaVuSans", sans.Name );
			// Ascent and descent come back as fractions of the 2048-unit em and are compared to
			// five decimal places.
			Assert.Equal( 1901F / 2048, sans.Ascent, 5 );
			Assert.Equal( 483F / 2048, sans.Descent, 5 );
			Assert.Equal( FontStyle.Regular, sans.Style );
			Assert.Equal( 2948, sans.GlyphId( '€' ) );
			Assert.Equal( 971, sans.GlyphId( 'ж' ) );
			Assert.Equal( 684, sans.GlyphWidth( 'A' ) );		// 1401 of 2048 units in thousandths
			Assert.Equal( 277, sans.GlyphWidth( 'i' ) );

			// 4 horizontal metrics for 3377 glyphs: the last width serves every later glyph.
			Obmevel.Utils.TrueType.Font mono = new Obmevel.Utils.TrueType.Font( Fonts + "DejaVuSansMono.ttf" );
			Assert.Equal( "DejaVuSansMono", mono.Name );
			Assert.Equal( 36, mono.GlyphId( 'A' ) );
			Assert.Equal( 171, mono.GlyphId( 'é' ) );
			Assert.Equal( 1916, mono.GlyphId( '€' ) );
			Assert.Equal( 602, mono.GlyphWidth( 'ж' ) );
			Assert.Equal( FontStyle.Bold, new Obmevel.Utils.TrueType.Font( Fonts + "DejaVuSans-Bold.ttf" ).Style );

			// 'A', 'é' and '€' match names listed in UnicodeDefs.AGLMap; 'ж' has no entry there
			// and gets "g885" instead.
			Assert.Equal( "A", mono.AGLName( 'A' ) );
			Assert.Equal( "eacute", mono.AGLName( 'é' ) );
			Assert.Equal( "Euro", mono.AGLName( '€' ) );
			Assert.Equal( "g885", mono.AGLName( 'ж' ) );
			Assert.Equal( "bullet", mono.AGLName( '\u0001' ) );
		}

		[Fact]
		public void SubsetKeepsMarkedGlyphs()
		{
			Obmevel.Utils.TrueType.Font font = new Obmevel.Utils.TrueType.Font( Fonts + "DejaVuSansMono.ttf" );
			int[] original = font.TableLoca.Offsets;
			font.ActiveGlyphs.Add( 171, 171 );		// é: a composite of e (72) and acute (118)
			font.ActiveGlyphs.Add( 408, 408 );		// ǟ: macron (113) over ä (166), itself a composite of a (68) and dieresis (106)
			font.Subset();
			// The Font constructor takes a path, so the subset image goes to a temporary file;
			// because the file is deleted right after loading, all later checks rely on data
			// already read.
			string path = Path.GetTempFileName();
			using( FileStream stream = new FileStream( path, FileMode.Create ) ) stream.Write( font.Image, 0, font.ImageSize );
			Obmevel.Utils.TrueType.Font subset = new Obmevel.Utils.TrueType.Font( path );
			File.Delete( path );

			// Ten tables in ascending tag order; any other table of the source font is expected to
			// be gone from the subset.
			string[] tags = { "cmap", "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" };
			Assert.Equal( tags.Length, subset.Directories.Size );
			for( int i = 0; i < tags.Length; i++ )
			{
				Directory di = subset.Directories[i];
				Assert.Equal( tags[i], System.Text.Encoding.ASCII.GetString( di.Tag ) );
				Assert.True( di.Offset + di.Length <= subset.ImageSize );
			}
			int[] loca = subset.TableLoca.Offsets;
			Assert.Equal( original.Length, loca.Length );
			// Offsets hold one more entry than there are glyphs, so g + 1 stays in range and
			// loca[g + 1] - loca[g] is the length of glyph g.
			for( int g = 0; g + 1 < loca.Length; g++ )
			{
				// Glyph 0 is kept along with the two marked glyphs and every component their
				// composites pull in, including those reached through ä; every other glyph must
				// have length 0 while the offsets array keeps its size.
				bool kept = System.Array.IndexOf( new[] { 0, 68, 72, 106, 113, 118, 166, 171, 408 }, g ) >= 0;
				Assert.Equal( kept ? original[g + 1] - original[g] : 0, loca[g + 1] - loca[g] );
			}
		}

		[Fact]
		public void LoadsInstalledFontThroughGdi()
		{
			System.Drawing.Font regular = new System.Drawing.Font( "DejaVu Sans", 12 );
			Obmevel.Utils.TrueType.Font sans = new Obmevel.Utils.TrueType.Font( regular );
			Assert.Equal( "DejaVuSans", sans.Name );
			// Loading through a System.Drawing font yields the whole font file, so ImageSize
			// equals the file's length.
			Assert.Equal( new FileInfo( Fonts + "DejaVuSans.ttf" ).Length, sans.ImageSize );
			Assert.Equal( "DejaVuSans-Bold", new Obmevel.Utils.TrueType.Font( new System.Drawing.Font( "DejaVu Sans", 12, FontStyle.Bold ) ).Name );
			Assert.Equal( "DejaVu Sans", regular.FontFamily.Name );		// the caller's font outlives the GDI calls
		}

		[Fact]
		public void DirectoryCollectionInsertsAndRemovesRanges()
		{
			Directory[] d = new Directory[6];
			for( int i = 0; i < d.Length; i++ ) d[i] = new Directory();
			DirectoryCollection c = new DirectoryCollection( 0 );
			c.Add( d[0] );
			c.Add( new Directory[] { d[1], d[2] } );
			// Copies two items of d, starting at index 3, into position 1: [d0, d1, d2] becomes
			// [d0, d3, d4, d1, d2].
			c.Insert( d, 3, 2, 1 );
			Assert.Equal( new[] { d[0], d[3], d[4], d[1], d[2] }, Contents( c ) );
			// Remove(1, 2) drops d3 and d4; Remove(0) then drops d0 alone.
			c.Remove( 1, 2 );
			Assert.Equal( new[] { d[0], d[1], d[2] }, Contents( c ) );
			c.Remove( 0 );
			Assert.Equal( new[] { d[1], d[2] }, Contents( c ) );
		}

		private static Directory[] Contents( DirectoryCollection c )
		{
			Directory[] items = new Directory[c.Size];
			for( int i = 0; i < c.Size; i++ ) items[i] = c[i];
			return items;
		}

		[Fact]
		public void IntHashAnswersAbsentKeysWithZero()
		{
			IntHash hash = new IntHash( 1 );
			// Starting from size 1, 100 keys that are multiples of 16 force the table to grow;
			// each key i * 16 maps to i + 1, so 49 * 16 gives 50.
			for( int i = 0; i < 100; i++ ) hash.Add( i * 16, i + 1 );
			Assert.Equal( 100, hash.Keys().Size );
			Assert.Equal( 50, hash.Value( 49 * 16 ) );
			Assert.False( hash.Contains( 17 ) );
			// An absent key, negative ones included, gives 0, so a stored 0 can only be told apart
			// from a missing key with Contains.
			Assert.Equal( 0, hash.Value( 17 ) );
			Assert.Equal( 0, hash.Value( -16 ) );
		}
	}
}
