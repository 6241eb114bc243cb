/*
 * Defines serializable data holders for user and group access records, company records, entity and
 * field metadata, saved views of entities, ETL definitions and filters. Apart from a few computed
 * members, they carry no behavior. UsuarioControleAcesso aggregates lists of
 * GrupoUsuarioControleAcesso and EmpresaUsuarioControleAcesso entries. Entidade keys CampoEntidade
 * objects by string, and a CampoEntidade can point to a detail Entidade; VisaoEntidade keys
 * CampoVisao objects the same way, and ETL nests its ConsultaETL and ParametroConsultaETL types.
 * Every class is marked [Serializable] and the classes share no state with one another. Many
 * collection members start null unless a constructor or field initializer creates them, so readers
 * must check before iterating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class UsuarioControleAcesso
    {
        /// <summary>
        /// senhaExpira, podeAlterarSenha, alteraSenhaProximoLogon and notificacaoPorEmail are
        /// strings rather than bool. The only value this file writes to them is "N", from the typed
        /// constructor; the parameterless constructor leaves them null.
        /// </summary>
        private long idUsuario;      
        private string nome;
        private long tipoUsuario;
        private string guidUsuario;
        private string conta;
        private string senha;
        private string senhaExpira;
        private string podeAlterarSenha;
        private string alteraSenhaProximoLogon;
        /// <summary>
        /// ultimaMudancaSenha, ultimoAcesso and dataAlteracao are nullable, so an unset value reads
        /// as null. dataInclusao below is a plain DateTime and reads as DateTime.MinValue until
        /// assigned.
        /// </summary>
        private DateTime? ultimaMudancaSenha;
        private DateTime? ultimoAcesso;
        private long tentativaSenhaErrada;
        /// <summary>
        /// The four time-of-day boundaries are kept as strings, and nothing in this class parses or
        /// compares them. Their format and whether the start precedes the end are therefore left to
        /// whoever fills them.
        /// </summary>
        private string inicioExpediente;
        private string inicioIntervalo;
        private string fimIntervalo;
        private string fimExpediente;
        private string permiteLogonFeriado;
        private string permiteLogonDomingo;
        private string permiteLogonSegunda;
        private string permiteLogonTerca;
        private string permiteLogonQuarta;
        private string permiteLogonQuinta;
        private string permiteLogonSexta;
        private string permiteLogonSabado;
        private long situacao;
        private string observacao;
        private string notificacaoPorEmail;
        private string emailParaNotificacao;
        private string usuarioInclusao;
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        private DateTime? dataAlteracao;

        /// <summary>
        /// Neither constructor creates gruposUsuario or empresas, so both stay null until a caller
        /// assigns a list.
        /// </summary>
        private IList<GrupoUsuarioControleAcesso> gruposUsuario;
        private IList<EmpresaUsuarioControleAcesso> empresas;

        //Usados na lista de grupos de usuário e lista de empresas
        private IList<GrupoUsuarioControleAcesso> grupoUsuarioLista;
        private IList<EmpresaUsuarioControleAcesso> empresaLista;

        /// <summary>
        /// The delegated lists and their display counterparts are, like the lists above, null until
        /// assigned.
        /// </summary>
        private IList<GrupoUsuarioControleAcesso> gruposDelegados;
        private IList<EmpresaUsuarioControleAcesso> empresasDelegadas;

        //Usados na lista de grupos de usuário e lista de empresas delegadas
        private IList<GrupoUsuarioControleAcesso> grupoDelegadosLista;
        private IList<EmpresaUsuarioControleAcesso> empresasDelegadasLista;
        
        /// <summary>
        /// arvoreProgramas and classesParametro are likewise left null by both constructors.
        /// </summary>
        private ArvoreMenu arvoreProgramas;        

        private IList<ClasseParametroVO> classesParametro;

        /// <summary>
        /// avisos and avisosExcluidos are the only collections here created by field initializers,
        /// which run before either constructor body, so both start as empty lists on every
        /// instance. Their setters can still replace them with another list or with null.
        /// </summary>
        private IList<AvisoUsuario> avisos = new List<AvisoUsuario>();

        private IList<long> avisosExcluidos = new List<long>();

        #region Construtores

        /// <summary>
        /// Leaves every field at its language default except the two initialized lists: strings and
        /// other references are null and numbers are 0. As a result Nome and ToString return null
        /// and Situacao reads 0, unlike the typed constructor.
        /// </summary>
        public UsuarioControleAcesso()
        {}

        /// <summary>
        /// Builds a blank record for a given type code. A code of 3 gets the placeholder name
        /// "[NOVO GRUPO]", and every other code, including 0 or negatives, gets "[NOVO USUARIO]".
        /// Conta is set to empty in both branches, so it is never null after this constructor. It
        /// then sets IdUsuario to 0, the four string flags to "N", the wrong-password counter to 0
        /// and Situacao to 1. Times of day, logon-day strings, inclusion and change fields and the
        /// lists keep their defaults.
        /// </summary>
        public UsuarioControleAcesso(long tipoUsuario)
        {
            this.tipoUsuario = tipoUsuario;

            if(tipoUsuario == 3)
            {
                this.nome = "[NOVO GRUPO]";
                this.conta = string.Empty;
            }
            else
            {
                this.nome = "[NOVO USUARIO]";
                this.conta = string.Empty;
            }

            this.idUsuario = 0;
            this.senhaExpira = "N";
            this.podeAlterarSenha = "N";
            this.alteraSenhaProximoLogon = "N";
            this.tentativaSenhaErrada = 0;
            this.situacao = 1;
            this.notificacaoPorEmail = "N";
        }

        #endregion

        #region Propriedades

        public long IdUsuario
        {
            get { return idUsuario; }
            set { idUsuario = value; }
        }
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }
        public long TipoUsuario
        {
            get { return tipoUsuario; }
            set { tipoUsuario = value; }
        }
        public string GuidUsuario
        {
            get { return guidUsuario; }
            set { guidUsuario = value; }
        }
        public string Conta
        {
            get { return conta; }
            set { conta = value; }
        }
        public string Senha
        {
            get { return senha; }
            set { senha = value; }
        }
        public string SenhaExpira
        {
            get { return senhaExpira; }
            set { senhaExpira = value; }
        }
        public string PodeAlterarSenha
        {
            get { return podeAlterarSenha; }
            set { podeAlterarSenha = value; }
        }
        public string AlteraSenhaProximoLogon
        {
            get { return alteraSenhaProximoLogon; }
            set { alteraSenhaProximoLogon = value; }
        }
        public DateTime? UltimaMudancaSenha
        {
            get { return ultimaMudancaSenha; }
            set { ultimaMudancaSenha = value; }
        }
        public DateTime? UltimoAcesso
        {
        get { return ultimoAcesso; }
        set { ultimoAcesso = value; }
        }
        public long TentativaSenhaErrada
        {
            get { return tentativaSenhaErrada; }
            set { tentativaSenhaErrada = value; }
        }
        /// <summary>
        /// Read-only display form of TentativaSenhaErrada, where zero becomes "-" and any other
        /// count prints as its number: 0 gives "-" and 3 gives "3". It reads the field on every
        /// call, so it follows later changes made through the TentativaSenhaErrada setter.
        /// </summary>
        public string STentativaSenhaErrada
        {
            get
            {
                if (this.tentativaSenhaErrada == 0)
                    return "-";
                else
                    return this.tentativaSenhaErrada.ToString();
            }
        }
        public string InicioExpediente
        {
            get { return inicioExpediente; }
            set { inicioExpediente = value; }
        }
        public string InicioIntervalo
        {
            get { return inicioIntervalo; }
            set { inicioIntervalo = value; }
        }
        public string FimIntervalo
        {
            get { return fimIntervalo; }
            set { fimIntervalo = value; }
        }
        public string FimExpediente
        {
            get { return fimExpediente; }
            set { fimExpediente = value; }
        }
        public string PermiteLogonFeriado
        {
            get { return permiteLogonFeriado; }
            set { permiteLogonFeriado = value; }
        }
        public string PermiteLogonDomingo
        {
            get { return permiteLogonDomingo; }
            set { permiteLogonDomingo = value; }
        }
        public string PermiteLogonSegunda
        {
            get { return permiteLogonSegunda; }
            set { permiteLogonSegunda = value; }
        }
        public string PermiteLogonTerca
        {
            get { return permiteLogonTerca; }
            set { permiteLogonTerca = value; }
        }
        public string PermiteLogonQuarta
        {
            get {return permiteLogonQuarta; }
            set { permiteLogonQuarta = value; }
        }
        public string PermiteLogonQuinta
        {
            get { return permiteLogonQuinta; }
            set { permiteLogonQuinta = value; }
        }
        public string PermiteLogonSexta
        {
            get { return permiteLogonSexta; }
            set { permiteLogonSexta = value; }
        }
        public string PermiteLogonSabado
        {
            get { return permiteLogonSabado; }
            set { permiteLogonSabado = value; }
        }
        public long Situacao
        {
            get 
            {
                return situacao; 
            }
            set 
            {
                situacao = value; 
            }
        }
        public string Observacao
        {
            get { return observacao; }
            set { observacao = value; }
        }
        public string NotificacaoPorEmail
        {
            get { return notificacaoPorEmail; }
            set { notificacaoPorEmail = value; }
        }
        public string EmailParaNotificacao
        {
            get { return emailParaNotificacao; }
            set { emailParaNotificacao = value; }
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
        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }
        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }

        /// <summary>
        /// Like the other list properties, the getter hands out the stored list itself rather than
        /// a copy, so adding or removing through it changes this record.
        /// </summary>
        public IList<GrupoUsuarioControleAcesso> GruposUsuario
        {
            get { return gruposUsuario; }
            set { gruposUsuario = value; }
        }

        public IList<EmpresaUsuarioControleAcesso> Empresas
        {
            get { return empresas; }
            set { empresas = value; }
        }

        public IList<GrupoUsuarioControleAcesso> GrupoUsuarioLista
        {
            get { return grupoUsuarioLista; }
            set { grupoUsuarioLista = value; }
        }

        public IList<EmpresaUsuarioControleAcesso> EmpresaLista
        {
            get { return empresaLista; }
            set { empresaLista = value; }
        }

        // Delegando

        public IList<GrupoUsuarioControleAcesso> GruposDelegados
        {
            get { return gruposDelegados; }
            set { gruposDelegados = value; }
        }

        public IList<EmpresaUsuarioControleAcesso> EmpresasDelegadas
        {
            get { return empresasDelegadas; }
            set { empresasDelegadas = value; }
        }

        public IList<GrupoUsuarioControleAcesso> GruposDelegadosLista
        {
            get { return grupoDelegadosLista; }
            set { grupoDelegadosLista = value; }
        }

        public IList<EmpresaUsuarioControleAcesso> EmpresasDelegadasLista
        {
            get { return empresasDelegadasLista; }
            set { empresasDelegadasLista = value; }
        }

        public ArvoreMenu ArvoreProgramas
        {
            get { return arvoreProgramas; }
            set { arvoreProgramas = value; }
        }

        public IList<ClasseParametroVO> ClassesParametro
        {
            get { return classesParametro; }
            set { classesParametro = value; }
        }

        public IList<AvisoUsuario> Avisos
        {
            get { return avisos; }
            set { avisos = value; }
        }

        public IList<long> AvisosExcluidos
        {
            get { return avisosExcluidos; }
            set { avisosExcluidos = value; }
        }


        #endregion

        /// <summary>
        /// Returns Nome as is: null for an instance built by the parameterless constructor, or the
        /// bracketed placeholder from the typed constructor until Nome is changed.
        /// </summary>
        public override string ToString()
        {
            return nome;
        }

    }

    /// <summary>
    /// Tabela de Controle de Acesso de Usuario
    /// </summary>
    [Serializable]
    public class GrupoUsuarioControleAcesso
    {
        /// <summary>
        /// One group entry held in a user record's lists. InicioValidade and FimValidade are plain
        /// DateTime values with no check between them, so each reads DateTime.MinValue until set
        /// and an end before the start is accepted.
        /// </summary>
        private long idGrupoUsuario;
        private string nome;
        private DateTime inicioValidade;
        private DateTime fimValidade;
        private string usuarioInclusao;
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        private DateTime? dataAlteracao;
        private bool removido;

        /// <summary>
        /// Sets removido to false, which is already the bool default, so the result equals an
        /// untouched field. Nothing in these classes reads Removido; it is only stored.
        /// </summary>
        public GrupoUsuarioControleAcesso()
        {
            this.removido = false;
        }

        public long IdGrupoUsuario
        {
            get { return idGrupoUsuario; }
            set { idGrupoUsuario = value; }
        }
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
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
        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }
        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }
        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }
        public bool Removido
        {
            get { return removido; }
            set { removido = value; }
        }
    }

    /// <summary>
    /// Tabela de Controle de Acesso de Usuario
    /// </summary>
    [Serializable]
    public class EmpresaUsuarioControleAcesso
    {
        /// <summary>
        /// Company entry held in a user record's lists, shaped like GrupoUsuarioControleAcesso but
        /// carrying IdEmpresa and NomeEmpresa. The validity dates and Removido flag have the same
        /// defaults and the same lack of checks.
        /// </summary>
        private long idEmpresa;
        private string nomeEmpresa;
        private DateTime inicioValidade;
        private DateTime fimValidade;
        private string usuarioInclusao;
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        private DateTime? dataAlteracao;

        private bool removido;

        /// <summary>
        /// Goes through the Removido property rather than the field; the setter is a plain
        /// assignment, so the effect is the same false default.
        /// </summary>
        public EmpresaUsuarioControleAcesso()
        {
            this.Removido = false;
        }

        public long IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }
        public string NomeEmpresa
        {
            get { return nomeEmpresa; }
            set { nomeEmpresa = value; }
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
        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }
        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }
        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }
        public bool Removido
        {
            get { return removido; }
            set { removido = value; }
        }
    }
        
    /// <summary>
    /// Tabela de Controle de Acesso de Usuario
    /// </summary>
    [Serializable]
    public class Empresa
    {
        /// <summary>
        /// Company record with no constructor, so every string starts null and IdEmpresa and CUF
        /// start at 0.
        /// </summary>
        private long idEmpresa;
        private string codigo;
        private long cUF;
        private string cnpj;
        private string nome;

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
        public long CUF
        {
            get { return cUF; }
            set { cUF = value; }
        }
        public string CNPJ
        {
            get { return cnpj; }
            set { cnpj = value; }
        }
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        /// <summary>
        /// Joins Codigo and Nome with " - ", so Codigo "01" and Nome "Matriz" give "01 - Matriz".
        /// C# concatenation treats null as empty, so with both unset the result is " - " rather
        /// than an exception.
        /// </summary>
        public string Denominacao
        {
            get { return Codigo + " - " + Nome;  }
        }

        /// <summary>
        /// Builds the same text as Denominacao, so both give identical output for the same object.
        /// Changing one format without the other makes them diverge.
        /// </summary>
        public override string ToString()
        {
            return Codigo + " - " + Nome;
        }
    }

    [Serializable]
    public class Entidade
    {

        /// <summary>
        /// Entity metadata made only of auto-properties with no constructor. The strings start
        /// null, the four booleans start false, and Campos is null until assigned, so a caller must
        /// create the dictionary before adding fields.
        /// </summary>
        public string IdEntidade { get; set; }

        public string Denominacao { get; set; }

        public string Condicao { get; set; }

        public string Ordenacao { get; set; }

        public bool PermiteInclusao { get; set; }

        public bool PermiteAlteracao { get; set; }

        public bool PermiteExclusao { get; set; }

        public bool FiltraEmpresa { get; set; }

        public string NomeTabela { get; set; }

        /// <summary>
        /// Maps a string key to each CampoEntidade. Nothing here ties the key to the field's Id or
        /// Nome, so keeping them consistent is up to whoever fills the dictionary.
        /// </summary>
        public IDictionary<string, CampoEntidade> Campos { get; set; }

    }

    [Serializable]
    public class CampoEntidade
    {

        /// <summary>
        /// Every string field in this class starts as string.Empty rather than null, so unset Id,
        /// Nome, Titulo, Formato, ValorPadrao and the list ids read as empty. A setter can still
        /// store null.
        /// </summary>
        private string id = string.Empty;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private string nome = string.Empty;

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        private string titulo = string.Empty;

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        private bool campoDetalhe = false;

        public bool CampoDetalhe
        {
            get { return campoDetalhe; }
            set { campoDetalhe = value; }
        }

        private string idEntidadeDetalhe = string.Empty;

        public string IdEntidadeDetalhe
        {
            get { return idEntidadeDetalhe; }
            set { idEntidadeDetalhe = value; }
        }

        /// <summary>
        /// Stored separately from IdEntidadeDetalhe and campoDetalhe. Setting one does not update
        /// the others, and EntidadeDetalhe stays null until assigned even when CampoDetalhe is
        /// true.
        /// </summary>
        private Entidade entidadeDetalhe;

        public Entidade EntidadeDetalhe
        {
            get { return entidadeDetalhe; }
            set { entidadeDetalhe = value; }
        }

        private bool chavePrimaria = false;

        public bool ChavePrimaria
        {
            get { return chavePrimaria; }
            set { chavePrimaria = value; }
        }

        /// <summary>
        /// Both limits default to 0, and nothing in this class checks that ValorMinimo is not above
        /// ValorMaximo or applies either limit to a value.
        /// </summary>
        private decimal valorMinimo = 0;

        public decimal ValorMinimo
        {
            get { return valorMinimo; }
            set { valorMinimo = value; }
        }

        private decimal valorMaximo = 0;

        public decimal ValorMaximo
        {
            get { return valorMaximo; }
            set { valorMaximo = value; }
        }

        private string formato = string.Empty;

        public string Formato
        {
            get { return formato; }
            set { formato = value; }
        }

        private bool requerido = false;

        public bool Requerido
        {
            get { return requerido; }
            set { requerido = value; }
        }

        private string valorPadrao = string.Empty;

        public string ValorPadrao
        {
            get { return valorPadrao; }
            set { valorPadrao = value; }
        }

        private bool habilitaInclusao;

        public bool HabilitaInclusao
        {
            get { return habilitaInclusao; }
            set { habilitaInclusao = value; }
        }

        private bool habilitaEdicao;

        public bool HabilitaEdicao
        {
            get { return habilitaEdicao; }
            set { habilitaEdicao = value; }
        }

        private string idListaEdicao = string.Empty;

        public string IdListaEdicao
        {
            get { return idListaEdicao; }
            set { idListaEdicao = value; }
        }

        private string idListaVisualizacao = string.Empty;

        public string IdListaVisualizacao
        {
            get { return idListaVisualizacao; }
            set { idListaVisualizacao = value; }
        }

        /// <summary>
        /// Chooses which list id applies to the field. When the field is not read-only and either
        /// editing or inclusion is enabled, it returns IdListaEdicao; in every other case it
        /// returns IdListaVisualizacao. For example, SomenteLeitura false, HabilitaEdicao false and
        /// HabilitaInclusao true yield IdListaEdicao. SomenteLeitura true yields
        /// IdListaVisualizacao whatever the other two flags say. BloquearEdicao and
        /// BloquearVisualizacao play no part in the choice.
        /// </summary>
        public string IdListaValor
        {
            get
            {
                if (!this.somenteLeitura)
                {
                    if (this.habilitaEdicao || this.habilitaInclusao)
                    {
                        return this.idListaEdicao;
                    }
                }

                return this.idListaVisualizacao;
            }
        }

        private string tipoValor = string.Empty;

        public string TipoValor
        {
            get { return tipoValor; }
            set { tipoValor = value; }
        }

        private int tamanho = 0;

        public int Tamanho
        {
            get { return tamanho; }
            set { tamanho = value; }
        }

        /// <summary>
        /// The three retroactivity flags default to false and are only stored here; no member of
        /// this class reads them.
        /// </summary>
        private bool validaRetroatividadeEdicao = false;

        public bool ValidaRetroatividadeEdicao
        {
            get { return validaRetroatividadeEdicao; }
            set { validaRetroatividadeEdicao = value; }
        }

        private bool validaRetroatividadeExclusao = false;

        public bool ValidaRetroatividadeExclusao
        {
            get { return validaRetroatividadeExclusao; }
            set { validaRetroatividadeExclusao = value; }
        }

        private bool validaRetroatividadeInclusao = false;

        public bool ValidaRetroatividadeInclusao
        {
            get { return validaRetroatividadeInclusao; }
            set { validaRetroatividadeInclusao = value; }
        }

        private bool presenteNoNavegador;

        public bool PresenteNoNavegador
        {
            get { return presenteNoNavegador; }
            set { presenteNoNavegador = value; }
        }

        private bool exibeNavegador;

        public bool ExibeNavegador
        {
            get { return exibeNavegador; }
            set { exibeNavegador = value; }
        }

        public bool Original { get; set; }

        private TipoTratamentoCase tipoTratamentoCase;

        public TipoTratamentoCase TipoTratamentoCase
        {
            get { return tipoTratamentoCase; }
            set { tipoTratamentoCase = value; }
        }

        private TipoTratamentoEspaco tipoTratamentoEspaco;

        public TipoTratamentoEspaco TipoTratamentoEspaco
        {
            get { return tipoTratamentoEspaco; }
            set { tipoTratamentoEspaco = value; }
        }

        /// <summary>
        /// Besides being exposed on its own, this flag takes precedence in IdListaValor: while it
        /// is true, the edit list id is never returned.
        /// </summary>
        private bool somenteLeitura;

        public bool SomenteLeitura
        {
            get { return somenteLeitura; }
            set { somenteLeitura = value; }
        }

        private bool bloquearVisualizacao;

        public bool BloquearVisualizacao
        {
            get { return bloquearVisualizacao; }
            set { bloquearVisualizacao = value; }
        }

        private bool bloquearEdicao;

        public bool BloquearEdicao
        {
            get { return bloquearEdicao; }
            set { bloquearEdicao = value; }
        }

        /// <summary>
        /// Returns Titulo, which defaults to string.Empty, so an untitled field shows as an empty
        /// string rather than null.
        /// </summary>
        public override string ToString()
        {
            return titulo;
        }

    }

    [Serializable]
    public class CampoEntidadeAcesso
    {
        /// <summary>
        /// Access settings for one field. id, campoDetalhe and idEntidadeDetalhe are written only
        /// by the constructor and read through Get methods with no setters, so they are fixed for
        /// the object's life. The string.Empty initializers run before the constructor body, which
        /// overwrites them, so passing null stores null.
        /// </summary>
        private string id = string.Empty;
        private string titulo = string.Empty;
        private bool campoDetalhe = false;
        private string idEntidadeDetalhe = string.Empty;
        /// <summary>
        /// Both flags are bool? and start null, so a caller can tell a value that was never set
        /// from an explicit false. The plain bool counterparts in CampoEntidade have no such third
        /// state.
        /// </summary>
        private System.Nullable<bool> bloquearVisualizacao;
        private System.Nullable<bool> bloquearEdicao;

        public CampoEntidadeAcesso(string id, bool campoDetalhe, string idEntidadeDetalhe)
        {
            this.id = id;
            this.campoDetalhe = campoDetalhe;
            this.idEntidadeDetalhe = idEntidadeDetalhe;
        }

        public string GetId()
        {
            return this.id;
        }

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public bool GetCampoDetalhe()
        {
            return this.campoDetalhe;
        }

        public string GetIdEntidadeDetalhe()
        {
            return this.idEntidadeDetalhe;
        }

        public System.Nullable<bool> BloquearVisualizacao
        {
            get { return bloquearVisualizacao; }
            set { bloquearVisualizacao = value; }
        }

        public System.Nullable<bool> BloquearEdicao
        {
            get { return bloquearEdicao; }
            set { bloquearEdicao = value; }
        }

        /// <summary>
        /// A non-generic ArrayList, so its elements are typed as object and must be cast when read.
        /// It is null until assigned.
        /// </summary>
        private System.Collections.ArrayList camposControleAcesso;

        public System.Collections.ArrayList CamposControleAcesso
        {
            get { return camposControleAcesso; }
            set { camposControleAcesso = value; }
        }

    }

    [Serializable]
    public class VisaoEntidade
    {

        /// <summary>
        /// A saved view of an entity. IdVisao starts as string.Empty while Denominacao starts null;
        /// Customizado, CriadaPorAdmin and VisaoAlterada start false and IdUsuario starts at 0.
        /// </summary>
        private string idVisao = string.Empty;

        public string IdVisao
        {
            get { return idVisao; }
            set { idVisao = value; }
        }

        private string denominacao;

        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }

        private bool customizado;

        public bool Customizado
        {
            get { return customizado; }
            set { customizado = value; }
        }

        private long idUsuario;

        public long IdUsuario
        {
            get { return idUsuario; }
            set { idUsuario = value; }
        }

        private bool criadaPorAdmin;

        public bool CriadaPorAdmin
        {
            get { return criadaPorAdmin; }
            set { criadaPorAdmin = value; }
        }


        /// <summary>
        /// Created empty by the field initializer, so a new view can take CampoVisao entries at
        /// once. The setter can replace it, including with null.
        /// </summary>
        private IDictionary<string, CampoVisao> campos = new Dictionary<string, CampoVisao>();

        public IDictionary<string, CampoVisao> Campos
        {
            get { return campos; }
            set { campos = value; }
        }


        /// <summary>
        /// Raw bytes whose format nothing in this class interprets; null until assigned.
        /// </summary>
        public byte[] Layout { get; set; }

        public bool VisaoAlterada { get; set; }


    }

    [Serializable]
    public class CampoVisao
    {

        private string idCampoEntidade;

        public string IdCampoEntidade
        {
            get { return idCampoEntidade; }
            set { idCampoEntidade = value; }
        }

        private string nomeCampo;

        public string NomeCampo
        {
            get { return nomeCampo; }
            set { nomeCampo = value; }
        }

        /// <summary>
        /// Ordem is an int that defaults to 0 and has no uniqueness check, so two entries in one
        /// view can share a position. Since Dictionary enumeration order is not guaranteed, this
        /// value is what is available for sorting a view's fields.
        /// </summary>
        private int ordem;

        public int Ordem
        {
            get { return ordem; }
            set { ordem = value; }
        }

    }

    [Serializable]
    public class ETL
    {

        /// <summary>
        /// Backed by long; Importacao is 1 and Exportacao takes the next value, 2. The Description
        /// attributes carry accented display text, but ToString on the enum returns the member
        /// name, not that text.
        /// </summary>
        public enum TipoETL : long
        {
            [System.ComponentModel.Description("Importação")]
            Importacao = 1,

            [System.ComponentModel.Description("Exportação")]
            Exportacao
        }

        /// <summary>
        /// id, tipo, customizado, usuarioInclusao and dataInclusao are set only by the constructor
        /// and exposed without setters, so this class offers no way to change them afterwards.
        /// </summary>
        private string id;
        private string titulo;
        private string descricao;
        private TipoETL tipo;
        private bool customizado;
        private bool publico = false;
        private bool interno = false;
        private string scriptPre;
        private string script;
        private string scriptPos;
        private string assinatura;

        private string usuarioInclusao;

        private DateTime dataInclusao;

        private string usuarioAlteracao;

        private DateTime? dataAlteracao;

        private IList<ConsultaETL> consultas;

        private IList<ParametroConsultaETL> parametros;

        /// <summary>
        /// Both removal lists are created empty by field initializers, so they exist for every ETL
        /// whatever its type, unlike consultas and parametros.
        /// </summary>
        private IList<String> consultasExcluidas = new List<string>();

        private IList<String> parametrosExcluidos = new List<string>();

        private bool programaGerado;

        /// <summary>
        /// The only constructor, so every ETL needs an id, title, type, creator flag and creation
        /// time. Descricao and Script start as string.Empty, while ScriptPre, ScriptPos, Assinatura
        /// and the change fields start null. Consultas and Parametros are created empty only for
        /// Exportacao. An Importacao ETL has both null until a setter assigns them, so code reading
        /// them must check for null, as ObtemScriptsAssinatura does.
        /// </summary>
        public ETL(string id, string titulo, TipoETL tipo, bool customizado,
            string usuarioInclusao, DateTime dataInclusao, bool programaGerado)
        {
            this.id = id;
            this.titulo = titulo;
            this.descricao = string.Empty;
            this.script = string.Empty;
            this.tipo = tipo;
            this.customizado = customizado;
            this.usuarioInclusao = usuarioInclusao;
            this.dataInclusao = dataInclusao;
            this.programaGerado = programaGerado;

            if (tipo == TipoETL.Exportacao)
            {
                this.consultas = new List<ConsultaETL>();
                this.parametros = new List<ParametroConsultaETL>();
            }
        }

        public string Id
        {
            get { return id; }
        }

        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        public TipoETL Tipo
        {     
            get { return tipo; }
        }
        
        public bool Customizado
        {
            get { return customizado; }
        }        
        
        public bool Publico
        {
            get { return publico; }
            set { publico = value; }
        }       

        public bool Interno
        {
            get { return interno; }
            set { interno = value; }
        }       
        
        public string ScriptPre
        {
            get { return scriptPre; }
            set { scriptPre = value; }
        }        
        
        public string Script
        {
            get { return script; }
            set { script = value; }
        }

        public string ScriptPos
        {
            get { return scriptPos; }
            set { scriptPos = value; }
        }

        public string Assinatura
        {
            get { return assinatura; }
            set { assinatura = value; }
        }
        public string UsuarioInclusao
        {
            get { return usuarioInclusao; }
        }

        public DateTime DataInclusao
        {
            get { return dataInclusao; }
        }

        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }

        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }

        
        public IList<ConsultaETL> Consultas
        {
            get { return consultas; }
            set { consultas = value; }
        }

        public IList<ParametroConsultaETL> Parametros
        {
            get { return parametros; }
            set { parametros = value; }
        }

        public IList<String> ConsultasExcluidas
        {
            get { return consultasExcluidas; }
            set { consultasExcluidas = value; }
        }

        public IList<String> ParametrosExcluidos
        {
            get { return parametrosExcluidos; }
            set { parametrosExcluidos = value; }
        }

        /// <summary>
        /// Exposes the programaGerado field under a different name, so the constructor's
        /// programaGerado argument and this property hold the same value.
        /// </summary>
        public bool ProgramaCriado
        {
            get { return programaGerado; }
            set { programaGerado = value; }
        }

        /// <summary>
        /// Builds one text block from the three scripts and the SQL of each consulta. Each part is
        /// wrapped in its own bracketed start and end tag and ended with CRLF, in the fixed order
        /// pre-script, script, post-script, then consultas. Assinatura itself is neither read nor
        /// written here.
        /// </summary>
        public string ObtemScriptsAssinatura()
        {
            StringBuilder sb = new StringBuilder();

            // Concatenation turns a null script into nothing rather than throwing. A new ETL with
            // no ScriptPre therefore yields the line "[ETL_SCRIPT_PRE][/ETL_SCRIPT_PRE]" followed
            // by CRLF.
            sb.Append("[ETL_SCRIPT_PRE]" + this.ScriptPre + "[/ETL_SCRIPT_PRE]\r\n");
            sb.Append("[ETL_SCRIPT]" + this.Script + "[/ETL_SCRIPT]\r\n");
            sb.Append("[ETL_SCRIPT_POS]" + this.ScriptPos + "[/ETL_SCRIPT_POS]\r\n");

            // Consultas is null for an Importacao ETL unless it has been set; in that case only
            // the three script lines are produced.
            if (this.Consultas != null)
            {
                // Sorts by Id before appending, so the output depends on the consultas' Ids and
                // SQL but not on their order in the list. For example, entries with Ids "B" then
                // "A" append A's SQL first. Sorting uses the default string comparer, and every
                // entry must be non-null because the sort key reads c.Id.
                foreach (String script in this.Consultas.OrderBy(c => c.Id).Select(c => "[ETL_CONSULTA]" + c.SQL + "[/ETL_CONSULTA]").ToList())
                {
                    sb.Append(script + "\r\n");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the enum member name, not its Description, so an export titled "Vendas" prints as
        /// "Exportacao - Vendas".
        /// </summary>
        public override string ToString()
        {
            return tipo.ToString() + " - " + titulo;
        }

        [Serializable]
        public class ConsultaETL
        {
            /// <summary>
            /// One query of an ETL. The parameterless constructor leaves every string null, and the
            /// full constructor stores each argument as given. ObtemScriptsAssinatura reads Id for
            /// ordering and SQL for output.
            /// </summary>
            private string id;
            private string idAnterior;
            private string titulo;
            private string descricao;
            private string sql;

            public ConsultaETL()
            { }

            public ConsultaETL(string id, string idAnterior, string titulo, string descricao, string sql)
            {
                this.id = id;
                this.idAnterior = idAnterior;
                this.titulo = titulo;
                this.descricao = descricao;
                this.sql = sql;
            }
            public string Id
            {
                get { return id; }
                set { id = value; }
            }
            public string IdAnterior
            {
                get { return idAnterior; }
                set { idAnterior = value; }
            }
            public string Titulo
            {
                get { return titulo; }
                set { titulo = value; }
            }
            public string Descricao
            {
                get { return descricao; }
                set { descricao = value; }
            }
            public string SQL
            {
                get { return sql; }
                set { sql = value; }
            }
            public override string ToString()
            {
                return titulo;
            }
        }

        [Serializable]
        public class ParametroConsultaETL
        {
            /// <summary>
            /// Leaves tipo at 0, which is not a named TipoParametroConsultaETL member, so TipoEnum
            /// prints as "0" and Tipo returns 0 until a type is assigned.
            /// </summary>
            public ParametroConsultaETL()
            { }

            public ParametroConsultaETL(string id, string nome, string titulo, TipoParametroConsultaETL tipo,
                string idListaValor, long ordemExibicao)
            {
                this.id = id;
                this.nome = nome;
                this.titulo = titulo;
                this.tipo = tipo;
                this.idListaValor = idListaValor;
                this.ordemExibicao = ordemExibicao;
            }

            /// <summary>
            /// Backed by long and numbered from 1 in declaration order, so AlfaNumerico is 1,
            /// Inteiro 3, ListaValor 12 and Criptografado 13. Inserting a member shifts every later
            /// number, which changes what the long values read and written through Tipo mean.
            /// </summary>
            public enum TipoParametroConsultaETL : long
            {
                AlfaNumerico = 1,
                Boleano,
                Inteiro,
                Decimal1,
                Decimal2,
                Decimal3,
                Decimal4,
                Decimal5,
                Data,
                Hora,
                DataHora,
                ListaValor,
                Criptografado
            }

            private string id;
            private string nome;
            private string titulo;
            private TipoParametroConsultaETL tipo;
            private string idListaValor;
            private long ordemExibicao;
            public string Id
            {
                get { return id; }
                set { id = value; }
            }
            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }
            public string Titulo
            {
                get { return titulo; }
                set { titulo = value; }
            }
            public TipoParametroConsultaETL TipoEnum
            {
                get { return tipo; }
                set { tipo = value; }
            }
            /// <summary>
            /// A long view of the same field behind TipoEnum. The setter casts without validation,
            /// so 12 becomes ListaValor, while 99 is stored as an unnamed enum value without error
            /// and reads back as 99.
            /// </summary>
            public long Tipo
            {
                get { return (long)tipo; }
                set { tipo = (TipoParametroConsultaETL)value; }
            }
            public string IdListaValor
            {
                get { return idListaValor; }
                set { idListaValor = value; }
            }
            /// <summary>
            /// A long with no range or uniqueness check, so two parameters can share a display
            /// position.
            /// </summary>
            public long OrdemExibicao
            {
                get { return ordemExibicao; }
                set { ordemExibicao = value; }
            }
        }
    }

    [Serializable]
    public class Filtro
    {

        /// <summary>
        /// Holds a filter id and its fields. There is no constructor or initializer, so Campos is
        /// null until assigned.
        /// </summary>
        private string idFiltro;

        public string IdFiltro
        {
            get { return idFiltro; }
            set { idFiltro = value; }
        }


        private IList<CampoFiltro> campos;

        public IList<CampoFiltro> Campos
        {
            get { return campos; }
            set { campos = value; }
        }


    }

}
