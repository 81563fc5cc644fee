using Xunit;

namespace AstrologicalChartsPro.Tests
{
    public class StartTests
    {
        [Fact]
        public void PhoneStartsOnTheChartWithItsListAndWheel()
        {
            using (var app = new AppProcess())
            {
                string screen = app.Screen();
                Assert.StartsWith("AstroChartActivity", screen);
                Assert.Contains("tvNameDate1 TextView \"", screen);
                Assert.Contains("lvRadixInfo ListView 24 rows", screen);
                Assert.Contains("image Sun | \"", screen);
                Assert.Contains("ZodiacCircleView drew: bitmaps ariSym", screen);
            }
        }

        [Fact]
        public void TabletStartsOnTheTabletChartWithTheAspectTable()
        {
            using (var app = new AppProcess(tablet: true))
            {
                string screen = app.Screen();
                Assert.Contains("ZodiacCircleTabletView drew:", screen);
                Assert.Contains("TableAspectsView drew:", screen);
                Assert.DoesNotContain("lvRadixInfo", screen);
            }
        }
    }
}
