using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Encryption
{
	/// <summary>
	/// Base encryption class used for wrapping packets.
	/// </summary>
	public interface IPacketEncryptionStrategy
	{
		/// <summary>
		/// Gets the encryption level.
		/// </summary>
		AquariusDataKey Level { get; }

		/// <summary>
		/// Encrypts the specified byte array.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="data">The data.</param>
		/// <param name="stream">Stream to write encoded bytes on.</param>
		void Encrypt( string deviceId, byte[] data, StreamBase stream );

		/// <summary>
		/// Decrypts the specified byte array.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="stream">Stream to read encoded bytes from.</param>
		/// <returns>Decrypted bytes.</returns>
		byte[] Decrypt( string deviceId, StreamBase stream );

		/// <summary>
		/// Calculates the size of encrypted bytes, including padding and encryption.
		/// </summary>
		/// <param name="clearTextData">The number of bytes in the plain text packet.</param>
		/// <returns>Number of bytes which follow the encrypted serial number bytes.</returns>
		int CalculateSize( int clearTextData );
	}
}
