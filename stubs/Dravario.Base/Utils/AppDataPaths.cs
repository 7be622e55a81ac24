// Stand-in for the maker's base library, written for this project: per-app file paths under the
// user's application-data folder.
using System;
using System.IO;

namespace Dravario.Base.Utils;

public static class AppDataPaths
{
    /// <summary>&lt;ApplicationData&gt;/app/file; the app folder is created.</summary>
    public static string ForApp(string app, string file)
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), app);
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, file);
    }
}
