/*
 * Tactical broadcast: the game's broadcast mode is taken over so that the broadcast camera is used
 * inside a play and the tactical camera outside it. Three patches on the camera director: the mode
 * being started turns it on or off, each cut picks the camera, and the menu names the mode.
 */
using FM.Match.Camera;
using HarmonyLib;

namespace TacticalCam;

internal static class TransmissaoTatica
{
    // Verdadeiro enquanto o jogo roda o modo de transmissao.
    internal static bool EmUso { get; set; }
}

// Definido antes do corte que o inicio do modo faz, para que ele ja siga a transmissao tatica.
[HarmonyPatch(typeof(MatchCameraDirector), nameof(MatchCameraDirector.StartMode))]
internal static class TransmissaoTaticaAoIniciar
{
    private static void Prefix(MatchCameraMode mode)
    {
        TransmissaoTatica.EmUso = mode == MatchCameraMode.Broadcast;
    }
}

// No lance, a camera de transmissao; fora dele, a tatica. Fora do modo, o corte do jogo.
[HarmonyPatch(typeof(MatchCameraDirector), nameof(MatchCameraDirector.Cut))]
internal static class TransmissaoTaticaNaTroca
{
    private static bool Prefix(MatchCameraDirector __instance, bool lance)
    {
        if (!TransmissaoTatica.EmUso) return true;
        __instance.m_brain.ActiveVirtualCamera = lance ? __instance.m_broadcastCamera : __instance.m_tacticalCamera;
        return false;
    }
}

[HarmonyPatch(typeof(MatchCameraDirector), nameof(MatchCameraDirector.ModeName))]
internal static class TransmissaoTaticaNome
{
    private static void Postfix(MatchCameraMode mode, ref string __result)
    {
        if (mode == MatchCameraMode.Broadcast) __result = Textos.NomeTransmissaoTatica;
    }
}
