/*
 * Serializable record of a login session: its numeric id and guid, creation and optional end time,
 * origin address, machine name and operating-system user, the user id and a status from the nested
 * SituacaoSessao enum.
 */
using System;
using System.ComponentModel;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class SisSessao
    {
        public Boolean Marcado { get; set; }
        public Int64 Id { get; set; }
        public String Guid { get; set; }
        public DateTime Criacao { get; set; }
        public DateTime? Final { get; set; }
        public String IpOrigem { get; set; }
        public String MacOrigem { get; set; }
        public String NomeMaquinaOrigem { get; set; }
        public String UsuarioSoOrigem { get; set; }
        public Int64 IdUsuario { get; set; }

        // VIRTUAIS
        public String Usuario { get; set; }

        /// <summary>
        /// Backed by long; numbering starts at 1 and counts up in declaration order, so
        /// SenhaInvalida is 1, Ativa 8 and Encerrada 11. No member equals 0, so a default Situacao
        /// matches no named member, and inserting or reordering members shifts the numbers of every
        /// member after them. The Description attributes carry the readable labels.
        /// </summary>
        public enum SituacaoSessao : long
        {
            [Description("Senha inválida")]
            SenhaInvalida = 1,
            [Description("Token inválido")]
            TokenInvalido,
            [Description("Usuário bloqueado")]
            UsuarioBloqueado,
            [Description("Usuário inativo")]
            UsuarioInativo,
            [Description("Usuário bloqueado por tentativa de senha errada")]
            UsuarioBloqueadoTentativaSenha,
            [Description("Dia/Horário não permitido")]
            DataNegada,
            [Description("Rede não permitida")]
            RedeNegada,
            [Description("Ativa")]
            Ativa,
            [Description("Expirada")]
            Expirada,
            [Description("Invalidada")]
            Invalidada,
            [Description("Encerrada")]
            Encerrada
        }

        public SituacaoSessao Situacao { get; set; }
    }
}
