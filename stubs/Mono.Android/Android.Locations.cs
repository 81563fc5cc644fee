// Stand-in for Android: Android.Locations. The device's `gps` command gives the location fixes.
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }

        public Power PowerRequirement { get; set; }
    }

    public enum Accuracy
    {
        NoRequirement = 0
    }

    public enum Power
    {
        NoRequirement = 0
    }

    public enum Availability
    {
    }

    public class Location : Java.Lang.Object
    {
        internal Location()
        {
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    /// <summary>One provider, "gps"; its fixes come from the device.</summary>
    public class LocationManager : Java.Lang.Object
    {
        internal const string Gps = "gps";
        internal static readonly List<ILocationListener> Listeners = new List<ILocationListener>();
        internal static Location Last;

        /// <summary>
        /// Criteria and enabledOnly are ignored and the list always holds only gps, unlike Android,
        /// which filters its providers.
        /// </summary>
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { Gps };

        public Location GetLastKnownLocation(string provider) => provider == Gps ? Last : null;

        /// <summary>
        /// minTime and minDistance are ignored here, while Android uses them to space out updates.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (provider == Gps && !Listeners.Contains(listener))
                Listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener) => Listeners.Remove(listener);
    }
}
