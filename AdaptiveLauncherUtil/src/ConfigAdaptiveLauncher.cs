/*
 * Holds the launcher's settings for the domain, installation, database access and syncing as
 * mutable properties. The constructor starts most of them empty so they read as empty rather than
 * null. CloneInstalacao builds a second instance from an existing one and changes only the domain.
 */
namespace Adaptive.Launcher.Util
{
    public class ConfigAdaptiveLauncher
    {
        /// <summary>
        /// Each string property becomes empty, the flag false, and Configuracoes a zero-length
        /// array. SoftwaresInstalados is not assigned, so it starts null.
        /// </summary>
        public ConfigAdaptiveLauncher()
        {
            Dominio = string.Empty;
            Porta = string.Empty;
            Chave = string.Empty;
            DiretorioInstalacao = string.Empty;
            IdentificacaoServidor = string.Empty;
            UuidEmpresa = string.Empty;
            DbHost = string.Empty;
            DbPort = string.Empty;
            DbUser = string.Empty;
            DbPassword = string.Empty;
            DbName = string.Empty;
            LabelVersao = string.Empty;
            DbRoUser = string.Empty;
            DbRoPassword = string.Empty;
            SenhaAtualizada = false;
            ChaveServidor = string.Empty;
            UrlSincronizador = string.Empty;
            Configuracoes = new string[0];
        }

        /// <summary>
        /// Copies each property except SoftwaresInstalados, which stays null in the copy, and
        /// appends a fixed suffix to the domain. For example, a Dominio of "loja" becomes
        /// "loja.hosting.example".
        /// </summary>
        public ConfigAdaptiveLauncher CloneInstalacao()
        {
            // Configuracoes is assigned by reference, so the clone and the original share one
            // array, and an element written through either is seen by both.
            var clone = new ConfigAdaptiveLauncher()
            {
                Dominio = this.Dominio + ".hosting.example",
                Porta = this.Porta,
                Chave = this.Chave,
                DiretorioInstalacao = this.DiretorioInstalacao,
                IdentificacaoServidor = this.IdentificacaoServidor,
                UuidEmpresa = this.UuidEmpresa,
                DbHost = this.DbHost,
                DbPort = this.DbPort,
                DbUser = this.DbUser,
                DbPassword = this.DbPassword,
                DbName = this.DbName,
                LabelVersao = this.LabelVersao,
                DbRoUser = this.DbRoUser,
                DbRoPassword = this.DbRoPassword,
                SenhaAtualizada = this.SenhaAtualizada,
                ChaveServidor = this.ChaveServidor,
                UrlSincronizador = this.UrlSincronizador,
                Configuracoes = this.Configuracoes
            };
            return clone;
        }

        public string Dominio { get; set; }
        public string Porta { get; set; }
        public string Chave { get; set; }
        public string DiretorioInstalacao { get; set; }
        public string IdentificacaoServidor { get; set; }
        public string UuidEmpresa { get; set; }
        public string DbHost { get; set; }
        /// <summary>
        /// Kept as a string like Porta, so no numeric range is checked here.
        /// </summary>
        public string DbPort { get; set; }
        public string DbUser { get; set; }
        /// <summary>
        /// The password properties use explicit backing fields that start empty. This keeps them
        /// non-null even if the constructor changes.
        /// </summary>
        private string dbPwd = string.Empty;
        public string DbPassword { get => dbPwd; set => dbPwd = value; }
        public string DbName { get; set; }
        public string DbRoUser { get; set; }
        private string dbRoPwd = string.Empty;
        public string DbRoPassword { get => dbRoPwd; set => dbRoPwd = value; }
        /// <summary>
        /// A plain flag that the constructor sets to false and the clone copies unchanged.
        /// </summary>
        public bool SenhaAtualizada { get; set; }
        public string LabelVersao { get; set; }
        public string ChaveServidor { get; set; }

        public string UrlSincronizador { get; set; }
        
        /// <summary>
        /// Starts as an empty array, so callers can enumerate it before it is set.
        /// </summary>
        public string[] Configuracoes { get; set; }
        /// <summary>
        /// Neither the constructor nor CloneInstalacao sets this, so it is null until assigned.
        /// </summary>
        public string[] SoftwaresInstalados { get; set;  }


    }
}
