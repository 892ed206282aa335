/*
 * Uses the same extended-status exchange as ExtendedStatusCommand but decodes the 10 reply bytes
 * with Status.Parse868.
 */
using CalvaVo.FieldSoftware.Communications;

using CalvaVo.FieldSoftware.Orion.MeIRCommands;

namespace CalvaVo.FieldSoftware.Orion.wMBusIRCommands
{
   public class OrionwMBusExtendedStatusCommand : ExtendedStatusCommand
   {
      public OrionwMBusExtendedStatusCommand(IRawCommunications comLayer) :
         base(comLayer)
      {
      }

      protected override Status Parse(byte[] raw)
      {
         return Status.Parse868(raw);
      }
   }
}
