/*
 * Serializable record of an extra feature of a program: its id, name, required permission level,
 * validity window and who created or last changed it and when. The permission is stored once as a
 * TipoPermissaoPrograma and exposed both as that enum and as a long. ToString joins the id, name
 * and enum name into one label.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
	public class FuncionalidadeExtraPrograma
    {
        private long idFuncionalidadeExtra;
        private string denominacao;
        private TipoPermissaoPrograma permissao;
        private DateTime inicioValidade;
        private DateTime fimValidade;
        private string usuarioInclusao;
        private string usuarioAlteracao;
        /// <summary>
        /// Creation and change timestamps are nullable, unlike InicioValidade and FimValidade,
        /// which read as DateTime.MinValue when never set.
        /// </summary>
        private Nullable<DateTime> dataInclusao;
        private Nullable<DateTime> dataAlteracao;

        public long IdFuncionalidadeExtra
        {
            get { return idFuncionalidadeExtra; }
            set { idFuncionalidadeExtra = value; }
        }

        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }

        public TipoPermissaoPrograma PermissaoEnum
        {
            get { return permissao; }
            set { permissao = value; }
        }
        
        
        /// <summary>
        /// Same storage as PermissaoEnum seen as a number; the cast accepts any long, even one with
        /// no named member, and ToString then shows digits instead of a name.
        /// </summary>
        public long Permissao
        {
            get { return (long)permissao; }
            set { permissao = (TipoPermissaoPrograma)value; }
        }

        public DateTime InicioValidade      
        {
            get { return inicioValidade; }
            set { inicioValidade = value; }
        }

        public DateTime FimValidade
        {
            get { return fimValidade; }
            set { fimValidade = value; }
        }

        public string UsuarioInclusao
        {
            get { return usuarioInclusao; }
            set { usuarioInclusao = value; }
        }

        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }

        public Nullable<DateTime> DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }

        public Nullable<DateTime> DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }

        #region ToString

        /// <summary>
        /// Produces "[id] - name - permission": id 7, name "Exportar" and permission Nenhuma give
        /// "[7] - Exportar - Nenhuma"; a null name leaves an empty gap between the dashes.
        /// </summary>
        public override string ToString()
        {
            return "[" + idFuncionalidadeExtra.ToString() + "] - " + denominacao + " - " + PermissaoEnum.ToString();
        }

        #endregion
    }
}
