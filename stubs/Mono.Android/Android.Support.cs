// Stand-in for Android: the support library (Android.Support.V4) permission helpers that the app uses.
// Every permission is granted, as when the user allowed it.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static PermissionCheckResult CheckSelfPermission(Context context, string permission) => new PermissionCheckResult(Permission.Granted);
    }

    /// <summary>The result of a permission check; the app compares it both as a Permission and as an int.</summary>
    public readonly struct PermissionCheckResult
    {
        readonly Permission value;

        public PermissionCheckResult(Permission value)
        {
            this.value = value;
        }

        public static implicit operator Permission(PermissionCheckResult result) => result.value;

        public static implicit operator int(PermissionCheckResult result) => (int)result.value;
    }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        /// <summary>The user grants the request; the answer comes back on the UI thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            Host.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }

    /// <summary>Named by an alias in the app, not used.</summary>
    public class Fragment : Java.Lang.Object
    {
    }
}
