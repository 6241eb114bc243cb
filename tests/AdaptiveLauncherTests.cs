using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Adaptive.Launcher;
using Adaptive.Launcher.Util;
using Devart.Data.PostgreSql;
using EvnoLia.PelvaLio.Util;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    /// <summary>
    /// O stand-in do AdaptiveGO sobre uma cópia dos dados de exemplo, o Adaptive.ini de tests/bin
    /// apontando para ele e um superusuário do PostgreSQL só destes testes.
    /// </summary>
    public sealed class AmbienteLauncher : IDisposable
    {
        /// <summary>
        /// With the binaries in &lt;root&gt;/tests/bin, going up twice gives &lt;root&gt;, from
        /// which stubs/ and bin/ are found.
        /// </summary>
        public static readonly string Raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
        /// <summary>
        /// A fresh folder for each fixture, so tests can add files to the served data without
        /// touching stubs/AdaptiveGO/exemplo.
        /// </summary>
        public readonly string Dados = Path.Combine(Path.GetTempPath(), "ago_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Eight hex characters of a GUID. Every role and database this fixture creates starts with
        /// al_ followed by this id, and that prefix is what Dispose matches.
        /// </summary>
        public readonly string Id = Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Url;
        private readonly Process servidor;

        public AmbienteLauncher()
        {
            foreach (var arquivo in Directory.GetFiles(Path.Combine(Raiz, "stubs", "AdaptiveGO", "exemplo"), "*", SearchOption.AllDirectories))
            {
                // Keeps each path relative to exemplo; for example, <exemplo>/a/b.json is copied
                // to <Dados>/a/b.json.
                var destino = Dados + arquivo.Substring(Path.Combine(Raiz, "stubs", "AdaptiveGO", "exemplo").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                File.Copy(arquivo, destino);
            }
            // Binding to port 0 makes the OS choose a free port, whose number is read before the
            // listener is released for the server.
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            var porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            Url = "http://127.0.0.1:" + porta;
            servidor = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Raiz, "bin", "AdaptiveGO.exe") + "\" \"" + Dados + "\" " + porta) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, which it does only after its listener
            // has started.
            servidor.StandardOutput.ReadLine();
            // Writes the ini the launcher reads, so its AdaptiveGO URL points at this server.
            AdaptiveCNF.ForceWriteINI(new Dictionary<string, IDictionary<string, string>> { ["AdaptiveLauncher"] = new Dictionary<string, string> { ["UrlAdaptiveGO"] = Url } });
            // The superuser role al_<Id> with password teste owns the database al_<Id> and every
            // database made by NovoBanco.
            Sql("postgres", "CREATE ROLE al_" + Id + " SUPERUSER LOGIN PASSWORD 'teste'", "CREATE DATABASE al_" + Id + " OWNER al_" + Id);
        }

        public static void Sql(string banco, params string[] comandos)
        {
            // Pooling=false makes the physical connection close when the block ends, so nothing
            // stays connected afterwards.
            using (var con = new PgSqlConnection("Host=127.0.0.1;Port=5432;Database=" + banco + ";User=postgres;Password=postgres;Pooling=false"))
            {
                con.Open();
                foreach (var comando in comandos)
                    new PgSqlCommand(comando, con).ExecuteNonQuery();
            }
        }

        public string NovoBanco(params string[] comandos)
        {
            // Example: Id 1a2b3c4d gives a name such as al_1a2b3c4d_9f8e7d, which matches the
            // pattern Dispose drops.
            var banco = "al_" + Id + "_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Sql("postgres", "CREATE DATABASE " + banco + " OWNER al_" + Id);
            // The given statements run in the new database one command at a time, with no
            // transaction around them.
            Sql(banco, comandos);
            return banco;
        }

        public ConfigAdaptiveLauncher Config(string banco, string usuario, string senha)
        {
            // Only connection fields are filled in; tests set domain and folder themselves where
            // they need them.
            return new ConfigAdaptiveLauncher { DbHost = "127.0.0.1", DbPort = "5432", DbUser = usuario, DbPassword = senha, DbName = banco };
        }

        public void Dispose()
        {
            servidor.Kill();
            using (var con = new PgSqlConnection("Host=127.0.0.1;Port=5432;User=postgres;Password=postgres;Pooling=false"))
            {
                con.Open();
                var bancos = new List<string>();
                // The backslash escapes the underscore, which LIKE would otherwise treat as any
                // single character, so only names starting exactly with al_<Id> match.
                var dr = new PgSqlCommand("SELECT datname FROM pg_database WHERE datname LIKE 'al\\_" + Id + "%'", con).ExecuteReader();
                while (dr.Read())
                    bancos.Add((string)dr["datname"]);
                foreach (var banco in bancos)
                    new PgSqlCommand("DROP DATABASE " + banco + " WITH (FORCE)", con).ExecuteNonQuery();
                // A role can be dropped only once no database it owns remains, which is why this
                // comes after the loop.
                new PgSqlCommand("DROP ROLE al_" + Id, con).ExecuteNonQuery();
            }
            // Adaptive.ini, its .old copy, Arquivos.md5 and the ArquivosVersao folder beside the
            // test binaries are removed, so the next run starts without them.
            foreach (var arquivo in new[] { "Adaptive.ini", "Adaptive.ini.old", "Arquivos.md5" })
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arquivo));
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ArquivosVersao")))
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ArquivosVersao"), true);
            Directory.Delete(Dados, true);
        }
    }

    [Collection("AdaptiveIni")]
    public class AdaptiveLauncherTests : IClassFixture<AmbienteLauncher>, IDisposable
    {
        private readonly AmbienteLauncher ambiente;
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own launcher,
        /// install folder and progress list, while the fixture is shared.
        /// </summary>
        private readonly Adaptive.Launcher.AdaptiveLauncher launcher = new Adaptive.Launcher.AdaptiveLauncher();
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "fc_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> progresso = new List<string>();

        public AdaptiveLauncherTests(AmbienteLauncher ambiente)
        {
            this.ambiente = ambiente;
            // Every progress message the launcher reports is added to progresso; tests check it
            // afterwards, mostly its last entry.
            launcher.AssociaDelegate(progresso.Add);
        }

        public void Dispose()
        {
            if (Directory.Exists(pasta))
                Directory.Delete(pasta, true);
        }

        private DadosInstalacaoAdaptiveGO dadosLoja()
        {
            var dados = JsonConvert.DeserializeObject<DadosInstalacaoAdaptiveGO>(launcher.ObtemDadosInstalacaoAdaptiveGo(false, "loja01", string.Empty, "demo@loja.example", "demo123", string.Empty));
            dados.VersaoSelecionada = dados.DadosInstalacao.VersaoAutomatica();
            return dados;
        }

        private static T controle<T>(Control pai, string nome = null) where T : Control
        {
            // Without a name, the first direct child of type T is taken; with a name,
            // Controls.Find searches all descendants. First throws if nothing matches.
            return (nome == null ? pai.Controls.OfType<T>() : pai.Controls.Find(nome, true).OfType<T>()).First();
        }

        private static string executa(FormSQL form, string sql)
        {
            // Runs SQL the way a user would: fills txtQuery, clicks btnExecutar and returns
            // whatever text the click handler leaves in lblResult.
            controle<TextBox>(form, "txtQuery").Text = sql;
            controle<Button>(form, "btnExecutar").PerformClick();
            return controle<Label>(form, "lblResult").Text;
        }

        [Fact]
        public void LoginConfiguraBancoEInstalaVersao()
        {
            var recusa = Assert.ThrowsAny<Exception>(() => launcher.ObtemDadosInstalacaoAdaptiveGo(false, "loja01", string.Empty, "demo@loja.example", "errada", string.Empty));
            Assert.Equal("Usuário ou senha inválidos.", recusa.Message);

            var dados = dadosLoja();
            // The fixture does not create al_<Id>_fc, so its presence in the list after
            // ConfiguraDB shows that ConfiguraDB made it.
            var config = ambiente.Config("al_" + ambiente.Id + "_fc", "al_" + ambiente.Id, "teste");
            config.Dominio = "loja01";
            config.DiretorioInstalacao = pasta;
            // The first terminal's guid becomes the server identification and is later expected as
            // the realm in broadcast.json and in PDVCore/config.json.
            config.IdentificacaoServidor = dados.lista_servidor_terminal[0].guid_servidor_terminal;
            Assert.True(launcher.ConfiguraDB(dados, ref config, out var msgErro), msgErro);
            Assert.True(launcher.ObtemDataBases(ref config, out var bancos, out msgErro), msgErro);
            Assert.Contains(config.DbName, bancos);

            // Installs the selected version into pasta. Success is checked through the last
            // progress message and the files written.
            Assert.True(launcher.ExecutaUpdatePista(config, dados, true));
            Assert.Contains("Completada com Sucesso", progresso.Last());
            Assert.True(File.Exists(Path.Combine(pasta, "FrenteCaixa.exe")));
            Assert.Contains("\"realm\": \"" + config.IdentificacaoServidor + "\"", File.ReadAllText(Path.Combine(pasta, "broadcast.json")));
            Assert.Contains("\"" + config.IdentificacaoServidor + "\"", File.ReadAllText(Path.Combine(pasta, "PDVCore", "config.json")));
            // Reads back the ini in pasta; the stored domain is the hosting name
            // loja01.hosting.example, not the loja01 set in config.
            Assert.True(launcher.ObtemConfiguracaoComputadorPista(AdaptiveCNF.ReadINI(pasta), out var instalada));
            Assert.Equal(config.DbName, instalada.DbName);
            Assert.Equal("loja01.hosting.example", instalada.Dominio);
        }

        [Fact]
        public void VersaoAusenteOuComArquivosMd5InvalidoNaoInstala()
        {
            var dados = dadosLoja();
            var config = new ConfigAdaptiveLauncher { DiretorioInstalacao = pasta };
            // Version 9.99.99 is not in the served data, so the download of Arquivos.md5 gets a
            // 404 and installation stops.
            dados.VersaoSelecionada.url_atualizacao_frentecaixa = ambiente.Url + "/versoes/fc/9.99.99";
            Assert.False(launcher.ExecutaUpdatePista(config, dados, true));
            Assert.Contains(progresso, m => m.StartsWith("Erro ao baixar o arquivo Arquivos.md5") && m.Contains("404"));

            Directory.CreateDirectory(Path.Combine(ambiente.Dados, "versoes", "fc", "invalida"));
            // The single line has ABC where a checksum belongs, and it is expected to be rejected
            // before anything is installed.
            File.WriteAllText(Path.Combine(ambiente.Dados, "versoes", "fc", "invalida", "Arquivos.md5"), "\\FrenteCaixa.exe.zip ABC");
            dados.VersaoSelecionada.url_atualizacao_frentecaixa = ambiente.Url + "/versoes/fc/invalida";
            Assert.False(launcher.ExecutaUpdatePista(config, dados, true));
            Assert.Equal("Arquivo MD5 inválido.", progresso.Last());
            Assert.False(File.Exists(Path.Combine(pasta, "FrenteCaixa.exe")));
        }

        [Fact]
        public void ServicosVemDoProfileDaVersaoOuDaListaPadrao()
        {
            var dados = dadosLoja();
            // With installation data, arqMd5 holds the version's four checksum entries in this
            // order, and exactly one service, the PDV Core, results.
            var servicos = launcher.ObtemServicosDisponiveis(pasta, dados, string.Empty, out var arqMd5);
            Assert.Equal(new[] { "\\FrenteCaixa.exe.zip", "\\broadcast.json.zip", "\\PDVCore\\config.json.zip", "\\profile.txt" }, arqMd5.Keys);
            var pdv = Assert.Single(servicos).Value;
            // The service name ends with the install folder's name; for example, folder fc_abc
            // gives Petros - PDV Core - fc_abc.
            Assert.Equal("Petros - PDV Core - " + Path.GetFileName(pasta), pdv.NomeServico);
            Assert.False(pdv.Disponivel || pdv.Instalado);

            // Without installation data, a default list is returned and no checksum map comes with
            // it; the list has Sincronizador Client but not Sincronizador.
            var padrao = launcher.ObtemServicosDisponiveis(pasta, null, string.Empty, out arqMd5);
            Assert.Null(arqMd5);
            Assert.Contains("Sincronizador Client", padrao.Keys);
            Assert.DoesNotContain("Sincronizador", padrao.Keys);
            Assert.Equal("Petros - PDV Core - " + Path.GetFileName(pasta), padrao["PdvCore"].NomeServico);
        }

        [Fact]
        public void SincronizadorGoEVersaoAutomaticaSeguemOsDados()
        {
            var dados = dadosLoja();
            var terminal = dados.lista_servidor_terminal[0];
            // With no data the Go synchroniser counts as enabled. With data it follows the
            // terminal's sincronizador_assicrono_habilitado flag, and an unknown guid gives false.
            Assert.True(launcher.SincronizadorGoHabilitado(null, "x"));
            Assert.False(launcher.SincronizadorGoHabilitado(dados, terminal.guid_servidor_terminal));
            Assert.False(launcher.SincronizadorGoHabilitado(dados, "outro"));
            terminal.sincronizador_assicrono_habilitado = "S";
            Assert.True(launcher.SincronizadorGoHabilitado(dados, terminal.guid_servidor_terminal));

            Assert.Equal("2.19.10", dados.VersaoSelecionada.label);
            // Once atualizacao_automatica is cleared on the first version, no version is
            // automatic, so VersaoAutomatica gives null.
            dados.DadosInstalacao.versoes[0].atualizacao_automatica = false;
            Assert.Null(dados.DadosInstalacao.VersaoAutomatica());

            // ObtemTempoOcioso is non-public and is reached by reflection; with the sample data it
            // returns 60.
            var ocioso = typeof(Adaptive.Launcher.AdaptiveLauncher).GetMethod("ObtemTempoOcioso", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(60, (int)ocioso.Invoke(launcher, null));
        }

        [Fact]
        public void ProdutoInstaladoTemRealmConfiguradoERemovido()
        {
            var zip = Path.Combine(ambiente.Dados, "produtos", "produto.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "broadcast.json"), "{\n  \"realm\": \"REALM\",\n  \"porta\": 1\n}");
            // Zips only broadcast.json from the top of pasta, since recursion is off and the file
            // filter names that one file.
            new FastZip().CreateZip(zip, pasta, false, "broadcast.json");
            var produto = new Servico
            {
                Dependencia = new Dependencia
                {
                    md5_executaveis = "1",
                    url_instaladores = ambiente.Url + "/produtos/produto.zip",
                    PathInstalacao = Path.Combine(pasta, "Produto", "produto.zip"),
                    Configuracao = new ConfiguracaoDependencia { tipo_instalacao = 1, diretorio = "./Produto" }
                }
            };
            // Installing with realm SERVIDOR is expected to extract into pasta/Produto, write
            // md5_executaveis to a .md5 file there and replace the realm value.
            launcher.InstalaDependencia(produto, "SERVIDOR");
            Assert.Equal("1", File.ReadAllText(Path.Combine(pasta, "Produto", ".md5")));
            Assert.Contains("\"realm\": \"SERVIDOR\",", File.ReadAllText(Path.Combine(pasta, "Produto", "broadcast.json")));

            // Uninstalling is expected to remove the whole Produto folder.
            launcher.DesinstalaDependencia(produto);
            Assert.False(Directory.Exists(Path.Combine(pasta, "Produto")));
        }

        [Fact]
        public void ConsoleSqlPreencheGradeAlteraEBloqueiaAuditoria()
        {
            // A separate database with two rows, so the changes made here do not reach other
            // tests.
            var banco = ambiente.NovoBanco("CREATE TABLE produto(id int, nome text)", "INSERT INTO produto VALUES (1, 'Gasolina'), (2, 'Etanol')");
            // With the third argument false, a query naming comando_sql is refused with a message,
            // even though that table does not exist yet in this database.
            using (var form = new FormSQL("teste", ambiente.Config(banco, "postgres", "postgres"), false))
            {
                // Showing the form makes its controls visible, which PerformClick needs before it
                // raises Click.
                form.Show();
                executa(form, "SELECT id, nome FROM produto ORDER BY id");
                var grade = controle<DataGridView>(form, "gridResult");
                // Grid columns are bound by name, so the second column's DataPropertyName is the
                // SQL column nome.
                Assert.Equal("nome", grade.Columns[1].DataPropertyName);
                Assert.Equal("Etanol", grade.Rows[1].Cells[1].Value);

                var registro = executa(form, "UPDATE produto SET nome = 'Diesel' WHERE id = 2");
                // Each statement changes one row, and both are expected to produce the same result
                // text.
                Assert.Equal(registro, executa(form, "DELETE FROM produto WHERE id = 1"));
                executa(form, "SELECT nome FROM produto");
                Assert.Equal("Diesel", grade.Rows[0].Cells[0].Value);
                // Counts data rows only, skipping the grid's placeholder row for new entries.
                Assert.Equal(1, grade.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));

                Assert.Equal("Expressão não permitida para este usuário.", executa(form, "SELECT * FROM comando_sql"));
            }

            // comando_sql now exists and holds one row.
            AmbienteLauncher.Sql(banco, "CREATE TABLE comando_sql(id_comando_sql int)", "INSERT INTO comando_sql VALUES (1)");
            using (var form = new FormSQL("teste", ambiente.Config(banco, "postgres", "postgres"), true))
            {
                form.Show();
                // END is PostgreSQL's COMMIT and is followed here by a DELETE; the next check
                // expects comando_sql still to hold its one row.
                executa(form, "END; DELETE FROM comando_sql");
                executa(form, "SELECT * FROM comando_sql");
                Assert.Equal(1, controle<DataGridView>(form, "gridResult").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            }
        }

        [Fact]
        public void TabelaDeAuditoriaCriadaETrustVisto()
        {
            // A database with no tables, for which the audit check must first report false.
            var banco = ambiente.NovoBanco("SELECT 1");
            var config = ambiente.Config(banco, "postgres", "postgres");
            Assert.False(launcher.VerificaTabelaAuditoriaCriada(config));
            // Once sis_parametro exists the check reports true, and the next statement fails
            // unless comando_sql with these five columns now exists as well.
            AmbienteLauncher.Sql(banco, "CREATE TABLE sis_parametro(id_parametro VARCHAR(50), descricao TEXT, tipo_valor INT, tipo_parametro INT, valor_alfanumerico TEXT, valor_numerico NUMERIC)");
            Assert.True(launcher.VerificaTabelaAuditoriaCriada(config));
            AmbienteLauncher.Sql(banco, "SELECT id_comando_sql, data_comando_sql, usuario_comando_sql, comando, checksum FROM comando_sql");

            Directory.CreateDirectory(pasta);
            var caminho = string.Empty;
            // The trust line is commented out, and the only active line uses md5.
            File.WriteAllText(Path.Combine(pasta, "pg_hba.conf"), "# host all all 0.0.0.0/0 trust\nhost all all 127.0.0.1/32 md5\n");
            // Searching pasta is expected to find the file there and set caminho to its full path.
            PUUtil.BuscarArquivoPostgresql("pg_hba.conf", ref caminho, pasta);
            Assert.Equal(Path.Combine(pasta, "pg_hba.conf"), caminho);
            var verifica = typeof(Adaptive.Launcher.AdaptiveLauncher).GetMethod("verificaBancoEmTrustArquivo", BindingFlags.NonPublic | BindingFlags.Instance);
            // After Invoke, args[1] holds the out parameter's value, because reflection writes out
            // values back into the argument array.
            var args = new object[] { new FileInfo(caminho), null };
            verifica.Invoke(launcher, args);
            Assert.False((bool)args[1]);
            // An active TRUST line in upper case makes the check report true, so the method is
            // matched regardless of case.
            File.AppendAllText(caminho, "host all all 10.0.0.0/8 TRUST\n");
            verifica.Invoke(launcher, args);
            Assert.True((bool)args[1]);

            // A stored monitoring record: with the second argument true nothing is logged at
            // Error, and with false exactly one error mentioning FormatException is logged.
            AmbienteLauncher.Sql(banco, "INSERT INTO comando_sql VALUES (1, now(), 'petros_update', 'pg_hba_method_trust; Data modificação do arquivo: 2026-01-01 00:00:00', 'X')");
            var erros = new NLog.Targets.MemoryTarget();
            // Collects in memory the Error-level events of the launcher's class logger.
            NLog.LogManager.Configuration.AddRuleForOneLevel(NLog.LogLevel.Error, erros, typeof(Adaptive.Launcher.AdaptiveLauncher).FullName);
            NLog.LogManager.ReconfigExistingLoggers();
            var registra = typeof(Adaptive.Launcher.AdaptiveLauncher).GetMethod("registraMonitoramentoBanco", BindingFlags.NonPublic | BindingFlags.Instance);
            registra.Invoke(launcher, new object[] { config, true, DateTime.Now });
            Assert.Empty(erros.Logs);
            registra.Invoke(launcher, new object[] { config, false, DateTime.Now });
            Assert.Contains("FormatException", Assert.Single(erros.Logs));
        }

        [Fact]
        public void PaineisListamAsInstanciasDoUsuario()
        {
            var dados = JsonConvert.DeserializeObject<DadosInstalacaoRetaguarda[]>(launcher.ObtemDadosInstalacaoRetaguardas("demo@loja.example", "demo123", string.Empty));
            using (var form = new Form())
            {
                var retaguarda = new PanelModoRetaguarda();
                var rz = new PanelModoRzBusiness();
                form.Controls.Add(retaguarda);
                form.Controls.Add(rz);
                form.Show();
                // Both panels get the same list. The Retaguarda panel shows all three rows; the
                // RzBusiness panel shows only RZ Loja 01 and Business Loja 01.
                retaguarda.ConfiguraPainel(null, launcher, dados);
                retaguarda.RefreshPanel();
                rz.ConfiguraPainel(null, launcher, dados);
                rz.RefreshPanel();
                Assert.Equal(3, controle<DataGridView>(retaguarda).Rows.Count);
                Assert.Equal(new object[] { "RZ Loja 01", "Business Loja 01" }, controle<DataGridView>(rz).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[3].Value));
                // Setting text that matches no instance empties the grid at once, so filtering
                // follows changes to the search text.
                controle<TextBox>(rz).Text = "outra";
                Assert.Equal(0, controle<DataGridView>(rz).Rows.Count);
            }
        }
    }
}
