/*
 * Plain data types for installation data. DadosInstalacaoAdaptiveGO groups the installation
 * settings, the version chosen on screen and the terminal servers, and the settings carry the list
 * of offered versions. VersaoAutomatica and LabelDecimal are the only members that compute
 * anything. A delegate for progress text and an ok/text result pair sit alongside these types.
 */
using System.Linq;

namespace Adaptive.Launcher
{
    public delegate void DelegateProgressoInstalacao(string mensagem);

    public class RetornoAGO
    {
        public bool Ok { get; set; }
        public string Retorno { get; set; }
    }

    public class DadosInstalacaoAdaptiveGO
    {
        public DadosInstalacao DadosInstalacao { get; set; }
        /// <summary>
        /// Set by the Frente de Caixa panel from its version combo. It is null while nothing is
        /// selected.
        /// </summary>
        public VersaoFrenteCaixa VersaoSelecionada { get; set; }
        /// <summary>
        /// May be null; the panel treats null as an empty list.
        /// </summary>
        public ServidorTerminal[] lista_servidor_terminal { get; set; }
    }

    public class DadosInstalacao
    {
        public bool atualizacao_fc_habilitada { get; set; }
        public bool[] DiasSemanaAtualizacao { get; set; }
        public bool[] HoraAtualizacao { get; set; }
        public string url_sincronizador { get; set; }
        public VersaoFrenteCaixa[] versoes { get; set; }

        /// <summary>
        /// A versão marcada para a atualização automática, ou null quando nenhuma está.
        /// </summary>
        public VersaoFrenteCaixa VersaoAutomatica()
        {
            // If several versions are flagged, the first in array order wins. The method returns
            // null when versoes is null or when no version carries the flag.
            return versoes?.FirstOrDefault(v => v.atualizacao_automatica);
        }
    }

    public class VersaoFrenteCaixa
    {
        public string label { get; set; }
        public string url_atualizacao_frentecaixa { get; set; }
        public bool atualizacao_automatica { get; set; }
        public Dependencia[] compatibilidade_produtos_pdv { get; set; }

        /// <summary>
        /// O label sem os pontos, como número: "2.19.09" vale 21909.
        /// </summary>
        public decimal LabelDecimal
        {
            // Only digit characters survive, and leading zeros are dropped in parsing: "1.02.3"
            // gives "1023", which is 1023. A label with no digits leaves an empty string, and
            // decimal.Parse throws a FormatException on it. Comparing these numbers follows
            // version order only when each segment has the same number of digits in every label.
            get { return decimal.Parse(new string(label.Where(char.IsDigit).ToArray())); }
        }
    }

    public class ServidorTerminal
    {
        public string guid_servidor_terminal { get; set; }
        public string descricao { get; set; }
        public string sincronizador_assicrono_habilitado { get; set; }
    }

    public class DadosInstalacaoRetaguarda
    {
        public string dominio { get; set; }
        public int porta { get; set; }
        public string chave { get; set; }
        public string alias_rz { get; set; }
        public string label { get; set; }
    }

    public class UrlRetaguarda
    {
        public bool atualizacao_em_andamento { get; set; }
        public string url_instaladores { get; set; }
    }
}
