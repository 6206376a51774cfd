/* Stand-in for Windows user32.dll (winMod's calls), built with gcc as a shared library named user32.dll. */
#include <stdio.h>
#include <stdint.h>
#include <string.h>

#define TASKBAR 1
#define GAME_WINDOW 2

static int screen_w = 1920, screen_h = 1080;
static int taskbar_shown = 1;
static int window_style = 0x10CF0000; /* WS_VISIBLE | WS_OVERLAPPEDWINDOW */
static int win_x = 0, win_y = 0, win_w = 1280, win_h = 720;

/* Extra export for the host: the screen size GetSystemMetrics answers. */
void stub_set_screen(int w, int h)
{
    screen_w = w;
    screen_h = h;
    printf("user32: screen is %dx%d\n", w, h);
    fflush(stdout);
}

int GetSystemMetrics(int index)
{
    return index == 0 ? screen_w : index == 1 ? screen_h : 0;
}

int FindWindow(const char *className, const char *windowName)
{
    (void)windowName;
    return className && strcmp(className, "Shell_TrayWnd") == 0 ? TASKBAR : 0;
}

intptr_t GetForegroundWindow(void)
{
    return GAME_WINDOW;
}

int ShowWindow(int hwnd, int cmdShow)
{
    if (hwnd != TASKBAR) return 0;
    int was = taskbar_shown;
    taskbar_shown = cmdShow != 0;
    printf("user32: taskbar %s\n", taskbar_shown ? "shown" : "hidden");
    fflush(stdout);
    return was;
}

intptr_t SetWindowLong(intptr_t hwnd, int index, int value)
{
    if (hwnd != GAME_WINDOW || index != -16) return 0;
    int old = window_style;
    window_style = value;
    printf("user32: window style 0x%X\n", (unsigned)value);
    fflush(stdout);
    return old;
}

int SetWindowPos(intptr_t hwnd, int insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
    (void)insertAfter;
    if (hwnd != GAME_WINDOW) return 0;
    if (!(flags & 0x2)) { win_x = x; win_y = y; }   /* SWP_NOMOVE */
    if (!(flags & 0x1)) { win_w = cx; win_h = cy; } /* SWP_NOSIZE */
    printf("user32: window at %d,%d size %dx%d\n", win_x, win_y, win_w, win_h);
    fflush(stdout);
    return 1;
}
