using Adaptive.Launcher.Util;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    public class ConfigAdaptiveLauncherTests
    {
        [Fact]
        public void CloneInstalacaoCopiaConfiguracaoComDominioHospedado()
        {
            var config = new ConfigAdaptiveLauncher { Dominio = "loja", DbName = "petros", Configuracoes = new[] { "a" } };
            Assert.Equal(string.Empty, config.DbHost);
            Assert.Null(config.SoftwaresInstalados);
            var clone = config.CloneInstalacao();
            Assert.Equal("loja.hosting.example", clone.Dominio);
            Assert.Equal("petros", clone.DbName);
            Assert.Same(config.Configuracoes, clone.Configuracoes);
        }
    }
}
