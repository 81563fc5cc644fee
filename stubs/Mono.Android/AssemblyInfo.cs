// Stand-in for Android: lets the stand-in device (stubs/Device) drive the host's internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Device")]
