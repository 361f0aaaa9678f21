/*
 * Plays back a WMF metafile read from an InputStream, turning its records into drawing calls on an
 * ICallback. Playback reads an optional placeable header and the standard header. It then walks
 * length-prefixed records, dispatching on each record's function number and jumping to the
 * record's end after each one. The current State holds the selected font, brush and pen, the
 * colors and text settings, and the mapping from logical to output units; save records push copies
 * onto a stack and restore records pop them, in step with the callback's own SaveState and
 * RestoreState. Created fonts, brushes and pens sit in a slot table that select and delete records
 * index, and Stream and Callback must be set before Playback runs.
 */
using System;
namespace Obmevel.Utils.WMF
{
	public class Metafile
	{
		/// <summary>
		/// Playback starts reading at this stream's current position and ends when the position
		/// reaches its length.
		/// </summary>
		private InputStream _stream;
		/// <summary>
		/// Receives every drawing call; most records call it, so it must be set before Playback.
		/// </summary>
		private ICallback _callback;
		private IFontMapper _fontMapper;

		/// <summary>
		/// X and Y are the output origin that State.TranslateX and TranslateY add after scaling.
		/// </summary>
		private float _x;
		private float _y;
		/// <summary>
		/// A percentage: at 100 the placeable header maps one inch to 72 output units, and the
		/// Scale setter ignores zero and negative values.
		/// </summary>
		private float _scale;
		/// <summary>
		/// Becomes true once ScaleX and ScaleY are set from the placeable header or the first
		/// extent record, so later extent records change ExtentX and ExtentY without rescaling.
		/// </summary>
		private bool _measured;
		private bool _ignoreDeltas;

		/// <summary>
		/// The current graphics state; its Metafile link lets TranslateX and TranslateY read X and
		/// Y.
		/// </summary>
		private State _state;
		/// <summary>
		/// Holds copies pushed by save records and popped by restore records.
		/// </summary>
		private Collections.Stack _states;
		/// <summary>
		/// The object table: created fonts, brushes, pens and placeholders sit at slot indices that
		/// select and delete records refer to, and deleted slots hold null until reused.
		/// </summary>
		private Collections.Array _content;

	/* Construction */
		public Metafile()
		{
			_stream = null;
			_callback = null;
			_fontMapper = null;
			_x = 0.0F;
			_y = 0.0F;
			_scale = 100.0F;
			_measured = false;
			_ignoreDeltas = false;

			// The initial state holds default font, brush and pen objects outside the object table
			// until select records replace them; its scales stay zero until a header or extent
			// record sets them.
			_state = new State();
			_state.Metafile = this;
			_state.Font = new Font();
			_state.Brush = new Brush();
			_state.Pen = new Pen();
			_state.TextColor = System.Drawing.Color.Black;
			_state.BackColor = System.Drawing.Color.White;
			_states = new Collections.Stack();
			_content = new Collections.Array(50);
		}

	/* Public methods */
		public InputStream Stream { get { return _stream; } set { _stream = value; } }
		public ICallback Callback { get { return _callback; } set { _callback = value; } }
		public IFontMapper FontMapper { get { return _fontMapper; } set { _fontMapper = value; } }

		public float X { get { return _x; } set { _x = value; } }
		public float Y { get { return _y; } set { _y = value; } }
		public float Scale
		{
			get { return _scale; }
			set { if( value > 0.0F ) _scale = value; }
		}
		public bool IgnoreDeltas { get { return _ignoreDeltas; } set { _ignoreDeltas = value; } }

