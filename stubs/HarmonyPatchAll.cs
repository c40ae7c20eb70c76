/*
 * Stand-in for HarmonyX's Harmony.PatchAll(Type), which Lib.Harmony lacks: it applies the
 * patches of that one class.
 */
using System;

namespace HarmonyLib
{
    public static class HarmonyPatchAll
    {
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}
