/*
 * Read-only bundle of the system name, version string, logo, icon bitmap and window icon, set once
 * through the constructor and never changed afterwards.
 */
using System.Drawing;

namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Neither Serializable nor IDisposable: the images are kept by reference, and whoever created
    /// them still owns and disposes them.
    /// </summary>
    public class ConfiguracaoSistema
    {
        private string nome;
        private string versao;
        private Bitmap logoMarca;
        private Bitmap icone;
        private Icon iconeWindows;

        public ConfiguracaoSistema(string nome, string versao, Bitmap logoMarca, Bitmap icone, Icon iconeWindows)
        {
            this.nome = nome;
            this.versao = versao;
            this.logoMarca = logoMarca;
            this.icone = icone;
            this.iconeWindows = iconeWindows;
        }

        public string Nome
        {
            get { return nome; }
        }

        public string Versao
        {
            get { return versao; }
        }
        
        public Bitmap LogoMarca
        {
            get { return logoMarca; }
        }

        public Bitmap Icone
        {
            get { return icone; }
        }

        public Icon IconeWindows
        {
            get { return iconeWindows; }
        }
    }
}
