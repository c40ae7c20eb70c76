/*
 * Adjusts the live match camera on every render without touching the simulation. A native render
 * hook runs for each camera: it finds the camera's Cinemachine brain through a cache, and
 * classifies the brain's active virtual camera as tactical, broadcast or neither. When the
 * classified camera changes, EntrarNaCamera saves the open adjustment for the previous camera and
 * loads one for the new camera, either from memory or from the store. For the broadcast camera,
 * DomarTransmissao scales the game's own variation and damping values, which are captured when a
 * behaviour is entered and given back when it is left. AplicarSeAindaNaoEscrito then offsets
 * position, rotation and FOV. All state is static and shared between these steps, and a failure
 * switches off the failing part for the rest of the session.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx.Logging;
using FM.Graphics.StadiumBuilder;
using FM.Match.Camera;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using Unity.Cinemachine;

namespace TacticalCam
{
    /// <summary>
    /// Ajusta a câmera da partida no hook de render, sem mexer na simulação. Duas rotas:
    ///
    /// Tática (TacticalCameraBehaviour) e transmissão (DynamicSidelineCameraBehaviour), esta com
    /// zoom automático e suavidade do composer. Enquanto nada for ajustado o hook não escreve nada.
    /// </summary>
    internal sealed class TacticalCamOverride : MonoBehaviour
    {
        /// <summary>
        /// Constructor that takes the native object pointer, which Il2CppInterop needs to wrap an
        /// injected component; it only forwards to the base.
        /// </summary>
        public TacticalCamOverride(IntPtr ponteiro) : base(ponteiro) { }

        /// <summary>
        /// Câmera que vai pra aba do painel — segue a do jogo, sem lista manual. Default tática,
        /// antes de qualquer partida ter rolado.
        /// </summary>
        public static TipoDeCamera CameraDoPainel { get; private set; } = TipoDeCamera.Tatica;

        /// <summary>
        /// Set while the component is enabled and cleared again in OnDisable.
        /// </summary>
        private static TacticalCamOverride _instancia;
        /// <summary>
        /// Once true, both the render hook and AplicarSeAindaNaoEscrito return at once; nothing in
        /// this class sets it back to false.
        /// </summary>
        private static bool _desligadoPorErro;

        /// <summary>
        /// Stadium id captured at the last reset in EntrarNaCamera; it is null when no
        /// StadiumBuilder exists or the lookup threw.
        /// </summary>
        public static int? EstadioAtual { get; private set; }

        /// <summary>Se o ajuste aberto é a exceção do estádio — informativo pra aba.</summary>
        public static bool ExcecaoDeEstadioEmUso { get; private set; }

        // Última câmera, pro registro da troca.
        private static TipoDeCamera _cameraAnterior = TipoDeCamera.Nenhuma;
        /// <summary>
        /// Pointer of the broadcast behaviour whose original values are held in the fields below; a
        /// different pointer makes DomarTransmissao give them back to that behaviour and capture
        /// the new one's.
        /// </summary>
        private static IntPtr _transmissaoGuardada;
        private static DynamicSidelineCameraBehaviour _transmissaoDosValores;
        private static float _variacaoX, _variacaoZBase;
        private static Vector2 _variacoesZ;
        private static Vector2 _amortecimento;
        private static CinemachineRotationComposer _composer;
        private static bool _transmissaoComErro;
        /// <summary>
        /// Pose and FOV just after the last Aplicar, kept so the next render can tell whether the
        /// game has moved the camera since then.
        /// </summary>
        private static Vector3 _posicaoEscrita;
        private static Quaternion _rotacaoEscrita;
        private static float _fovEscrito;
        private static bool _temEscrita;

        /// <summary>Se a câmera ativa é uma das ajustáveis.</summary>
        public static bool CameraAjustavelAtiva => _cameraAnterior != TipoDeCamera.Nenhuma;

        /// <summary>
        /// Keeps the converted delegate so that OnDisable removes the same instance it added.
        /// </summary>
        private Il2CppSystem.Action<ScriptableRenderContext, Camera> _hook;
        private UnityAction<Scene, LoadSceneMode> _aoCarregarCena;
        /// <summary>
        /// True only when the scene-load subscription failed; Update then clears the no-brain set
        /// once a second instead.
        /// </summary>
        private static bool _limparPorTempo;
        private static int _contagemDeCameras;
        /// <summary>
        /// Unscaled time of the next once-per-second pass, so a paused game or a time scale of zero
        /// does not stop it.
        /// </summary>
        private float _proximaLimpeza;
        /// <summary>
        /// Once true, keyboard reading is skipped for the session, so an error is logged only once.
        /// </summary>
        private bool _tecladoFalhou;

        private void OnEnable()
        {
            _instancia = this;
            // The render event is native, so the managed method must be converted to an Il2Cpp
            // delegate before it can be added.
            System.Action<ScriptableRenderContext, Camera> acao = AoIniciarRender;
            _hook = DelegateSupport.ConvertDelegate<Il2CppSystem.Action<ScriptableRenderContext, Camera>>(acao);
            RenderPipelineManager.beginCameraRendering += _hook;
            TacticalCamPlugin.Registro.LogInfo("Hook de render ligado.");

            try
            {
                _aoCarregarCena = DelegateSupport.ConvertDelegate<UnityAction<Scene, LoadSceneMode>>(
                    new System.Action<Scene, LoadSceneMode>((cena, modo) => CamerasSemCerebro.Clear()));
                SceneManager.sceneLoaded += _aoCarregarCena;
            }
            catch (Exception ex)
            {
                _limparPorTempo = true;
                TacticalCamPlugin.Registro.LogWarning(
                    "Evento de cena indisponível, lista de câmeras refeita por tempo: " + ex.Message);
            }
        }

        private void OnDisable()
        {
            if (_hook != null) { RenderPipelineManager.beginCameraRendering -= _hook; _hook = null; }
            if (_aoCarregarCena != null) { SceneManager.sceneLoaded -= _aoCarregarCena; _aoCarregarCena = null; }
            _instancia = null;
        }

        /// <summary>
        /// Refaz a lista de câmeras sem cérebro quando a contagem de câmeras muda, e uma vez por
        /// segundo quando o evento de cena não existe. Também atualiza o idioma uma vez por segundo.
        /// </summary>
        private void Update()
        {
            // Runs before the once-per-second gate, so the key is checked on every frame.
            LerTeclaDoPainel();

            // Câmera nova ou destruída: a lista de câmeras sem cérebro pode estar velha.
            int camerasAgora = Camera.allCamerasCount;
            // For example, a count going from 3 to 4 cameras clears the set at once, without
            // waiting for the timer.
            if (camerasAgora != _contagemDeCameras)
            {
                _contagemDeCameras = camerasAgora;
                CamerasSemCerebro.Clear();
            }

            // Everything below this point runs at most once per second of real time.
            if (Time.unscaledTime < _proximaLimpeza) return;
            _proximaLimpeza = Time.unscaledTime + 1f;
            if (_limparPorTempo) CamerasSemCerebro.Clear();
            IdiomaDoJogo.Atualizar();
        }

        /// <summary>Alterna o painel quando a tecla configurada é apertada neste frame. Se a leitura
        /// do teclado falhar, o painel fica sem tecla pelo resto da sessão.</summary>
        private void LerTeclaDoPainel()
        {
            if (_tecladoFalhou) return;
            try
            {
                Keyboard teclado = Keyboard.current;
                // The current keyboard is null when no keyboard device is present, and the panel
                // key is then simply ignored.
                if (teclado == null) return;
                var tecla = teclado[TacticalCamPlugin.TeclaPainel.Value];
                if (tecla != null && tecla.wasPressedThisFrame) TacticalCamPanel.Alternar();
            }
            catch (Exception ex)
            {
                _tecladoFalhou = true;
                TacticalCamPlugin.Registro.LogError(
                    "Erro na leitura do teclado, painel sem tecla nesta sessão: " + ex.Message);
            }
        }

        /// <summary>
        /// Hook de render: descobre a câmera ativa, troca de preset quando ela muda, doma a
        /// transmissão e aplica o ajuste.
        /// </summary>
        internal static void AoIniciarRender(ScriptableRenderContext contexto, Camera camera)
        {
            // A managed reference check only; Unity-destroyed objects are handled by the cached
            // lookups that follow.
            if (_desligadoPorErro || ReferenceEquals(camera, null)) return;

            try
            {
                CinemachineBrain cerebro = CerebroDa(camera);
                if (ReferenceEquals(cerebro, null)) return;

                TipoDeCamera tipo = QualCamera(cerebro, out var transmissao);

                // Na troca de câmera, o painel passa a seguir a nova.
                if (tipo != _cameraAnterior)
                {
                    _cameraAnterior = tipo;
                    TacticalCamPlugin.Registro.LogInfo(
                        "Câmera ativa: " + tipo + " (" + camera.name + ").");
                    if (tipo != TipoDeCamera.Nenhuma) EntrarNaCamera(tipo);
                }

                // Câmera que não é ajustável fica como o jogo deixou.
                if (tipo == TipoDeCamera.Nenhuma) return;

                // O zoom automático e a suavidade da transmissão são campos do script e do
                // RotationComposer.
                if (!ReferenceEquals(transmissao, null) && !_transmissaoComErro)
                {
                    try { DomarTransmissao(transmissao, TacticalCamPlugin.Atual); }
                    catch (Exception ex)
                    {
                        // Only the broadcast part is switched off; the position, rotation and FOV
                        // adjustment keeps running.
                        _transmissaoComErro = true;
                        TacticalCamPlugin.Registro.LogError(
                            "Zoom e suavidade da transmissão desligados nesta sessão: " + ex);
                    }
                }

                AplicarSeAindaNaoEscrito(camera);
            }
            catch (Exception ex)
            {
                _desligadoPorErro = true; // sem isso, um NRE repetido afoga o BepInEx log
                TacticalCamPlugin.Registro.LogError("Erro no hook de render, plugin desativado nesta sessão: " + ex);
            }
        }

        /// <summary>Aplica o ajuste, a não ser que a pose da câmera ainda seja a que o plugin
        /// escreveu por último.</summary>
        internal static void AplicarSeAindaNaoEscrito(Camera camera)
        {
            // Aplicar adds offsets to the current pose. If the pose is still the one written last,
            // the game has not reset it, and applying again would stack the offsets, for example a
            // 10 m back-off turning into 20 m.
            if (_desligadoPorErro || camera == null) return;
            Ajuste ajuste = TacticalCamPlugin.Atual;
            // A zeroed adjustment forgets the written pose, so the next non-zero adjustment always
            // applies.
            if (ajuste == null || ajuste.EstaZerado) { _temEscrita = false; return; }
            if (_temEscrita && PoseIgualAEscrita(camera)) return;
            Aplicar(camera, ajuste);
            Transform t = camera.transform;
            _posicaoEscrita = t.position;
            _rotacaoEscrita = t.rotation;
            _fovEscrito = camera.fieldOfView;
            _temEscrita = true;
        }

        /// <summary>
        /// Compares each position, quaternion and FOV component with a tolerance of 1e-4.
        /// </summary>
        private static bool PoseIgualAEscrita(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position;
            Quaternion r = t.rotation;
            return Math.Abs(p.x - _posicaoEscrita.x) < 1e-4f
                && Math.Abs(p.y - _posicaoEscrita.y) < 1e-4f
                && Math.Abs(p.z - _posicaoEscrita.z) < 1e-4f
                && Math.Abs(r.x - _rotacaoEscrita.x) < 1e-4f
                && Math.Abs(r.y - _rotacaoEscrita.y) < 1e-4f
                && Math.Abs(r.z - _rotacaoEscrita.z) < 1e-4f
                && Math.Abs(r.w - _rotacaoEscrita.w) < 1e-4f
                && Math.Abs(camera.fieldOfView - _fovEscrito) < 1e-4f;
        }

        // Câmera → cérebro do Cinemachine, com cache pelo ponteiro bruto e um conjunto de câmeras
        // sem cérebro, pra não chamar GetComponent a cada render.
        private static IntPtr _cameraDoCerebro;
        private static Camera _cameraComCerebro;
        private static CinemachineBrain _cerebro;
        private static readonly HashSet<IntPtr> CamerasSemCerebro = new HashSet<IntPtr>();

        private static CinemachineBrain CerebroDa(Camera camera)
        {
            // A single camera with a brain is cached by its raw pointer, so the usual main camera
            // returns on the first comparison. Cameras without a brain are answered from the set,
            // so GetComponent runs only once per new camera.
            IntPtr id = camera.Pointer;
            if (id == _cameraDoCerebro) return _cerebro;
            if (CamerasSemCerebro.Contains(id)) return null;
            var brain = camera.GetComponent<CinemachineBrain>();
            if (brain == null) { CamerasSemCerebro.Add(id); return null; }
            _cameraDoCerebro = id;
            _cameraComCerebro = camera;
            _cerebro = brain;
            return brain;
        }

        // Virtual cam → tipo, reclassificada só quando a câmera ativa muda.
        private static IntPtr _vcamAnterior;
        private static ICinemachineCamera _vcamGuardada;
        private static TipoDeCamera _tipoDaVcam = TipoDeCamera.Nenhuma;
        private static DynamicSidelineCameraBehaviour _transmissaoDaVcam;

        private static TipoDeCamera QualCamera(CinemachineBrain cerebro, out DynamicSidelineCameraBehaviour transmissao)
        {
            ICinemachineCamera vcam = cerebro.ActiveVirtualCamera;
            // A missing virtual camera maps to IntPtr.Zero, which matches the initial
            // _vcamAnterior, so no virtual camera keeps the default Nenhuma without classifying.
            IntPtr id = vcam != null ? vcam.Pointer : IntPtr.Zero;
            // Classification and the GetComponent calls run only when the active virtual camera's
            // pointer changes; otherwise the cached type and behaviour are returned.
            if (id != _vcamAnterior)
            {
                _vcamAnterior = id;
                _vcamGuardada = vcam;
                _tipoDaVcam = Classificar(vcam?.TryCast<CinemachineVirtualCameraBase>(), out _transmissaoDaVcam);
            }
            transmissao = _transmissaoDaVcam;
            return _tipoDaVcam;
        }

        private static TipoDeCamera Classificar(CinemachineVirtualCameraBase vcam, out DynamicSidelineCameraBehaviour transmissao)
        {
            transmissao = null;
            if (vcam == null) return TipoDeCamera.Nenhuma;
            // The tactical component wins when both are present, and transmissao then stays null.
            if (vcam.GetComponent<TacticalCameraBehaviour>() != null) return TipoDeCamera.Tatica;

            DynamicSidelineCameraBehaviour c = vcam.GetComponent<DynamicSidelineCameraBehaviour>();
            // The conditional runs Unity's overloaded null check, so a destroyed behaviour becomes
            // a true null for the ReferenceEquals test in AoIniciarRender.
            transmissao = c != null ? c : null;
            return transmissao != null ? TipoDeCamera.Transmissao : TipoDeCamera.Nenhuma;
        }

        // O zoom automático multiplica as variações do cinegrafista; a suavidade multiplica o
        // amortecimento do composer de rotação. Os valores do jogo são guardados por câmera.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DomarTransmissao(DynamicSidelineCameraBehaviour c, Ajuste ajuste)
        {
            // Game values are captured when a behaviour is entered, and the behaviour being left
            // gets them back, so scaling always starts from the originals. With m_xVariation 2, a
            // zoom of 0.5 writes 1, and a later zoom of 1.5 writes 3, not 1.5.
            if (c.Pointer != _transmissaoGuardada)
            {
                if (_transmissaoDosValores != null)
                {
                    _transmissaoDosValores.m_xVariation = _variacaoX;
                    _transmissaoDosValores.m_zBaseVariation = _variacaoZBase;
                    _transmissaoDosValores.m_zVariationValues = _variacoesZ;
                    if (_composer != null) _composer.Damping = _amortecimento;
                }
                _transmissaoDosValores = c;
                _transmissaoGuardada = c.Pointer;
                _variacaoX = c.m_xVariation;
                _variacaoZBase = c.m_zBaseVariation;
                _variacoesZ = c.m_zVariationValues;
                CinemachineRotationComposer composer = c.m_rotationComposer;
                _composer = composer != null ? composer : null;
                _amortecimento = _composer != null ? _composer.Damping : Vector2.zero;
                TacticalCamPlugin.Registro.LogInfo(_composer != null
                    ? "Transmissão: amortecimento do jogo " + _amortecimento.x + " / " + _amortecimento.y + "."
                    : "Transmissão: sem composer de rotação, a suavidade não age nesta câmera.");
                // Setting both to -1 makes the following comparison fail, so the new camera is
                // written at least once.
                _zoomAplicado = _suavidadeAplicada = -1f;
            }
            float zoom = ajuste.ZoomAutomatico;
            float suavidade = ajuste.Suavidade;
            if (zoom == _zoomAplicado && suavidade == _suavidadeAplicada) return;

            c.m_xVariation = _variacaoX * zoom;
            c.m_zBaseVariation = _variacaoZBase * zoom;
            c.m_zVariationValues = new Vector2(_variacoesZ.x * zoom, _variacoesZ.y * zoom);
            // Without a rotation composer, only the zoom part takes effect.
            if (_composer != null)
                _composer.Damping = new Vector2(_amortecimento.x * suavidade, _amortecimento.y * suavidade);
            _zoomAplicado = zoom;
            _suavidadeAplicada = suavidade;
        }

        /// <summary>
        /// Recua na horizontal, sobe, gira, inclina e muda o FOV da câmera. Altura mínima de 1 m,
        /// FOV entre 10 e 90 graus.
        /// </summary>
        private static void Aplicar(Camera camera, Ajuste ajuste)
        {
            if (ajuste == null || ajuste.EstaZerado) return;
            Transform t = camera.transform;
            Quaternion q = t.rotation;
            Vector3 p = t.position;

            if (ajuste.RecuoM != 0f)
            {
                // Recuo ao longo da direção de olhar projetada no plano horizontal.
                Girar(q, 0f, 0f, 1f, out float hx, out _, out float hz);
                // Back-off follows the forward vector flattened onto the ground. A forward of
                // (0.6, -0.8, 0) gives length 0.6 and direction (1, 0), so a RecuoM of 10 moves x
                // by -10. When the camera looks almost straight down, the length is below 1e-3 and
                // no back-off is applied.
                float comprimento = (float)Math.Sqrt(hx * hx + hz * hz);
                if (comprimento > 1e-3f)
                {
                    p.x -= hx / comprimento * ajuste.RecuoM;
                    p.z -= hz / comprimento * ajuste.RecuoM;
                }
            }
            if (ajuste.AlturaM != 0f) p.y += ajuste.AlturaM;
            // The 1 m floor holds whenever Aplicar runs, even if the adjustment changes only the
            // FOV.
            if (p.y < 1f) p.y = 1f;

            // Giro em torno do eixo vertical primeiro, inclinação em torno do eixo lateral da
            // câmera depois.
            if (ajuste.GiroGraus != 0f) q = Multiplicar(DeAnguloEEixo(ajuste.GiroGraus, 0f, 1f, 0f), q);
            if (ajuste.InclinacaoGraus != 0f)
            {
                Girar(q, 1f, 0f, 0f, out float ex, out float ey, out float ez);
                q = Multiplicar(DeAnguloEEixo(ajuste.InclinacaoGraus, ex, ey, ez), q);
            }

            t.position = p;
            t.rotation = q;
            if (ajuste.FovGraus != 0f)
            {
                // The offset is added to the FOV the camera has now. For example, 60 + 40 = 100 is
                // clamped to 90, and 60 - 55 = 5 is raised to 10.
                float fov = camera.fieldOfView + ajuste.FovGraus;
                if (fov < 10f) fov = 10f;
                if (fov > 90f) fov = 90f;
                camera.fieldOfView = fov;
            }
        }

        /// <summary>rotação aplicada a um vetor, expandida: v + 2w(r×v) + 2r×(r×v).</summary>
        private static void Girar(Quaternion q, float vx, float vy, float vz,
            out float rx, out float ry, out float rz)
        {
            // Computes t = 2(q.xyz × v); the lines after it form v + w·t + q.xyz × t.
            float cx = 2f * (q.y * vz - q.z * vy);
            float cy = 2f * (q.z * vx - q.x * vz);
            float cz = 2f * (q.x * vy - q.y * vx);
            rx = vx + q.w * cx + (q.y * cz - q.z * cy);
            ry = vy + q.w * cy + (q.z * cx - q.x * cz);
            rz = vz + q.w * cz + (q.x * cy - q.y * cx);
        }

        /// <summary>Quaternion de um ângulo em graus em torno de um eixo; eixo nulo dá a identidade.</summary>
        private static Quaternion DeAnguloEEixo(float graus, float ex, float ey, float ez)
        {
            float comprimento = (float)Math.Sqrt(ex * ex + ey * ey + ez * ez);
            if (comprimento < 1e-6f) return new Quaternion(0f, 0f, 0f, 1f);
            ex /= comprimento; ey /= comprimento; ez /= comprimento;
            // Uses the half angle, so 90 degrees about (0, 1, 0) gives roughly (0, 0.7071, 0,
            // 0.7071).
            float meio = graus * 0.5f * Mathf.Deg2Rad;
            float seno = (float)Math.Sin(meio);
            return new Quaternion(ex * seno, ey * seno, ez * seno, (float)Math.Cos(meio));
        }

        /// <summary>Unity é coluna-vetor: Multiplicar(a, b) gira primeiro por b e depois por a.</summary>
        private static Quaternion Multiplicar(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        /// <summary>
        /// Troca de câmera: guarda o ajuste da câmera anterior e carrega o da nova. Troca de
        /// estádio descarta os ajustes guardados.
        /// </summary>
        private static void EntrarNaCamera(TipoDeCamera tipo)
        {
            // On the first switch or when the stadium id changes, memory is cleared and the new
            // camera's adjustment is loaded from the store. Edits to the camera being left on that
            // path are not kept in memory.
            int? novoEstadio = ResolverEstadio();
            if (!_presetCarregado || novoEstadio != EstadioAtual)
            {
                AjustePorCamera.Clear();
                EstadioAtual = novoEstadio;
                _presetCarregado = true;
            }
            else
            {
                // Happens after a detour through a non-adjustable view; Atual still belongs to
                // this camera, so nothing is swapped.
                if (tipo == CameraDoPainel) return; // já é a daqui, o Atual segue mandando

                if (!AjustePorCamera.TryGetValue(CameraDoPainel, out Ajuste antigo))
                    AjustePorCamera[CameraDoPainel] = antigo = new Ajuste();
                antigo.CopiarDe(TacticalCamPlugin.Atual);
                ExcecaoPorCamera[CameraDoPainel] = ExcecaoDeEstadioEmUso;
            }

            CameraDoPainel = tipo;
            // Example in one stadium: tactical edits are saved on switching to broadcast and
            // restored on switching back to tactical.
            if (AjustePorCamera.TryGetValue(tipo, out Ajuste novo))
            {
                TacticalCamPlugin.Atual.CopiarDe(novo);
                ExcecaoDeEstadioEmUso = ExcecaoPorCamera[tipo];
            }
            else RecarregarPreset();
        }

        private static void RecarregarPreset()
        {
            // Resolver picks between the global preset and the stadium exception for the panel
            // camera, and reports which one it chose; its last error, if any, is logged as a
            // warning.
            Ajuste ajuste = TacticalCamPlugin.Store.Resolver(CameraDoPainel, EstadioAtual, out bool excecao);
            ExcecaoDeEstadioEmUso = excecao;
            TacticalCamPlugin.Atual.CopiarDe(ajuste);

            string erro = TacticalCamPlugin.Store.UltimoErro;
            if (erro != null) TacticalCamPlugin.Registro.LogWarning(erro);
            TacticalCamPlugin.Registro.LogInfo("Preset carregado (" + CameraDoPainel + ", "
                + (excecao ? "exceção do estádio" : "global") + "): " + ajuste);
        }

        // Sem StadiumBuilder não há id: o preset global vale e a exceção fica fora.
        private static StadiumBuilder _construtorDoEstadio;

        private static int? ResolverEstadio()
        {
            try
            {
                // The builder is searched for only while the cached reference compares equal to
                // null, which also covers a destroyed builder.
                if (_construtorDoEstadio == null)
                    _construtorDoEstadio = UnityEngine.Object.FindFirstObjectByType<StadiumBuilder>();
                if (_construtorDoEstadio == null)
                {
                    TacticalCamPlugin.Registro.LogWarning(
                        "StadiumBuilder não encontrado — sem id de estádio, só o preset global fica disponível.");
                    return null;
                }
                return _construtorDoEstadio.StadiumID;
            }
            catch (Exception ex)
            {
                TacticalCamPlugin.Registro.LogWarning("Falha ao resolver o estádio: " + ex.Message);
                return null;
            }
        }

        // Último zoom e suavidade escritos na transmissão.
        private static float _zoomAplicado = -1f;
        /// <summary>
        /// Same -1 sentinel as _zoomAplicado; DomarTransmissao resets both whenever a new broadcast
        /// behaviour appears.
        /// </summary>
        private static float _suavidadeAplicada = -1f;
        /// <summary>
        /// False until the first EntrarNaCamera, which forces the first switch through the store
        /// path.
        /// </summary>
        private static bool _presetCarregado;

        // Um ajuste por câmera, em memória, enquanto o estádio não muda.
        private static readonly Dictionary<TipoDeCamera, Ajuste> AjustePorCamera = new Dictionary<TipoDeCamera, Ajuste>();
        // E se o ajuste guardado de cada câmera veio da exceção do estádio.
        private static readonly Dictionary<TipoDeCamera, bool> ExcecaoPorCamera = new Dictionary<TipoDeCamera, bool>();
    }
}
