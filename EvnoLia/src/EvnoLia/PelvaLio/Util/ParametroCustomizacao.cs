using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ParametroCustomizacao
    {
        /// <summary>
        /// Initialized so IdParametro is not null unless null is set explicitly.
        /// </summary>
        private string idParametro = string.Empty;
        private string nome; // Nome do parâmetro.
        private string descricao; // Descrição do parâmetro.
        private long tipoParametro; // Se o parâmetro é interno (1) ou externo(2).
        private long idClasseParametro; // Classe a qual o parâmetro pertence.
        private string classe; // Nome da classe do parâmetros da classe Generics.
        private TipoValorParametro tipoValor; // Tipo do valor do parâmetro.
        /// <summary>
        /// Tamanho, ValorMinimo and ValorMaximo are only stored; no setter here checks a value
        /// against them.
        /// </summary>
        private int tamanho; // Tamanho do campo (caso seja alfanumérico ou numérico).
        private decimal valorMinimo; // Valor minimo (caso seja numérico).
        private decimal valorMaximo; // Valor máximo (caso seja numérico).
        private string idListaValor; // Id da Lista de valores
        private bool obrigatorio; // Se o parâmetro é obrigatório.
        private bool editavel; // Se o parâmetro pode ser alterado pelo usuário.
        /// <summary>
        /// Defaults to true, unlike the other flags, so a new parameter counts as deletable until
        /// this is cleared.
        /// </summary>
        private bool excluir = true; // Se o parâmetro pode ser excluido
        private long agrupamento; // Se tem que ter agrupamento de linha e qual é
        private long ordemApresentacao; // Ordem a qual o parâmetro será apresentado na tela de Parâmetros.
        private string valorAlfaNumerico; // Valor alfanumérico
        private decimal valorNumerico; // Valor númerico
        private DateTime? valorDataHora; // Valor datahora.
        private string valorGlobal; // Valor em String para leitura de qualquer tipo de campo.
        private EspecieValorParametro especieValor; // Espécie do valor do parâmetro.
        private string sisUsuarioAlteracao;
        private DateTime? sisDataAlteracao;
        private bool alterado;

        public string IdParametro
        {
            get { return idParametro; }
            set { idParametro = value; }
        }

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        public long TipoParametro
        {
            get { return tipoParametro; }
            set { tipoParametro = value; }
        }
		
		public long IdClasseParametro
        {
            get { return idClasseParametro; }
            set { idClasseParametro = value; }
        }
        
        public string Classe
        {
            get { return classe; }
            set { classe = value; }
        }

        public TipoValorParametro TipoValor
        {
            get { return tipoValor; }
            set { tipoValor = value; }
        }

        public int Tamanho
        {
            get { return tamanho; }
            set { tamanho = value; }
        }

        public decimal ValorMinimo
        {
            get { return valorMinimo; }
            set { valorMinimo = value; }
        }

        public decimal ValorMaximo
        {
            get { return valorMaximo; }
            set { valorMaximo = value; }
        }
		
		public string IdListaValor
        {
            get { return idListaValor; }
            set { idListaValor = value; }
        }

        public bool Obrigatorio
        {
            get { return obrigatorio; }
            set { obrigatorio = value; }
        }

        public bool Editavel
        {
            get { return editavel; }
            set { editavel = value; }
        }

        public long Agrupamento
        {
            get { return agrupamento; }
            set { agrupamento = value; }
        }

        public long OrdemApresentacao
        {
            get { return ordemApresentacao; }
            set { ordemApresentacao = value; }
        }

        public string ValorAlfaNumerico
        {
            get { return valorAlfaNumerico; }
            set { valorAlfaNumerico = value; }
        }

        public decimal ValorNumerico
        {
            get { return valorNumerico; }
            set { valorNumerico = value; }
        }

        public DateTime? ValorDataHora
        {
            get { return valorDataHora; }
            set { valorDataHora = value; }
        }

        /// <summary>
        /// Kept apart from ValorBinario; neither setter updates the other.
        /// </summary>
        public string BytesValorBinario { get; set; }

        public byte[] ValorBinario { get; set; }

        /// <summary>
        /// Not derived from ValorAlfaNumerico, ValorNumerico or ValorDataHora; it changes only when
        /// set directly.
        /// </summary>
        public string ValorGlobal
        {
            get { return valorGlobal; }
            set { valorGlobal = value; }
        }

        public EspecieValorParametro EspecieValor
        {
            get { return especieValor; }
            set { especieValor = value; }
        }
		
		public string SisUsuarioAlteracao
        {
            get { return sisUsuarioAlteracao; }
            set { sisUsuarioAlteracao = value; }
        }

        public long IdUsuario { get; set; }

        public DateTime? SisDataAlteracao
        {
            get { return sisDataAlteracao; }
            set { sisDataAlteracao = value; }
        }

        public bool Excluir
        {
            get { return excluir; }
            set { excluir = value; }
        }

        /// <summary>
        /// Defaults to false, unlike Excluir, which starts true.
        /// </summary>
        public bool ExcluirEmpresas { get; set; }

        /// <summary>
        /// No setter in this class raises this flag; code that edits a value must set it.
        /// </summary>
        public bool Alterado
        {
            get { return alterado; }
            set { alterado = value; }
        }

        /// <summary>
        /// Each explicit conversion reads only its own field, whatever TipoValor says; (decimal)p
        /// gives 0 for a parameter whose ValorNumerico was never set. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public static explicit operator decimal(ParametroCustomizacao arg)
        {
            return arg.ValorNumerico;
        }

        public static explicit operator string(ParametroCustomizacao arg)
        {
            return arg.ValorAlfaNumerico;
        }

        /// <summary>
        /// Returns null when ValorDataHora was never set.
        /// </summary>
        public static explicit operator DateTime?(ParametroCustomizacao arg)
        {
            return arg.ValorDataHora;
        }

        /// <summary>
        /// Returns Nome, which is null until set.
        /// </summary>
        public override string ToString()
        {
            return Nome;
        }
    }
}
