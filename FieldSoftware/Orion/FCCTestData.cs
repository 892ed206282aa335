/*
 * Holds the settings for one FCC radio test, and only the test type is serialized by WriteTo.
 */
using CalvaVo.FieldSoftware.IO;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class FCCTestData
    {
        public FCCTestType FCCTest { get; set; }
        public byte Timeout { get; set; }
        public UInt16 PowerLevel { get; set; }

        public enum FCCTestType
        {
            Hopping = 0,
            MessageTx = 1,
            DutyCycle = 2,
            LargeDataTransfer = 3
        }

        public FCCTestData(FCCTestType fccTest, byte timeout, UInt16 powerLevel)
        {
            FCCTest = fccTest;
            Timeout = timeout;
            PowerLevel = powerLevel;
        }

        public void WriteTo(Stream stream)
        {
            // The output is just this one byte, the enum value 0 to 3. Timeout and PowerLevel are
            // not written here.
            stream.WriteByte((byte)FCCTest);
        }
    }
}
