/*
 * Three launcher configuration modes, passed to IAdaptiveLauncher.Configura to choose one.
 */
namespace Adaptive.Launcher.Util
{
    public enum ModoConfiguracao
    {
        FrenteDeCaixa,
        Retaguarda,
        Rz
    }
}
