// Stand-in for Windows user32: C# access to the stub library's extra exports (screen size, kept state).
using System.Runtime.InteropServices;

public static class User32Stub
{
    [DllImport("user32.dll", EntryPoint = "stub_set_screen")]
    public static extern void SetScreen(int width, int height);
    [DllImport("user32.dll", EntryPoint = "stub_get")]
    static extern int Get(int what);

    public static bool TaskbarShown { get { return Get(0) != 0; } }
    public static int WindowStyle { get { return Get(1); } }
    public static int[] WindowRect { get { return new[] { Get(2), Get(3), Get(4), Get(5) }; } }
}
