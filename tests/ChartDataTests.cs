/*
 * Starts the app once per test class on a device with its own temporary data folder and checks
 * that the main chart screen is up. Then calls the shared ephemeris object directly and compares
 * tropical and sidereal values for 1 January 2000.
 */
using System;
using System.IO;
using Xunit;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>The app started once on the device; its classes are then called as its screens call them.</summary>
    public sealed class StartedApp : IDisposable
    {
        public StartedApp()
        {
            Device = new StandIn.Device(false, Path.Combine(Path.GetTempPath(), "astro-test-classes-" + Guid.NewGuid().ToString("N")));
        }

        public StandIn.Device Device { get; }

        public void Dispose()
        {
            // Removes the whole temporary folder; an IOException while deleting is swallowed.
            try { Directory.Delete(Device.DataDir, true); } catch (IOException) { }
        }
    }

    public class ChartDataTests : IClassFixture<StartedApp>
    {
        public ChartDataTests(StartedApp app)
        {
            Assert.Contains("AstroChartActivity", app.Device.Screen());
        }

        [Fact]
        public void EphemerisFileGivesTheDayAtZeroHoursUniversalTime()
        {
            var adc = StaticAstroData.Adc;
            adc.SetTropical();
            var eph = adc.GetEphemerideOne(new DateTime(2000, 1, 1));
            Assert.Equal(279.86, eph.Sun, 2);
            Assert.Equal(217.29, eph.Moon, 2);
            Assert.Equal(271.11, eph.Mercury, 2);
            Assert.Equal(123.98, eph.NodeUpTrue, 2);
            Assert.Equal(6.664, adc.GetEphemerideBase(new DateTime(2000, 1, 1)).TimeSid, 2);
            adc.SetSiderialLah();
            try
            {
                // The third argument is the number of decimal places both values are rounded to,
                // so 23.853 compares as 23.85.
                Assert.Equal(23.853, adc.GetEphemerideBase(new DateTime(2000, 1, 1)).DeltaSid, 2);
            }
            finally
            {
                // Adc is static and shared, so the finally puts it back in tropical mode even when
                // the assertion fails.
                adc.SetTropical();
            }
        }
    }
}
