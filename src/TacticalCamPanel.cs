/*
 * Draws a draggable IMGUI panel in screen coordinates that edits the shared adjustment
 * TacticalCamPlugin.Atual and BolaPatch.Escala in place while the user drags sliders, and saves or
 * loads presets through TacticalCamPlugin.Store. Each OnGUI pass builds the styles once, places
 * the window once from config, then has Desenhar paint every control and react to the current
 * Event in the same pass. A single int field, _arrastando, records whether a slider or the window
 * owns the drag across events, and the mouse-up that ends a drag writes the window position or
 * ball scale back to config. The panel height is measured at the end of each pass and reused by
 * the next one for the background and for keeping the window on screen. Alternar flips visibility
 * through the static Instancia, which the plugin sets after adding the component.
 */
using System;
using System.Globalization;
using FMActionLink.Updater;
using Il2CppInterop.Runtime.Attributes;
using UnityEngine;

namespace TacticalCam;

// O painel de ajuste da camera tatica. Uma janelinha arrastavel que fica na
// direita da tela: a camera atual (tatica ou transmissao) pode ser ajustada
// na mao, e o ajuste pode ser salvo por estadio ou no padrao.
//
// Desenhado com IMGUI, com Rect explicito em cada controle.
internal sealed class TacticalCamPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the plugin after AddComponent; Alternar does nothing while it is still null.
    /// </summary>
    internal static TacticalCamPanel Instancia;

    /// <summary>
    /// Only the width is fixed; the height is measured on every pass and kept in _altura.
    /// </summary>
    private const float Largura = 376f;
    // A area que sobra acima do corpo: o titulo e os botoes de idioma.
    private const float AlturaCabecalho = 44f;
    /// <summary>
    /// Inner padding on both sides of the panel.
    /// </summary>
    private const float Margem = 18f;
    // Distancia entre as bordas da tela e o painel.
    private const float MargemDaBorda = 20f;

    /// <summary>
    /// Both sentinels are negative, so they never match a slider id from 0 to 7.
    /// </summary>
    private const int NenhumArraste = -1;
    private const int ArrastandoJanela = -2;

    // O id do slider da bola. Os ids 0 a 4 sao os da camera, e 6 e 7 o zoom
    // automatico e a suavidade da transmissao.
    private const int SliderDaBola = 5;

    /// <summary>
    /// Stays false until the first OnGUI places the window, so the configured position is read only
    /// once.
    /// </summary>
    private bool _posicaoIniciada;
    private float _x;
    private float _y;
    /// <summary>
    /// Starting guess used only for the first centering and clamping; every pass of Desenhar
    /// replaces it with the measured height.
    /// </summary>
    private float _altura = 600f;
    /// <summary>
    /// Offset from the panel corner to the cursor at grab time, so the window keeps its grip point
    /// instead of jumping its corner to the cursor.
    /// </summary>
    private float _agarreX;
    private float _agarreY;

    // Qual slider esta sendo arrastado: um indice, ArrastandoJanela ou NenhumArraste.
    private int _arrastando = NenhumArraste;

    private string _mensagem = string.Empty;
    /// <summary>
    /// A real-time stamp, so the message still expires while game time is paused or scaled.
    /// </summary>
    private float _mensagemAte;

    /// <summary>
    /// The panel, header and field colors have alpha below 1 so the match shows through; CorPainel
    /// is also reused as the dark text color on the active language button.
    /// </summary>
    private static readonly Color CorPainel = new(0.078f, 0.086f, 0.106f, 0.62f);
    private static readonly Color CorCabecalho = new(0.114f, 0.129f, 0.157f, 0.72f);
    private static readonly Color CorDestaque = new(0.239f, 0.839f, 0.549f, 1f);
    private static readonly Color CorTrilho = new(0.204f, 0.227f, 0.267f, 1f);
    private static readonly Color CorCampo = new(0.055f, 0.063f, 0.078f, 0.66f);
    private static readonly Color CorRealce = new(0.145f, 0.165f, 0.2f, 1f);
    private static readonly Color CorTexto = new(0.910f, 0.918f, 0.929f, 1f);
    private static readonly Color CorApagada = new(0.604f, 0.631f, 0.663f, 1f);

    /// <summary>
    /// Guards GarantirEstilos; styles are built inside OnGUI because GUI.skin can only be read
    /// there.
    /// </summary>
    private bool _estilosProntos;

    /// <summary>
    /// Created by GarantirEstilos and owned by this component until OnDestroy.
    /// </summary>
    private Texture2D _texturaPainel;
    private Texture2D _texturaCabecalho;
    private Texture2D _texturaDestaque;
    private Texture2D _texturaTrilho;
    private Texture2D _texturaCampo;
    private Texture2D _texturaRealce;

    /// <summary>
    /// Box styles whose only content is a solid background, used by Preencher to paint rectangles.
    /// </summary>
    private GUIStyle _caixaPainel;
    private GUIStyle _caixaCabecalho;
    private GUIStyle _caixaDestaque;
    private GUIStyle _caixaTrilho;
    private GUIStyle _caixaCampo;
    private GUIStyle _caixaRealce;

    /// <summary>
    /// Text styles share the default label font and differ only in size, color, weight and
    /// alignment.
    /// </summary>
    private GUIStyle _textoTitulo;
    private GUIStyle _textoSecao;
    private GUIStyle _textoCorpo;
    private GUIStyle _textoValor;
    private GUIStyle _textoApagado;
    private GUIStyle _textoCentro;
    private GUIStyle _textoCentroApagado;
    private GUIStyle _textoIdiomaAtivo;

    // O construtor repassa o ponteiro ao Il2Cpp.
    public TacticalCamPanel(IntPtr ponteiro) : base(ponteiro)
    {
    }

    // Abre e fecha o painel.
    internal static void Alternar()
    {
        if (Instancia != null)
        {
            // While disabled, Unity stops calling OnGUI, so a hidden panel neither draws nor takes
            // input.
            Instancia.enabled = !Instancia.enabled;
        }
    }

    private void Awake()
    {
        try
        {
            // O painel desenha tudo com Rect explicito, sem GUILayout, entao a
            // passada de layout do IMGUI nao e necessaria.
            useGUILayout = false;
        }
        catch (Exception e)
        {
            TacticalCamPlugin.Registro.LogWarning(
                $"Painel com a passada de layout do IMGUI ligada: {e.Message}");
        }
    }

    /// <summary>
    /// Unity calls OnGUI several times per frame, once per event such as layout, repaint or mouse
    /// input; each pass redraws everything and only the matching event type changes state.
    /// </summary>
    private void OnGUI()
    {
        try
        {
            GarantirEstilos();
            GarantirPosicao();
            Desenhar();
        }
        catch (Exception e)
        {
            // Se algo no desenho falhar, o painel desliga em vez de repetir o
            // erro a cada frame.
            TacticalCamPlugin.Registro.LogError($"Erro ao desenhar o painel: {e}");
            enabled = false;
        }
    }

    private void OnDestroy()
    {
        // As texturas sao criadas com HideAndDontSave e nao sao liberadas sozinhas.
        Destruir(_texturaPainel);
        Destruir(_texturaCabecalho);
        Destruir(_texturaDestaque);
        Destruir(_texturaTrilho);
        Destruir(_texturaCampo);
        Destruir(_texturaRealce);
    }

    // --- Posicao -------------------------------------------------------------

    [HideFromIl2Cpp]
    private void GarantirPosicao()
    {
        if (_posicaoIniciada)
        {
            return;
        }

        // Uma posicao negativa abre o painel encostado na direita, no meio da altura.
        var x = TacticalCamPlugin.PosicaoX.Value;
        var y = TacticalCamPlugin.PosicaoY.Value;
        // Both coordinates must be non-negative for the saved spot to be used; one negative value
        // sends both to the default. Example on 1920x1080 with the initial height 600: x = 1920 -
        // 376 - 20 = 1524, y = (1080 - 600) * 0.5 = 240.
        if (x >= 0f && y >= 0f)
        {
            _x = x;
            _y = y;
        }
        else
        {
            _x = Screen.width - Largura - MargemDaBorda;
            _y = (Screen.height - _altura) * 0.5f;
        }

        // Coordinates saved at a larger resolution are pulled back inside the current screen.
        Confinar();
        _posicaoIniciada = true;
    }

    // Mantem o painel inteiro dentro da tela, mesmo se a resolucao mudar entre sessoes.
    [HideFromIl2Cpp]
    private void Confinar()
    {
        // On a screen narrower or shorter than the panel the maximum is negative, and the later
        // checks against zero win, pinning the panel to the top-left edge.
        float maxX = Screen.width - Largura;
        float maxY = Screen.height - _altura;
        if (_x > maxX) _x = maxX;
        if (_y > maxY) _y = maxY;
        if (_x < 0f) _x = 0f;
        if (_y < 0f) _y = 0f;
    }

    /// <summary>
    /// Null unless an installed update is waiting for a restart; otherwise the notice, in the
    /// panel's language, takes the place of the title.
    /// </summary>
    [HideFromIl2Cpp]
    private static string AvisoDeVersao() =>
        PluginAutoUpdater.InstalledPendingRestart == null
            ? null
            : PluginAutoUpdater.RestartNotice(Textos.Ingles ? "en" : "pt", fm27: true);

    // --- Desenho -------------------------------------------------------------

    [HideFromIl2Cpp]
    private void Desenhar()
    {
        // O fim de um arraste e lido aqui, antes do fundo, para valer mesmo
        // com o mouse fora do painel.
        var evento = Event.current;
        // Only the release persists anything: the window position through GravarPosicao and the
        // ball scale to config. Camera sliders change Atual in memory only, until a preset is
        // saved.
        if (evento != null && evento.type == EventType.MouseUp && _arrastando != NenhumArraste)
        {
            if (_arrastando == ArrastandoJanela)
            {
                GravarPosicao();
            }
            if (_arrastando == SliderDaBola)
            {
                TacticalCamPlugin.EscalaDaBola.Value = BolaPatch.Escala;
            }
            _arrastando = NenhumArraste;
        }

        // Tudo pintado e lido em coordenadas de tela, com GUI.Box e GUI.Label
        // e sem GUILayout.
        Preencher(new Rect(_x, _y, Largura, _altura), _caixaPainel);
        Preencher(new Rect(_x, _y, Largura, AlturaCabecalho), _caixaCabecalho);
        // A 4 px accent strip on the header's left edge.
        Preencher(new Rect(_x, _y, 4f, AlturaCabecalho), _caixaDestaque);

        var avisoDeVersao = AvisoDeVersao();
        GUI.Label(new Rect(_x + Margem, _y + 12f, 250f, 22f),
            avisoDeVersao ?? "TacticalCam",
            avisoDeVersao != null ? _textoApagado : _textoTitulo);

        // BotaoDeIdioma reports a click only for the inactive language, so clicking the current
        // one does nothing.
        if (BotaoDeIdioma(new Rect(_x + Largura - 104f, _y + 13f, 28f, 18f), "EN", Textos.Ingles, evento))
        {
            DefinirIdioma(ingles: true);
        }
        if (BotaoDeIdioma(new Rect(_x + Largura - 72f, _y + 13f, 28f, 18f), "PT", !Textos.Ingles, evento))
        {
            DefinirIdioma(ingles: false);
        }

        // Returning right after closing skips the rest of the panel for this event; Alternar can
        // enable it again.
        var fechar = new Rect(_x + Largura - 36f, _y + 12f, 22f, 20f);
        GUI.Label(fechar, "X", _textoCentro);
        if (Clicou(fechar, evento))
        {
            enabled = false;
            return;
        }

        // Runs after the header buttons, which consume their own MouseDown; the 262 px drag strip
        // ends before the language buttons, which start at 376 - 104 = 272 px.
        TratarArrasteDaJanela(evento);

        float x = _x + Margem;
        // Row width is 376 - 2 * 18 = 340 px, so each of two buttons gets (340 - 10) / 2 = 165 px
        // with a 10 px gap.
        const float larguraLinha = Largura - (2 * Margem);
        const float larguraBotao = (larguraLinha - 10f) / 2f;
        float y = _y + AlturaCabecalho + 14f;

        // A camera que o painel ajusta, com um indicador de se o ajuste esta ativo.
        Preencher(new Rect(x, y, larguraLinha, 22f), _caixaCampo);
        // A 7 px dot painted in the accent color while the adjustable camera is active and in the
        // track grey otherwise.
        Preencher(
            new Rect(x + 8, y + 8, 7, 7),
            TacticalCamOverride.CameraAjustavelAtiva ? _caixaDestaque : _caixaTrilho);
        GUI.Label(new Rect(x + 22, y + 3, larguraLinha - 30, 16), NomeDaCamera(), _textoCorpo);
        y += 34f;

        GUI.Label(new Rect(x, y, larguraLinha, 14), Textos.SecaoCamera, _textoSecao);
        y += 22f;
        // Atual is a shared object, so assigning each slider result writes straight into the live
        // adjustment with no separate apply step.
        var ajuste = TacticalCamPlugin.Atual;
        // Each slider id must be unique because _arrastando is compared against it; ranges differ
        // per axis, for example pull-back spans -40 to 80 m while height spans -40 to 40 m.
        ajuste.AlturaM = Slider(0, x, ref y, larguraLinha, Textos.Altura, ajuste.AlturaM, -40f, 40f, "m", evento);
        ajuste.RecuoM = Slider(1, x, ref y, larguraLinha, Textos.Recuo, ajuste.RecuoM, -40f, 80f, "m", evento);
        ajuste.InclinacaoGraus = Slider(2, x, ref y, larguraLinha, Textos.Inclinacao, ajuste.InclinacaoGraus, -40f, 25f, "g", evento, neutro: 0f);
        ajuste.GiroGraus = Slider(3, x, ref y, larguraLinha, Textos.Giro, ajuste.GiroGraus, -20f, 20f, "g", evento, neutro: 0f);
        ajuste.FovGraus = Slider(4, x, ref y, larguraLinha, Textos.Zoom, ajuste.FovGraus, -25f, 25f, "g", evento, neutro: 0f);

        GUI.Label(new Rect(x, y, larguraLinha, 16), Textos.DicaInclinacao, _textoApagado);
        y += 18f;
        GUI.Label(new Rect(x, y, larguraLinha, 16), Textos.DicaCliqueDuplo, _textoApagado);
        y += 28f;

        // The broadcast-only sliders 6 and 7 are drawn only when the panel is adjusting the
        // broadcast camera.
        if (TacticalCamOverride.CameraDoPainel == TipoDeCamera.Transmissao)
        {
            GUI.Label(new Rect(x, y, larguraLinha, 14), Textos.CabecalhoTransmissao, _textoSecao);
            y += 22f;
            // ZoomAutomatico is kept as a fraction and shown as a percentage: 0.75 displays as 75
            // %, a drag to 82 snaps to 80 with the 5-point step, and 80 / 100 stores 0.8.
            ajuste.ZoomAutomatico = Slider(
                6, x, ref y, larguraLinha, Textos.ZoomAutomatico,
                ajuste.ZoomAutomatico * 100f, 0f, 100f, "%", evento, passo: 5f, neutro: 100f) / 100f;
            ajuste.Suavidade = Slider(
                7, x, ref y, larguraLinha, Textos.Suavidade,
                ajuste.Suavidade, 0.5f, 3f, "x", evento, neutro: 1f);
            GUI.Label(new Rect(x, y, larguraLinha, 16), Textos.DicaZoomAutomatico, _textoApagado);
            y += 28f;
        }

        // A bola nao e uma camera, entao os controles dela nao dependem da camera selecionada.
        GUI.Label(new Rect(x, y, larguraLinha, 14), Textos.CabecalhoBola, _textoSecao);
        y += 22f;
        // The ball scale changes live while dragging; the config entry is written only on release.
        BolaPatch.Escala = Slider(
            SliderDaBola, x, ref y, larguraLinha, Textos.Tamanho,
            BolaPatch.Escala, 1f, 1.5f, "x", evento, passo: 0.01f, neutro: 1f);
        y += 6f;

        GUI.Label(new Rect(x, y, larguraLinha, 14), Textos.SecaoPreset, _textoSecao);
        y += 22f;

        var estadio = TacticalCamOverride.EstadioAtual;
        // Saving globally is always possible, while the stadium button is drawn disabled whenever
        // no current stadium is known.
        if (Botao(new Rect(x, y, larguraBotao, 28f), Textos.SalvarGlobal, true, evento))
        {
            Salvar(false);
        }
        if (Botao(new Rect(x + larguraBotao + 10f, y, larguraBotao, 28f), Textos.SalvarEstadio, estadio != null, evento))
        {
            Salvar(true);
        }
        y += 34f;
        if (Botao(new Rect(x, y, larguraBotao, 28f), Textos.CarregarGlobal, true, evento))
        {
            CarregarGlobal();
        }
        if (Botao(new Rect(x + larguraBotao + 10f, y, larguraBotao, 28f), Textos.Zerar, true, evento))
        {
            // Resets only the in-memory adjustment; the message tells the user that nothing was
            // written.
            ajuste.Zerar();
            Avisar(Textos.ZeradoNadaGravado);
        }
        y += 40f;

        Preencher(new Rect(x, y, larguraLinha, 1f), _caixaTrilho);
        y += 12;

        GUI.Label(new Rect(x, y, larguraLinha, 16), LinhaDeEstado(estadio), _textoApagado);
        y += 20f;

        // The message stays visible for the 4 seconds set by Avisar.
        if (Time.realtimeSinceStartup < _mensagemAte)
        {
            GUI.Label(new Rect(x, y, larguraLinha, 16), _mensagem, _textoCorpo);
            y += 20f;
        }

        GUI.Label(
            new Rect(x, y, larguraLinha, 16),
            Textos.Rodape(TacticalCamPlugin.TeclaPainel.Value.ToString()),
            _textoApagado);
        y += 18f;

        // Final y minus the top plus 16 px of bottom padding becomes the height for the next pass,
        // so the panel grows or shrinks when the broadcast section or a message appears.
        _altura = y - _y + 16;
    }

    // Nome da camera que o painel ajusta. Com a transmissao tatica em uso, o
    // nome diz tambem em qual parte do lance ela vale.
    [HideFromIl2Cpp]
    private static string NomeDaCamera()
    {
        var transmissao = TacticalCamOverride.CameraDoPainel == TipoDeCamera.Transmissao;
        // With the tactical broadcast in use, a second pair of labels says which part of the play
        // the camera applies to.
        if (TransmissaoTatica.EmUso)
        {
            return transmissao ? Textos.TransmissaoTaticaNoLance : Textos.TransmissaoTaticaNaTatica;
        }

        return transmissao ? Textos.CameraTransmissao : Textos.CameraTatica;
    }

    // --- Widgets -------------------------------------------------------------

    // Arrastar pela faixa do cabecalho (fora do X e dos botoes de idioma).
    [HideFromIl2Cpp]
    private void TratarArrasteDaJanela(Event evento)
    {
        if (evento == null) return;

        // Covers the title area of the header; mouse-downs outside it fall through to the other
        // controls.
        var faixa = new Rect(_x, _y, 262f, AlturaCabecalho);

        // Left button only; consuming the event keeps the sliders drawn later in the same pass
        // from seeing it.
        if (evento.type == EventType.MouseDown && evento.button == 0 && faixa.Contains(evento.mousePosition))
        {
            _arrastando = ArrastandoJanela;
            _agarreX = evento.mousePosition.x - _x;
            _agarreY = evento.mousePosition.y - _y;
            evento.Use();
            return;
        }

        // Move and drag events are ignored unless the window owns the drag.
        if (_arrastando != ArrastandoJanela)
        {
            return;
        }

        // O painel segue o cursor tanto no MouseDrag quanto no MouseMove; so o
        // MouseDrag e consumido.
        if (evento.type == EventType.MouseDrag || evento.type == EventType.MouseMove)
        {
            // New corner = cursor minus the grip offset, then clamped to the screen.
            _x = evento.mousePosition.x - _agarreX;
            _y = evento.mousePosition.y - _agarreY;
            Confinar();
            if (evento.type != EventType.MouseMove)
            {
                evento.Use();
            }
        }
    }

    [HideFromIl2Cpp]
    private void GravarPosicao()
    {
        // Called only on release, so config is not rewritten on every mouse move.
        TacticalCamPlugin.PosicaoX.Value = _x;
        TacticalCamPlugin.PosicaoY.Value = _y;
    }

    // Controle deslizante horizontal. Devolve o valor arrastado.
    [HideFromIl2Cpp]
    private float Slider(
        int id, float x, ref float y, float largura,
        string rotulo, float valor, float minimo, float maximo, string unidade, Event evento,
        float passo = 0.1f, float neutro = 0f)
    {
        // O valor e mostrado como esta, mesmo fora do intervalo do slider.
        var texto = valor.ToString("0.##", CultureInfo.InvariantCulture);
        // An empty unit leaves the bare number, and invariant culture keeps a dot as the
        // separator: 2.5 with "m" shows "2.5 m", -3 with "g" shows "-3 g".
        if (unidade.Length > 0)
        {
            texto = texto + " " + unidade;
        }

        GUI.Label(new Rect(x, y, largura - 70f, 16f), rotulo, _textoCorpo);
        GUI.Label(new Rect(x + largura - 70f, y, 70f, 16f), texto, _textoValor);
        y += 20f;

        // A area de clique e mais larga e mais alta que o trilho desenhado.
        var trilho = new Rect(x, y + 7f, largura, 3f);
        // The hit area reaches 6 px past each end of the track, so clicks just beyond the ends
        // still clamp to 0 or 1 below.
        var area = new Rect(x - 6f, y, largura + 12f, 18f);
        // Each slider consumes 20 + 26 = 46 px of height through the ref parameter, so callers
        // simply stack them.
        y += 26f;

        // Knob position as a fraction of the range, clamped so an out-of-range value draws at an
        // end. Example: height 10 in -40..40 gives 50 / 80 = 0.625.
        var posicao = (valor - minimo) / (maximo - minimo);
        if (posicao < 0f) posicao = 0f;
        if (posicao > 1f) posicao = 1f;

        Preencher(trilho, _caixaTrilho);
        Preencher(new Rect(trilho.x, trilho.y, trilho.width * posicao, trilho.height), _caixaDestaque);
        // A 10x11 knob centered on the end of the filled part of the track.
        Preencher(new Rect(trilho.x + trilho.width * posicao - 5, trilho.y - 4, 10, 11), _caixaDestaque);

        // Without an event the slider is only drawn and the value passes through unchanged.
        if (evento == null)
        {
            return valor;
        }

        if (evento.type == EventType.MouseDown && evento.button == 0 && area.Contains(evento.mousePosition))
        {
            // Clique duplo volta o valor ao neutro em vez de comecar a arrastar.
            if (evento.clickCount >= 2)
            {
                _arrastando = NenhumArraste;
                evento.Use();

                // The neutral value is clamped into the slider's range before it is returned.
                var destino = neutro;
                if (destino < minimo) destino = minimo;
                if (destino > maximo) destino = maximo;
                return destino;
            }

            // Marks this slider as the drag owner, so later events reach it even after the cursor
            // leaves its area.
            _arrastando = id;
        }

        // While another slider or the window owns the drag, this one returns its value unchanged.
        if (_arrastando != id)
        {
            return valor;
        }

        // O valor acompanha o cursor no clique, no arraste e no movimento.
        if (evento.type != EventType.MouseMove && evento.type != EventType.MouseDrag && evento.type != EventType.MouseDown)
        {
            return valor;
        }

        // The fraction is measured against the drawn track, not the wider hit area, then clamped
        // to 0..1.
        var fracao = (evento.mousePosition.x - trilho.x) / trilho.width;
        if (fracao < 0f) fracao = 0f;
        if (fracao > 1f) fracao = 1f;

        // Maps the fraction into the range, snaps to the step, then rounds to 3 decimals to drop
        // float noise. Example for the 0..100 broadcast zoom with step 5: fraction 0.82 gives 82,
        // 82 / 5 rounds to 16, 16 * 5 = 80.
        valor = minimo + ((maximo - minimo) * fracao);
        valor = (float)Math.Round(Math.Round(valor / passo) * passo, 3);
        if (evento.type != EventType.MouseMove)
        {
            evento.Use();
        }

        return valor;
    }

    [HideFromIl2Cpp]
    private bool Botao(Rect area, string rotulo, bool habilitado, Event evento)
    {
        // A disabled button is painted dim and never reports a click.
        if (!habilitado)
        {
            Preencher(area, _caixaCampo);
            GUI.Label(new Rect(area.x, area.y + 5f, area.width, 18f), rotulo, _textoCentroApagado);
            return false;
        }

        // Highlighted while the cursor is over it, on whatever event is current.
        Preencher(area, Sobre(area, evento) ? _caixaRealce : _caixaCampo);
        GUI.Label(new Rect(area.x, area.y + 5f, area.width, 18f), rotulo, _textoCentro);
        return Clicou(area, evento);
    }

    [HideFromIl2Cpp]
    private bool BotaoDeIdioma(Rect area, string rotulo, bool ativo, Event evento)
    {
        Preencher(area, ativo ? _caixaDestaque : _caixaCampo);
        GUI.Label(
            new Rect(area.x, area.y + 1f, area.width, area.height),
            rotulo,
            ativo ? _textoIdiomaAtivo : _textoCentro);
        // The active language button is drawn highlighted but never reports a click.
        return !ativo && Clicou(area, evento);
    }

    [HideFromIl2Cpp]
    private static bool Clicou(Rect area, Event evento)
    {
        // Only a left-button MouseDown inside the area counts; Use then consumes it so no later
        // control handles the same click.
        if (evento == null || evento.type != EventType.MouseDown || evento.button != 0 || !area.Contains(evento.mousePosition))
        {
            return false;
        }

        evento.Use();
        return true;
    }

    [HideFromIl2Cpp]
    private static bool Sobre(Rect area, Event evento)
    {
        return evento != null && area.Contains(evento.mousePosition);
    }

    // --- Presets -------------------------------------------------------------

    // A linha de estado diz de onde o ajuste atual veio, ou que a camera
    // ajustavel nao esta ativa.
    [HideFromIl2Cpp]
    private static string LinhaDeEstado(int? estadio)
    {
        if (!TacticalCamOverride.CameraAjustavelAtiva)
        {
            return Textos.CameraInativa;
        }

        // Textos.Estado receives the stadium id, or null, and whether a stadium-specific preset is
        // the one in use.
        return Textos.Estado(estadio, TacticalCamOverride.ExcecaoDeEstadioEmUso);
    }

    // Troca o idioma e grava no plugin.cfg: fecha o jogo, reabre, e continua no
    // idioma escolhido. So muda o painel; os textos do jogo nao sao tocados.
    [HideFromIl2Cpp]
    private static void DefinirIdioma(bool ingles)
    {
        var idioma = ingles ? Idioma.Ingles : Idioma.Portugues;
        // Writes the explicit choice over the default that follows the game language, and setting
        // Textos.Escolhido applies it on this same pass.
        TacticalCamPlugin.IdiomaDoPainel.Value = idioma;
        Textos.Escolhido = idioma;
    }

    [HideFromIl2Cpp]
    private void Salvar(bool salvarNoEstadio)
    {
        var store = TacticalCamPlugin.Store;
        var ajuste = TacticalCamPlugin.Atual;
        var camera = TacticalCamOverride.CameraDoPainel;

        bool ok;
        if (salvarNoEstadio)
        {
            var estadio = TacticalCamOverride.EstadioAtual;
            // Checked again here even though the stadium button is disabled without a stadium, so
            // this method does not depend on that.
            if (estadio == null)
            {
                Avisar(Textos.SemEstadio);
                return;
            }

            // The preset is stored for the camera the panel is adjusting, so tactical and
            // broadcast presets are kept separately.
            ok = store.SalvarEstadio(camera, estadio.Value, ajuste);
            if (ok)
            {
                Avisar(Textos.SalvoNoEstadio(estadio.Value));
            }
        }
        else
        {
            ok = store.SalvarGlobal(camera, ajuste);
            if (ok)
            {
                Avisar(Textos.SalvoNoGlobal);
            }
        }

        if (!ok)
        {
            // On failure the store's last error, or a generic text when it has none, goes both to
            // the panel and to the log.
            var erro = store.UltimoErro ?? Textos.ErroDesconhecido;
            Avisar(erro);
            TacticalCamPlugin.Registro.LogError(erro);
        }
    }

    [HideFromIl2Cpp]
    private void CarregarGlobal()
    {
        // Asks the store to resolve with no stadium for the panel's camera; Atual is readonly, so
        // the values are copied into the existing object instead of replacing it.
        var ajuste = TacticalCamPlugin.Store.Resolver(TacticalCamOverride.CameraDoPainel, estadio: null, out _);
        TacticalCamPlugin.Atual.CopiarDe(ajuste);

        // An error is shown as a warning even though the resolved values have already been copied
        // in.
        var erro = TacticalCamPlugin.Store.UltimoErro;
        if (erro != null)
        {
            Avisar(erro);
            TacticalCamPlugin.Registro.LogWarning(erro);
        }
        else
        {
            Avisar(Textos.CarregadoDoGlobal(ajuste.ToString()));
        }
    }

    [HideFromIl2Cpp]
    private void Avisar(string texto)
    {
        _mensagem = texto;
        // Each call replaces the current message and restarts its 4-second window.
        _mensagemAte = Time.realtimeSinceStartup + 4f;
    }

    // --- Estilos -------------------------------------------------------------

    // Um retangulo preenchido com o fundo do estilo.
    [HideFromIl2Cpp]
    private static void Preencher(Rect area, GUIStyle estilo)
    {
        // An empty-content Box with a background-only style paints just a filled rectangle.
        GUI.Box(area, string.Empty, estilo);
    }

    [HideFromIl2Cpp]
    private void GarantirEstilos()
    {
        if (_estilosProntos)
        {
            return;
        }

        _texturaPainel = Textura(CorPainel);
        _texturaCabecalho = Textura(CorCabecalho);
        _texturaDestaque = Textura(CorDestaque);
        _texturaTrilho = Textura(CorTrilho);
        _texturaCampo = Textura(CorCampo);
        _texturaRealce = Textura(CorRealce);

        _caixaPainel = Caixa(_texturaPainel);
        _caixaCabecalho = Caixa(_texturaCabecalho);
        _caixaDestaque = Caixa(_texturaDestaque);
        _caixaTrilho = Caixa(_texturaTrilho);
        _caixaCampo = Caixa(_texturaCampo);
        _caixaRealce = Caixa(_texturaRealce);

        // GUI.skin is only readable inside OnGUI, which is why styles are built lazily from there.
        var fonte = GUI.skin.label.font;
        _textoTitulo = Texto(fonte, 16, CorTexto, FontStyle.Bold, TextAnchor.MiddleLeft);
        _textoSecao = Texto(fonte, 10, CorDestaque, FontStyle.Bold, TextAnchor.MiddleLeft);
        _textoCorpo = Texto(fonte, 12, CorTexto, FontStyle.Normal, TextAnchor.MiddleLeft);
        _textoValor = Texto(fonte, 12, CorDestaque, FontStyle.Bold, TextAnchor.MiddleRight);
        _textoApagado = Texto(fonte, 11, CorApagada, FontStyle.Normal, TextAnchor.MiddleLeft);
        _textoCentro = Texto(fonte, 12, CorTexto, FontStyle.Normal, TextAnchor.MiddleCenter);
        _textoCentroApagado = Texto(fonte, 12, CorApagada, FontStyle.Normal, TextAnchor.MiddleCenter);
        _textoIdiomaAtivo = Texto(fonte, 12, CorPainel, FontStyle.Bold, TextAnchor.MiddleCenter);

        _estilosProntos = true;
    }

    [HideFromIl2Cpp]
    private static GUIStyle Caixa(Texture2D fundo)
    {
        // A new style has no border or padding, so the 1x1 background is stretched over the whole
        // rectangle.
        return new GUIStyle { normal = { background = fundo } };
    }

    [HideFromIl2Cpp]
    private static GUIStyle Texto(
        Font fonte, int tamanho, Color cor, FontStyle forma, TextAnchor alinhamento)
    {
        // Wrapping is off and clipping on, so long text is cut at the rectangle edge instead of
        // spilling into the next row.
        return new GUIStyle
        {
            font = fonte,
            fontSize = tamanho,
            fontStyle = forma,
            alignment = alinhamento,
            wordWrap = false,
            clipping = TextClipping.Clip,
            normal = { textColor = cor }
        };
    }

    [HideFromIl2Cpp]
    private static Texture2D Textura(Color cor)
    {
        // A single pixel stretched by the box styles serves as a solid color; Apply uploads that
        // pixel to the GPU.
        var textura = new Texture2D(1, 1, TextureFormat.RGBA32, mipChain: false);
        textura.SetPixel(0, 0, cor);
        textura.Apply();
        // HideAndDontSave keeps the texture out of scene saves and scene unloads, so it lives
        // until destroyed by hand.
        textura.hideFlags = HideFlags.HideAndDontSave;
        return textura;
    }

    [HideFromIl2Cpp]
    private static void Destruir(Texture2D textura)
    {
        // Unity's null check also covers textures never created, when the panel is destroyed
        // before its first OnGUI.
        if (textura != null)
        {
            UnityEngine.Object.Destroy(textura);
        }
    }
}
