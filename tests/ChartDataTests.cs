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
                Assert.Equal(23.853, adc.GetEphemerideBase(new DateTime(2000, 1, 1)).DeltaSid, 2);
            }
            finally
            {
                adc.SetTropical();
            }
        }

        [Fact]
        public void NatalChartPutsSunMoonAndAscendantWhereTheEphemerisDoes()
        {
            StaticAstroData.InitializeAstro();
            // 1990-07-15 08:30 at GMT-4 in New York (40.7143 N, 74.0064 W) is 12:30 UT; the Swiss Ephemeris gives
            // Sun 112.766, Moon 23.550 and a Placidus Ascendant of 145.742 there.
            StaticAstroData.SetNatal1(new Natal { Name = "Test", DateTimeValue = new DateTime(1990, 7, 15, 8, 30, 0), GmtValue = -4, CityId = 45500 });
            var eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
            StaticAstroData.InitHouses((int)HouseSystem.Placidusa);
            StaticAstroData.Hb.TangLat = StaticAstroData.PeopleLat;
            StaticAstroData.Hb.LngHours = StaticAstroData.PeopleLng;
            StaticAstroData.Hb.SetHousesFrom(eph);
            Assert.Equal(112.77, eph.Sun, 1);
            Assert.Equal(23.55, eph.Moon, 1);
            Assert.Equal(145.74, StaticAstroData.Hb.HousesGroup.Asc, 1);
        }
    }
}
