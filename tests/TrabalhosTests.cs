/*
 * One test a job (J1-J12), each through the plugin as Load joins it and the stand-in match, with
 * keys, clicks and drags on the panel as a user makes them; then the rules the jobs rest on.
 */
using System;
using System.IO;
using System.Linq;
using FM.Match.Camera;
using SI.Translation;
using TacticalCam;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace TacticalCam.Tests;

/// <summary>
/// All tests in this collection share one Jogo, so the plugin, the match and the saved presets
/// carry over from test to test, and xUnit runs them one at a time; each test begins with Preparar
/// for that reason.
/// </summary>
[Collection("Jogo")]
public sealed class TrabalhosTests
{
    private readonly Jogo _jogo;

    public TrabalhosTests(Jogo jogo)
    {
        _jogo = jogo;
    }

    /// <summary>
    /// Gives the forward vector of a camera pitched down by pitch degrees and turned by heading
    /// degrees about the vertical. For example, (0, 0) gives (0, 0, 1), (90, any) gives (0, -1, 0),
    /// and (40, 10) gives about (0.133, -0.643, 0.754).
    /// </summary>
    private static Vector3 Frente(float pitch, float heading)
    {
        float p = pitch * Mathf.Deg2Rad, h = heading * Mathf.Deg2Rad;
        return new Vector3(MathF.Sin(h) * MathF.Cos(p), -MathF.Sin(p), MathF.Cos(h) * MathF.Cos(p));
    }

    [Fact]
    public void J1_LoadGravaOCfgRegistraOsComponentesEAplicaOsPatches()
    {
        foreach (var entrada in new[] { "TeclaPainel = F4", "PosicaoX = -1", "PosicaoY = -1", "Escala = 1", "Idioma = Jogo" })
        {
            Assert.Contains(entrada, _jogo.CfgDoLoad);
        }
        // Each of the five settings is written with its own "## " description line, so the count
        // checks that no setting is missing or doubled.
        Assert.Equal(5, _jogo.CfgDoLoad.Split('\n').Count(l => l.StartsWith("## ")));
        Assert.True(UnityEngine.Object.FindFirstObjectByType<TacticalCamOverride>().enabled);
        Assert.False(_jogo.PainelVisivelNoLoad);
        Assert.Contains("Patch dos nomes dos jogadores aplicado.", _jogo.LogDoLoad);
        Assert.Contains("Patch do tamanho da bola aplicado.", _jogo.LogDoLoad);
        // Load must log no warning of any kind, not merely the two patch lines above.
        Assert.DoesNotContain("[Warning", _jogo.LogDoLoad);
        Assert.EndsWith("TacticalCam carregado. Painel na tecla F4.", _jogo.LogDoLoad.TrimEnd());
    }

    [Fact]
    public void J2_ATeclaDoCfgAlternaOPainelEOXFecha()
    {
        _jogo.Preparar();
        _jogo.Tecla(Key.F4);
        Assert.False(TacticalCamPanel.Instancia.enabled);
        // F3 is not the key in the cfg, so the panel stays closed.
        _jogo.Tecla(Key.F3);
        Assert.False(TacticalCamPanel.Instancia.enabled);
        _jogo.Tecla(Key.F4);
        Assert.True(TacticalCamPanel.Instancia.enabled);
        var x = _jogo.Rotulo("X");
        // The click lands inside the "X" label's area, which closes the panel.
        _jogo.Clicar(x.x + 10f, x.y + 4f);
        Assert.False(TacticalCamPanel.Instancia.enabled);
    }

