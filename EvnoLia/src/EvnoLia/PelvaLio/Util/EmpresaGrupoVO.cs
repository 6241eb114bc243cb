/*
 * Serializable record of one company inside a group listing: its id, code and name, who included
 * it and when, and a Removido flag.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class EmpresaGrupoVO
    {
        private long idEmpresa;
        private string codigo;
        private string nome;
        private string usuarioInclusao;
        /// <summary>
        /// Not nullable, unlike DataAlteracao in GrupoEmpresaVO, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime dataInclusao;
        /// <summary>
        /// Defaults to false; the class only stores the flag and does not drop the record itself.
        /// </summary>
        private bool removido;
        
        public long IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }
        
        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }
        
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public string UsuarioInclusao
        {
            get { return usuarioInclusao; }
            set { usuarioInclusao = value; }
        }
        
        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }
        
        public bool Removido
        {
            get { return removido; }
            set { removido = value; }
        }
    }
}
