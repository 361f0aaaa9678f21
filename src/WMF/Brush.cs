using System;
namespace Obmevel.Utils.WMF
{
	/// <summary>
	/// Brush read from a brush-creation record (LOGBRUSH) or a DIB pattern brush record; style 0
	/// is solid, 1 hollow, 2 hatched, 3, 5 and 6 a pattern. The default is solid white.
	/// </summary>
	public class Brush : Object
	{
		private int _style;
		private System.Drawing.Color _color;
		private int _hatch;
		private Bitmap _pattern;

		public Brush()
		{
			_type = ObjectType.Brush;
			_style = 0;
			_color = System.Drawing.Color.White;
			_hatch = 0;
			_pattern = null;
		}

		public override void Load( InputStream stream )
		{
			_style = stream.ReadShort();
			if( _style == 3 || _style == 5 || _style == 6 )
			{
				// Skips the colour usage before the bitmap.
				stream.Position += 2;
				_pattern = new Bitmap();
				_pattern.Load( stream );
			}
			else
			{
				_color = stream.ReadColor();
				_hatch = stream.ReadShort();
			}
		}

		public System.Drawing.Brush InternalBrush( State state )
		{
			System.Drawing.Drawing2D.HatchStyle hatch;

			switch( _style )
			{
				case 1:	return null;
				case 2:	switch( _hatch )
						{
							case 0:	hatch = System.Drawing.Drawing2D.HatchStyle.Horizontal; break;
							case 1:	hatch = System.Drawing.Drawing2D.HatchStyle.Vertical; break;
							case 2:	hatch = System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal; break;
							case 3:	hatch = System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal; break;
							case 4:	hatch = System.Drawing.Drawing2D.HatchStyle.Cross; break;
							case 5:	hatch = System.Drawing.Drawing2D.HatchStyle.DiagonalCross; break;
							default:	return new System.Drawing.SolidBrush( _color );
						}
						return new System.Drawing.Drawing2D.HatchBrush( hatch, _color, state.BackColor );
				case 3:
				case 5:
				case 6:	return new System.Drawing.TextureBrush( _pattern.InternalBitmap );
				default:	return new System.Drawing.SolidBrush( _color );
			}
		}
	}
}