    [Fact]
    public void J3_OAjusteDeslocaACameraRenderizadaSemAcumular()
    {
        _jogo.Preparar();
        // The slider clicks assume a 340 px track whose left edge lines up with the label's x.
        // From the asserted heights, Altura spans -40 to 40 m, so 50/80 of the track gives +10 m.
        _jogo.Slider(Textos.Altura, 50f / 80f);
        _jogo.Slider(Textos.Recuo, 50f / 120f);
        _jogo.Slider(Textos.Inclinacao, 45f / 65f);
        _jogo.Slider(Textos.Giro, 30f / 40f);
        _jogo.Slider(Textos.Zoom, 30f / 50f);

        // The same expectations hold on both passes, so the offset is applied to the game's own
        // pose each frame rather than added onto the last frame's result. The base height of 30
        // plus 10 gives 40.
        for (var vez = 0; vez < 2; vez++)
        {
            _jogo.Quadros(3);
            var camera = _jogo.Partida.MainCamera;
            Jogo.Perto(new Vector3(0f, 40f, -50f), camera.transform.position);
            Jogo.Perto(Frente(40f, 10f), camera.transform.forward);
            Jogo.Perto(65f, camera.fieldOfView);
        }

        // By the track's scale, a click at 0.1 would give -32 m. The double click instead sets the
        // height back to 0, returning the camera to its base height of 30.
        _jogo.Slider(Textos.Altura, 0.1f, cliques: 2);
        Assert.Equal(0f, TacticalCamPlugin.Atual.AlturaM);
        Jogo.Perto(30f, _jogo.Partida.MainCamera.transform.position.y);
    }

    [Fact]
    public void J3_AlturaMinimaDeUmMetroEFovDeDezGraus()
    {
        _jogo.Preparar();
        _jogo.Partida.Director.StartMode(MatchCameraMode.Broadcast);
        _jogo.Partida.Director.Cut(true);
        _jogo.Quadros(1);
        TacticalCamPlugin.Atual.Zerar();
        _jogo.Quadros(1);
        // The lowest end of the track gives -40 m and the lowest zoom. The result must be exactly
        // the floors of 1 m and 10 degrees.
        _jogo.Slider(Textos.Altura, 0f);
        _jogo.Slider(Textos.Zoom, 0f);
        Assert.Equal(1f, _jogo.Partida.MainCamera.transform.position.y);
        Assert.Equal(10f, _jogo.Partida.MainCamera.fieldOfView);
    }

    [Fact]
    public void J4_ZoomESuavidadeMultiplicamOsValoresDoJogo()
    {
        _jogo.Preparar();
        // The auto-zoom slider is not drawn while the tactical camera is in use.
        Assert.False(_jogo.Desenhado(Textos.ZoomAutomatico));
        _jogo.Partida.Director.StartMode(MatchCameraMode.Broadcast);
        _jogo.Partida.Director.Cut(true);
        _jogo.Quadros(2);
        TacticalCamPlugin.Atual.Zerar();
        _jogo.Slider(Textos.ZoomAutomatico, 0.5f);
        _jogo.Slider(Textos.Suavidade, 0.6f);

        var s = _jogo.Partida.Sideline;
        Jogo.Perto(2f, s.m_xVariation);
        Jogo.Perto(1f, s.m_zBaseVariation);
        Jogo.Perto(new Vector3(0.75f, 1.5f, 0f), new Vector3(s.m_zVariationValues.x, s.m_zVariationValues.y, 0f));
        Jogo.Perto(new Vector3(1f, 1.6f, 0f), new Vector3(_jogo.Partida.Composer.Damping.x, _jogo.Partida.Composer.Damping.y, 0f));

        _jogo.Slider(Textos.ZoomAutomatico, 1f);
        Jogo.Perto(4f, s.m_xVariation);

        // Indo a outra camera de transmissao e voltando, o zoom parte de novo dos valores do jogo.
        var outra = new GameObject("Outra transmissao").AddComponent<CinemachineVirtualCameraBase>();
        var sOutra = outra.gameObject.AddComponent<DynamicSidelineCameraBehaviour>();
        sOutra.m_xVariation = 6f;
        _jogo.Slider(Textos.ZoomAutomatico, 0.5f);
        var cerebro = _jogo.Partida.Director.m_brain;
        cerebro.ActiveVirtualCamera = outra;
        _jogo.Quadros(1);
        Jogo.Perto(3f, sOutra.m_xVariation);
        cerebro.ActiveVirtualCamera = _jogo.Partida.Broadcast;
        _jogo.Quadros(1);
        Jogo.Perto(2f, s.m_xVariation);
        // The extra camera is destroyed so it does not stay in the match shared with later tests.
        UnityEngine.Object.Destroy(outra.gameObject);
    }

