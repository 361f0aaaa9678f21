/*
 * Pen object loaded from a metafile record and turned into a System.Drawing pen for the current
 * mapping. Load reads the style, width and color; InternalPen scales the width with the state's
 * ScaleX / ExtentX and picks a dash pattern from the style.
 */
using System;
namespace Obmevel.Utils.WMF
{
	public class Pen : Object
	{
		private int _style;
		private float _width;
		private System.Drawing.Color _color;

		public Pen()
		{
			_type = ObjectType.Pen;
			_style = 0;
			_width = 0.0F;
			_color = System.Drawing.Color.Black;
		}

		public int Style { get { return _style; } set { _style = value; } }
		public float Width { get { return _width; } set { _width = value; } }
		public System.Drawing.Color Color { get { return _color; } set { _color = value; } }

		/// <summary>
		/// Reads the style and width as shorts, skips 2 bytes, then reads the color.
		/// </summary>
		public override void Load( InputStream stream )
		{
			_style = stream.ReadShort();
			_width = stream.ReadShort();
			stream.Position += 2;
			_color = stream.ReadColor();
		}

		public System.Drawing.Pen InternalPen( State state )
		{
			// Style 5 yields no pen, so callers receive null.
			if( _style == 5 ) return null;

			float w;
			System.Drawing.Pen pen;

			// Width is scaled like a horizontal length; the absolute value and a floor of 0.01
			// keep zero or negative widths drawable, so width 0 becomes 0.01.
			w = System.Math.Abs( _width * state.ScaleX / state.ExtentX );
			if( w < 0.01 ) w = 0.01F;

			pen = new System.Drawing.Pen( _color, w );
			// Styles 0 to 4 pick a dash pattern; any other style keeps the new pen's default solid
			// style.
			switch( _style )
			{
				case 0:	pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid; break;
				case 2:	pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
				case 1:	pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
				case 3:	pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
				case 4:	pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
			}

			return pen;
		}
	}
}
