/*
 * Builds two planet tables from the shared static chart state: a geocentric one for the first
 * chart's moment and a heliocentric one for the second chart's moment. Each half looks up
 * latitude, speed and node records for its chart's DateId. It combines them with that chart's
 * ephemerides into LatSpeedNodeRow entries, added to the inherited planetsData1 and planetsData2
 * lists. Both halves run once, in order, inside the constructor, so the view model reflects
 * whatever StaticAstroData holds when it is created.
 */
namespace AstrologicalChartsPro
{
    public class AstronomicalComboDataViewModel : AstronomicalDataViewModel
    {
        public AstronomicalComboDataViewModel()
        {
            GmtDate1 = "Gmt=" + StaticAstroData.Eph.DateId.ToString();
            // These lookups use the same DateId as Eph. If either returns null, the geocentric
            // table gets no rows, although GmtDate1 has already been set.
            LatSpeedMidle lsMidle = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph.DateId);
            NodesMidle nMidle = StaticAstroData.LsnDc.GetNodesMidle(StaticAstroData.Eph.DateId);
            EphemeridesMidle ephGeoMidle = StaticAstroData.Eph;
            if (lsMidle != null && nMidle != null)
            {
                // Rows follow ListInstance order 0 to 9. The Sun row passes zeros for both nodes
                // and for the last argument. The Moon row takes its nodes from the ephemerides
                // (NodeUpTrue/NodeDownTrue) rather than from the node record.
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[0], ephGeoMidle.Sun, lsMidle.SunLat, lsMidle.SunSpeed, 0.985645f, 0f, 0f,0f));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[1], ephGeoMidle.Moon, lsMidle.MoonLat, lsMidle.MoonSpeed, 13.176342f, ephGeoMidle.NodeUpTrue, ephGeoMidle.NodeDownTrue, 0f));
                // Mercury through Pluto take their node values from nMidle, and each passes the
                // same ephemerides DeltaSid as the last argument.
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[2], ephGeoMidle.Mercury, lsMidle.MercuryLat, lsMidle.MercurySpeed, 1.217496f, nMidle.MercuryUp, nMidle.MercuryDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[3], ephGeoMidle.Venus, lsMidle.VenusLat, lsMidle.VenusSpeed, 1.04055f, nMidle.VenusUp, nMidle.VenusDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[4], ephGeoMidle.Mars, lsMidle.MarsLat, lsMidle.MarsSpeed, 0.565973f, nMidle.MarsUp, nMidle.MarsDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[5], ephGeoMidle.Jupiter, lsMidle.JupiterLat, lsMidle.JupiterSpeed, 0.133007f, nMidle.JupiterUp, nMidle.JupiterDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[6], ephGeoMidle.Saturn, lsMidle.SaturnLat, lsMidle.SaturnSpeed, 0.069433f, nMidle.SaturnUp, nMidle.SaturnDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[7], ephGeoMidle.Uranus, lsMidle.UranusLat, lsMidle.UranusSpeed, 0.033513f, nMidle.UranusUp, nMidle.UranusDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[8], ephGeoMidle.Neptune, lsMidle.NeptuneLat, lsMidle.NeptuneSpeed, 0.021236f, nMidle.NeptuneUp, nMidle.NeptuneDown, ephGeoMidle.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[9], ephGeoMidle.Pluto, lsMidle.PlutoLat, lsMidle.PlutoSpeed, 0.016117f, nMidle.PlutoUp, nMidle.PlutoDown, ephGeoMidle.DeltaSid));
            }
            GmtDate2 = "Gmt=" + StaticAstroData.Eph2.DateId.ToString();
            LatSpeedMidle lsDualMidle = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph2.DateId);
            // The second table mixes two lookups for Eph2's date. The geocentric record supplies
            // only the Sun values used for the Earth row, and the heliocentric record supplies
            // every planet. Both must be non-null for any row to be added.
            LatSpeedMidle lsHelioMidle = StaticAstroData.LsnDc.GetLatSpeedHelioMidle(StaticAstroData.Eph2.DateId);
            EphemeridesMidle ephHelioMidle = StaticAstroData.Eph2;
            if (lsDualMidle != null && lsHelioMidle != null)
            {
                // The Earth row negates the geocentric Sun latitude, because Earth seen from the
                // Sun lies opposite the Sun seen from Earth; the speed is reused unchanged. This
                // table has nine rows, indexed 0 to 8 in ListInstance2, and uses the shorter
                // constructor without node arguments.
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[0], ephHelioMidle.Earth, -lsDualMidle.SunLat, lsDualMidle.SunSpeed, 0.985645f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[1], ephHelioMidle.Mercury, lsHelioMidle.MercuryLat, lsHelioMidle.MercurySpeed, 4.092057f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[2], ephHelioMidle.Venus, lsHelioMidle.VenusLat, lsHelioMidle.VenusSpeed, 1.602161f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[3], ephHelioMidle.Mars, lsHelioMidle.MarsLat, lsHelioMidle.MarsSpeed, 0.524262f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[4], ephHelioMidle.Jupiter, lsHelioMidle.JupiterLat, lsHelioMidle.JupiterSpeed, 0.083081f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[5], ephHelioMidle.Saturn, lsHelioMidle.SaturnLat, lsHelioMidle.SaturnSpeed, 0.033531f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[6], ephHelioMidle.Uranus, lsHelioMidle.UranusLat, lsHelioMidle.UranusSpeed, 0.01174f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[7], ephHelioMidle.Neptune, lsHelioMidle.NeptuneLat, lsHelioMidle.NeptuneSpeed, 0.006027f));
                planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[8], ephHelioMidle.Pluto, lsHelioMidle.PlutoLat, lsHelioMidle.PlutoSpeed, 0.003842f));
            }
        }

    }
}