    [Fact]
    public void J5_CadaCameraGuardaOSeuAjusteEONovoEstadioRecarrega()
    {
        // Presets left by earlier tests are removed so that resolution starts from nothing.
        if (Directory.Exists(_jogo.Presets)) Directory.Delete(_jogo.Presets, true);
        _jogo.Preparar();
        var diretor = _jogo.Partida.Director;
        _jogo.Slider(Textos.Altura, 50f / 80f);
        diretor.StartMode(MatchCameraMode.Broadcast);
        diretor.Cut(true);
        _jogo.Quadros(1);
        _jogo.Slider(Textos.Altura, 0.25f);
        diretor.Cut(false);
        _jogo.Quadros(1);
        // Cutting back to the tactical camera brings back its own +10 m (-40 + 0.625 × 80), not
        // the broadcast camera's -20 m (0.25 of the track). The camera therefore sits at 30 + 10 =
        // 40.
        Assert.Equal(10f, TacticalCamPlugin.Atual.AlturaM);
        Jogo.Perto(40f, _jogo.Partida.MainCamera.transform.position.y);
        diretor.Cut(true);
        _jogo.Quadros(1);
        Assert.Equal(-20f, TacticalCamPlugin.Atual.AlturaM);

        _jogo.Partida.CutToReplay();
        _jogo.Quadros(1);
        // During a replay the main camera sits exactly on the replay camera, with no adjustment,
        // and the panel says the camera is inactive.
        Assert.Equal(_jogo.Partida.Replay.transform.position, _jogo.Partida.MainCamera.transform.position);
        Assert.True(_jogo.Desenhado(Textos.CameraInativa));

        diretor.StartMode(MatchCameraMode.Tactical);
        _jogo.Partida.LoadStadium(7);
        _jogo.Quadros(1);
        Assert.Equal(7, TacticalCamOverride.EstadioAtual);
        // Stadium 7 has no preset and none was saved as default, so loading it clears the
        // adjustment.
        Assert.True(TacticalCamPlugin.Atual.EstaZerado);
    }

