using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Integrity
{
	/// <summary>
	/// Interface used for implementing a checksum validator around Aquarius packets.
	/// </summary>
	public interface IPacketIntegrityStrategy
	{
		/// <summary>
		/// Gets the type of checksum algorithm.
		/// </summary>
		ushort Identifier { get; }

		/// <summary>
		/// Gets the number of bytes required.
		/// </summary>
		int Size { get; }

		/// <summary>
		/// Calculates a checksum for the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns>Calculated integrity bytes.</returns>
		byte[] Calculate( byte[] data );

		/// <summary>
		/// Reads the checksum from the specified stream.
		/// </summary>
		/// <returns>Checksum read from the specified stream.</returns>
		byte[] Read( StreamBase stream );

		/// <summary>
		/// Writes the checksum to the specified stream.
		/// </summary>
		/// <param name="stream">Stream to write to.</param>
		/// <param name="data">Data to calculate the checksum on.</param>
		void Write( StreamBase stream, byte[] data );
	}
}