		/// <summary>
		/// Reads the stream in one pass. It returns early when the placeable header has a zero
		/// width, height or units-per-inch, or when a record claims fewer than three words.
		/// </summary>
		public void Playback()
		{
		/* Process all records */
			uint marker;
			float left, top, right, bottom, width, height, unitsPerInch;
			int position, size, n;
			int function, flags;
			int count, length, i, index, levels, padded;
			int[] dx;
			byte[] buffer;
			float p1, p2;
			float x, y, x1, y1, x2, y2, w, h, rwidth, rheight;
			float angle1, angle2;
			System.Drawing.PointF[] points;
			Collections.Array polygons;
			System.Drawing.Brush hbrush;
			System.Drawing.Pen hpen;
			System.Drawing.Color color;
			Brush brush;
			Font font;
			Pen pen;
			State saved;
			Bitmap bitmap;

		/* Parse all records */

			marker = _stream.ReadUnsignedInt();
			// When the first 32-bit value equals this marker, a placeable header with bounds and
			// units per inch follows.
			if( marker == 0x9AC6CDD7 )
			{
				// Skips the 2-byte field before the bounding box, whose four edges are read as
				// signed shorts.
				_stream.Position += 2;
				left = _stream.ReadShort();
				top = _stream.ReadShort();
				right = _stream.ReadShort();
				bottom = _stream.ReadShort();
				width = right - left;
				height = bottom - top;
				unitsPerInch = _stream.ReadShort();
				if( width  == 0 ) return;
				if( height == 0 ) return;
				if( unitsPerInch == 0 ) return;
				_state.OffsetX = left;
				_state.OffsetY = top;
				_state.ExtentX = width;
				_state.ExtentY = height;
				// TranslateX later divides by ExtentX, giving 72 / unitsPerInch * Scale / 100
				// output units per logical unit: with 1440 units per inch and Scale 100, a
				// 2880-unit width gives ScaleX 144, so 0.05 per unit.
				_state.ScaleX = width  / unitsPerInch * 72 / 100 * _scale;
				_state.ScaleY = height / unitsPerInch * 72 / 100 * _scale;
				_measured = true;
				// Skips the rest of this header; with the 14-byte skip below, 4 + 2 + 8 + 2 + 10 +
				// 14 = 40 bytes lie before the first record.
				_stream.Position += 10;
			}

			// Without a placeable header, the 4 bytes already read plus these 14 skip an 18-byte
			// header.
			_stream.Position += 14;

			while( _stream.Position < _stream.Length )
			{
				position = _stream.Position;
				// Record size counts 16-bit words, including the size and function fields, so n is
				// the byte offset of the next record.
				size = _stream.ReadInt();
				n = position + size * 2;


				// Three words are the least that can hold the 4-byte size and the 2-byte function;
				// stopping here also rejects negative sizes and keeps n past position, so the loop
				// always advances.
				if( size < 3 ) return;


				function = _stream.ReadShort();
				switch( function )
				{
					// A placeholder takes a table slot so that later slot numbers in select and
					// delete records stay aligned; Select changes the state only for font, brush
					// or pen types.
					case 0x00F7:	Add( new Object() );
									break;

					case 0x01F9:	Add( new Object() );
									break;

					// Fields are stored in reverse: end point, start point, then the bounding box
					// bottom, right, top and left, each translated to output units.
					case 0x0830:	y2 = _state.TranslateY( _stream.ReadShort() );
									x2 = _state.TranslateX( _stream.ReadShort() );
									y1 = _state.TranslateY( _stream.ReadShort() );
									x1 = _state.TranslateX( _stream.ReadShort() );
									bottom = _state.TranslateY( _stream.ReadShort() );
									right = _state.TranslateX( _stream.ReadShort() );
									top = _state.TranslateY( _stream.ReadShort() );
									left = _state.TranslateX( _stream.ReadShort() );
									x = (left + right) / 2.0F;
									y = (top + bottom) / 2.0F;
									// Differences are taken as center minus point in y, which
									// flips the downward output axis so that angles run
									// counterclockwise: a start point straight above the center
									// gives 90 degrees.
									angle1 = Utils.Angle( 0, 0, x1 - x, y - y1 );
									angle2 = Utils.Angle( 0, 0, x2 - x, y - y2 );
									w = right - left;
									h = bottom - top;
									// A brush is built for this record and disposed once the
									// callback has filled with it.
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillChord( left, top, w, h, angle1, angle2 );
									if( hbrush != null ) hbrush.Dispose();
									break;

					// Same field layout as the chord record, but only the pen is selected and the
					// arc is stroked.
					case 0x0817:	y2 = _state.TranslateY( _stream.ReadShort() );
									x2 = _state.TranslateX( _stream.ReadShort() );
									y1 = _state.TranslateY( _stream.ReadShort() );
									x1 = _state.TranslateX( _stream.ReadShort() );
									bottom = _state.TranslateY( _stream.ReadShort() );
									right = _state.TranslateX( _stream.ReadShort() );
									top = _state.TranslateY( _stream.ReadShort() );
									left = _state.TranslateX( _stream.ReadShort() );
									x = (left + right) / 2.0F;
									y = (top + bottom) / 2.0F;
									angle1 = Utils.Angle( 0, 0, x1 - x, y - y1 );
									angle2 = Utils.Angle( 0, 0, x2 - x, y - y2 );
									w = right - left;
									h = bottom - top;
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.DrawArc( left, top, w, h, angle1, angle2 );
									break;

					// Same layout again, drawn with both the current brush and the current pen
					// through FillArc.
					case 0x081A:	y2 = _state.TranslateY( _stream.ReadShort() );
									x2 = _state.TranslateX( _stream.ReadShort() );
									y1 = _state.TranslateY( _stream.ReadShort() );
									x1 = _state.TranslateX( _stream.ReadShort() );
									bottom = _state.TranslateY( _stream.ReadShort() );
									right = _state.TranslateX( _stream.ReadShort() );
									top = _state.TranslateY( _stream.ReadShort() );
									left = _state.TranslateX( _stream.ReadShort() );
									x = (left + right) / 2.0F;
									y = (top + bottom) / 2.0F;
									angle1 = Utils.Angle( 0, 0, x1 - x, y - y1 );
									angle2 = Utils.Angle( 0, 0, x2 - x, y - y2 );
									w = right - left;
									h = bottom - top;
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillArc( left, top, w, h, angle1, angle2 );
									if( hbrush != null ) hbrush.Dispose();
									break;

					case 0x02FD:	Add( new Object() );
									break;

					case 0x06FE:	Add( new Object() );
									break;

					case 0x06FF:	Add( new Object() );
									break;

					// Both brush creation records load a Brush from the record body and store it
					// in the lowest free slot.
					case 0x0142:	brush = new Brush();
									brush.Load( _stream );
									Add( brush );
									break;

					case 0x02FC:	brush = new Brush();
									brush.Load( _stream );
									Add( brush );
									break;

					// Loads a Font from the record body into the lowest free slot.
					case 0x02FB:	font = new Font();
									font.Load( _stream );
									Add( font );
									break;

					// Loads a Pen from the record body into the lowest free slot.
					case 0x02FA:	pen = new Pen();
									pen.Load( _stream );
									Add( pen );
									break;

					// Empties the slot so that the next created object reuses it; a state that
					// already selected the object keeps its reference.
					case 0x01F0:	Remove( _stream.ReadShort() );
									break;

					// The bounding box is stored bottom, right, top, left, and w and h are taken
					// from the translated edges.
					case 0x0418:	bottom = _state.TranslateY( _stream.ReadShort() );
									right = _state.TranslateX( _stream.ReadShort() );
									top = _state.TranslateY( _stream.ReadShort() );
									left = _state.TranslateX( _stream.ReadShort() );
									w = right - left;
									h = bottom - top;
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillEllipse( left, top, w, h );
									if( hbrush != null ) hbrush.Dispose();
									break;

					// Coordinates are read y first; the current position stays in logical units
					// and is translated only when drawn.
					case 0x0213:	y = _stream.ReadShort();
									x = _stream.ReadShort();
									y1 = _state.TranslateY( _state.Position.Y );
									x1 = _state.TranslateX( _state.Position.X );
									y2 = _state.TranslateY( y );
									x2 = _state.TranslateX( x );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.DrawLine( x1, y1, x2, y2 );
									_state.Position = new System.Drawing.PointF( x, y );
									break;

					case 0x0214:	y = _stream.ReadShort();
									x = _stream.ReadShort();
									_state.Position = new System.Drawing.PointF( x, y );
									break;

					// Each point is two shorts, so count * 4 bytes must remain in the record;
					// otherwise the record is skipped by the jump to n.
					case 0x0324:	count = _stream.ReadShort();
									if( !Fits( count, 4, n ) ) break;
									points = new System.Drawing.PointF[count];
									for( i = 0; i < count; i++ )
									{
										p1 = _stream.ReadShort();
										p2 = _stream.ReadShort();
										// The first vertex becomes the current position.
										if( i == 0 ) _state.Position = new System.Drawing.PointF( p1, p2 );
										points[i].X = _state.TranslateX( p1 );
										points[i].Y = _state.TranslateY( p2 );
									}
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillPolygon( points );
									if( hbrush != null ) hbrush.Dispose();
									break;

					case 0x0325:	count = _stream.ReadShort();
									if( !Fits( count, 4, n ) ) break;
									points = new System.Drawing.PointF[count];
									for( i = 0; i < count; i++ )
									{
										p1 = _stream.ReadShort();
										p2 = _stream.ReadShort();
										// Unlike the polygon, the last vertex becomes the current
										// position.
										if( i == count - 1 ) _state.Position = new System.Drawing.PointF( p1, p2 );
										points[i].X = _state.TranslateX( p1 );
										points[i].Y = _state.TranslateY( p2 );
									}
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.DrawLines( points );
									break;

					// A polygon count comes first, then each polygon's vertex count, then all the
					// vertices: for counts {3, 4}, PolygonsFit requires 7 * 4 = 28 bytes to
					// remain.
					case 0x0538:	count = _stream.ReadShort();
									if( !Fits( count, 2, n ) ) break;
									dx = new int[count];
									for( i = 0; i < count; i++ ) dx[i] = _stream.ReadShort();
									if( !PolygonsFit( dx, n ) ) break;
									polygons = new Collections.Array();
									for( i = 0; i < count; i++ )
									{
										length = dx[i];
										points = new System.Drawing.PointF[length];
										for( index = 0; index < length; index++ )
										{
											p1 = _stream.ReadShort();
											p2 = _stream.ReadShort();
											// The current position ends at the first vertex of the
											// last polygon.
											if( index == 0 ) _state.Position = new System.Drawing.PointF( p1, p2 );
											points[index].X = _state.TranslateX( p1 );
											points[index].Y = _state.TranslateY( p2 );
										}
										polygons.Add( points );
									}
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									// All polygons go to one FillPath call at zero offset.
									_callback.FillPath( 0.0F, 0.0F, polygons );
									if( hbrush != null ) hbrush.Dispose();
									break;

					case 0x041B:	bottom = _state.TranslateY( _stream.ReadShort() );
									right = _state.TranslateX( _stream.ReadShort() );
									top = _state.TranslateY( _stream.ReadShort() );
									left = _state.TranslateX( _stream.ReadShort() );
									w = right - left;
									h = bottom - top;
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillRectangle( left, top, w, h );
									if( hbrush != null ) hbrush.Dispose();
									break;

					case 0x0127:	index = _stream.ReadShort();
									// A negative index restores that many levels back; a positive
									// one restores down to that depth. Both are clamped to the
									// stack, and a result of zero changes nothing.
									if( index < 0 ) levels = System.Math.Min( -index, _states.Size ); else levels = System.Math.Max( _states.Size - index, 0 );
									if( levels == 0 ) break;
									// Each pop is paired with the callback's RestoreState so both
									// stacks keep the same depth: with three saved states, -1
									// restores one and 1 restores two.
									for( i = 0; i < levels; i++ )
									{
										_callback.RestoreState();
										_state = (State)_states.Pop();
									}
									break;

					// Corner width and height are lengths, so they are scaled without the offset
					// or origin that TranslateX and TranslateY add; the height comes first in the
					// record.
					case 0x061C:	rheight = _stream.ReadShort() * _state.ScaleY / _state.ExtentY;
									rwidth  = _stream.ReadShort() * _state.ScaleX / _state.ExtentX;
									bottom = _state.TranslateY( _stream.ReadShort() );
									right  = _state.TranslateX( _stream.ReadShort() );
									top    = _state.TranslateY( _stream.ReadShort() );
									left   = _state.TranslateX( _stream.ReadShort() );
									w = right - left;
									h = bottom - top;
									hbrush = _state.Brush.InternalBrush( _state );
									_callback.SelectBrush( hbrush );
									_callback.SelectPen( _state.Pen.InternalPen( _state ) );
									_callback.FillRoundRect( left, top, w, h, rwidth, rheight );
									if( hbrush != null ) hbrush.Dispose();
									break;

					// A copy is pushed rather than _state itself, so later changes to the current
					// state leave the saved one intact; the copy shares the same Font, Brush and
					// Pen objects.
					case 0x001E:	_callback.SaveState();
									saved = new State();
									saved.Value = _state;
									_states.Push( saved );
									break;

					case 0x012D:	Select( _stream.ReadShort() );
									break;

					case 0x0201:	_state.BackColor = _stream.ReadColor();
									break;

					// Back mode 2 makes DrawText paint an opaque background rectangle behind the
					// text.
					case 0x0102:	_state.BackMode = _stream.ReadShort();
									break;

					// Draws one point as a 0.5-unit square with a solid brush and a pen of the
					// given color, both disposed afterwards, and moves the current position to the
					// logical point.
					case 0x041F:	color = _stream.ReadColor();
									y = _stream.ReadShort();
									x = _stream.ReadShort();
									_state.Position = new System.Drawing.PointF( x, y );
									y = _state.TranslateY( y );
									x = _state.TranslateX( x );
									hbrush = new System.Drawing.SolidBrush( color );
									_callback.SelectBrush( hbrush );
									hpen = new System.Drawing.Pen( color );
									_callback.SelectPen( hpen );
									_callback.FillRectangle( x, y, 0.5F, 0.5F );
									if( hbrush != null ) hbrush.Dispose();
									hpen.Dispose();
									break;

					case 0x0106:	flags = _stream.ReadShort();
									// A flag value of 1 turns on alternate filling; every other
									// value turns it off.
									if( flags == 1 ) _callback.AlternateFill( true ); else _callback.AlternateFill( false );
									break;

					case 0x012E:	_state.TextAlignment = _stream.ReadShort();
									break;

					// Extra spacing in logical units, which DrawText scales by ScaleX / ExtentX.
					case 0x0108:	_state.CharacterExtra = _stream.ReadShort();
									break;

					case 0x0209:	_state.TextColor = _stream.ReadColor();
									break;

					// Offset records add to the origin, reading y before x; the record below
					// replaces the origin instead.
					case 0x020F:	_state.OffsetY += _stream.ReadShort();
									_state.OffsetX += _stream.ReadShort();
									break;

					// Extents always take effect in translation, but the scales are set here only
					// if no placeable header or earlier extent record set them: then ScaleX =
					// ExtentX / 100 * Scale, so each logical unit maps to Scale / 100 output
					// units, which is 1 at Scale 100.
					case 0x020C:	_state.ExtentY = _stream.ReadShort();
									_state.ExtentX = _stream.ReadShort();
									if( _measured ) break;
									_state.ScaleX = _state.ExtentX / 100 * _scale;
									_state.ScaleY = _state.ExtentY / 100 * _scale;
									_measured = true;
									break;

					case 0x020B:	_state.OffsetY = _stream.ReadShort();
									_state.OffsetX = _stream.ReadShort();
									break;

					case 0x0521:	count = _stream.ReadShort();
									if( !Fits( count, 1, n ) ) break;
									buffer = new byte[count];
									for( i = 0; i < count; i++ ) buffer[i] = _stream.ReadByte();
									// + binds tighter than &, so the length is rounded up to even:
									// 5 bytes take 6, and one pad byte is skipped before the y and
									// x shorts.
									padded = count + 1 & 0xFFFE;
									_stream.Position += padded - count;
									y = _stream.ReadShort();
									x = _stream.ReadShort();
									// When alignment bit 0 is set, the current position replaces
									// the stored coordinates.
									if( (_state.TextAlignment & 1) == 1 ) { y = _state.Position.Y; x = _state.Position.X; }
									y = _state.TranslateY( y );
									x = _state.TranslateX( x );
									DrawText( x, y, buffer, count, null );
									break;

					case 0x0A32:	y = _stream.ReadShort();
									x = _stream.ReadShort();
									if( (_state.TextAlignment & 1) == 1 ) { y = _state.Position.Y; x = _state.Position.X; }
									y = _state.TranslateY( y );
									x = _state.TranslateX( x );
									count = _stream.ReadShort();
									flags = _stream.ReadShort();
									// When flag bit 1 or bit 2 is set, 8 more bytes precede the
									// text and are skipped.
									if( (flags & 6) != 0 ) _stream.Position += 8;
									if( !Fits( count, 1, n ) ) break;
									buffer = new byte[count];
									for( i = 0; i < count; i++ ) buffer[i] = _stream.ReadByte();
									padded = count + 1 & 0xFFFE;
									_stream.Position += padded - count;
									dx = null;
									// Per-character advances are optional: they are read only if
									// bytes remain in the record and count shorts fit; otherwise
									// DrawText lays out the string itself.
									if( _stream.Position < n && Fits( count, 2, n ) )
									{
										dx = new int[count];
										for( i = 0; i < count; i++ ) dx[i] = _stream.ReadShort();
									}
									DrawText( x, y, buffer, count, dx );
									break;

					// Skips 14 bytes that this code does not use, then reads destination height,
					// width, y and x; Bitmap.Load reads the image data that follows.
					case 0x0F43:	_stream.Position += 14;
									h = _stream.ReadShort();
									w = _stream.ReadShort();
									y = _stream.ReadShort();
									x = _stream.ReadShort();
									// Width and height are lengths, so they are scaled without the
									// offset.
									h = h * _state.ScaleY / _state.ExtentY;
									w = w * _state.ScaleX / _state.ExtentX;
									y = _state.TranslateY( y );
									x = _state.TranslateX( x );
									bitmap = new Bitmap();
									bitmap.Load( _stream );
									_callback.DrawImage( bitmap.InternalBitmap, x, y, w, h );
									break;

					default:		break;
				}
				// Jumping to the record's end skips unread fields, unknown functions and records
				// dropped by a failed size check.
				_stream.Position = n;
			}
		}

