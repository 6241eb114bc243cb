/*
 * Describes one customisation parameter. It holds identity, type and class ids, display and
 * validation settings (size, minimum, maximum, value list, required, editable), and a current
 * value in three typed slots: alphanumeric, numeric and date/time. Explicit casts to decimal,
 * string and DateTime? each read one slot, so the calling code picks the slot that fits TipoValor.
 * An Excluir flag, true by default, travels with the record. Nothing in the class checks values
 * against the limits or keeps the slots consistent.
 */
using System;
using EvnoLia.PelvaLio.Util;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class ParametroCustomizacao
    {
        private string idParametro;
        private string nome;
        private string descricao;
        /// <summary>
        /// A plain long, separate from the TipoValorParametro enum held in tipoValor.
        /// </summary>
        private long tipoParametro;
        private long idClasseParametro;
        private TipoValorParametro tipoValor;
        private long tamanho;
        /// <summary>
        /// Both limits are only stored and default to 0 when unset; ValorNumerico is never compared
        /// with them here.
        /// </summary>
        private decimal valorMinimo;
        private decimal valorMaximo;
        private string idListaValor;
        private bool obrigatorio;
        private bool editavel;
        private long agrupamento;
        private long ordemApresentacao;
        /// <summary>
        /// The three value fields are independent: setting one leaves the others unchanged, at
        /// their defaults of null, 0 and null.
        /// </summary>
        private string valorAlfaNumerico;
        private decimal valorNumerico;
        private DateTime? valorDataHora;
        private EspecieValorParametro especieValor;
        private string sisUsuarioAlteracao;
        /// <summary>
        /// Only change audit is kept here; the class has no inclusion user or date, unlike
        /// EmpresaVO.
        /// </summary>
        private DateTime? sisDataAlteracao;

        public string IdParametro
        {
            get
            {
                return idParametro;
            }
            set
            {
                idParametro = value;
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

        public string Descricao
        {
            get
            {
                return descricao;
            }
            set
            {
                descricao = value;
            }
        }

        public long TipoParametro
        {
            get
            {
                return tipoParametro;
            }
            set
            {
                tipoParametro = value;
            }
        }

        public long IdClasseParametro
        {
            get
            {
                return idClasseParametro;
            }
            set
            {
                idClasseParametro = value;
            }
        }

        public TipoValorParametro TipoValor
        {
            get
            {
                return tipoValor;
            }
            set
            {
                tipoValor = value;
            }
        }

        public long Tamanho
        {
            get
            {
                return tamanho;
            }
            set
            {
                tamanho = value;
            }
        }

        public decimal ValorMinimo
        {
            get
            {
                return valorMinimo;
            }
            set
            {
                valorMinimo = value;
            }
        }

        public decimal ValorMaximo
        {
            get
            {
                return valorMaximo;
            }
            set
            {
                valorMaximo = value;
            }
        }

        public string IdListaValor
        {
            get
            {
                return idListaValor;
            }
            set
            {
                idListaValor = value;
            }
        }

        public bool Obrigatorio
        {
            get
            {
                return obrigatorio;
            }
            set
            {
                obrigatorio = value;
            }
        }

        public bool Editavel
        {
            get
            {
                return editavel;
            }
            set
            {
                editavel = value;
            }
        }

        public long Agrupamento
        {
            get
            {
                return agrupamento;
            }
            set
            {
                agrupamento = value;
            }
        }

        public long OrdemApresentacao
        {
            get
            {
                return ordemApresentacao;
            }
            set
            {
                ordemApresentacao = value;
            }
        }

        public string ValorAlfaNumerico
        {
            get
            {
                return valorAlfaNumerico;
            }
            set
            {
                valorAlfaNumerico = value;
            }
        }

        public decimal ValorNumerico
        {
            get
            {
                return valorNumerico;
            }
            set
            {
                valorNumerico = value;
            }
        }

        public DateTime? ValorDataHora
        {
            get
            {
                return valorDataHora;
            }
            set
            {
                valorDataHora = value;
            }
        }

        public EspecieValorParametro EspecieValor
        {
            get
            {
                return especieValor;
            }
            set
            {
                especieValor = value;
            }
        }

        public string SisUsuarioAlteracao
        {
            get
            {
                return sisUsuarioAlteracao;
            }
            set
            {
                sisUsuarioAlteracao = value;
            }
        }

        public DateTime? SisDataAlteracao
        {
            get
            {
                return sisDataAlteracao;
            }
            set
            {
                sisDataAlteracao = value;
            }
        }
        /// <summary>
        /// Backed by the field declared at the end of the class, which starts true, so a new
        /// instance reads Excluir as true until it is set false.
        /// </summary>
        public Boolean Excluir
        {
            get { return excluir; }
            set { excluir = value; }
        }
        /// <summary>
        /// (decimal)p returns p.ValorNumerico; a null argument throws NullReferenceException rather
        /// than giving 0.
        /// </summary>
        public static explicit operator decimal(ParametroCustomizacao arg)
        {
            return arg.ValorNumerico;
        }

        /// <summary>
        /// (string)p returns ValorAlfaNumerico, which may be null. Because the conversion is
        /// explicit, it applies only with a cast; string concatenation calls ToString and yields
        /// Nome instead.
        /// </summary>
        public static explicit operator string(ParametroCustomizacao arg)
        {
            return arg.ValorAlfaNumerico;
        }

        /// <summary>
        /// (DateTime?)p returns ValorDataHora unchanged, which is null when no date was set.
        /// </summary>
        public static explicit operator DateTime?(ParametroCustomizacao arg)
        {
            return arg.ValorDataHora;
        }
        /// <summary>
        /// Nome is what concatenation and any display that calls ToString show for the parameter.
        /// </summary>
        public override string ToString()
        {
            return Nome;
        }
        private bool excluir = true;
    }
}
