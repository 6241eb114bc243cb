/*
 * Launcher contract: start, stop, configure for a mode, and run named actions with argument
 * dictionaries.
 */
using System.Collections.Generic;

namespace Adaptive.Launcher.Util
{
    public interface IAdaptiveLauncher
    {
        void Start();
        void Stop();
        void Configura(ModoConfiguracao modo);

        void Acao(string acao, IDictionary<string, object> args);
    }
}
