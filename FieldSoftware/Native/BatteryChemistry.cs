/*
 * Battery chemistry codes held in one byte, with 0xFF meaning unknown.
 */
namespace CalvaVo.FieldSoftware.Native
{
     public enum BatteryChemistry : byte
     {
         Alkaline = 0x01,
         NiCad = 0x02,
         NiMH = 0x03,
         Lion = 0x04,
         LiPoly = 0x05,
         ZincAir = 0x06,
         Unknown = 0xFF
     }
}