	/*	Internal methods */
		private bool Fits( int count, int itemSize, int end )
		{
			// A negative count fails, and the long arithmetic keeps count * itemSize from
			// overflowing; for example, 3 points of 4 bytes need 12 bytes between the position and
			// end.
			return count >= 0 && (long)count * itemSize <= (long)end - _stream.Position;
		}

		/// <summary>
		/// Sums the vertex counts as a long and checks that 4 bytes per vertex remain before end;
		/// any negative count fails.
		/// </summary>
		private bool PolygonsFit( int[] counts, int end )
		{
			long total = 0;
			foreach( int c in counts )
			{
				if( c < 0 ) return false;
				total += c;
			}
			return total * 4 <= (long)end - _stream.Position;
		}

		/// <summary>
		/// Stores obj in the lowest empty slot, or appends it when none is empty: with slots [A,
		/// null, C] a new object lands at index 1, and with no gap it lands at index 3.
		/// </summary>
		private void Add( Object obj )
		{
			int index, count;
			bool ready;

			index = 0;
			count = _content.Size;
			ready = false;

			while( ready == false && index < count )
			{
				if( _content[index] == null ) ready = true; else index++;
			}

			if( ready ) _content[index] = obj; else _content.Add( obj );
		}

		/// <summary>
		/// Indices outside the table are ignored.
		/// </summary>
		private void Remove( int index )
		{
			if( index < 0 || index >= _content.Size ) return;
			_content[index] = null;
		}

