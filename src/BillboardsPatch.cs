/*
 * Keeps the player names facing the adjusted camera: before the names turn to the camera, the
 * adjustment is applied to it, so they face the pose that will be rendered in the same frame. The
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
        if (TacticalCamOverride.CameraAjustavelAtiva)
        {
            TacticalCamOverride.AplicarSeAindaNaoEscrito(__instance.m_camera);
        }
    }
}
