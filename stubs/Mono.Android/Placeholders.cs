// Stand-in for Android: namespaces of Mono.Android that the app imports without using a type
// from them. Each needs one type so that its `using` compiles.
namespace Android.Media
{
    internal static class Placeholder
    {
    }
}

namespace Android.Webkit
{
    internal static class Placeholder
    {
    }
}

namespace Android.Database
{
    internal static class Placeholder
    {
    }
}

namespace Android.Preferences
{
    internal static class Placeholder
    {
    }
}

namespace Android.Opengl
{
    internal static class Placeholder
    {
    }
}

namespace Android.Service.Wallpaper
{
    internal static class Placeholder
    {
    }
}

namespace Java.Net
{
    internal static class Placeholder
    {
    }
}

namespace Java.Security
{
    internal static class Placeholder
    {
    }
}

namespace Xamarin.Android
{
    internal static class Placeholder
    {
    }
}
