/*
 * Makes the Windows player cover the whole screen with no taskbar, and adds a button to quit.
 * Start hides the taskbar through user32, reads the primary screen size, sets the foreground
 * window's style to border only and resizes it to that size. OnGUI draws the button, and both that
 * button and OnApplicationQuit show the taskbar again.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public class winMod :MonoBehaviour
{
    public Rect screenPosition;
    #region 参数设置
    /// <summary>
    /// Win32 values passed to the user32 calls below: window flags, style index, metric indices and
    /// ShowWindow commands.
    /// </summary>
    const uint SWP_SHOWWINDOW = 0x0040;
    const int GWL_STYLE = -16;
    const int WS_BORDER = 1;
    const int SM_CXSCREEN = 0;             //宽 
    const int SM_CYSCREEN = 1;             //高 
    const int SW_HIDE = 0;              //隐藏Windows任务栏的代码 
    const int SW_RESTORE = 9;
    #endregion

    [DllImport("user32.dll")]
    static extern IntPtr SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong);
    [DllImport("user32.dll")]
    static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
    [DllImport("user32.dll")]
    static extern IntPtr GetForegroundWindow();
    [DllImport("user32.dll")]
    static extern int GetSystemMetrics(int direc);
    [DllImport("user32.dll")]
    public static extern int FindWindow(string lpClassName, string lpWindowName);
    [DllImport("user32.dll", SetLastError = true)]
    public static extern int ShowWindow(int hwnd, int nCmdShow);
    void Start()
    {
        //隐藏Windows底部的任务栏 
        ShowWindow(FindWindow("Shell_TrayWnd", null), SW_HIDE);
        //获得显示器大小
        int x = GetSystemMetrics(SM_CXSCREEN);
        int y = GetSystemMetrics(SM_CYSCREEN);
        // The window origin is the top-left corner of the primary screen, for example
        // 0,0,1920,1080.
        screenPosition = new Rect(0, 0, x, y);
        // Replaces the whole window style with WS_BORDER, which removes the title bar and the
        // other frame styles.
        SetWindowLong(GetForegroundWindow(), GWL_STYLE, WS_BORDER);
        // Passing 0 as the insert-after handle places the window at the top of the z-order.
        SetWindowPos(GetForegroundWindow(), 0,
            (int)screenPosition.x, (int)screenPosition.y,
            (int)screenPosition.width, (int)screenPosition.height,
            SWP_SHOWWINDOW);
    }

    void OnGUI()
    {
        // Places a 40×40 button 5 px from the top and right edges. For example, a 1920-wide screen
        // gives left = 1875.
        int left = (int)screenPosition.width - 45, top = 5, width = 40, height = 40;
        Rect rect = new Rect(left, top, width, height);
        if (GUI.Button(rect, "关闭"))
        {
            // Restores the taskbar before quitting. OnApplicationQuit restores it on any other way out.
            ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
            Application.Quit();
        }
    }

    void OnApplicationQuit()
    {
        ShowWindow(FindWindow("Shell_TrayWnd", null), SW_RESTORE);
    }
}
