using System.Collections.Generic;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Xunit;

namespace ZthDownloadTool.Tests
{
    public class ComPortComparerTests
    {
        [Fact]
        public void PortsAreOrderedByTheirNumber()
        {
            var ports = new List<string> { "COM10", "COM2", "COM1" };
            ports.Sort(new ComPortComparer());
            Assert.Equal(new[] { "COM1", "COM2", "COM10" }, ports);
        }
    }
}
