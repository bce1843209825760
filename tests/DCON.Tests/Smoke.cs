using Xunit;
namespace DCON.Tests
{
    public class Smoke
    {
        [Fact]
        public void Crc() { Assert.Equal(new byte[] { 0xC5, 0xCD }, LANNOTRA.Modbus.CalculateCrc(new byte[] { 1, 3, 0, 0, 0, 10 }, 6)); }
    }
}