		/// <summary>
		/// Out-of-range indices and empty slots are ignored, and any type other than font, brush or
		/// pen leaves the state unchanged.
		/// </summary>
		private void Select( int index )
		{
			if( index < 0 || index >= _content.Size ) return;
			Object obj = (Object)_content[index];
			if( obj == null ) return;
			switch( obj.Type )
			{
				case ObjectType.Font:		_state.Font = (Font)obj; break;
				case ObjectType.Brush:	_state.Brush = (Brush)obj; break;
				case ObjectType.Pen:		_state.Pen = (Pen)obj; break;
				default:					return;
			}
		}

		/// <summary>
		/// Draws text at an output-space reference point. It converts the bytes to characters,
		/// applies the alignment, paints any background, and then draws the characters, one by one
		/// when advances apply.
		/// </summary>
		private void DrawText( float x, float y, byte[] buffer, int count, int[] dx )
		{
			int cp, alignment, i;
			float width, height, ascent, descent;
			System.Drawing.Font font;
			float angle, w1;
			System.Drawing.SolidBrush hbrush1, hbrush2;
			System.Drawing.Pen hpen;
			char[] chars;
			char[] single;
			bool underlined;

		/* Prepare font */
			font = _state.Font.InternalFont( _state );
			_callback.SelectFont( font );

		/* Process character set */
			switch( _state.Font.Charset )
			{
				case 0xBA:	cp = 1257; break;
				case 0xCC:	cp = 1251; break;
				case 0xEE:	cp = 1250; break;
				case 0xA1:	cp = 1253; break;
				case 0xA2:	cp = 1254; break;
				case 0xB1:	cp = 1255; break;
				case 0xB2:	cp = 1256; break;
				case 0xFF:	cp = 437; break;
				default:		cp = 0; break;
			}

			if( cp != 0 )
			{
				chars = System.Text.Encoding.GetEncoding( cp ).GetString( buffer ).ToCharArray();
			}
			else
			{
				chars = new char[count];
				for( i = 0; i < count; i++ ) chars[i] = (char)buffer[i];
			}

		/* Set character extra */
			_callback.CharSpacing( _state.CharacterExtra * _state.ScaleX / _state.ExtentX );
		/* Check text alignment */
			alignment = _state.TextAlignment;
			// Width and metrics are asked for after the font and spacing are selected, so they
			// reflect both.
			width = _callback.StringWidth( chars, count );
			_callback.FontMetrics( out height, out ascent, out descent );
			// Bits 1 and 2 together center the text and bit 1 alone right-aligns it: for width 40
			// at x 100, the start moves to 80 or 60. Subtracting ascent turns the baseline y into
			// the top of the text box.
			if( (alignment & 6) == 6 ) x = x - width / 2.0F; else
			if( (alignment & 2) == 2 ) x = x - width;
			y = y - ascent;
		/* Draw background if needed */
			hbrush1 = null;
			hpen = null;
			angle = _state.Font.Angle;
			while( angle > 0.0F   ) angle -= 360.0F;
			while( angle < 0.0F   ) angle += 360.0F;
			// The opaque background is a BackColor rectangle drawn with a transparent pen and
			// rotated like the text when the font is angled.
			if( _state.BackMode == 2 )
			{
				hbrush1 = new System.Drawing.SolidBrush( _state.BackColor );
				_callback.SelectBrush( hbrush1 );
				hpen = new System.Drawing.Pen( System.Drawing.Color.Transparent );
				_callback.SelectPen( hpen );
				if( angle == 0.0F )
				{
					_callback.FillRectangle( x, y, width, height );
				}
				else
				{
					_callback.SaveState();
					// Rotation is about the baseline point, which is the top y plus ascent.
					_callback.RotateAxes( x, y + ascent, angle );
					_callback.FillRectangle( x, y, width, height );
					_callback.RestoreState();
				}
				if( hbrush1 != null ) hbrush1.Dispose();
				if( hpen != null ) hpen.Dispose();
			}
		/* Draw text */
			hbrush2 = new System.Drawing.SolidBrush( _state.TextColor );
			_callback.SelectBrush( hbrush2 );
			underlined = false;
			if( (font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline ) underlined = true;
			// Characters are placed one by one only when deltas are present and not ignored and
			// the text is unrotated; otherwise the whole string is drawn in one call.
			if( _ignoreDeltas || dx == null || angle != 0.0F )
			{
				if( angle == 0.0F )
				{
					// Underlining brackets the string draw so that it spans the whole run.
					if( underlined ) _callback.StartUnderline();
					_callback.DrawString( x, y, chars, count );
					if( underlined ) _callback.EndUnderline();
				}
				else
				{
					_callback.SaveState();
					_callback.RotateAxes( x, y + ascent, angle );
					if( underlined ) _callback.StartUnderline();
					_callback.DrawString( x, y, chars, count );
					if( underlined ) _callback.EndUnderline();
					_callback.RestoreState();
				}
			}
			else
			{
				if( underlined ) _callback.StartUnderline();
				single = new char[1];
				w1 = 0.0F;
				// Each character starts at the running sum of earlier advances in output units:
				// advances {10, 12} with ScaleX / ExtentX 0.5 place the first two at x and x + 5.
				for( i = 0; i < count; i++ )
				{
					single[0] = chars[i];
					_callback.DrawString( x + w1, y, single, 1 );
					w1 = w1 + dx[i] * _state.ScaleX / _state.ExtentX;
				}
				if( underlined ) _callback.EndUnderline();
			}

		/* Release resources */
			if( font != null ) font.Dispose();
			if( hbrush2 != null ) hbrush2.Dispose();
		}
	}
}
