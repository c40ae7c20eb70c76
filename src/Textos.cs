/*
 * The panel's texts in Portuguese and English, and the language setting that picks between them.
 * With Idioma.Jogo the panel follows the game's language: Portuguese when the game is in
 * Portuguese, English otherwise. Only the panel's own texts; the game's are never touched.
 */
namespace TacticalCam;

// O valor de Painel.Idioma no cfg.
internal enum Idioma
{
    /// <summary>
    /// Jogo defers to IdiomaDoJogo.Portugues, which Ingles consults on every text rather than once
    /// at load.
    /// </summary>
    Jogo,
    Portugues,
    Ingles,
}

/// <summary>
/// Every text is a property computed on each read, so switching Escolhido changes every text read
/// after it, with nothing cached.
/// </summary>
internal static class Textos
{
    // O idioma escolhido no cfg; Load define e os botoes EN e PT trocam.
    internal static Idioma Escolhido { get; set; }

    /// <summary>
    /// Portugues always gives false and Ingles true; only Jogo looks at the game, so Jogo with a
    /// game not in Portuguese gives true, which means English.
    /// </summary>
    internal static bool Ingles =>
        Escolhido == Idioma.Ingles || (Escolhido == Idioma.Jogo && !IdiomaDoJogo.Portugues);

    /// <summary>
    /// Both strings are built before the choice, so an interpolated text formats both languages on
    /// each call.
    /// </summary>
    private static string T(string pt, string en) => Ingles ? en : pt;

    internal static string SecaoCamera => T("CÂMERA", "CAMERA");
    internal static string Altura => T("Altura", "Height");
    internal static string Recuo => T("Recuo", "Pull-back");
    internal static string Inclinacao => T("Inclinação", "Tilt");
    internal static string Giro => T("Giro", "Turn");
    /// <summary>
    /// Same wording in both languages, still passed through T like every other text.
    /// </summary>
    internal static string Zoom => T("Zoom (FOV)", "Zoom (FOV)");
    internal static string DicaInclinacao => T("Inclinação positiva olha mais para baixo.", "Positive tilt looks further down.");
    internal static string DicaCliqueDuplo => T("Clique duplo num controle volta ao neutro.", "Double-click a slider to reset it.");

    internal static string CabecalhoTransmissao => T("TRANSMISSÃO", "BROADCAST");
    internal static string ZoomAutomatico => T("Zoom automático", "Auto zoom");
    internal static string Suavidade => T("Suavidade", "Smoothness");
    internal static string DicaZoomAutomatico => T("100% = o zoom automático do jogo.", "100% = the game's own auto zoom.");

    internal static string CabecalhoBola => T("BOLA", "BALL");
    internal static string Tamanho => T("Tamanho", "Size");

    internal static string CameraTatica => T("Câmera tática", "Tactical camera");
    internal static string CameraTransmissao => T("Câmera de transmissão", "Broadcast camera");
    /// <summary>
    /// These two labels name which camera tactical broadcast is showing: the broadcast camera
    /// inside a play, the tactical camera outside it.
    /// </summary>
    internal static string TransmissaoTaticaNoLance => T("Transmissão Tática: no lance", "Tactical Broadcast: in the play");
    internal static string TransmissaoTaticaNaTatica => T("Transmissão Tática: na visão tática", "Tactical Broadcast: tactical view");
    /// <summary>
    /// The ModeName postfix reads this each time the menu asks for the broadcast name, so the
    /// menu's name for that mode follows the panel language, not the game's.
    /// </summary>
    internal static string NomeTransmissaoTatica => T("Transmissão Tática", "Tactical Broadcast");
    internal static string CameraInativa => T("Nenhuma câmera ajustável ativa.", "No adjustable camera active.");

    internal static string SecaoPreset => T("PRESETS", "PRESETS");
    internal static string SalvarGlobal => T("Salvar padrão", "Save default");
    internal static string SalvarEstadio => T("Salvar no estádio", "Save for stadium");
    internal static string CarregarGlobal => T("Carregar padrão", "Load default");
    internal static string Zerar => T("Zerar", "Reset");

    internal static string SalvoNoGlobal => T("Salvo no padrão.", "Saved as default.");
    internal static string SalvoNoEstadio(int estadio) => T($"Salvo para o estádio {estadio}.", $"Saved for stadium {estadio}.");
    internal static string CarregadoDoGlobal(string ajuste) => T($"Padrão carregado: {ajuste}", $"Default loaded: {ajuste}");
    internal static string ZeradoNadaGravado => T("Zerado. Nada foi gravado.", "Reset. Nothing was saved.");
    internal static string SemEstadio => T("Nenhum estádio conhecido.", "No stadium known.");
    internal static string ErroDesconhecido => T("Erro desconhecido.", "Unknown error.");

    // Qual estadio, e se vale a excecao dele ou o preset padrao.
    internal static string Estado(int? estadio, bool excecao)
    {
        // A missing stadium wins over excecao: Estado(null, true) still reports the default
        // preset. Estado(7, true) gives "Stadium 7: stadium preset." in English, and Estado(7,
        // false) gives "Stadium 7: default preset." The flag is the one AjusteStore.Resolver sets
        // when a stadium file was read.
        if (estadio == null) return T("Sem estádio: preset padrão.", "No stadium: default preset.");
        return excecao
            ? T($"Estádio {estadio}: preset do estádio.", $"Stadium {estadio}: stadium preset.")
            : T($"Estádio {estadio}: preset padrão.", $"Stadium {estadio}: default preset.");
    }

    /// <summary>
    /// The key's name is inserted as given, with no translation.
    /// </summary>
    internal static string Rodape(string tecla) => T($"{tecla} abre e fecha o painel.", $"{tecla} opens and closes the panel.");
}
