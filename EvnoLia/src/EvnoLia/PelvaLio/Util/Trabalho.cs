/*
 * Serializable job definition holding its title, description, flags, scheduling times, audit data
 * and lists of stages, schedules, executions and default alert users. LinhasDescricao cuts the
 * description into lines, and ObtemScriptsAssinatura concatenates the scripts of the enabled
 * stages and their sections into one tagged string in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvnoLia.PelvaLio.Util
{
    // TRABALHO
    [Serializable]
    public class Trabalho
    {
        public String IdTrabalho { get; set; }
        public String Titulo { get; set; }
        public String Descricao { get; set; }
        /// <summary>
        /// Rebuilt on every read, so edits to the returned list do not reach Descricao. Splits only
        /// on "\r\n" and keeps empty entries, so "a\r\n\r\nb" gives "a", "" and "b", a lone "\n"
        /// stays inside a line, and a null Descricao throws.
        /// </summary>
        public List<Descricao> LinhasDescricao {
            get {
                return Descricao.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(l => {
                    return new Descricao() {
                        Linha = l
                    };
                }).ToList();
            }
        }
        public Boolean Customizado { get; set; }
        public Boolean Habilitado { get; set; }
        public Boolean Interno { get; set; }
        public Boolean ExecucaoImediataSolicitada { get; set; }
        public DateTime? ProximaExecucao { get; set; }
        public Boolean EmExecucao { get; set; }
        public DateTime? UltimaExecucao { get; set; }
        public Int64 TempoHistorico { get; set; }
        public Int64 VersaoRegistro { get; set; }
        public String UsuarioInclusao { get; set; }
        public DateTime DataInclusao { get; set; }
        public String UsuarioAlteracao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public String Assinatura { get; set; }
        public Boolean ProgramaCriado { get; set; }

        // VIRTUAIS
        public IList<EtapaTrabalho> Etapas { get; set; }
        public IList<String> ListaIdEtapasExcluidas { get; set; }
        public IList<Agendamento> Agendamento { get; set; }
        public IList<String> ListaIdAgendamentosExcluidos { get; set; }
        public IList<ExecucaoTrabalho> Execucoes { get; set; }
        public IList<UsuarioAlerta> ListaUsuarioPadrao { get; set; }

        /// <summary>
        /// Agrupa os scripts das etapas da ordem correta.
        /// </summary>
        /// <returns></returns>
        public String ObtemScriptsAssinatura() {
            var sb = new System.Text.StringBuilder();
            // Deferred query that each loop below runs again; Etapas must not be null. Sorting by
            // IdEtapaTrabalho fixes the sequence regardless of list order, and sections are sorted
            // by IdSecaoAlerta the same way.
            var etapasHabilitadas = this.Etapas.Where(e => e.Habilitado).OrderBy(e => e.IdEtapaTrabalho);

            // Output is grouped by script kind, not by stage: all stage scripts first, then all
            // title searches, then all title formats, then for each stage its section search,
            // format and report-preparation scripts. With stages A and B this gives ETAPA_SCRIPT
            // A, B, ETAPA_BUSCA_TITULO A, B, ETAPA_FORMATA_TITULO A, B, then A's three section
            // blocks and B's; every item ends with "\r\n", and a null script leaves its tags
            // empty.
            foreach (var item in etapasHabilitadas.Select(e => "[ETAPA_SCRIPT]" + e.Script + "[/ETAPA_SCRIPT]").ToList()) {
                sb.Append(item + "\r\n");
            }
            foreach (var item in etapasHabilitadas.Select(e => "[ETAPA_BUSCA_TITULO]" + e.ScriptBuscaTitulo + "[/ETAPA_BUSCA_TITULO]").ToList()) {
                sb.Append(item + "\r\n");
            }
            foreach (var item in etapasHabilitadas.Select(e => "[ETAPA_FORMATA_TITULO]" + e.ScriptFormatacaoTitulo + "[/ETAPA_FORMATA_TITULO]").ToList()) {
                sb.Append(item + "\r\n");
            }

            foreach (var etapa in etapasHabilitadas.ToList()) {
                foreach (var item in etapa.Secoes.OrderBy(s => s.IdSecaoAlerta).Select(s => "[SECAO_SCRIPT]" + s.ScriptBusca + "[/SECAO_SCRIPT]").ToList()) {
                    sb.Append(item + "\r\n");
                }
                foreach (var item in etapa.Secoes.OrderBy(s => s.IdSecaoAlerta).Select(s => "[SECAO_FORMATA_SECAO]" + s.ScriptFormatacao + "[/SECAO_FORMATA_SECAO]").ToList()) {
                    sb.Append(item + "\r\n");
                }
                foreach (var item in etapa.Secoes.OrderBy(s => s.IdSecaoAlerta).Select(s => "[SECAO_PREPARACAO_RELATORIOS]" + s.ScriptPreparacaoRelatorios + "[/SECAO_PREPARACAO_RELATORIOS]").ToList()) {
                    sb.Append(item + "\r\n");
                }
            }

            return sb.ToString();
        }
    }
}
