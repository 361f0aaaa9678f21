/*
 * Declares three Encode overloads over a byte buffer, each returning a ByteArray.
 */
namespace Obmevel.Utils.Encoding
{
	public interface IEncoder
	{
		Collections.ByteArray Encode( byte[] buffer );
		Collections.ByteArray Encode( byte[] buffer, int size );
		Collections.ByteArray Encode( byte[] buffer, int offset, int size );
	}
}
