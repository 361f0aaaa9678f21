/*
 * Plays small metafiles built in memory and checks the calls the player makes on a recording
 * callback. Builder gathers records; Play then puts a placeable header in front, appends the end
 * record and runs Metafile.Playback. The Recorder logs each selection or drawing call as a string
 * with at most two decimals, using fixed text metrics, so expected coordinates can be worked out
 * by hand. The tests cover coordinate mapping, handle-table reuse, save and restore, overrunning
 * records, charset code pages and angles.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Obmevel.Utils.WMF;
using Xunit;

namespace Obmevel.Utils.Tests
{
	public class WmfTests
	{
		// Builds a metafile: a placeable header of 0..1440 units at 1440 a inch, so that a unit is
		// 0.05 output units, then the records and the end record.
		private class Builder
		{
			private MemoryStream _records = new MemoryStream();

			// Parts are 16-bit words (int), raw bytes (byte[]) or ASCII text (string); odd lengths are padded.
			public Builder Record( int function, params object[] parts )
			{
				MemoryStream body = new MemoryStream();
				foreach( object part in parts )
				{
					// An int part is unboxed as int and then cut to a 16-bit little-endian word;
					// any part that is neither an int nor a byte array must be a string.
					byte[] bytes = part is int ? System.BitConverter.GetBytes( (short)(int)part ) : part as byte[] ?? System.Text.Encoding.ASCII.GetBytes( (string)part );
					body.Write( bytes, 0, bytes.Length );
				}
				if( body.Length % 2 == 1 ) body.WriteByte( 0 );
				BinaryWriter w = new BinaryWriter( _records );
				// The size counts 16-bit words: 3 for the 4-byte size and 2-byte function, plus
				// the body, so Rectangle's 8-byte body gives 7.
				w.Write( 3 + (int)body.Length / 2 );
				w.Write( (short)function );
				w.Write( body.ToArray() );
				return this;
			}

			/// <summary>
			/// CreateBrushIndirect with style 0 (solid), the COLORREF bytes and hatch 0.
			/// </summary>
			public Builder Brush( byte r, byte g, byte b ) { return Record( 0x02FC, 0, new byte[] { r, g, b, 0 }, 0 ); }
			public Builder Rectangle() { return Record( 0x041B, 400, 600, 200, 100 ); }	// bottom, right, top, left

			public List<string> Play()
			{
				MemoryStream file = new MemoryStream();
				BinaryWriter w = new BinaryWriter( file );
				// Placeable metafile key.
				w.Write( 0x9AC6CDD7 );
				// Handle, bounding box left 0, top 0, right 1440 and bottom 1440, 1440 units per
				// inch, two reserved words and the checksum, all as 16-bit values.
				foreach( short v in new short[] { 0, 0, 0, 1440, 1440, 1440, 0, 0, 0 } ) w.Write( v );
				// Eighteen zero bytes fill the standard metafile header that follows the placeable
				// one.
				w.Write( new byte[18] );
				// Adds the end record, function 0, to the gathered records before they are copied
				// out.
				Record( 0 );
				w.Write( _records.ToArray() );
				Metafile metafile = new Metafile();
				Recorder recorder = new Recorder();
				metafile.Stream = new Obmevel.Utils.WMF.InputStream();
				// Setting Buffer also resets the stream position to 0.
				metafile.Stream.Buffer = file.ToArray();
				metafile.Callback = recorder;
				metafile.Playback();
				return recorder.Calls;
			}
		}

		// Records the calls that change or draw something; text is 5 units a character, ascent 8.
		private class Recorder : ICallback
		{
			public List<string> Calls = new List<string>();

			private void Log( string name, params float[] values ) { Calls.Add( name + " " + string.Join( " ", System.Array.ConvertAll( values, v => v.ToString( "0.##" ) ) ) ); }

			public void SelectPen( System.Drawing.Pen pen ) { Calls.Add( pen == null ? "Pen null" : "Pen " + pen.Color.Name + " " + pen.Width.ToString( "0.##" ) ); }
			/// <summary>
			/// Brushes that are not solid are logged by their ToString.
			/// </summary>
			public void SelectBrush( System.Drawing.Brush brush ) { Calls.Add( "Brush " + ( brush is SolidBrush ? ( (SolidBrush)brush ).Color.ToArgb().ToString( "x8" ) : "" + brush ) ); }
			public void SelectFont( System.Drawing.Font font ) { Calls.Add( "Font " + font.Style + " " + font.Size.ToString( "0.##" ) ); }
			public void SaveState() { Calls.Add( "Save " ); }
			public void RestoreState() { Calls.Add( "Restore " ); }
			public void AlternateFill( bool value ) { }
			public void CharSpacing( float value ) { }
			public float StringWidth( char[] text, int count ) { return count * 5; }
			public void FontMetrics( out float height, out float ascent, out float descent ) { height = 10; ascent = 8; descent = 2; }
			public void RotateAxes( float x, float y, float angle ) { Log( "Rotate", x, y, angle ); }
			public void StartUnderline() { }
			public void EndUnderline() { }
			public void DrawString( float x, float y, char[] text, int count ) { Log( "Text " + new string( text, 0, count ), x, y ); }
			public void DrawArc( float x, float y, float w, float h, float startAngle, float endAngle ) { Log( "Arc", x, y, w, h, startAngle, endAngle ); }
			public void DrawLine( float x1, float y1, float x2, float y2 ) { Log( "Line", x1, y1, x2, y2 ); }
			/// <summary>
			/// Each point becomes X + Y * 1000, so a point list fits on one line: (10, 20) logs as
			/// 20010.
			/// </summary>
			public void DrawLines( PointF[] points ) { Log( "Lines", System.Array.ConvertAll( points, p => p.X + p.Y * 1000 ) ); }
			public void DrawImage( Image image, float x, float y, float width, float height ) { Log( "Image", x, y, width, height ); }
			public void FillArc( float x, float y, float w, float h, float startAngle, float endAngle ) { Log( "Pie", x, y, w, h, startAngle, endAngle ); }
			public void FillChord( float x, float y, float w, float h, float startAngle, float endAngle ) { Log( "Chord", x, y, w, h, startAngle, endAngle ); }
			public void FillEllipse( float x, float y, float w, float h ) { Log( "Ellipse", x, y, w, h ); }
			public void FillPath( float x, float y, Collections.Array data ) { Log( "Path", data.Size ); }
			public void FillPolygon( PointF[] points ) { Log( "Polygon", points.Length ); }
			public void FillRectangle( float x, float y, float w, float h ) { Log( "Rectangle", x, y, w, h ); }
			public void FillRoundRect( float x, float y, float w, float h, float ew, float eh ) { Log( "RoundRect", x, y, w, h, ew, eh ); }
		}

		private static List<string> Only( string prefix, List<string> calls ) { return calls.FindAll( c => c.StartsWith( prefix ) ); }

		[Fact]
		public void PlaysRecordsInOutputCoordinates()
		{
			// The pen (style 0, width 40, navy) goes into slot 0, the red brush into slot 1, and
			// the font (height -200, weight 700, italic) into slot 2, each selected with 0x012D.
			// Then come a rectangle, a three-point polyline, the text "Hi" at y 600 and x 100, a
			// text colour change to navy, and the same text again.
			List<string> calls = new Builder()
				.Record( 0x02FA, 0, 40, 0, new byte[] { 0, 0, 128, 0 } ).Record( 0x012D, 0 )
				.Brush( 255, 0, 0 ).Record( 0x012D, 1 )
				.Record( 0x02FB, -200, 0, 0, 0, 700, new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, "DejaVu Sans\0" ).Record( 0x012D, 2 )
				.Rectangle()
				.Record( 0x0325, 3, 0, 0, 200, 400, 400, 0 )
				.Record( 0x0521, 2, "Hi", 600, 100 )
				.Record( 0x0209, new byte[] { 0, 0, 128, 0 } )
				.Record( 0x0521, 2, "Hi", 600, 100 )
				.Play();
			// Pen width 40 × 0.05 = 2; the polyline points (0,0), (200,400) and (400,0) log as 0,
			// 20010 and 20; the font size is 200 × 0.05 = 10, bold from weight 700; text x is 100
			// × 0.05 = 5 and y is 600 × 0.05 − ascent 8 = 22; the text fill is black at first and
			// navy after 0x0209.
			Assert.Equal( new[] {
				"Brush ffff0000", "Pen ff000080 2", "Rectangle 5 10 25 10",
				"Pen ff000080 2", "Lines 0 20010 20",
				"Font Bold, Italic 10", "Brush ff000000", "Text Hi 5 22",
				"Font Bold, Italic 10", "Brush ff000080", "Text Hi 5 22" }, calls );
		}

		[Fact]
		public void HandleTableReusesDeletedSlotsAndIgnoresThemWhenSelected()
		{
			// Red takes slot 0 and blue slot 1; deleting slot 0 lets green take it; slot 1 is then
			// deleted and slot 7 was never filled, so selecting either leaves green for the second
			// rectangle.
			List<string> calls = new Builder()
				.Brush( 255, 0, 0 ).Brush( 0, 0, 255 )
				.Record( 0x01F0, 0 ).Brush( 0, 255, 0 ).Record( 0x012D, 0 ).Rectangle()
				.Record( 0x01F0, 1 ).Record( 0x012D, 1 ).Record( 0x012D, 7 ).Rectangle()
				.Play();
			Assert.Equal( new[] { "Brush ff00ff00", "Brush ff00ff00" }, Only( "Brush", calls ) );
		}

		[Fact]
		public void RestoreGoesBackToSavedStateAndIgnoresRestoreWithNothingSaved()
		{
			// 0x001E saves with red selected, blue is then selected and drawn, 0x0127 with -1
			// brings red back, and the second restore finds nothing saved.
			List<string> calls = new Builder()
				.Brush( 255, 0, 0 ).Brush( 0, 0, 255 ).Record( 0x012D, 0 )
				.Record( 0x001E ).Record( 0x012D, 1 ).Rectangle()
				.Record( 0x0127, -1 ).Rectangle()
				.Record( 0x0127, -1 ).Rectangle()
				.Play();
			Assert.Equal( new[] { "Brush ff0000ff", "Brush ffff0000", "Brush ffff0000" }, Only( "Brush", calls ) );
			// Only one Save and one Restore reach the callback, so the unmatched restore changes
			// nothing.
			Assert.Equal( new[] { "Save ", "Restore " }, calls.FindAll( c => c.StartsWith( "Save" ) || c.StartsWith( "Restore" ) ) );
		}

		[Fact]
		public void RecordWhoseCountOverrunsItIsSkipped()
		{
			// A count of 50 points needs more bytes than the record holds, so no polyline is
			// drawn, while the following rectangle still plays.
			List<string> calls = new Builder().Record( 0x0325, 50, 0, 0, 200, 400 ).Rectangle().Play();
			Assert.Empty( Only( "Lines", calls ) );
			Assert.Single( Only( "Rectangle", calls ) );
		}

		[Fact]
		public void TextIsDecodedWithTheCodePageOfItsFontCharset()
		{
			// Bytes C8 E8 are Čč in code page 1250, Θθ in 1253 and Èè in 1254 (Turkish), as in 1252.
			foreach( KeyValuePair<byte, string> charset in new Dictionary<byte, string> { { 0xEE, "Čč" }, { 0xA1, "Θθ" }, { 0xA2, "Èè" } } )
			{
				// The charset is the fourth byte after the weight; 0xEE, 0xA1 and 0xA2 are the
				// LOGFONT charsets for code pages 1250, 1253 and 1254, and weight 400 keeps the
				// font regular.
				List<string> calls = new Builder()
					.Record( 0x02FB, -200, 0, 0, 0, 400, new byte[] { 0, 0, 0, charset.Key, 0, 0, 0, 0 }, "DejaVu Sans\0" ).Record( 0x012D, 0 )
					.Record( 0x0521, 2, new byte[] { 0xC8, 0xE8 }, 600, 100 )
					.Play();
				Assert.Equal( "Text " + charset.Value + " 5 22", Only( "Text", calls )[0] );
			}
		}

		[Fact]
		public void AngleRunsCounterClockwiseInEachQuadrant()
		{
			// Angles are measured in degrees counter-clockwise from the positive x axis, with y
			// growing upwards, and fall within 0 to 360; coincident points give 0.
			Assert.Equal( 45F, WMF.Utils.Angle( 0, 0, 1, 1 ), 3 );
			Assert.Equal( 135F, WMF.Utils.Angle( 0, 0, -1, 1 ), 3 );
			Assert.Equal( 225F, WMF.Utils.Angle( 0, 0, -1, -1 ), 3 );
			Assert.Equal( 315F, WMF.Utils.Angle( 0, 0, 1, -1 ), 3 );
			Assert.Equal( 90F, WMF.Utils.Angle( 1, 1, 1, 2 ) );
			Assert.Equal( 180F, WMF.Utils.Angle( 0, 0, -1, 0 ), 3 );
			Assert.Equal( 270F, WMF.Utils.Angle( 0, 0, 0, -1 ) );
			Assert.Equal( 0F, WMF.Utils.Angle( 2, 2, 2, 2 ) );
		}
	}
}
