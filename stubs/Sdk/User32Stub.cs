// Stand-in for Windows user32: C# access to the stub library's extra export, the screen size.
using System.Runtime.InteropServices;

public static class User32Stub
{
    [DllImport("user32.dll", EntryPoint = "stub_set_screen")]
    public static extern void SetScreen(int width, int height);
}
