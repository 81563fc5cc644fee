/*
 * Hosts two tabs of orb settings: one assigns objects to orb groups, the other chooses orb groups
 * for aspects between objects. The activity handles screen-size and orientation changes itself
 * instead of being recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PlanetGroupsByOrbActivity : MyTabActivityText
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CreateTab(new global::AstrologicalChartsPro.SelectPlanetOrbGroupFragment(), GetString(Resource.String.PlanetGroupsOrb), 0);
            CreateTab(new global::AstrologicalChartsPro.OrbAspBetweenObjFragment(), GetString(Resource.String.OrbAspBetweenObj), 0);
        }
    }
}
