/*
 * Stand-in for the maker's updater. Its update server is a local folder named by the environment
 * variable FMACTIONLINK_CATALOG, holding <catalog id>/<version>/ with the files of each build.
 * Start installs the newest build into BepInEx's plugins folder when it is newer than the running
 * version; the notice then asks for a restart.
 */
using System;
using System.IO;
using BepInEx;
using BepInEx.Logging;

namespace FMActionLink.Updater
{
    public static class PluginAutoUpdater
    {
        // The version installed by Start, waiting for the game to restart; null when none.
        public static string InstalledPendingRestart { get; private set; }

        public static void Start(string catalogId, string version, ManualLogSource log)
        {
            var catalog = Environment.GetEnvironmentVariable("FMACTIONLINK_CATALOG");
            if (string.IsNullOrEmpty(catalog))
            {
                log.LogInfo("Updater: FMACTIONLINK_CATALOG not set, no update server.");
                return;
            }

            var folder = Path.Combine(catalog, catalogId);
            Version newest = null;
            if (Directory.Exists(folder))
                foreach (var dir in Directory.GetDirectories(folder))
                    if (Version.TryParse(Path.GetFileName(dir), out var v) && (newest == null || v > newest)) newest = v;
            if (newest == null || newest <= Version.Parse(version))
            {
                log.LogInfo($"Updater: {catalogId} {version} is up to date.");
                return;
            }

            Directory.CreateDirectory(Paths.PluginPath);
            foreach (var file in Directory.GetFiles(Path.Combine(folder, newest.ToString())))
                File.Copy(file, Path.Combine(Paths.PluginPath, Path.GetFileName(file)), true);
            InstalledPendingRestart = newest.ToString();
            log.LogInfo($"Updater: {catalogId} {newest} installed in {Paths.PluginPath}, restart to use it.");
        }

        public static string RestartNotice(string lang, bool fm27) => lang == "pt"
            ? $"v{InstalledPendingRestart} instalada: reinicie o jogo"
            : $"v{InstalledPendingRestart} installed: restart the game";
    }
}
