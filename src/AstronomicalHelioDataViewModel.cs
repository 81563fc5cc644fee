/*
 * Fills one or two heliocentric planet tables from the shared static chart state. The first table
 * uses the first chart's DateId. The second is built only for a dual chart that has a second
 * ephemeris. For each table, geocentric and heliocentric latitude/speed records are fetched for
 * the date. Positions come either from the stored ephemeris or from a newly computed heliocentric
 * one, depending on StaticAstroData.ChartTypes, with a different threshold for each table.
 */
namespace AstrologicalChartsPro
{
    public class AstronomicalHelioDataViewModel : AstronomicalDataViewModel
    {
        public AstronomicalHelioDataViewModel()
        {
            GmtDate1 = "Gmt=" + StaticAstroData.Eph.DateId.ToString();
            LatSpeedMidle lsMidle = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph.DateId);
            LatSpeedMidle lshMidle = StaticAstroData.LsnDc.GetLatSpeedHelioMidle(StaticAstroData.Eph.DateId);
            // When ChartTypes is above 10, positions are not taken from the stored Eph; a
            // heliocentric ephemeris is computed for the same date with a second argument of 0.
            // For example, ChartTypes 11 recomputes, while 10 or lower uses Eph as it stands.
            EphemeridesMidle ephHelioMidle = StaticAstroData.ChartTypes>10 ? StaticAstroData.Adc.GetHelioEphemeridesMidle(StaticAstroData.Eph.DateId, 0d) : StaticAstroData.Eph;
            if (lsMidle != null && lshMidle != null)
            {
                // Earth's latitude is the geocentric Sun latitude with its sign flipped, since
                // Earth seen from the Sun is opposite the Sun seen from Earth. The other eight
                // rows take latitude and speed from the heliocentric record.
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[0], ephHelioMidle.Earth, -lsMidle.SunLat, lsMidle.SunSpeed, 0.985645f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[1], ephHelioMidle.Mercury, lshMidle.MercuryLat, lshMidle.MercurySpeed, 4.092057f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[2], ephHelioMidle.Venus, lshMidle.VenusLat, lshMidle.VenusSpeed, 1.602161f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[3], ephHelioMidle.Mars, lshMidle.MarsLat, lshMidle.MarsSpeed, 0.524262f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[4], ephHelioMidle.Jupiter, lshMidle.JupiterLat, lshMidle.JupiterSpeed, 0.083081f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[5], ephHelioMidle.Saturn, lshMidle.SaturnLat, lshMidle.SaturnSpeed, 0.033531f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[6], ephHelioMidle.Uranus, lshMidle.UranusLat, lshMidle.UranusSpeed, 0.01174f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[7], ephHelioMidle.Neptune, lshMidle.NeptuneLat, lshMidle.NeptuneSpeed, 0.006027f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[8], ephHelioMidle.Pluto, lshMidle.PlutoLat, lshMidle.PlutoSpeed, 0.003842f));
            }
            // Without a dual chart or a second ephemeris, planetsData2 gets no rows and GmtDate2
            // keeps whatever value it already had.
            if (StaticAstroData.Eph2 != null && StaticAstroData.IsDualChart)
            {
               GmtDate2 = "Gmt=" + StaticAstroData.Eph2.DateId.ToString();
                LatSpeedMidle lsMidle2 = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph2.DateId);
                LatSpeedMidle lshMidle2 = StaticAstroData.LsnDc.GetLatSpeedHelioMidle(StaticAstroData.Eph2.DateId);
                // Here only ChartTypes 6, 7 and 8 trigger a recomputed heliocentric ephemeris for
                // Eph2. Any other value, including those above 10, uses Eph2 directly.
                EphemeridesMidle ephHelioMidle2 = StaticAstroData.ChartTypes > 5 && StaticAstroData.ChartTypes < 9 ? StaticAstroData.Adc.GetHelioEphemeridesMidle(StaticAstroData.Eph2.DateId, 0d) : StaticAstroData.Eph2;
                if (lsMidle2 != null && lshMidle2 != null)
                {
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[0], ephHelioMidle2.Earth, -lsMidle2.SunLat, lsMidle2.SunSpeed, 0.985645f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[1], ephHelioMidle2.Mercury, lshMidle2.MercuryLat, lshMidle2.MercurySpeed, 4.092057f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[2], ephHelioMidle2.Venus, lshMidle2.VenusLat, lshMidle2.VenusSpeed, 1.602161f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[3], ephHelioMidle2.Mars, lshMidle2.MarsLat, lshMidle2.MarsSpeed, 0.524262f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[4], ephHelioMidle2.Jupiter, lshMidle2.JupiterLat, lshMidle2.JupiterSpeed, 0.083081f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[5], ephHelioMidle2.Saturn, lshMidle2.SaturnLat, lshMidle2.SaturnSpeed, 0.033531f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[6], ephHelioMidle2.Uranus, lshMidle2.UranusLat, lshMidle2.UranusSpeed, 0.01174f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[7], ephHelioMidle2.Neptune, lshMidle2.NeptuneLat, lshMidle2.NeptuneSpeed, 0.006027f));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[8], ephHelioMidle2.Pluto, lshMidle2.PlutoLat, lshMidle2.PlutoSpeed, 0.003842f));
                }
            }
        }
    }
}
