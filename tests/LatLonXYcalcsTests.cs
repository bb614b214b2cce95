using GMDL;
using Xunit;

namespace MapTiles.Tests
{
    public class LatLonXYcalcsTests
    {
        [Fact]
        public void Probe()
        {
            LatLonXYcalcs c = new LatLonXYcalcs();
            int[] ne = c.LLtoNEjs(51.5007, -0.1246, 51.5007, -0.1246);
            Assert.Equal(new int[] { 530270, 179641 }, ne);
        }
    }
}
