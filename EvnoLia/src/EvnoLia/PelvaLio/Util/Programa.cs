/*
 * Serializable description of a program with its identity, form names, one permission level per
 * action, validity window, filters, views, extra features, notes, report parameters and audit
 * data. Most members are plain get/set properties, but several identity fields have no setter and
 * can only be filled through the full constructor. The favourite state changes only through
 * Favoritar and Desfavoritar, and ToString reads it to decide whether to show the favourite name
 * beside the program name. Each permission is held once as a TipoPermissaoPrograma and exposed
 * twice, as the enum and as a long.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Programa
    {
        private string idPrograma;
        private long idTabelaAuditoria;
        private string idRelatorio;
        private string denominacao;
        private string descricao;
        private TipoPrograma tipoPrograma;
        private string formularioNavegacao;
        private string formularioEdicao;
        private string idEntidade;
        private Entidade entidade;
        private string servicoRemoto;
        /// <summary>
        /// Starts as an empty string rather than null because ToString calls Equals on it whenever
        /// favorito is true; assigning null through DenominacaoFavorito or Favoritar makes ToString
        /// throw a NullReferenceException for a favourite.
        /// </summary>
        private string denominacaoFavorito = string.Empty;
        private bool personalizado;
        private bool favorito;
        private bool instanciarAoLogar;
        private TipoPermissaoPrograma permissaoAcessar;
        private TipoPermissaoPrograma permissaoIncluir;
        private TipoPermissaoPrograma permissaoEditar;
        private TipoPermissaoPrograma permissaoExcluir;
        private TipoPermissaoPrograma permissaoExportar;
        private TipoPermissaoPrograma permissaoExecutar;
        private TipoPermissaoPrograma permissaoImprimir;
        private TipoPermissaoPrograma permissaoVerAnexos;
        private TipoPermissaoPrograma permissaoEditarAnexos;
        private TipoPermissaoPrograma permissaoVerComentarios;
        private TipoPermissaoPrograma permissaoEditarComentarios;
        private TipoPermissaoPrograma permissaoVerLogAlteracao;
        private DateTime inicioValidade;
        private DateTime fimValidade;
        private bool filtroObrigatorio;
        /// <summary>
        /// Only this dictionary and ultimaVisaoUsuario are created up front; filtros, visoes and
        /// the other collections stay null until a caller assigns them, so code reading them on a
        /// new instance needs a null check.
        /// </summary>
        private IDictionary<long, string> ultimoFiltroUsuario = new Dictionary<long, string>();
        private IDictionary<string, FiltroEntidade> filtros;
        private IDictionary<long, string> ultimaVisaoUsuario = new Dictionary<long, string>();
        private IDictionary<string, VisaoEntidade> visoes;
        private IList<FuncionalidadeExtraPrograma> funcionalidadesExtras;
        private IList<AnotacaoPrograma> anotacoes;
        private IList<ParametroRelatorio> listaParametrosRelatorio;
        private IDictionary<string, string> parametrosAlfaNumericos;
        private IDictionary<string, decimal?> parametrosDecimais;
        private IDictionary<string, int?> parametrosInteiros;
        private IDictionary<string, DateTime?> parametrosDataHora;
        private string usuarioInclusao;
        private string usuarioAlteracao;
        private DateTime dataInclusao;
        private DateTime? dataAlteracao;
        private bool resetar;
        private ArrayList camposControleAcesso;

        /// <summary>
        /// No setter: favorito changes only through Favoritar and Desfavoritar.
        /// </summary>
        public bool Favorito
        {
            get { return favorito; }
        }

        public string DenominacaoFavorito
        {
            get { return denominacaoFavorito; }
            set { denominacaoFavorito = value; }
        }

        public bool InstanciarAoLogar
        {
            get { return instanciarAoLogar; }
            set { instanciarAoLogar = value; }
        }

        public string IdPrograma
        {
            get { return idPrograma; }
            set { idPrograma = value; }
        }

        public long IdTabelaAuditoria
        {
            get { return idTabelaAuditoria; }
            set { idTabelaAuditoria = value; }
        }

        /// <summary>
        /// IdRelatorio, Descricao, FormularioNavegacao, FormularioEdicao, IdEntidade, ServicoRemoto
        /// and Personalizado have no setters, so they are fixed by the full constructor and stay
        /// null or false on an instance made with the parameterless one.
        /// </summary>
        public string IdRelatorio
        {
            get { return idRelatorio; }
        }

        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }

        public string Descricao
        {
            get { return descricao; }
        }

        public TipoPrograma TipoPrograma
        {
            get { return tipoPrograma; }
            set { tipoPrograma = value; }
        }

        public string FormularioNavegacao
        {
            get { return formularioNavegacao; }
        }

        public string FormularioEdicao
        {
            get { return formularioEdicao; }
        }

        public string IdEntidade
        {
            get { return idEntidade; }
        }

        /// <summary>
        /// Settable independently of IdEntidade; assigning an Entidade does not change idEntidade,
        /// so the two can disagree.
        /// </summary>
        public Entidade Entidade
        {
            get { return entidade; }
            set { entidade = value; }
        }

        public string ServicoRemoto
        {
            get { return servicoRemoto; }
        }

        public bool Personalizado
        {
            get { return personalizado; }
        }

        /// <summary>
        /// Sets all three favourite fields together; DenominacaoFavorito and InstanciarAoLogar can
        /// also be changed alone through their setters without marking the program as a favourite.
        /// </summary>
        public void Favoritar(string denominacaoFavorito, bool instanciarAoLogar)
        {
            favorito = true;
            this.denominacaoFavorito = denominacaoFavorito;
            this.instanciarAoLogar = instanciarAoLogar;
        }

        /// <summary>
        /// Clears only the flag; denominacaoFavorito and instanciarAoLogar keep their values,
        /// ToString ignores them meanwhile, and a later Favoritar overwrites them.
        /// </summary>
        public void Desfavoritar()
        {
            favorito = false;
        }

        /// <summary>
        /// Full constructor and the only way to fill the read-only fields. After copying the
        /// arguments it sets the eleven listed permission fields to Nenhuma;
        /// permissaoVerLogAlteracao is not among them and keeps the enum's zero value.
        /// </summary>
        public Programa(string idPrograma, long idTabelaAuditoria, string idRelatorio, string denominacao, string descricao, 
                        TipoPrograma tipoPrograma, string formularioNavegacao, string formularioEdicao, string idEntidade, string servicoRemoto,
                        bool personalizado, string usuarioInclusao, string usuarioAlteracao, DateTime dataInclusao, DateTime? dataAlteracao)
        {
            this.idPrograma = idPrograma;
            this.idTabelaAuditoria = idTabelaAuditoria;
            this.idRelatorio = idRelatorio;
            this.denominacao = denominacao;
            this.descricao = descricao;
            this.tipoPrograma = tipoPrograma;
            this.formularioNavegacao = formularioNavegacao;
            this.formularioEdicao = formularioEdicao;
            this.idEntidade = idEntidade;
            this.servicoRemoto = servicoRemoto;
            this.personalizado = personalizado;
            this.usuarioInclusao = usuarioInclusao;
            this.usuarioAlteracao = usuarioAlteracao;
            this.dataInclusao = dataInclusao;
            this.dataAlteracao = dataAlteracao;
            this.permissaoAcessar = TipoPermissaoPrograma.Nenhuma;
            this.permissaoEditar = TipoPermissaoPrograma.Nenhuma;
            this.permissaoEditarAnexos = TipoPermissaoPrograma.Nenhuma;
            this.permissaoEditarComentarios = TipoPermissaoPrograma.Nenhuma;
            this.permissaoExcluir = TipoPermissaoPrograma.Nenhuma;
            this.permissaoExecutar = TipoPermissaoPrograma.Nenhuma;
            this.permissaoExportar = TipoPermissaoPrograma.Nenhuma;
            this.permissaoImprimir = TipoPermissaoPrograma.Nenhuma;
            this.permissaoIncluir = TipoPermissaoPrograma.Nenhuma;
            this.permissaoVerAnexos = TipoPermissaoPrograma.Nenhuma;
            this.permissaoVerComentarios = TipoPermissaoPrograma.Nenhuma;
        }

        /// <summary>
        /// Leaves every field at its language default, so all permissions hold the enum's zero
        /// value and strings and most collections are null; only denominacaoFavorito and the two
        /// last-choice dictionaries are initialized by their field declarations.
        /// </summary>
        public Programa()
        {
        }


        // Método utilizado para alterar o nome do programa nas situações em que não seja necessário um Favoritar completo.
        public void SetDenominacao(string denominacao)
        {
            // Same effect as the Denominacao setter; the favourite fields are untouched, so a
            // favourite's ToString now shows its favourite name followed by this new name in
            // parentheses, unless the two are equal.
            this.denominacao = denominacao;
        }

        /// <summary>
        /// Each Permissao* enum property shares its field with a long property further down
        /// (PermissaoAcessar with Acessar, PermissaoIncluir with Incluir, and so on), so writing
        /// either side changes both views.
        /// </summary>
        public TipoPermissaoPrograma PermissaoAcessar
        {
            get { return permissaoAcessar; }
            set { permissaoAcessar = value; }
        }

        public TipoPermissaoPrograma PermissaoIncluir
        {
            get { return permissaoIncluir; }
            set { permissaoIncluir = value; }
        }

        public TipoPermissaoPrograma PermissaoEditar
        {
            get { return permissaoEditar; }
            set { permissaoEditar = value; }
        }

        public TipoPermissaoPrograma PermissaoExcluir
        {
            get { return permissaoExcluir; }
            set { permissaoExcluir = value; }
        }

        public TipoPermissaoPrograma PermissaoExportar
        {
            get { return permissaoExportar; }
            set { permissaoExportar = value; }
        }

        public TipoPermissaoPrograma PermissaoExecutar
        {
            get { return permissaoExecutar; }
            set { permissaoExecutar = value; }
        }

        public TipoPermissaoPrograma PermissaoImprimir
        {
            get { return permissaoImprimir; }
            set { permissaoImprimir = value; }
        }

        public TipoPermissaoPrograma PermissaoVerAnexos
        {
            get { return permissaoVerAnexos; }
            set { permissaoVerAnexos = value; }
        }

        public TipoPermissaoPrograma PermissaoEditarAnexos
        {
            get { return permissaoEditarAnexos; }
            set { permissaoEditarAnexos = value; }
        }

        public TipoPermissaoPrograma PermissaoVerComentarios
        {
            get { return permissaoVerComentarios; }
            set { permissaoVerComentarios = value;}
        }

        public TipoPermissaoPrograma PermissaoEditarComentarios
        {
            get { return permissaoEditarComentarios; }
            set { permissaoEditarComentarios = value;}
        }

        public TipoPermissaoPrograma PermissaoVerLogAlteracao
        {
            get { return permissaoVerLogAlteracao; }
            set { permissaoVerLogAlteracao = value;}
        }
        
        /// <summary>
        /// Both dates are non-nullable and read as DateTime.MinValue until set; nothing in this
        /// class compares them with each other or with the current date.
        /// </summary>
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

        public bool FiltroObrigatorio 
        {
            get { return filtroObrigatorio; }
            set { filtroObrigatorio = value; }
        }

        /// <summary>
        /// The setter stores the given reference as is, so it can replace the initial empty
        /// dictionary with null or with a dictionary other code also holds; the same applies to
        /// UltimaVisaoUsuario.
        /// </summary>
        public IDictionary<long, string> UltimoFiltroUsuario
        {
            get { return ultimoFiltroUsuario; }
            set { ultimoFiltroUsuario = value; }
        }

        public IDictionary<string, FiltroEntidade> Filtros
        {
            get { return filtros; }
            set { filtros = value; }
        }

        public IDictionary<long, string> UltimaVisaoUsuario
        {
            get { return ultimaVisaoUsuario; }
            set { ultimaVisaoUsuario = value; }
        }

        public IDictionary<string, VisaoEntidade> Visoes
        {
            get { return visoes; }
            set { visoes = value; }
        }

        public IList<FuncionalidadeExtraPrograma> FuncionalidadesExtras
        {
            get { return funcionalidadesExtras; }
            set { funcionalidadesExtras = value; }
        }

        public IList<AnotacaoPrograma> Anotacoes
        {
            get { return anotacoes; }
            set { anotacoes = value; }
        }

        public IList<ParametroRelatorio> ListaParametrosRelatorio
        {
            get { return listaParametrosRelatorio; }
            set { listaParametrosRelatorio = value; }
        }

        /// <summary>
        /// Parameters are split into one dictionary per value type, each keyed by string; the
        /// nullable value types let a key exist with no value.
        /// </summary>
        public IDictionary<string, string> ParametrosAlfaNumericos
        {
            get { return parametrosAlfaNumericos; }
            set { parametrosAlfaNumericos = value; }
        }

        public IDictionary<string, decimal?> ParametrosDecimais
        {
            get { return parametrosDecimais; }
            set { parametrosDecimais = value; }
        }

        public IDictionary<string, int?> ParametrosInteiros
        {
            get { return parametrosInteiros; }
            set { parametrosInteiros = value; }
        }

        public IDictionary<string, DateTime?> ParametrosDataHora
        {
            get { return parametrosDataHora; }
            set { parametrosDataHora = value; }
        }

        /// <summary>
        /// Numeric view of permissaoAcessar; the cast accepts any long, including values with no
        /// named TipoPermissaoPrograma member, and reading back returns the same number. The other
        /// long permission properties below work the same way on their own fields.
        /// </summary>
        public long Acessar
        {
            get { return (long)permissaoAcessar; }
            set { permissaoAcessar = (TipoPermissaoPrograma)value; }
        }

        public long Incluir
        {
            get { return (long)permissaoIncluir; }
            set { permissaoIncluir = (TipoPermissaoPrograma)value; }
        }

        public long Editar
        {
            get { return (long)permissaoEditar; }
            set { permissaoEditar = (TipoPermissaoPrograma)value; }
        }

        public long Excluir
        {
            get { return (long)permissaoExcluir; }
            set { permissaoExcluir = (TipoPermissaoPrograma)value; }
        }

        public long Exportar
        {
            get { return (long)permissaoExportar; }
            set { permissaoExportar = (TipoPermissaoPrograma)value; }
        }

        public long Executar
        {
            get { return (long)permissaoExecutar; }
            set { permissaoExecutar = (TipoPermissaoPrograma)value; }
        }

        public long Imprimir
        {
            get { return (long)permissaoImprimir; }
            set { permissaoImprimir = (TipoPermissaoPrograma)value; }
        }

        public long VerAnexos
        {
            get { return (long)permissaoVerAnexos; }
            set { permissaoVerAnexos = (TipoPermissaoPrograma)value; }
        }

        public long EditarAnexos
        {
            get { return (long)permissaoEditarAnexos; }
            set { permissaoEditarAnexos = (TipoPermissaoPrograma)value; }
        }

        public long VerComentarios
        {
            get { return (long)permissaoVerComentarios; }
            set { permissaoVerComentarios = (TipoPermissaoPrograma)value; }
        }

        public long EditarComentarios
        {
            get { return (long)permissaoEditarComentarios; }
            set { permissaoEditarComentarios = (TipoPermissaoPrograma)value;}
        }
        
        public long VerLogAlteracao
        {
            get { return (long)permissaoVerLogAlteracao; }
            set { permissaoVerLogAlteracao = (TipoPermissaoPrograma)value;}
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

        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }

        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }

        public bool Resetar
        {
            get { return resetar; }
            set { resetar = value; }
        }

        /// <summary>
        /// Non-generic list, so readers must cast its items; null until assigned.
        /// </summary>
        public ArrayList CamposControleAcesso
        {
            get { return camposControleAcesso; }
            set { camposControleAcesso = value; }
        }

        public long? Avaliacao { get; set; }
        public String ObservacaoAvaliacao { get; set; }
        public long QuantidadeAcessos { get; set; }

        public string DenominacaoArvore { get; set; }

        /// <summary>
        /// Shows "favourite name (program name)" only when the program is a favourite and its
        /// favourite name is non-empty and differs from the program name; otherwise just the
        /// program name. Favourite "Meus pedidos" on program "Pedidos" gives "Meus pedidos
        /// (Pedidos)", while favourite name "" or "Pedidos" gives "Pedidos".
        /// </summary>
        public override string ToString()
        {
            // String.Equals here is ordinal and case-sensitive, so a favourite name "pedidos" on
            // program "Pedidos" counts as different and gives "pedidos (Pedidos)".
            if (favorito && !denominacaoFavorito.Equals(string.Empty) && !denominacaoFavorito.Equals(denominacao)){
                return DenominacaoFavorito + " (" + Denominacao + ")";
            }else{
                return Denominacao;
            }
        }
    }
}
