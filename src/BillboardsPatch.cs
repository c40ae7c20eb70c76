/*
 * Keeps the player names facing the adjusted camera: before the names turn to the camera, the
 * render hook's work is done for it, so they face the pose that will be rendered in the same
 * frame, with the adjustment of the camera that is active now even on the frame of a cut. The
 * render hook then finds the pose it wrote and does not apply the adjustment again.
 */
using FM.Match;
using HarmonyLib;

namespace TacticalCam;

[HarmonyPatch(typeof(PlayerNameBillboards), "LateUpdate")]
internal static class BillboardsPatch
{
    private static void Prefix(PlayerNameBillboards __instance)
    {
        TacticalCamOverride.AoIniciarRender(default, __instance.m_camera);
    }
}
