using Adaptive.Launcher.Util;

namespace Adaptive.Launcher
{
    /// <summary>
    /// Lista todas as instâncias de retaguarda; a escolhida é instanciada no modo Retaguarda. A
    /// pesquisa, a atualização e o atalho são os do PanelModoRzBusiness.
    /// </summary>
    public class PanelModoRetaguarda : PanelModoRzBusiness
    {
        protected override bool Listar(DadosInstalacaoRetaguarda dadosRetaguarda)
        {
            return true;
        }

        protected override ModoConfiguracao ObtemModo(DadosInstalacaoRetaguarda dadosRetaguarda)
        {
            return ModoConfiguracao.Retaguarda;
        }
    }
}
