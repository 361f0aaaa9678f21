/*
 * Current graphics state during metafile playback: the selected font, brush and pen, the current
 * position in logical units, colors, text settings, and the offset, extent and scale that map
 * logical units to output units. Metafile pushes copies made through Value onto its stack and
 * assigns them back on restore.
 */
namespace Obmevel.Utils.WMF
{
	public class State
	{
		private Metafile _metafile;
		private Font _font;
		private Brush _brush;
		private Pen _pen;
		private System.Drawing.PointF _position;
		private System.Drawing.Color _textColor;
		private System.Drawing.Color _backColor;
		private int _backMode;
		private int _textAlignment;
		private int _characterExtra;
		private float _offsetX;
		private float _offsetY;
		private float _extentX;
		private float _extentY;
		private float _scaleX;
		private float _scaleY;

		public Metafile Metafile { get { return _metafile; } set { _metafile = value; } }
		public Font Font { get { return _font; } set { _font = value; } }
		public Brush Brush { get { return _brush; } set { _brush = value; } }
		public Pen Pen { get { return _pen; } set { _pen = value; } }
		public System.Drawing.PointF Position { get { return _position; } set { _position = value; } }
		public System.Drawing.Color TextColor { get { return _textColor; } set { _textColor = value; } }
		public System.Drawing.Color BackColor { get { return _backColor; } set { _backColor = value; } }
		public int BackMode { get { return _backMode; } set { _backMode = value; } }
		public int TextAlignment { get { return _textAlignment; } set { _textAlignment = value; } }
		public int CharacterExtra { get { return _characterExtra; } set { _characterExtra = value; } }
		public float OffsetX { get { return _offsetX; } set { _offsetX = value; } }
		public float OffsetY { get { return _offsetY; } set { _offsetY = value; } }
		public float ExtentX { get { return _extentX; } set { _extentX = value; } }
		public float ExtentY { get { return _extentY; } set { _extentY = value; } }
		public float ScaleX { get { return _scaleX; } set { _scaleX = value; } }
		public float ScaleY { get { return _scaleY; } set { _scaleY = value; } }

		/// <summary>
		/// Getting returns this object; setting copies every field from another state and ignores
		/// null. Metafile, Font, Brush and Pen are copied as references, so the copy shares those
		/// objects.
		/// </summary>
		public State Value
		{
			get { return this; }
			set
			{
				if( value == null ) return;

				_metafile = value.Metafile;
				_font = value.Font;
				_brush = value.Brush;
				_pen = value.Pen;
				_position = value.Position;
				_textColor = value.TextColor;
				_backColor = value.BackColor;
				_backMode = value.BackMode;
				_textAlignment = value.TextAlignment;
				_characterExtra = value.CharacterExtra;
				_offsetX = value.OffsetX;
				_offsetY = value.OffsetY;
				_extentX = value.ExtentX;
				_extentY = value.ExtentY;
				_scaleX = value.ScaleX;
				_scaleY = value.ScaleY;
			}
		}

		/// <summary>
		/// Maps a logical x to output as X + (value - OffsetX) * ScaleX / ExtentX: with OffsetX 0,
		/// ExtentX 1000, ScaleX 500 and X 10, logical 200 maps to 110. Metafile must be set.
		/// </summary>
		public float TranslateX( float value )
		{
			return _metafile.X + (value - _offsetX) * _scaleX / _extentX;
		}

		/// <summary>
		/// Same mapping for y, using OffsetY, ScaleY, ExtentY and Metafile.Y.
		/// </summary>
		public float TranslateY( float value )
		{
			return _metafile.Y + (value - _offsetY) * _scaleY / _extentY;
		}
	}
}
