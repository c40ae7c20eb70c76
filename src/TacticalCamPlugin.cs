/*
 * Runs once when BepInEx calls Load: it binds the config entries, starts the updater, creates the
 * preset store, registers the two MonoBehaviours with Il2Cpp and adds them, then applies the
 * Harmony patches. The static fields hold the log, config entries, store and shared adjustment
 * that the panel and the other components read directly, so they are usable only after Load has
 * filled them. Each patch group is applied separately so that one failing patch only logs a
 * warning.
 */
using System;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using FMActionLink.Updater;
using HarmonyLib;
using Il2CppInterop.Runtime.Injection;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TacticalCam;

[BepInPlugin(Guid, "TacticalCam", Version)]
public sealed class TacticalCamPlugin : BasePlugin
{
    public const string Guid = "com.torverel.fm26.tacticalcam";
    public const string Version = "2.0.2";
    /// <summary>
    /// Catalog id handed to the updater together with the version.
    /// </summary>
    private const string CatalogId = "TacticalCam.FM27";

    internal static ManualLogSource Registro;
    internal static ConfigEntry<Key> TeclaPainel;
    internal static ConfigEntry<float> PosicaoX;
    internal static ConfigEntry<float> PosicaoY;
    internal static ConfigEntry<float> EscalaDaBola;
    internal static ConfigEntry<Idioma> IdiomaDoPainel;

    // O ajuste em uso, editado pelo painel.
    internal static readonly Ajuste Atual = new();

    internal static AjusteStore Store;

    public override void Load()
    {
        // Assigned first so anything that logs through Registro during Load already has a target.
        Registro = Log;
        PluginAutoUpdater.Start(CatalogId, Version, Log);
        TeclaPainel = Config.Bind(
            "Controles",
            "TeclaPainel",
            Key.F3,
            "Tecla que abre e fecha o painel de ajuste da câmera tática.");
        // The -1 default is the sentinel that the panel reads as "place next to the right edge".
        PosicaoX = Config.Bind(
            "Painel",
            "PosicaoX",
            -1f,
            "Posição horizontal do painel, em pixels. -1 abre encostado na direita. Gravado automaticamente quando você arrasta o painel.");
        PosicaoY = Config.Bind(
            "Painel",
            "PosicaoY",
            -1f,
            "Posição vertical do painel, em pixels. -1 abre no meio da altura da tela. Gravado automaticamente quando você arrasta o painel.");
        EscalaDaBola = Config.Bind(
            "Bola",
            "Escala",
            1f,
            "Multiplicador do tamanho da bola. 1 = original. Só muda o desenho, não o jogo. " +
            "O painel vai até 1.5; acima disso a bola afunda no gramado e atravessa os pés.");

        // Copied into the patch before any patch is applied, so the first ball drawn already uses
        // the saved scale.
        BolaPatch.Escala = EscalaDaBola.Value;

        IdiomaDoPainel = Config.Bind(
            "Painel",
            "Idioma",
            Idioma.Jogo,
            "Idioma dos textos do painel. Jogo = português com o jogo em português, " +
            "inglês nos outros idiomas. Os botões EN e PT da barra de título gravam " +
            "Portugues ou Ingles aqui.");
        // Textos starts with the configured language; the panel's EN and PT buttons change both
        // this entry and Textos.
        Textos.Escolhido = IdiomaDoPainel.Value;

        // Os presets vivem em uma pasta do proprio mod, ao lado do dll.
        Store = new AjusteStore(ResolverPastaDePresets());

        // Both types must be registered before AddComponent; on failure Load returns, so no
        // components are added and no patches are applied.
        try
        {
            ClassInjector.RegisterTypeInIl2Cpp<TacticalCamOverride>();
            ClassInjector.RegisterTypeInIl2Cpp<TacticalCamPanel>();
        }
        catch (Exception e)
        {
            Log.LogError($"Falha ao registrar os componentes no Il2Cpp, plugin desativado: {e}");
            return;
        }

        AddComponent<TacticalCamOverride>();

        // The panel starts hidden, and Instancia is the object that Alternar toggles.
        TacticalCamPanel.Instancia = AddComponent<TacticalCamPanel>();
        TacticalCamPanel.Instancia.enabled = false;

        // One Harmony instance, identified by the plugin Guid, applies every patch group below.
        var harmony = new Harmony(Guid);
        try
        {
            harmony.PatchAll(typeof(BillboardsPatch));
            Log.LogInfo("Patch dos nomes dos jogadores aplicado.");
        }
        catch (Exception e)
        {
            Log.LogWarning($"Não foi possível aplicar o patch dos nomes dos jogadores: {e.Message}");
        }

        try
        {
            harmony.PatchAll(typeof(BolaPatch));
            Log.LogInfo($"Patch do tamanho da bola aplicado. Escala: {EscalaDaBola.Value}");
        }
        catch (Exception e)
        {
            Log.LogWarning($"Não foi possível aplicar o patch do tamanho da bola: {e.Message}");
        }

        // Transmissão Tática: lance tático dentro da câmera de transmissão.
        // Cada patch pode falhar sozinho sem derrubar os outros.
        foreach (var patch in new[]
        {
            typeof(TransmissaoTaticaAoIniciar),
            typeof(TransmissaoTaticaNaTroca),
            typeof(TransmissaoTaticaNome),
        })
        {
            try
            {
                // A failure here is logged with the patch type's name, and the loop goes on with
                // the next type.
                harmony.PatchAll(patch);
            }
            catch (Exception e)
            {
                Log.LogWarning($"Transmissão Tática: patch {patch.Name} não aplicado: {e.Message}");
            }
        }

        Log.LogInfo($"TacticalCam carregado. Painel na tecla {TeclaPainel.Value}.");
    }

    // Os presets ficam na pasta "presets" ao lado do dll do mod. Se o local do
    // dll nao puder ser lido, usa a pasta TacticalCam dentro de plugins.
    private static string ResolverPastaDePresets()
    {
        string pastaDoMod = null;
        try
        {
            // Reading the location can fail or yield an empty string; both cases fall through to
            // the plugins-folder path.
            var dll = typeof(TacticalCamPlugin).Assembly.Location;
            if (!string.IsNullOrEmpty(dll))
            {
                pastaDoMod = System.IO.Path.GetDirectoryName(dll);
            }
        }
        catch
        {
        }

        if (string.IsNullOrEmpty(pastaDoMod))
        {
            pastaDoMod = System.IO.Path.Combine(Paths.PluginPath, "TacticalCam");
        }

        // Either way the presets live in a "presets" subfolder of the chosen folder.
        return System.IO.Path.Combine(pastaDoMod, "presets");
    }
}
