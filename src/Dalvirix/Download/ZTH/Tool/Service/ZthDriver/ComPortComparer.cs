using System;
using System.Collections.Generic;

namespace Dalvirix.Download.ZTH.Tool.Service.ZthDriver
{
    /// <summary>
    /// Orders port names such as "COM2" and "COM10" by their number, so COM2 comes first.
    /// </summary>
    internal class ComPortComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            int xNumber, yNumber;
            if (TryGetPortNumber(x, out xNumber) && TryGetPortNumber(y, out yNumber))
            {
                return xNumber.CompareTo(yNumber);
            }

            return string.CompareOrdinal(x, y);
        }

        private static bool TryGetPortNumber(string portName, out int portNumber)
        {
            portNumber = 0;
            return portName != null && portName.StartsWith("COM", StringComparison.OrdinalIgnoreCase) && int.TryParse(portName.Substring(3), out portNumber);
        }
    }
}
