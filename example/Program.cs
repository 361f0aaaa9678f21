using System;
using System.IO;

namespace Obmevel.Utils.Example
{
	/// <summary>
	/// Runs the library's font, metafile or RTF reading from the command line.
	/// </summary>
	public class Program
	{
		public static int Main( string[] args )
		{
			if( args.Length == 4 && args[0] == "font" ) return FontMode( args[1], args[2], args[3] );
			if( args.Length == 5 && args[0] == "wmf" ) return WmfMode( args[1], args[2], int.Parse( args[3] ), int.Parse( args[4] ) );
			if( args.Length == 2 && args[0] == "rtf" ) return RtfMode( args[1] );
			Console.Error.WriteLine( "usage: Obmevel.Utils.Example.exe font FILE TEXT OUT.ttf" );
			Console.Error.WriteLine( "       Obmevel.Utils.Example.exe wmf FILE.wmf OUT.png WIDTH HEIGHT" );
			Console.Error.WriteLine( "       Obmevel.Utils.Example.exe rtf FILE.rtf" );
			return 2;
		}

		// Loads a font file or an installed family, prints its metrics and each character's glyph, then writes a subset.
		private static int FontMode( string file, string text, string output )
		{
			// An argument that is no file names an installed family, read through GDI.
			TrueType.Font font = File.Exists( file ) ? new TrueType.Font( file ) : new TrueType.Font( new System.Drawing.Font( file, 12 ) );
			if( font.Corrupted )
			{
				Console.Error.WriteLine( "{0}: no usable TrueType font", file );
				return 1;
			}
			Console.WriteLine( "name: {0}", font.Name );
			Console.WriteLine( "ascent: {0} descent: {1} height: {2} style: {3}", font.Ascent, font.Descent, font.Height, font.Style );
			foreach( char ch in text )
			{
				Console.WriteLine( "'{0}' U+{1:X4}: glyph {2} width {3} name {4}", ch, (int)ch, font.GlyphId( ch ), font.GlyphWidth( ch ), font.AGLName( ch ) );
				font.ActiveGlyphs.Add( font.GlyphId( ch ), font.GlyphId( ch ) );
			}
			font.Subset();
			using( FileStream stream = new FileStream( output, FileMode.Create ) ) stream.Write( font.Image, 0, font.ImageSize );
			Console.WriteLine( "subset: {0} bytes to {1}", font.ImageSize, output );
			return 0;
		}

		// Plays a metafile onto a white bitmap of the given size and saves it as PNG.
		private static int WmfMode( string file, string output, int width, int height )
		{
			WMF.Metafile metafile = new WMF.Metafile();
			metafile.Stream = new WMF.InputStream();
			metafile.Stream.Buffer = File.ReadAllBytes( file );
			using( System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap( width, height ) )
			{
				using( System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage( bitmap ) )
				{
					graphics.Clear( System.Drawing.Color.White );
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					metafile.Callback = new GraphicsCallback( graphics );
					metafile.Playback();
				}
				bitmap.Save( output, System.Drawing.Imaging.ImageFormat.Png );
			}
			Console.WriteLine( "rendered {0} to {1}", file, output );
			return 0;
		}

		// Reads an RTF document and prints its info, paragraphs and pictures.
		private static int RtfMode( string file )
		{
			RTF.Reader reader = new RTF.Reader();
			using( FileStream stream = File.OpenRead( file ) )
			{
				reader.Stream = stream;
				reader.Callback = new RtfPrinter();
				reader.Parse();
			}
			return 0;
		}
	}
}
