// Stand-in for Android: the framework resource ids (android.R) and permission names (android.Manifest)
// that the app names, with Android's own numbers.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Text1 = 16908308;
        }

        /// <summary>Framework layouts; the stand-in keeps them in stubs/Mono.Android/Resources/layout.</summary>
        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItemChecked = 17367045;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleListItemMultipleChoice = 17367056;
        }

        public sealed class Style
        {
            public const int TextAppearanceLarge = 16973890;
            public const int ThemeHolo = 16973931;
            public const int ThemeHoloLight = 16973934;
        }
    }

    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
