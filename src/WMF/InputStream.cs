using System;
namespace Obmevel.Utils.WMF
{
	/// <summary>
	/// Reads little-endian values from the bytes of a metafile; the caller sets Buffer.
	/// </summary>
	public class InputStream
	{
		private byte[] _buffer;
		private int _position;

		public byte[] Buffer { get { return _buffer; } set { _buffer = value; _position = 0; } }
		public int Position { get { return _position; } set { _position = value; } }
		public int Length { get { return _buffer.Length; } }

		public byte ReadByte()
		{
			return _buffer[_position++];
		}

		public short ReadShort()
		{
			short value = (short)( _buffer[_position] | _buffer[_position + 1] << 8 );
			_position += 2;
			return value;
		}

		public int ReadInt()
		{
			int value = _buffer[_position] | _buffer[_position + 1] << 8 | _buffer[_position + 2] << 16 | _buffer[_position + 3] << 24;
			_position += 4;
			return value;
		}

		public uint ReadUnsignedInt()
		{
			return (uint)ReadInt();
		}

		/// <summary>
		/// COLORREF: red, green, blue and one reserved byte.
		/// </summary>
		public System.Drawing.Color ReadColor()
		{
			byte r, g, b;
			r = ReadByte();
			g = ReadByte();
			b = ReadByte();
			_position++;
			return System.Drawing.Color.FromArgb( r, g, b );
		}
	}
}
