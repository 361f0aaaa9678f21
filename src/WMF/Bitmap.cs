using System;
namespace Obmevel.Utils.WMF
{
	/// <summary>
	/// Device-independent bitmap read from a record: BITMAPINFOHEADER, colour table and
	/// uncompressed bits of 1, 4, 8, 24 or 32 bits per pixel, bottom-up unless the height is
	/// negative.
	/// </summary>
	public class Bitmap
	{
		private System.Drawing.Bitmap _bitmap;

		public System.Drawing.Bitmap InternalBitmap { get { return _bitmap; } }

		public void Load( InputStream stream )
		{
			int start, headerSize, width, height, rows, bits, colors, stride, row, x, y, value, shift;
			int[] palette, pixels;
			System.Drawing.Imaging.BitmapData data;

			start = stream.Position;
			headerSize = stream.ReadInt();
			width = stream.ReadInt();
			height = stream.ReadInt();
			rows = System.Math.Abs( height );
			stream.Position += 2;
			bits = stream.ReadShort();
			stream.Position = start + 32;
			colors = stream.ReadInt();
			if( colors == 0 && bits <= 8 ) colors = 1 << bits;
			stream.Position = start + headerSize;

			// Colour table entries are blue, green, red and one reserved byte.
			palette = new int[colors];
			for( x = 0; x < colors; x++ ) palette[x] = stream.ReadInt() | unchecked( (int)0xFF000000 );

			pixels = new int[width * rows];
			stride = ( width * bits + 31 ) / 32 * 4;
			for( row = 0; row < rows; row++ )
			{
				start = stream.Position;
				y = height > 0 ? height - 1 - row : row;
				for( x = 0; x < width; x++ )
				{
					if( bits >= 24 )
					{
						value = stream.ReadByte() | stream.ReadByte() << 8 | stream.ReadByte() << 16 | unchecked( (int)0xFF000000 );
						if( bits == 32 ) stream.Position++;
					}
					else
					{
						// Pixels of fewer than 8 bits are packed from the high bits of each byte.
						shift = 8 - bits - x * bits % 8;
						value = stream.Buffer[start + x * bits / 8] >> shift & ( 1 << bits ) - 1;
						value = value < colors ? palette[value] : unchecked( (int)0xFF000000 );
					}
					pixels[y * width + x] = value;
				}
				stream.Position = start + stride;
			}

			_bitmap = new System.Drawing.Bitmap( width, rows, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
			data = _bitmap.LockBits( new System.Drawing.Rectangle( 0, 0, width, rows ),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
			for( y = 0; y < rows; y++ )
				System.Runtime.InteropServices.Marshal.Copy( pixels, y * width, data.Scan0 + y * data.Stride, width );
			_bitmap.UnlockBits( data );
		}
	}
}
