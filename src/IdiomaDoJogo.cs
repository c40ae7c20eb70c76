/*
 * Keeps the last language code read from the game and a Portugues flag derived from it; Atualizar
 * can be called repeatedly, recomputes and logs only when the code changes, and stops reading for
 * good after the first read failure.
 */
using System;
using SI.Translation;

namespace TacticalCam;

// Le o idioma do jogo (TranslationManager.CurrentLanguage) e expoe se e portugues.
internal static class IdiomaDoJogo
{
    private static string _lido;
    private static bool _falhou;

    // Portugues se o codigo do idioma for "pt" (pt-BR, pt-PT...) ou citar "portug".
    public static bool Portugues { get; private set; }

    internal static void Atualizar()
    {
        if (_falhou)
        {
            return;
        }

        string codigo;
        try
        {
            codigo = TranslationManager.CurrentLanguage;
        }
        catch (Exception e)
        {
            // Falha de leitura: os textos seguem em ingles. Avisa uma vez no
            // log e para de tentar.
            _falhou = true;
            TacticalCamPlugin.Registro.LogWarning($"Idioma do jogo ilegível, textos em inglês: {e.Message}");
            return;
        }

        // An unchanged code skips the recomputation and the log line.
        if (codigo == _lido)
        {
            return;
        }

        _lido = codigo;
        var normalizado = (codigo ?? string.Empty).Trim().ToLowerInvariant();
        // Example: "pt-BR" becomes "pt-br", whose first piece is "pt", so Portugues is true;
        // "Portuguese" matches through "portug"; "en-GB" and a null code give false.
        Portugues = normalizado.Split('-', '_', ' ')[0] == "pt" || normalizado.Contains("portug");
        TacticalCamPlugin.Registro.LogInfo(
            $"Idioma do jogo '{codigo}': {(Portugues ? "português" : "inglês")}.");
    }
}
