// LINCam Capture's start: runs App with the classic desktop lifetime.
using System;
using Avalonia;

namespace LINCam_Capture;

public static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();
}
