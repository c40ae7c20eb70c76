/*
 * The camera adjustment that the panel edits and the override applies: five offsets over the pose
 * the game left (0 = unchanged) and two multipliers of the broadcast camera's own automation
 * (1 = unchanged). Also the kind of camera that an adjustment belongs to.
 */
using System.Globalization;

namespace TacticalCam;

// A camera que o override classifica e o painel ajusta.
internal enum TipoDeCamera
{
    Nenhuma,
    Tatica,
    Transmissao,
}

internal sealed class Ajuste
{
    public float AlturaM { get; set; }
    public float RecuoM { get; set; }
    public float InclinacaoGraus { get; set; }
    public float GiroGraus { get; set; }
    public float FovGraus { get; set; }

    // Fracao do zoom automatico do jogo e multiplicador do amortecimento; 1 = como o jogo faz.
    public float ZoomAutomatico { get; set; } = 1f;
    public float Suavidade { get; set; } = 1f;

    // Sem deslocamento nenhum, a pose fica como o jogo deixou.
    public bool EstaZerado =>
        AlturaM == 0f && RecuoM == 0f && InclinacaoGraus == 0f && GiroGraus == 0f && FovGraus == 0f;

    public void CopiarDe(Ajuste outro)
    {
        AlturaM = outro.AlturaM;
        RecuoM = outro.RecuoM;
        InclinacaoGraus = outro.InclinacaoGraus;
        GiroGraus = outro.GiroGraus;
        FovGraus = outro.FovGraus;
        ZoomAutomatico = outro.ZoomAutomatico;
        Suavidade = outro.Suavidade;
    }

    public void Zerar() => CopiarDe(new Ajuste());

    public override string ToString() => string.Format(
        CultureInfo.InvariantCulture,
        "alt {0} rec {1} inc {2} giro {3} fov {4} zoom {5} suav {6}",
        AlturaM, RecuoM, InclinacaoGraus, GiroGraus, FovGraus, ZoomAutomatico, Suavidade);
}
