// Stands in for System.Runtime.InteropServices.WindowsRuntime (UWP only): a namespace exists only through a type in it.
namespace System.Runtime.InteropServices.WindowsRuntime
{
    internal static class Placeholder
    {
    }
}
