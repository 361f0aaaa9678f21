/*
 * Collects the characters the reader sends into a paragraph buffer and prints each paragraph when
 * a '\n' arrives, tagged with the reader's alignment at that moment. Info fields and picture sizes
 * are printed as soon as they are reported.
 */
using System;
using System.Text;

namespace Obmevel.Utils.Example
{
	/// <summary>
	/// RTF handler that prints the info fields, each paragraph with its alignment and each
	/// picture's size.
	/// </summary>
	public class RtfPrinter : RTF.ICallback
	{
		private StringBuilder _paragraph = new StringBuilder();

		public void StartDocument( RTF.Reader reader ) { }

		public void EndDocument( RTF.Reader reader )
		{
			// A final paragraph with no closing paragraph mark is flushed by feeding one '\n'
			// through ProcessChar.
			if( _paragraph.Length > 0 ) ProcessChar( reader, '\n' );
		}

		public void ProcessInfo( RTF.Reader reader, RTF.Info.Info info )
		{
			Console.WriteLine( "title: {0}", info.Title );
			Console.WriteLine( "subject: {0}", info.Subject );
			Console.WriteLine( "author: {0}", info.Author );
			Console.WriteLine( "company: {0}", info.Company );
			Console.WriteLine( "created: {0:yyyy-MM-dd HH:mm}", info.CreationTime );
		}

		public void ProcessKeyword( RTF.Reader reader, RTF.Keywords.Keyword keyword ) { }

		public void ProcessChar( RTF.Reader reader, char ch )
		{
			if( ch != '\n' ) { _paragraph.Append( ch ); return; }
			// Alignment is read when the paragraph mark arrives, so it is the state in effect at
			// the end of the paragraph.
			Console.WriteLine( "[{0}] {1}", reader.State.Alignment, _paragraph );
			// Clearing the builder leaves it ready for the next paragraph.
			_paragraph.Length = 0;
		}

		public void ProcessImage( RTF.Reader reader, System.Drawing.Image internalImage, int width, int height )
		{
			Console.WriteLine( "picture: {0} x {1} twips ({2} x {3} pixels)", width, height, internalImage.Width, internalImage.Height );
		}
	}
}