    [Fact]
    public void J6_PresetsPadraoEDoEstadioCarregarEZerar()
    {
        if (Directory.Exists(_jogo.Presets)) Directory.Delete(_jogo.Presets, true);
        _jogo.Preparar();
        _jogo.Slider(Textos.Altura, 50f / 80f);
        _jogo.Botao(Textos.SalvarGlobal);
        Assert.True(_jogo.Desenhado(Textos.SalvoNoGlobal));
        _jogo.Slider(Textos.Altura, 60f / 80f);
        _jogo.Botao(Textos.SalvarEstadio);
        Assert.True(_jogo.Desenhado(Textos.SalvoNoEstadio(1)));
        // The saves write one file per camera type, plus one per stadium. Ordinal ordering makes
        // the comparison independent of the file system's listing order, and "Tatica.e..." sorts
        // before "Tatica.t...".
        Assert.Equal(new[] { "Tatica.estadio-1.txt", "Tatica.txt" },
            Directory.GetFiles(_jogo.Presets).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

        _jogo.Botao(Textos.CarregarGlobal);
        Assert.Equal(10f, TacticalCamPlugin.Atual.AlturaM);
        _jogo.Partida.LoadStadium(7);
        _jogo.Quadros(1);
        // Stadium 7 has no preset of its own, so the loaded default of 10 m stays, and the state
        // line shows no stadium preset.
        Assert.Equal(10f, TacticalCamPlugin.Atual.AlturaM);
        Assert.True(_jogo.Desenhado(Textos.Estado(7, false)));
        _jogo.Partida.LoadStadium(1);
        _jogo.Quadros(1);
        // Back in stadium 1, its own preset (60/80 of the track, so 20 m) takes over the default.
        Assert.Equal(20f, TacticalCamPlugin.Atual.AlturaM);
        Assert.True(_jogo.Desenhado(Textos.Estado(1, true)));

        var antes = File.ReadAllText(Path.Combine(_jogo.Presets, "Tatica.estadio-1.txt"));
        _jogo.Botao(Textos.Zerar);
        Assert.True(TacticalCamPlugin.Atual.EstaZerado);
        // Zerar clears only the live adjustment; the saved stadium file is left byte for byte the
        // same.
        Assert.Equal(antes, File.ReadAllText(Path.Combine(_jogo.Presets, "Tatica.estadio-1.txt")));
    }

    [Fact]
    public void J6_SemEstadioOBotaoNaoGravaEUmaFalhaMostraOErroDoStore()
    {
        if (Directory.Exists(_jogo.Presets)) Directory.Delete(_jogo.Presets, true);
        _jogo.Preparar();
        UnityEngine.Object.Destroy(_jogo.Partida.Stadium.gameObject);
        _jogo.Partida.CutToReplay();
        _jogo.Quadros(1);
        _jogo.Partida.Director.Cut(false);
        _jogo.Quadros(1);
        // With the stadium object gone, leaving the replay leaves no current stadium, so saving
        // for the stadium must write nothing and the presets folder is never created.
        Assert.Null(TacticalCamOverride.EstadioAtual);
        _jogo.Botao(Textos.SalvarEstadio);
        Assert.False(Directory.Exists(_jogo.Presets));
        Assert.True(_jogo.Desenhado(Textos.Estado(null, false)));

        // Uma pasta no lugar do arquivo faz a gravacao falhar.
        Directory.CreateDirectory(Path.Combine(_jogo.Presets, "Tatica.txt"));
        _jogo.Botao(Textos.SalvarGlobal);
        // The failure is shown on the panel, naming the file, and logged at error level.
        Assert.Contains(GUI.Labels, l => l.text.StartsWith("Falha ao gravar") && l.text.Contains("Tatica.txt"));
        Assert.Contains("[Error  :TacticalCam] Falha ao gravar", _jogo.Log.ToString());
        Directory.Delete(_jogo.Presets, true);
        // The stadium is restored for the tests that follow, since they share this match.
        _jogo.Partida.LoadStadium(1);
    }

    [Fact]
    public void J7_BolaNoTamanhoDoSliderEGravadaAoSoltar()
    {
        _jogo.Preparar();
        var r = _jogo.Rotulo(Textos.Tamanho);
        _jogo.Mouse(EventType.MouseDown, r.x, r.y + 26f);
        _jogo.Mouse(EventType.MouseDrag, r.x + 0.6f * Jogo.LarguraDoTrilho, r.y + 26f);
        _jogo.Mouse(EventType.MouseUp, r.x + 0.6f * Jogo.LarguraDoTrilho, r.y + 26f);
        _jogo.Quadros(2);
        // The press starts at the track's left end and the drag stops at 0.6 of it, giving a
        // factor of 1.3. The asserted scale is 1.3 × 0.22 on each axis, and the cfg is written on
        // release.
        Jogo.Perto(new Vector3(0.286f, 0.286f, 0.286f), _jogo.Partida.Ball.transform.localScale);
        Assert.Contains("Escala = 1.3", File.ReadAllText(_jogo.Cfg));
    }

    [Fact]
    public void J8_OsNomesEncaramACameraAjustadaNoMesmoQuadro()
    {
        _jogo.Preparar();
        _jogo.Slider(Textos.Inclinacao, 45f / 65f);
        _jogo.Slider(Textos.Giro, 30f / 40f);
        var camera = _jogo.Partida.MainCamera.transform;
        // The names already face the adjusted camera after the slider's frames, with no extra
        // frame run.
        Assert.Equal(camera.rotation, _jogo.Partida.Names.transform.rotation);
        Jogo.Perto(Frente(40f, 10f), camera.forward);
    }

    [Fact]
    public void J9_TransmissaoTaticaTaticaForaDoLanceETransmissaoNoLance()
    {
        _jogo.Preparar();
        var diretor = _jogo.Partida.Director;
        var camera = _jogo.Partida.MainCamera.transform;
        var cerebro = diretor.m_brain;
        diretor.StartMode(MatchCameraMode.Broadcast);
        _jogo.Quadros(1);
        // In broadcast mode outside a play, the brain still uses the tactical virtual camera.
        Assert.Same(_jogo.Partida.Tactical, cerebro.ActiveVirtualCamera);
        Assert.Equal(_jogo.Partida.Tactical.transform.position, camera.position);
        Assert.True(_jogo.Desenhado(Textos.TransmissaoTaticaNaTatica));
        // The game's name for the broadcast mode is replaced by the plugin's own name.
        Assert.Equal(Textos.NomeTransmissaoTatica, MatchCameraDirector.ModeName(MatchCameraMode.Broadcast));

        diretor.Cut(true);
        _jogo.Quadros(1);
        Assert.Same(_jogo.Partida.Broadcast, cerebro.ActiveVirtualCamera);
        // During a play, Cut(true) switches to the broadcast camera, and the panel then edits the
        // broadcast adjustment.
        Assert.Equal(TipoDeCamera.Transmissao, TacticalCamOverride.CameraDoPainel);
        Assert.True(_jogo.Desenhado(Textos.TransmissaoTaticaNoLance));

        diretor.StartMode(MatchCameraMode.Tactical);
        diretor.Cut(true);
        _jogo.Quadros(1);
        // In tactical mode even a cut keeps the tactical camera, and the feature is not in use.
        Assert.False(TransmissaoTatica.EmUso);
        Assert.Same(_jogo.Partida.Tactical, cerebro.ActiveVirtualCamera);
        Assert.True(_jogo.Desenhado(Textos.CameraTatica));
    }

    [Fact]
    public void J10_OPainelSegueOIdiomaDoJogoEOsBotoesGravam()
    {
        _jogo.Preparar();
        TacticalCamPlugin.IdiomaDoPainel.Value = Idioma.Jogo;
        Textos.Escolhido = Idioma.Jogo;
        TranslationManager.CurrentLanguage = "pt-BR";
        _jogo.Quadros(61);
        Assert.True(_jogo.Desenhado("Altura"));
        TranslationManager.CurrentLanguage = "en-GB";
        _jogo.Quadros(61);
        Assert.True(_jogo.Desenhado("Height"));

        _jogo.Botao("PT");
        _jogo.Quadros(1);
        Assert.True(_jogo.Desenhado("Altura"));
        // The language buttons override the game's language and write the choice to the cfg.
        Assert.Contains("Idioma = Portugues", File.ReadAllText(_jogo.Cfg));
        _jogo.Botao("EN");
        _jogo.Quadros(1);
        Assert.True(_jogo.Desenhado("Height"));
        Assert.Contains("Idioma = Ingles", File.ReadAllText(_jogo.Cfg));
    }

    [Fact]
    public void J11_OPainelAbreNaDireitaSegueOArrasteEFicaNaTela()
    {
        // The panel opens 20 px from the right edge and centred vertically, with the title 18 px
        // right and 12 px below its corner. That puts the title at (1920 - 376 - 20 + 18, 240 +
        // 12) = (1542, 252).
        Assert.Equal(new Rect(1920f - 376f - 20f + 18f, (1080f - 600f) / 2f + 12f, 250f, 22f), _jogo.TituloInicial);
        _jogo.Preparar();
        var titulo = GUI.Labels[0].area;
        _jogo.Mouse(EventType.MouseDown, titulo.x, titulo.y);
        _jogo.Mouse(EventType.MouseDrag, 300f, 200f);
        _jogo.Mouse(EventType.MouseUp, 300f, 200f);
        _jogo.Quadros(2);
        Assert.Equal(new Vector2(300f, 200f), new Vector2(GUI.Labels[0].area.x, GUI.Labels[0].area.y));
        // The cfg keeps the panel's corner, so the title at (300, 200) is saved as 300 - 18 = 282
        // and 200 - 12 = 188.
        Assert.Contains("PosicaoX = 282", File.ReadAllText(_jogo.Cfg));
        Assert.Contains("PosicaoY = 188", File.ReadAllText(_jogo.Cfg));

        _jogo.Mouse(EventType.MouseDown, 300f, 200f);
        _jogo.Mouse(EventType.MouseDrag, 5000f, 200f);
        _jogo.Mouse(EventType.MouseUp, 5000f, 200f);
        _jogo.Quadros(2);
        Assert.Equal(1920f - 376f + 18f, GUI.Labels[0].area.x);
        // Dragging far past the edge stops the panel at the stub's 1920 px width: its corner at
        // 1920 - 376 = 1544 and its title at 1562.
        Assert.Contains("PosicaoX = 1544", File.ReadAllText(_jogo.Cfg));
    }

    [Fact]
    public void J12_OTituloMostraOAvisoDeAtualizacaoNoIdiomaDoPainel()
    {
        _jogo.Preparar();
        _jogo.Botao("PT");
        _jogo.Quadros(1);
        // The update catalog set up by Jogo holds 9.9.9, so the title label is replaced by the
        // restart notice in the panel's language.
        Assert.Equal("v9.9.9 instalada: reinicie o jogo", GUI.Labels[0].text);
        _jogo.Botao("EN");
        _jogo.Quadros(1);
        Assert.Equal("v9.9.9 installed: restart the game", GUI.Labels[0].text);
    }
}
