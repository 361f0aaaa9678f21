using System;
namespace Obmevel.Utils.WMF
{
	/// <summary>
	/// Font read from a font-creation record (LOGFONT); the default has no face and height 0.
	/// </summary>
	public class Font : Object
	{
		private int _height;
		private int _escapement;
		private int _weight;
		private bool _italic;
		private bool _underline;
		private bool _strikeOut;
		private int _charset;
		private string _faceName;

		public Font()
		{
			_type = ObjectType.Font;
			_height = 0;
			_escapement = 0;
			_weight = 400;
			_charset = 0;
			_faceName = "";
		}

		public int Charset { get { return _charset; } }
		// Escapement is stored in tenths of a degree.
		public float Angle { get { return _escapement / 10.0F; } }

		public override void Load( InputStream stream )
		{
			int i;
			byte c;
			System.Text.StringBuilder name;

			_height = stream.ReadShort();
			// Skips the width.
			stream.Position += 2;
			_escapement = stream.ReadShort();
			// Skips the orientation.
			stream.Position += 2;
			_weight = stream.ReadShort();
			_italic = stream.ReadByte() != 0;
			_underline = stream.ReadByte() != 0;
			_strikeOut = stream.ReadByte() != 0;
			_charset = stream.ReadByte();
			// Skips output precision, clip precision, quality and pitch and family.
			stream.Position += 4;
			name = new System.Text.StringBuilder();
			for( i = 0; i < 32 && stream.Position < stream.Length; i++ )
			{
				c = stream.ReadByte();
				if( c == 0 ) break;
				name.Append( (char)c );
			}
			_faceName = name.ToString();
		}

		public System.Drawing.Font InternalFont( State state )
		{
			string name;
			float size;
			System.Drawing.FontStyle style;

			name = _faceName;
			if( state.Metafile.FontMapper != null ) name = state.Metafile.FontMapper.Map( name );
			if( name == null || name.Length == 0 ) name = System.Drawing.FontFamily.GenericSansSerif.Name;

			size = System.Math.Abs( _height * state.ScaleY / state.ExtentY );
			// A height of 0 asks for the default size, as does a state with no extent yet.
			if( _height == 0 || !( size > 0.0F ) || float.IsInfinity( size ) ) size = 12.0F;

			style = System.Drawing.FontStyle.Regular;
			if( _weight >= 600 ) style |= System.Drawing.FontStyle.Bold;
			if( _italic ) style |= System.Drawing.FontStyle.Italic;
			if( _underline ) style |= System.Drawing.FontStyle.Underline;
			if( _strikeOut ) style |= System.Drawing.FontStyle.Strikeout;

			return new System.Drawing.Font( name, size, style, System.Drawing.GraphicsUnit.World );
		}
	}
}
