/*
 * Plain data holders for launcher services. A Servico carries process and service names, status
 * flags, a subfolder and an optional Dependencia. A Dependencia holds a product's label, checksum,
 * download URL, install path and a ConfiguracaoDependencia with install type, folder and
 * executable.
 */
namespace Adaptive.Launcher
{
    public class Servico
    {
        public string NomeProcesso { get; set; }
        public string NomeServico { get; set; }
        public bool Golang { get; set; }
        public Dependencia Dependencia { get; set; }
        public bool Instalado { get; set; }
        public bool Iniciado { get; set; }
        public bool Disponivel { get; set; }
        public string SubDir { get; set; }

        /// <summary>
        /// Lists and logs show the service name; the result is null while NomeServico is unset.
        /// </summary>
        public override string ToString()
        {
            return NomeServico;
        }
    }

    /// <summary>
    /// Produto compatível com a versão do PDV, instalado à parte a partir de url_instaladores.
    /// </summary>
    public class Dependencia
    {
        public string label { get; set; }
        public string md5_executaveis { get; set; }
        public string url_instaladores { get; set; }
        public string PathInstalacao { get; set; }
        public ConfiguracaoDependencia Configuracao { get; set; }
    }

    public class ConfiguracaoDependencia
    {
        public int tipo_instalacao { get; set; }
        public string diretorio { get; set; }
        public string executavel { get; set; }
    }
}
