using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Serializable saved filter for an entity; the constructor creates empty lists and a values
    /// dictionary, so these start non-null.
    /// </summary>
    [Serializable]
    public class FiltroEntidade
    {
        public FiltroEntidade()
        {
            this.IdFiltroEntidade = String.Empty;
            this.Parametros = new List<ParametroFiltro>();
            this.Condicoes = new List<CondicaoFiltro>();
            this.ValorParametros = new Dictionary<long, IDictionary<String, Object>>();
        }

        /// <summary>
        /// Id do filtro organizado.
        /// </summary>
        public String IdFiltroEntidade { get; set; }

        /// <summary>
        /// Id da entidade a que o filtro pertence.
        /// </summary>
        public String IdEntidade { get; set; }

        /// <summary>
        /// Título do filtro organizado, exibido para os usuários.
        /// </summary>
        public String Titulo { get; set; }

        /// <summary>
        /// Descrição do filtro organizado, exibido para os usuários.
        /// </summary>
        public String Descricao { get; set; }

        /// <summary>
        /// Tipo de filtro.
        /// </summary>
        public TipoFiltro TipoFiltro { get; set; }

        /// <summary>
        /// Indica se o registro foi customizado pelo usuário, e portanto não pode ser excluído.
        /// </summary>
        public Boolean Customizado { get; set; }

        /// <summary>
        /// Indica se o filtro é público ou pertence a algum usuário.
        /// </summary>
        public Boolean Publico { get; set; }

        /// <summary>
        /// Em caso de filtro particular, o id do usuário ao qual ele pertence.
        /// </summary>
        public long IdUsuario { get; set; }

        /// <summary>
        /// Parâmetros de entrada das condições que ativam um filtro.
        /// </summary>
        public IList<ParametroFiltro> Parametros { get; set; }

        /// <summary>
        /// Condições da pesquisa organizada.
        /// </summary>
        public IList<CondicaoFiltro> Condicoes { get; set; }

        /// <summary>
        /// Dicionário chaveado pelo Id da empresa antiga.
        /// </summary>
        public IDictionary<long, IDictionary<String, Object>> ValorParametros { get; set; }

        /// <summary>
        /// Lista com os ids dos usuários cujo filtro implícito se refere.
        /// </summary>
        public IList<long> UsuariosFiltroImplicito { get; set; }

        /// <summary>
        /// Lista com os ids das empresas cujo filtro implícito se refere.
        /// </summary>
        public IList<long> EmpresasFiltroImplicito { get; set; }

        public String UsuarioInclusao { get; set; }
        public DateTime DataInclusao { get; set; }
        public String UsuarioAlteracao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public Boolean RegistroAtivo { get; set; }

        public override string ToString()
        {
            return this.Titulo;
        }

        /// <summary>
        /// Compares by id; null or an object of another type is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FiltroEntidade && String.Equals(this.IdFiltroEntidade, ((FiltroEntidade)obj).IdFiltroEntidade);
        }

        /// <summary>
        /// The hash follows Equals: it is the hash of the id.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.IdFiltroEntidade ?? String.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// Input parameter of a filter; only its id is set to empty by the constructor.
    /// </summary>
    [Serializable]
    public class ParametroFiltro
    {
        public ParametroFiltro()
        {
            this.IdParametroFiltro = String.Empty;
        }

        /// <summary>
        /// Id do parâmetro da condição do filtro organizado.
        /// </summary>
        public String IdParametroFiltro { get; set; }

        /// <summary>
        /// Título do parâmetro, para exibição aos usuários.
        /// </summary>
        public String Titulo { get; set; }

        /// <summary>
        /// Tipo do parâmetro, de acordo com os tipos já existentes.
        /// </summary>
        public TipoParametro TipoParametro { get; set; }

        /// <summary>
        /// Valor padrão do parâmetro.
        /// </summary>
        public String ValorPadrao { get; set; }

        /// <summary>
        /// Listas de valores existentes no banco para o tipo de parâmetro TipoLookUp.
        /// </summary>
        public String IdListaValor { get; set; }

        /// <summary>
        /// Indica se o parâmetro é obrigatório.
        /// </summary>
        public Boolean Obrigatorio { get; set; }

        /// <summary>
        /// Ordem do parâmetro nos campos da interface. 
        /// </summary>
        public long Ordem { get; set; }

        public override string ToString()
        {
            return this.Titulo;
        }
    }

    /// <summary>
    /// A filter condition; new ones start active, with empty strings in place of null.
    /// </summary>
    [Serializable]
    public class CondicaoFiltro
    {
        public CondicaoFiltro()
        {
            this.IdCondicao = String.Empty;
            this.Descricao = String.Empty;
            this.Condicao = String.Empty;
            this.RegistroAtivo = true;
        }

        public String IdCondicao { get; set; }
        public String Descricao { get; set; }
        public String Condicao { get; set; }

        public Boolean RegistroAtivo { get; set; }
    }
}
