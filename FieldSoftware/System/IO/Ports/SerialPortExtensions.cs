/*
 * Returns the serial port names sorted, with an empty string inserted first.
 */
using System.Collections.Generic; using System.Linq;
namespace System.IO.Ports { public static class SerialPortExtensions { public static IEnumerable<string> GetSerialPortNames() { var returnValue = new List<string>(
    from item in SerialPort.GetPortNames()
    orderby item
    select item);
returnValue.Insert(0, string.Empty);
return returnValue; } } }
