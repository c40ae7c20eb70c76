/*
 * The store's rules that the preset jobs rest on: the choice between the stadium's preset, the
 * camera's default and a neutral adjustment, and its error paths.
 */
using System;
using System.IO;
using TacticalCam;
using Xunit;

namespace TacticalCam.Tests;

public sealed class AjusteStoreTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder name; nothing is
    /// created here, which lets the failure test put a file at this path.
    /// </summary>
    private readonly string _pasta = Path.Combine(Path.GetTempPath(), "presets-" + Guid.NewGuid().ToString("N"));

    [Fact]
    public void Resolver_PrefereOEstadioDepoisOPadraoDaCameraDepoisONeutro()
    {
        var store = new AjusteStore(_pasta);
        // With nothing saved the neutral adjustment comes back; excecao is true only when the
        // stadium's own preset was chosen, as the assertions below show.
        Assert.True(store.Resolver(TipoDeCamera.Tatica, 7, out var excecao).EstaZerado);
        Assert.False(excecao);

        Assert.True(store.SalvarGlobal(TipoDeCamera.Tatica, new Ajuste { AlturaM = 3f }));
        Assert.True(store.SalvarEstadio(TipoDeCamera.Tatica, 7, new Ajuste { AlturaM = 5.5f, Suavidade = 2f }));
        var doEstadio = store.Resolver(TipoDeCamera.Tatica, 7, out excecao);
        Assert.True(excecao);
        Assert.Equal(5.5f, doEstadio.AlturaM);
        Assert.Equal(2f, doEstadio.Suavidade);
        // Stadium 8 has no preset of its own, so the camera's default height, 3, is used.
        Assert.Equal(3f, store.Resolver(TipoDeCamera.Tatica, 8, out excecao).AlturaM);
        Assert.False(excecao);
        // With no stadium known, resolution goes straight to the camera's default.
        Assert.Equal(3f, store.Resolver(TipoDeCamera.Tatica, null, out _).AlturaM);
        // Presets are kept per camera type: the broadcast camera has nothing saved, so it stays
        // neutral even for stadium 7.
        Assert.True(store.Resolver(TipoDeCamera.Transmissao, 7, out _).EstaZerado);
        Assert.Null(store.UltimoErro);
    }

    [Fact]
    public void Resolver_ArquivoDanificadoCaiNaProximaEscolhaEDizOErro()
    {
        var store = new AjusteStore(_pasta);
        store.SalvarGlobal(TipoDeCamera.Tatica, new Ajuste { AlturaM = 3f });
        store.SalvarEstadio(TipoDeCamera.Tatica, 7, new Ajuste { AlturaM = 5f });
        // This overwrites the stadium preset, whose file is named after the camera type and
        // stadium number, with a value that cannot be read as a number.
        File.WriteAllText(Path.Combine(_pasta, "Tatica.estadio-7.txt"), "AlturaM=abc");

        // The damaged stadium file is skipped in favour of the default, 3, and UltimoErro names
        // the file that failed.
        Assert.Equal(3f, store.Resolver(TipoDeCamera.Tatica, 7, out var excecao).AlturaM);
        Assert.False(excecao);
        Assert.Contains("Tatica.estadio-7.txt", store.UltimoErro);

        File.WriteAllText(Path.Combine(_pasta, "Tatica.txt"), "AlturaM=1");
        // The store rejects this content, as the asserted result shows: the default is skipped too
        // and the neutral adjustment comes back, with the error now naming Tatica.txt.
        Assert.True(store.Resolver(TipoDeCamera.Tatica, null, out _).EstaZerado);
        Assert.Contains("Tatica.txt", store.UltimoErro);
    }

    [Fact]
    public void Salvar_FalhaDevolveFalsoENomeiaOArquivo()
    {
        // A file where the folder should be makes the save fail, so SalvarEstadio returns false
        // instead of throwing.
        File.WriteAllText(_pasta, "um arquivo no lugar da pasta");
        var store = new AjusteStore(_pasta);
        Assert.False(store.SalvarEstadio(TipoDeCamera.Transmissao, 4, new Ajuste()));
        Assert.Contains("Transmissao.estadio-4.txt", store.UltimoErro);
        File.Delete(_pasta);
    }
}
