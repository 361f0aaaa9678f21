/*
 * Runs the RTF Reader over small documents and checks, in order, the callbacks it makes. Parse
 * turns the text into code page 1252 bytes, attaches a Recorder and calls Parse; the Recorder
 * writes one string per event. Text keeps only the character entries and joins what follows their
 * tags. The reader stays in a field after parsing so that its font and colour tables can be
 * checked afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Obmevel.Utils.RTF;
using Obmevel.Utils.RTF.Keywords;
using Xunit;

namespace Obmevel.Utils.Tests
{
	public class RtfTests
	{
		// Records the events; characters in a row with the same state make one "text" entry
		// tagged with bold, italic, font size and alignment.
		private class Recorder : ICallback
		{
			public List<string> Events = new List<string>();
			private string _tag;

			/// <summary>
			/// Clearing the tag here means any non-character event ends the current text run, so
			/// characters on both sides of a keyword land in separate entries even when their
			/// formatting matches.
			/// </summary>
			private void Add( string e ) { Events.Add( e ); _tag = null; }
			public void StartDocument( Reader reader ) { Add( "start" ); }
			public void EndDocument( Reader reader ) { Add( "end" ); }
			public void ProcessInfo( Reader reader, RTF.Info.Info info ) { Add( "info " + info.Title + "/" + info.Author + "/" + info.CreationTime.ToString( "yyyy-MM-dd HH:mm" ) ); }
			public void ProcessKeyword( Reader reader, Keyword keyword ) { Add( "\\" + keyword.Name + ( keyword.HasParameter ? keyword.Parameter.ToString() : "" ) + " " + keyword.Target ); }
			public void ProcessImage( Reader reader, Image internalImage, int width, int height ) { Add( "image " + internalImage.Width + "x" + internalImage.Height + " " + width + "x" + height ); }

			public void ProcessChar( Reader reader, char ch )
			{
				RTF.State.State s = reader.State;
				string tag = ( s.Bold ? "b" : "" ) + ( s.Italic ? "i" : "" ) + s.FontSize + " " + s.Alignment + ": ";
				// Example: "B" then "o" under the same state give the single entry "b24 Centered:
				// Bo"; a change in any tagged property starts a new entry.
				if( tag == _tag ) Events[Events.Count - 1] += ch; else Events.Add( tag + ch );
				_tag = tag;
			}
		}

		private Reader reader;

		private List<string> Parse( string rtf )
		{
			Recorder recorder = new Recorder();
			reader = new Reader();
			reader.Stream = new MemoryStream( System.Text.Encoding.GetEncoding( 1252 ).GetBytes( rtf ) );
			reader.Callback = recorder;
			reader.Parse();
			return recorder.Events;
		}

		private static string Text( List<string> events )
		{
			// Splits at the first ": ", which closes the tag, so text that itself contains ": " is
			// kept whole.
			return string.Concat( events.FindAll( e => e.Contains( ": " ) ).ConvertAll( e => e.Substring( e.IndexOf( ": " ) + 2 ) ) );
		}

		private static string Png()
		{
			MemoryStream png = new MemoryStream();
			new Bitmap( 3, 2 ).Save( png, System.Drawing.Imaging.ImageFormat.Png );
			// Lowercase hex without dashes is the form \pict takes as picture data; the image is 3
			// by 2 pixels.
			return System.BitConverter.ToString( png.ToArray() ).Replace( "-", "" ).ToLowerInvariant();
		}

		[Fact]
		public void ReportsDocumentEventsInOrder()
		{
			List<string> events = Parse( "{\\rtf1\\ansi{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}{\\f1\\froman Times;}}{\\colortbl;\\red255\\green0\\blue0;}\r\n" +
				"{\\info{\\title Report}{\\author Ann}{\\creatim\\yr2026\\mo12\\dy14\\hr9\\min5}}\r\n" +
				"\\pard\\qc{\\b Bold}\\par\r\n\\pard Caf\\'e9 \\u8364?\\tab x\r\n" +
				"{\\*\\shppict{\\pict\\pngblip\\picw3\\pich2\\picwgoal60\\pichgoal40\\picscalex50 " + Png() + "}}{\\nonshppict{\\pict 00}}}" );
			Assert.Equal( new[] {
				"start", "\\rtf1 Format", "\\ansi Format",
				"\\fonttbl FontTable", "\\f0 CharacterProperties", "\\fswiss FontTable", "\\fcharset0 FontTable",
				"\\f1 CharacterProperties", "\\froman FontTable",
				"\\colortbl ColorTable", "\\red255 ColorTable", "\\green0 ColorTable", "\\blue0 ColorTable",
				"\\info InfoGroup", "\\title InfoGroup", "\\author InfoGroup",
				"\\creatim InfoGroup", "\\yr2026 InfoGroup", "\\mo12 InfoGroup", "\\dy14 InfoGroup", "\\hr9 InfoGroup", "\\min5 InfoGroup",
				"info Report/Ann/2026-12-14 09:05",
				"\\pard ParagraphProperties", "\\qc ParagraphProperties",
				"\\b CharacterProperties", "b24 Centered: Bold", "24 Centered: \n",
				"\\pard ParagraphProperties", "24 LeftAligned: Café €",
				"\\u8364 Unicode", "24 LeftAligned: \tx",
				"\\shppict Image", "\\pict Image", "\\pngblip Image", "\\picw3 Image", "\\pich2 Image",
				"\\picwgoal60 Image", "\\pichgoal40 Image", "\\picscalex50 Image",
				"image 3x2 30x40", "end" }, events );
			Assert.Equal( "Arial", reader.Fonts[0].Name );
			Assert.Equal( RTF.Font.FontFamily.Roman, reader.Fonts[1].Family );
			// The empty first entry of the colour table becomes Color.Empty at index 0, so red
			// sits at index 1.
			Assert.Equal( new[] { Color.Empty, Color.FromArgb( 255, 0, 0 ) }, reader.Colors );
		}

		[Fact]
		public void GroupEndRestoresState()
		{
			List<string> events = Parse( "{\\rtf1\\b x{\\i\\b0\\fs40\\qc y}z\\plain w}" ).FindAll( e => e.Contains( ": " ) );
			// Inside the group \b0, \i, \fs40 and \qc apply only to y; the closing brace brings
			// back bold, size 24 and left alignment for z, and \plain then clears bold but leaves
			// the paragraph's alignment.
			Assert.Equal( new[] { "b24 LeftAligned: x", "i40 Centered: y", "b24 LeftAligned: z", "24 LeftAligned: w" }, events );
		}

		[Fact]
		public void UnicodeSkipsFallbackCharactersPerGroup()
		{
			Assert.Equal( "a€b€c€d€e", Text( Parse( "{\\rtf1 a\\u8364?b{\\uc2\\u8364\\'80\\'80c}\\u8364?d\\uc0\\u8364 e}" ) ) );
		}

		[Fact]
		public void IgnorableAndSkippedDestinationsLeaveNoEvents()
		{
			List<string> events = Parse( "{\\rtf1 a{\\*\\unknown x{\\b y}}b{\\stylesheet{\\s0 z;}}c{\\field{\\*\\fldinst w}{\\fldrslt d}}{\\unknown e}}" );
			Assert.Equal( "abcde", Text( events ) );
			// Groups led by \* and the stylesheet vanish with all their nested groups, but
			// \fldrslt and the unknown non-ignorable group keep their text d and e.
			Assert.Equal( new[] { "\\field Field", "\\fldrslt Field", "\\unknown Default" }, events.FindAll( e => e.StartsWith( "\\" ) && e != "\\rtf1 Format" ) );
		}

		[Fact]
		public void BinaryDataIsPictureDataOrSkipped()
		{
			string hex = Png();
			byte[] png = new byte[hex.Length / 2];
			for( int i = 0; i < png.Length; i++ ) png[i] = System.Convert.ToByte( hex.Substring( i * 2, 2 ), 16 );
			string data = System.Text.Encoding.GetEncoding( 1252 ).GetString( png );
			// After \bin3 and its delimiting space the three bytes "{}\" are taken as data, so the
			// following b is plain text rather than \b; inside \pict the \bin bytes are the PNG
			// itself, and with no goal sizes the picture reports 0x0.
			List<string> events = Parse( "{\\rtf1 a\\bin3 {}\\b{\\pict\\pngblip\\bin" + png.Length + " " + data + "}c}" );
			Assert.Contains( "image 3x2 0x0", events );
			Assert.Equal( "abc", Text( events ) );
		}
	}
}
