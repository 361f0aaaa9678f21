/*
 * Declares three Decode overloads over a byte buffer, each returning a ByteArray.
 */
namespace Obmevel.Utils.Encoding
{
	public interface IDecoder
	{
		Collections.ByteArray Decode( byte[] buffer );
		Collections.ByteArray Decode( byte[] buffer, int size );
		Collections.ByteArray Decode( byte[] buffer, int offset, int size );
	}
}
