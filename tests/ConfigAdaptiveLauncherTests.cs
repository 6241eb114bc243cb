/*
 * Checks that CloneInstalacao returns a copy whose Dominio gains a hosted-domain suffix, while
 * DbName carries over and Configuracoes stays shared.
 */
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
            var clone = config.CloneInstalacao();
            Assert.Equal("loja.hosting.example", clone.Dominio);
            Assert.Equal("petros", clone.DbName);
            // Assert.Same shows the array reference is shared, so changing its entries through the
            // clone changes the original.
            Assert.Same(config.Configuracoes, clone.Configuracoes);
        }
    }
}
