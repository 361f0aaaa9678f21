/*
 * Plays metafile drawing calls onto a Graphics. The player first selects a pen, brush, font, fill
 * mode and character spacing, and the draw and fill calls then read those selections. Every filled
 * shape is built as a GraphicsPath and passed to Fill, which applies the fill mode, paints with
 * the brush, outlines with the pen and disposes the path. Arc calls pass their angles through
 * Sweep and negate them. SaveState and RestoreState nest through a stack of saved Graphics states.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obmevel.Utils.Example
{
	/// <summary>
	/// Drawing surface for metafile playback over System.Drawing.Graphics. Angles come
	/// counter-clockwise from the X axis with Y up; Graphics measures them clockwise with Y down.
	/// </summary>
	public class GraphicsCallback : WMF.ICallback
	{
		/// <summary>
		/// Target surface, owned by the caller; this class never disposes it.
		/// </summary>
		private Graphics _graphics;
		/// <summary>
		/// Current pen; null until selected. A null pen skips lines, arcs and shape outlines.
		/// </summary>
		private System.Drawing.Pen _pen;
		/// <summary>
		/// Current brush; null until selected. A null brush skips fills and makes text black.
		/// </summary>
		private System.Drawing.Brush _brush;
		/// <summary>
		/// Current font. FontMetrics dereferences it directly and the text calls pass it to
		/// Graphics, so one must be selected before any text call.
		/// </summary>
		private System.Drawing.Font _font;
		/// <summary>
		/// Starts as Alternate (even-odd) and is applied to each path in Fill.
		/// </summary>
		private FillMode _fillMode;
		/// <summary>
		/// Extra advance per character, added by both StringWidth and DrawString.
		/// </summary>
		private float _spacing;
		/// <summary>
		/// Tokens from Graphics.Save, popped in reverse order by RestoreState.
		/// </summary>
		private System.Collections.Generic.Stack<GraphicsState> _states;

		public GraphicsCallback( Graphics graphics )
		{
			_graphics = graphics;
			_fillMode = FillMode.Alternate;
			_states = new System.Collections.Generic.Stack<GraphicsState>();
		}

		public void SelectPen( System.Drawing.Pen pen ) { _pen = pen; }
		public void SelectBrush( System.Drawing.Brush brush ) { _brush = brush; }
		public void SelectFont( System.Drawing.Font font ) { _font = font; }
		public void SaveState() { _states.Push( _graphics.Save() ); }
		/// <summary>
		/// A restore without a matching save is ignored instead of throwing on an empty stack.
		/// </summary>
		public void RestoreState() { if( _states.Count > 0 ) _graphics.Restore( _states.Pop() ); }
		public void AlternateFill( bool value ) { _fillMode = value ? FillMode.Alternate : FillMode.Winding; }
		public void CharSpacing( float value ) { _spacing = value; }

		public float StringWidth( char[] text, int count )
		{
			// The typographic format measures without GDI+'s default padding, so widths of pieces
			// add up; with spacing 1.5, three characters add 4.5 to the measured width.
			return _graphics.MeasureString( new string( text, 0, count ), _font, PointF.Empty, StringFormat.GenericTypographic ).Width + _spacing * count;
		}

		public void FontMetrics( out float height, out float ascent, out float descent )
		{
			FontFamily family = _font.FontFamily;
			// Family metrics are in design units; dividing by the em height and multiplying by the
			// font size turns them into font size units.
			float em = family.GetEmHeight( _font.Style );
			// Example: size 10, em height 1000 and line spacing 1150 give a height of 10 * 1150 /
			// 1000 = 11.5.
			height = _font.Size * family.GetLineSpacing( _font.Style ) / em;
			ascent = _font.Size * family.GetCellAscent( _font.Style ) / em;
			descent = _font.Size * family.GetCellDescent( _font.Style ) / em;
		}

		public void RotateAxes( float x, float y, float angle )
		{
			// Translating to (x, y), rotating and translating back rotates about (x, y) instead of
			// about the origin; the angle is negated for the clockwise Graphics convention.
			_graphics.TranslateTransform( x, y );
			_graphics.RotateTransform( -angle );
			_graphics.TranslateTransform( -x, -y );
		}

		// The selected font carries the underline style itself.
		public void StartUnderline() { }
		public void EndUnderline() { }

		public void DrawString( float x, float y, char[] text, int count )
		{
			System.Drawing.Brush brush = _brush != null ? _brush : Brushes.Black;
			// With no extra spacing the whole run is drawn in one call.
			if( _spacing == 0.0F ) { _graphics.DrawString( new string( text, 0, count ), _font, brush, x, y, StringFormat.GenericTypographic ); return; }
			for( int i = 0; i < count; i++ )
			{
				// With spacing, each character is drawn alone so the gap can be inserted between
				// characters.
				_graphics.DrawString( text[i].ToString(), _font, brush, x, y, StringFormat.GenericTypographic );
				// StringWidth of a single character returns its width plus one spacing, so each
				// step moves x by exactly that.
				x += StringWidth( new char[] { text[i] }, 1 );
			}
		}

		public void DrawArc( float x, float y, float w, float h, float startAngle, float endAngle )
		{
			// Example: start 30 and end 90 give a sweep of 60, drawn from -30 over -60 in Graphics
			// terms.
			if( _pen != null ) _graphics.DrawArc( _pen, x, y, w, h, -startAngle, -Sweep( startAngle, endAngle ) );
		}

		public void DrawLine( float x1, float y1, float x2, float y2 ) { if( _pen != null ) _graphics.DrawLine( _pen, x1, y1, x2, y2 ); }
		/// <summary>
		/// DrawLines needs at least two points, so a shorter array draws nothing.
		/// </summary>
		public void DrawLines( PointF[] points ) { if( _pen != null && points.Length > 1 ) _graphics.DrawLines( _pen, points ); }
		/// <summary>
		/// Images are drawn whatever pen or brush is selected.
		/// </summary>
		public void DrawImage( Image image, float x, float y, float width, float height ) { _graphics.DrawImage( image, x, y, width, height ); }

		public void FillArc( float x, float y, float w, float h, float startAngle, float endAngle )
		{
			GraphicsPath path = new GraphicsPath();
			// A pie joins both arc ends to the centre, giving a wedge.
			path.AddPie( x, y, w, h, -startAngle, -Sweep( startAngle, endAngle ) );
			Fill( path );
		}

		public void FillChord( float x, float y, float w, float h, float startAngle, float endAngle )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddArc( x, y, w, h, -startAngle, -Sweep( startAngle, endAngle ) );
			// Closing the figure joins the arc ends with a straight line, which makes the chord.
			path.CloseFigure();
			Fill( path );
		}

		public void FillEllipse( float x, float y, float w, float h )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse( x, y, w, h );
			Fill( path );
		}

		public void FillPath( float x, float y, Collections.Array data )
		{
			GraphicsPath path = new GraphicsPath();
			// Each element must be a PointF[]; each becomes its own polygon, so the fill mode
			// decides how overlapping polygons combine.
			for( int i = 0; i < data.Size; i++ ) path.AddPolygon( (PointF[])data[i] );
			// Moves every polygon by (x, y) after they are built.
			path.Transform( new Matrix( 1, 0, 0, 1, x, y ) );
			Fill( path );
		}

		public void FillPolygon( PointF[] points )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon( points );
			Fill( path );
		}

		public void FillRectangle( float x, float y, float w, float h )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle( new RectangleF( x, y, w, h ) );
			Fill( path );
		}

		public void FillRoundRect( float x, float y, float w, float h, float ew, float eh )
		{
			GraphicsPath path = new GraphicsPath();
			// Corners go top-left, top-right, bottom-right, bottom-left, each a quarter arc in an
			// ew by eh box; GraphicsPath joins consecutive arcs with straight edges.
			path.AddArc( x, y, ew, eh, 180, 90 );
			path.AddArc( x + w - ew, y, ew, eh, 270, 90 );
			path.AddArc( x + w - ew, y + h - eh, ew, eh, 0, 90 );
			path.AddArc( x, y + h - eh, ew, eh, 90, 90 );
			// Closing adds the left edge from the last arc back to the first.
			path.CloseFigure();
			Fill( path );
		}

		// Counter-clockwise sweep from the start angle to the end angle, a full turn when they meet.
		private static float Sweep( float startAngle, float endAngle )
		{
			// Example: start 90 and end 30 give -60, which becomes 300; equal angles give 0, which
			// becomes 360.
			float sweep = endAngle - startAngle;
			while( sweep <= 0.0F ) sweep += 360.0F;
			return sweep;
		}

		// Fills with the selected brush, then outlines with the selected pen; either may be absent.
		private void Fill( GraphicsPath path )
		{
			// The mode is set on each path because every shape builds a new one.
			path.FillMode = _fillMode;
			// Filling before outlining keeps the outline on top of the fill.
			if( _brush != null ) _graphics.FillPath( _brush, path );
			if( _pen != null ) _graphics.DrawPath( _pen, path );
			// Each path is created by its caller only for this call, so it is disposed here.
			path.Dispose();
		}
	}
}
