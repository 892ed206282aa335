using System.Collections.Generic;
using System.IO;
using System.Linq;

using CalvaVo.FieldSoftware.Orion.Encryption;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    /// <summary>
    /// A received packet whose integrity check passed. Parameters are the framing packet's, except
    /// that a parameter keyed by an encryption strategy's level (other than Null, clear text) is
    /// replaced by the parameters its decrypted value holds.
    /// </summary>
    public class AquariusPacket
    {
        public AquariusPacket(AquariusFramingPacket packet, IEnumerable<IPacketEncryptionStrategy> encryptionStrategies)
        {
            this.Packet = packet;
            this.Parameters = new AquariusParameterList();

            var strategies = (encryptionStrategies ?? Enumerable.Empty<IPacketEncryptionStrategy>())
                .Where(item => item.Level != AquariusDataKey.Null)
                .ToList();

            foreach (var parameter in packet.Parameters)
            {
                var strategy = strategies.FirstOrDefault(item => item.Level == parameter.Key);
                if (strategy == null || parameter.Data == null)
                {
                    this.Parameters.Add(parameter);
                }
                else
                {
                    // The device id is not known on this side of the link.
                    var clearText = strategy.Decrypt(null, parameter.Data);
                    this.Parameters.AddRange(AquariusFramingPacket.UnpackData(new MemoryStream(clearText), packet.KeyLength, packet.StreamWrapper));
                }
            }
        }

        public AquariusFramingPacket Packet { get; private set; }

        public AquariusParameterList Parameters { get; private set; }
    }
}
