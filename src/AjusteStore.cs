/*
 * The presets on disk: one small text file per camera (the default) and one per camera and
 * stadium (the stadium's exception), each holding the seven values of an Ajuste in invariant
 * culture. Resolver prefers the stadium's file, then the default, then a neutral adjustment; a
 * file that can't be read falls through to the next choice. UltimoErro is null after an
 * operation that went well, else it names the file and the cause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TacticalCam;

internal sealed class AjusteStore
{
    private readonly string _pasta;

    public AjusteStore(string pasta)
    {
        _pasta = pasta;
    }

    public string UltimoErro { get; private set; }

    public bool SalvarGlobal(TipoDeCamera camera, Ajuste ajuste) => Salvar(Arquivo(camera, null), ajuste);

    public bool SalvarEstadio(TipoDeCamera camera, int estadio, Ajuste ajuste) => Salvar(Arquivo(camera, estadio), ajuste);

    // Devolve um Ajuste novo: o do estadio (excecao), o padrao da camera, ou um neutro.
    public Ajuste Resolver(TipoDeCamera camera, int? estadio, out bool excecao)
    {
        UltimoErro = null;
        var doEstadio = estadio == null ? null : Ler(Arquivo(camera, estadio));
        excecao = doEstadio != null;
        return doEstadio ?? Ler(Arquivo(camera, null)) ?? new Ajuste();
    }

    // Ex.: Tatica.txt e Tatica.estadio-7.txt.
    private string Arquivo(TipoDeCamera camera, int? estadio) =>
        Path.Combine(_pasta, estadio == null ? $"{camera}.txt" : $"{camera}.estadio-{estadio}.txt");

    private bool Salvar(string arquivo, Ajuste a)
    {
        try
        {
            Directory.CreateDirectory(_pasta);
            File.WriteAllLines(arquivo, new[]
            {
                Linha("AlturaM", a.AlturaM),
                Linha("RecuoM", a.RecuoM),
                Linha("InclinacaoGraus", a.InclinacaoGraus),
                Linha("GiroGraus", a.GiroGraus),
                Linha("FovGraus", a.FovGraus),
                Linha("ZoomAutomatico", a.ZoomAutomatico),
                Linha("Suavidade", a.Suavidade),
            });
            UltimoErro = null;
            return true;
        }
        catch (Exception e)
        {
            UltimoErro = $"Falha ao gravar {arquivo}: {e.Message}";
            return false;
        }
    }

    private static string Linha(string nome, float valor) => nome + "=" + valor.ToString("R", CultureInfo.InvariantCulture);

    // Null quando o arquivo nao existe ou nao pode ser lido; neste caso UltimoErro diz por que.
    private Ajuste Ler(string arquivo)
    {
        if (!File.Exists(arquivo)) return null;
        try
        {
            var valores = new Dictionary<string, float>();
            foreach (var linha in File.ReadAllLines(arquivo))
            {
                if (linha.Trim().Length == 0) continue;
                var partes = linha.Split('=');
                if (partes.Length != 2 || !float.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var valor))
                    throw new FormatException($"linha inválida '{linha}'");
                valores[partes[0].Trim()] = valor;
            }
            return new Ajuste
            {
                AlturaM = valores["AlturaM"],
                RecuoM = valores["RecuoM"],
                InclinacaoGraus = valores["InclinacaoGraus"],
                GiroGraus = valores["GiroGraus"],
                FovGraus = valores["FovGraus"],
                ZoomAutomatico = valores["ZoomAutomatico"],
                Suavidade = valores["Suavidade"],
            };
        }
        catch (Exception e)
        {
            UltimoErro = $"Preset ilegível {arquivo}: {e.Message}";
            return null;
        }
    }
}
