/*
 * The host for the job tests: loads the plugin once per test process, as BepInEx would, in a
 * scratch game folder whose cfg already holds a panel key (F4) and with an update catalog holding
 * a newer version, then builds the stand-in match and opens the panel once to see where it
 * starts. The helpers act as a user does: keys, clicks and drags on the labels the panel drew.
 */
using System;
using System.IO;
using System.Linq;
using FM.Match;
using TacticalCam;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace TacticalCam.Tests;

[CollectionDefinition("Jogo")]
public sealed class ColecaoDoJogo : ICollectionFixture<Jogo>
{
}

public sealed class Jogo
{
    public const float LarguraDoTrilho = 340f;

    public Jogo()
    {
        Pasta = Path.Combine(Path.GetTempPath(), "tacticalcam-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(Pasta, "BepInEx", "config"));
        File.WriteAllText(Cfg, "[Controles]\nTeclaPainel = F4\n");
        var versao = Directory.CreateDirectory(Path.Combine(Pasta, "catalogo", "TacticalCam.FM27", "9.9.9"));
        File.WriteAllText(Path.Combine(versao.FullName, "TacticalCam.dll"), "build");
        Environment.SetEnvironmentVariable("FMACTIONLINK_CATALOG", Path.Combine(Pasta, "catalogo"));
        Environment.CurrentDirectory = Pasta;
        if (Directory.Exists(Presets)) Directory.Delete(Presets, true);

        Console.SetOut(Log);
        new TacticalCamPlugin().Load();
        LogDoLoad = Log.ToString();
        CfgDoLoad = File.ReadAllText(Cfg);
        PainelVisivelNoLoad = TacticalCamPanel.Instancia.enabled;

        Partida = StandInMatch.Build(1);
        Tecla(Key.F4);
        TituloInicial = GUI.Labels[0].area;
        Tecla(Key.F4);
    }

    public string Pasta { get; }
    public string Cfg => Path.Combine(Pasta, "BepInEx", "config", "com.torverel.fm26.tacticalcam.cfg");
    public string Presets => Path.Combine(Path.GetDirectoryName(typeof(TacticalCamPlugin).Assembly.Location), "presets");
    public StringWriter Log { get; } = new();
    public string LogDoLoad { get; }
    public string CfgDoLoad { get; }
    public bool PainelVisivelNoLoad { get; }
    public Rect TituloInicial { get; }
    public StandInMatch Partida { get; }

    // Camera tatica, ajuste zerado, estadio 1 e painel aberto, como um usuario comecaria.
    public void Preparar()
    {
        Partida.Director.StartMode(FM.Match.Camera.MatchCameraMode.Tactical);
        Quadros(1);
        if (TacticalCamOverride.EstadioAtual != 1) Partida.LoadStadium(1);
        Quadros(1);
        TacticalCamPlugin.Atual.Zerar();
        if (!TacticalCamPanel.Instancia.enabled) Tecla(Key.F4);
        Quadros(1);
    }

    public void Quadros(int n)
    {
        for (var i = 0; i < n; i++) EngineLoop.RunFrame();
    }

    public void Tecla(Key tecla)
    {
        Keyboard.current.Press(tecla);
        Quadros(1);
    }

    public Rect Rotulo(string texto) => GUI.Labels.First(l => l.text == texto).area;

    public bool Desenhado(string texto) => GUI.Labels.Any(l => l.text == texto);

    public void Mouse(EventType tipo, float x, float y, int cliques = 1) =>
        EngineLoop.Queue(new UnityEngine.Event { type = tipo, mousePosition = new Vector2(x, y), clickCount = cliques });

    public void Clicar(float x, float y, int cliques = 1)
    {
        Mouse(EventType.MouseDown, x, y, cliques);
        Mouse(EventType.MouseUp, x, y);
        Quadros(1);
    }

    // Clique no trilho do slider sob o rotulo, na fracao dada do intervalo; um quadro depois
    // o valor ja foi renderizado.
    public void Slider(string rotulo, float fracao, int cliques = 1)
    {
        var r = Rotulo(rotulo);
        Clicar(r.x + fracao * LarguraDoTrilho, r.y + 26f, cliques);
        Quadros(1);
    }

    public void Botao(string rotulo)
    {
        var r = Rotulo(rotulo);
        Clicar(r.x + 20f, r.y + 4f);
    }

    public static void Perto(float esperado, float valor) => Assert.InRange(valor, esperado - 1e-3f, esperado + 1e-3f);

    public static void Perto(Vector3 esperado, Vector3 valor)
    {
        Perto(esperado.x, valor.x);
        Perto(esperado.y, valor.y);
        Perto(esperado.z, valor.z);
    }
}
