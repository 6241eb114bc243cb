/*
 * Tests the INI reader and writer in AdaptiveCNF: writing with a backup of the previous file, the
 * line-parsing rules, falling back to an older INI name, and moving appSettings from the
 * .exe.config files beside executables into the INI. A further test checks the NTP time lookup,
 * which reads its server from the INI. Each test instance works in its own temporary folder,
 * created in the constructor and deleted with its contents in Dispose. The NTP test writes
 * Adaptive.ini beside the entry assembly instead, so the class sits in a collection that runs
 * without parallelism, and that test restores the earlier file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvnoLia.PelvaLio.Util;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    /// <summary>Tests that write the Adaptive.ini beside the test exe (tests/bin) run one at a time.</summary>
    [CollectionDefinition("AdaptiveIni", DisableParallelization = true)]
    public class AdaptiveIniCollection
    {
    }

    [Collection("AdaptiveIni")]
    public class EvnoLiaCnfTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix gives every test instance a distinct folder, so runs cannot see each
        /// other's INI files.
        /// </summary>
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "evnolia_cnf_" + Guid.NewGuid().ToString("N"));

        public EvnoLiaCnfTests()
        {
            Directory.CreateDirectory(pasta);
        }

        public void Dispose()
        {
            Directory.Delete(pasta, true);
        }

        /// <summary>
        /// Writes the lines to a file in the test folder and returns the folder path, which is the
        /// form ReadINI(string) takes.
        /// </summary>
        private string Ini(string nome, params string[] linhas)
        {
            File.WriteAllLines(Path.Combine(pasta, nome), linhas);
            return pasta;
        }

        [Fact]
        public void GravaELeIniDaPastaGuardandoCopiaAnterior()
        {
            var cnf = new Dictionary<string, IDictionary<string, string>>
            {
                ["Banco"] = new Dictionary<string, string> { ["Servidor"] = "127.0.0.1", ["Porta"] = "5432" }
            };
            AdaptiveCNF.ForceWriteINI(cnf, pasta);
            cnf["Banco"]["Porta"] = "5433";
            // The second write replaces an existing file, so the prior contents must survive in
            // Adaptive.ini.old, which still holds the old port 5432.
            AdaptiveCNF.ForceWriteINI(cnf, pasta);

            var lido = AdaptiveCNF.ReadINI(pasta);
            Assert.Equal("127.0.0.1", lido["Banco"]["Servidor"]);
            Assert.Equal("5433", lido["Banco"]["Porta"]);
            Assert.Contains("Porta = 5432", File.ReadAllText(Path.Combine(pasta, "Adaptive.ini.old")));
        }

        [Fact]
        public void ReadINI_RegrasDasLinhas()
        {
            // A key before any section goes into the "" section. Key and value are trimmed and
            // only the first '=' splits, so " chave =  a=b " gives chave = a=b. A line with no '='
            // is skipped, and reopening [A] adds y to the same section, leaving A with 2 keys.
            var cnf = AdaptiveCNF.ReadINI(new[] { "solta=1", "[A]", " chave =  a=b ", "comentario", "[B]", "x=1", "[A]", "y=2" });
            Assert.Equal("1", cnf[""]["solta"]);
            Assert.Equal("a=b", cnf["A"]["chave"]);
            Assert.Equal("2", cnf["A"]["y"]);
            Assert.Equal(2, cnf["A"].Count);
            // A repeated key within one section throws; Assert.Throws demands exactly
            // System.Exception, not a subtype.
            Assert.Throws<Exception>(() => AdaptiveCNF.ReadINI(new[] { "[A]", "x=1", "x=2" }));
        }

        [Fact]
        public void ReadINI_UsaPetrosIniSoNaFaltaDoAdaptiveIni()
        {
            // The older INI is read only while Adaptive.ini is absent; once Adaptive.ini exists,
            // its value wins.
            Ini("Petros.ini", "[Servico]", "Nome = Loja - Petros Server");
            Assert.Equal("Loja - Petros Server", AdaptiveCNF.ReadINI(pasta)["Servico"]["Nome"]);

            Ini("Adaptive.ini", "[Servico]", "Nome = Nova");
            Assert.Equal("Nova", AdaptiveCNF.ReadINI(pasta)["Servico"]["Nome"]);
        }

        [Fact]
        public void ReadINI_MigraAppSettingsDosExesDaPasta()
        {
            // The executable only has to exist, with no content, for its .config file to be picked
            // up.
            File.WriteAllBytes(Path.Combine(pasta, "Loja.exe"), new byte[0]);
            Ini("Loja.exe.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>", "<configuration><appSettings>",
                "<add key=\"Banco.Servidor\" value=\"127.0.0.1\" />", "<add key=\"Banco.Nome.Extra\" value=\"petros\" />",
                "<add key=\"Terminal\" value=\"3\" />", "</appSettings></configuration>");

            // A dotted key splits at its first dot into section and key, so Banco.Nome.Extra gives
            // section Banco, key Nome.Extra. A key with no dot goes to the Petros section, and the
            // migrated values are also saved to Adaptive.ini.
            var cnf = AdaptiveCNF.ReadINI(pasta);

            Assert.Equal("127.0.0.1", cnf["Banco"]["Servidor"]);
            Assert.Equal("petros", cnf["Banco"]["Nome.Extra"]);
            Assert.Equal("3", cnf["Petros"]["Terminal"]);
            Assert.True(File.Exists(Path.Combine(pasta, "Adaptive.ini")));
        }

        [Fact]
        public void ReadINI_MigracaoNaoSobrescreveValorDoIni()
        {
            Ini("Adaptive.ini", "[Banco]", "Servidor = editado");
            File.WriteAllBytes(Path.Combine(pasta, "Loja.exe"), new byte[0]);
            Ini("Loja.exe.config", "<configuration><appSettings><add key=\"Banco.Servidor\" value=\"antigo\" /></appSettings></configuration>");

            // Merging config values must keep keys already present in Adaptive.ini, here the
            // edited Servidor.
            AdaptiveCNF.GetINIFromCONFIG(pasta);

            Assert.Equal("editado", AdaptiveCNF.ReadINI(pasta)["Banco"]["Servidor"]);
        }

        [Fact]
        public void ObtemHoraOficialDoServidorNtpDoIni()
        {
            // ObtemHoraOficial reads the NTP server from the Adaptive.ini beside the entry
            // assembly, not from the temp folder, so that file is saved first and restored in
            // finally.
            string ini = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Adaptive.ini");
            string anterior = File.Exists(ini) ? File.ReadAllText(ini) : null;
            try
            {
                File.WriteAllLines(ini, new[] { "[NTP]", "Servidor = 127.0.0.1" });
                // Expects a time server answering at the first address with a time within five
                // minutes of the local clock; the second address must give no answer and a false
                // result.
                Assert.True(PelvaLioHelper.ObtemHoraOficial(out DateTime hora));
                Assert.InRange((hora - DateTime.Now).TotalMinutes, -5, 5);

                File.WriteAllLines(ini, new[] { "[NTP]", "Servidor = 127.0.0.2" });
                Assert.False(PelvaLioHelper.ObtemHoraOficial(out hora));
            }
            finally
            {
                if (anterior == null) File.Delete(ini); else File.WriteAllText(ini, anterior);
            }
        }
    }
}
