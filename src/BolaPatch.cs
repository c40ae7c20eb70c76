/*
 * Resizes the drawn ball: after the game sizes its ball each frame, the scale is multiplied by
 * Escala. Only the drawing changes; the ball's physics are the game's.
 */
using FM.Match;
using HarmonyLib;

namespace TacticalCam;

[HarmonyPatch(typeof(MatchBall), "LateUpdate")]
internal static class BolaPatch
{
    // Copiado do cfg no Load; o slider do painel muda ao vivo.
    public static float Escala = 1f;

    private static void Postfix(MatchBall __instance)
    {
        __instance.transform.localScale = __instance.transform.localScale * Escala;
    }
}
