/*
 * Pass-through packet strategy for the Null key level: data is written and read back unchanged.
 */
using System.Security.Cryptography;

using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Encryption
{
    public class ClearTextEncryptionStrategy : IPacketEncryptionStrategy
    {
        public AquariusDataKey Level 
        {
            get { return AquariusDataKey.Null; }
        }

        public byte[] Decrypt(string deviceId, StreamBase stream)
        {
            // Reads as many bytes as the whole base stream holds.
            return stream.Read((int)stream.BaseStream.Length);
        }

        public void Encrypt(string deviceId, byte[] data, StreamBase stream)
        {
            stream.Write(data);
        }

        public int CalculateSize(int clearTextData)
        {
            // There is no encryption overhead, so the size stays equal to the clear-text size.
            return clearTextData;
        }
    }
}
