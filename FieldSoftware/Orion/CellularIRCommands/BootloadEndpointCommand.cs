/*
 * Sends bootload commands to an endpoint over the cellular IR link. Enter opens a session with the
 * product code, version, file size, CRC and hash; Program sends file data; Abort cancels.
 */
using System;
using System.IO;
using System.Text;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
	public class BootloadEndpointCommand : CellularCommandSender
	{
		public BootloadEndpointCommand(IRawCommunications coms) : base(coms)
		{
		}

		public SetResponse Abort()
		{
			return SendRequest(CellularIRCommand.BootloadAbort);
		}

		public BootloadCommandResponse Enter(UInt32 productCode, string firmwareVersion, UInt32 fileSize, UInt32 fileCrc, Byte[] hash)
		{
			BootloadCommandResponse response =
				SendRequest<BootloadCommandResponse>(CellularIRCommand.BootloadEnter,
					body => 
					{
						// The version is an ASCII varstring of at most 15 characters, the numbers
						// are little-endian 32-bit values, and the hash follows as raw bytes.
						body.WriteLittleEndian(productCode);
						body.WriteVarstring(firmwareVersion, 15, Encoding.ASCII);
						body.WriteLittleEndian(fileSize);
						body.WriteLittleEndian(fileCrc);
						body.Write(hash, 0, hash.Length);
					},
					stream => new BootloadCommandResponse(stream)
					);

			// Any reply other than Successful with state EndpointReady throws, so a returned
			// response always means the endpoint is ready.
			if (response.Response != SetResponse.Successful || response.State != BootloadState.EndpointReady)
				throw new ApplicationException(Orion.Properties.Resources.Unable_to_start_bootload_on_endpoint);

			return response;
		}

		public BootloadCommandResponse Program(UInt32 fileIndex, Byte[] data, int length)
		{
			// The reply is returned unchecked, so the caller must inspect Response and State; only
			// the first length bytes of data follow the index.
			return SendRequest<BootloadCommandResponse>(CellularIRCommand.BootloadProgram,
					body =>
					{
						body.WriteLittleEndian(fileIndex);
						body.Write(data, 0, length);
					},
					response => new BootloadCommandResponse(response)
					);
		}
	}
}
