/*
 * Holds a company record: numeric id, code, name, the id of its head company, an active marker
 * kept as a string, audit users and dates, and its parameter classes. Every property is a plain
 * get/set over its field, with no checks.
 */
using System;
using System.Collections.Generic;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class EmpresaVO
    {

        private long idEmpresa;
        private string codigo;
        private string nome;
        /// <summary>
        /// A plain id rather than an EmpresaVO reference; it is 0 when never set.
        /// </summary>
        private long idEmpresaMatriz;
        /// <summary>
        /// Kept as a string rather than a bool, and no value is checked here.
        /// </summary>
        private string registroAtivo;
        private string usuarioInclusao;
        /// <summary>
        /// The inclusion date is not nullable and reads DateTime.MinValue when unset, while the
        /// change date below is nullable and reads null when unset.
        /// </summary>
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        private DateTime? dataAlteracao;
        /// <summary>
        /// Starts null, so a list must be assigned before anything is added to it.
        /// </summary>
        private IList<ClasseParametroVO> classeParametro;

        public long IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                idEmpresa = value;
            }
        }

        public string Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                codigo = value;
            }
        }

        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                nome = value;
            }
        }

        public long IdEmpresaMatriz
        {
            get
            {
                return idEmpresaMatriz;
            }
            set
            {
                idEmpresaMatriz = value;
            }
        }

        public string RegistroAtivo
        {
            get
            {
                return registroAtivo;
            }
            set
            {
                registroAtivo = value;
            }
        }

        public string UsuarioInclusao
        {
            get
            {
                return usuarioInclusao;
            }
            set
            {
                usuarioInclusao = value;
            }
        }

        public DateTime DataInclusao
        {
            get
            {
                return dataInclusao;
            }
            set
            {
                dataInclusao = value;
            }
        }

        public string UsuarioAlteracao
        {
            get
            {
                return usuarioAlteracao;
            }
            set
            {
                usuarioAlteracao = value;
            }
        }

        public DateTime? DataAlteracao
        {
            get
            {
                return dataAlteracao;
            }
            set
            {
                dataAlteracao = value;
            }
        }

        public IList<ClasseParametroVO> ClasseParametro
        {
            get
            {
                return this.classeParametro;
            }
            set
            {
                this.classeParametro = value;
            }
        }

        /// <summary>
        /// Example: Codigo "01" and Nome "Matriz" give "01-Matriz"; a null part becomes empty, so a
        /// missing name gives "01-".
        /// </summary>
        public override string ToString()
        {
            return this.Codigo+"-"+this.Nome;
        }
    }
}
