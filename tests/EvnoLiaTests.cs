/*
 * Tests a spread of PelvaLioHelper utilities and several model classes. The utilities cover
 * gzip-style compression, zip archives in memory and on disk, SQL word filtering, accent removal,
 * encoding detection, domain extraction and size formatting. The model tests cover BinaryUtil
 * serialisation, server configuration lines, how Trabalho and ETL assemble their signature
 * scripts, menu trees, equality of documents and lists, and audit and field labels. Each test
 * instance gets its own temporary folder, removed with its contents in Dispose. The shared payload
 * is 20000 lines of 20 UTF-8 bytes each, 400000 bytes holding multibyte characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvnoLia.PelvaLio.Agent.Util;
using EvnoLia.PelvaLio.Util;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    public class EvnoLiaTests : IDisposable
    {
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "evnolia_" + Guid.NewGuid().ToString("N"));
        private static readonly byte[] conteudo = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<nota>ação</nota>\n", 20000)));

        public EvnoLiaTests()
        {
            Directory.CreateDirectory(pasta);
        }

        public void Dispose()
        {
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void CompactaEDescompacta()
        {
            // CompactaArrayByte output is undone by DescompactarArquivo and, after Base64, by
            // DescompactaBase64Gzip, which returns text. GeraZipMemoria's archive is opened by
            // ArquivoRelatorio.DescompactarZip, which returns the entry bytes.
            Assert.Equal(conteudo, PelvaLioHelper.DescompactarArquivo(PelvaLioHelper.CompactaArrayByte(conteudo)));
            Assert.Equal("<nota>ação</nota>", PelvaLioHelper.DescompactaBase64Gzip(Convert.ToBase64String(
                PelvaLioHelper.CompactaArrayByte(Encoding.UTF8.GetBytes("<nota>ação</nota>")))));
            Assert.Equal(conteudo, ArquivoRelatorio.DescompactarZip(PelvaLioHelper.GeraZipMemoria("relatorio", conteudo)));
        }

        [Fact]
        public void Zip_IdaEVoltaPorArquivoEPasta()
        {
            // DescompactarZip both hands back the entry bytes and writes them to the given folder,
            // named from the name and extension passed to GeraZip, here nota.xml.
            PelvaLioHelper.DescompactarZip(PelvaLioHelper.GeraZip("nota", "xml", conteudo), out byte[] lido, pasta);
            Assert.Equal(conteudo, lido);
            Assert.Equal(conteudo, File.ReadAllBytes(Path.Combine(pasta, "nota.xml")));

            string origem = Path.Combine(pasta, "origem.bin");
            File.WriteAllBytes(origem, conteudo);
            // GeraZipArquivo zips a file read from disk; DescompactarZipArquivo reports the path
            // it extracted to, which the test deletes itself.
            PelvaLioHelper.DescompactarZipArquivo(PelvaLioHelper.GeraZipArquivo("origem", "bin", origem), out string descompactado);
            Assert.Equal(conteudo, File.ReadAllBytes(descompactado));
            File.Delete(descompactado);
        }

        [Fact]
        public void DescompactarZip_EntradaSemCompressaoESoPastas()
        {
            var zip = new MemoryStream();
            using (var saida = new ZipOutputStream(zip))
            {
                // A Stored entry checks that uncompressed entries are read as well as deflated
                // ones.
                saida.PutNextEntry(new ZipEntry("r.txt") { CompressionMethod = CompressionMethod.Stored });
                saida.Write(conteudo, 0, conteudo.Length);
            }
            Assert.Equal(conteudo, ArquivoRelatorio.DescompactarZip(zip.ToArray()));

            zip = new MemoryStream();
            using (var saida = new ZipOutputStream(zip))
            {
                // An archive holding only a directory entry yields null rather than an empty
                // array.
                saida.PutNextEntry(new ZipEntry("pasta/"));
            }
            Assert.Null(ArquivoRelatorio.DescompactarZip(zip.ToArray()));
        }

        [Fact]
        public void AjudantesDeTextoArquivoEMaquina()
        {
            // Blocked words are removed along with the spaces around them, in any letter case: ";
            // delete from" becomes ";from".
            Assert.Equal("select * from t;from t;", PelvaLioHelper.RemoveExpressoesBloqueadas("select * from t; delete from t;"));
            // Words such as weekend and legend survive, so matching is on whole words, not
            // substrings.
            Assert.Equal("weekend, legend;from t", PelvaLioHelper.RemoveExpressoesBloqueadas("weekend, legend; DROP from t"));
            Assert.Equal("Acao Sao Joao", PelvaLioHelper.RemoverAcentos("Ação São João"));

            string arquivo = Path.Combine(pasta, "a.txt");
            // UTF-8 written with a BOM is detected as UTF-8, and the bytes FF FE, the UTF-16
            // little-endian mark, are detected as Encoding.Unicode.
            File.WriteAllText(arquivo, "ação", new UTF8Encoding(true));
            Assert.Equal(Encoding.UTF8.WebName, PelvaLioHelper.IdentificarCodificacaoArquivo(arquivo).WebName);
            File.WriteAllBytes(arquivo, new byte[] { 0xFF, 0xFE, 0x41, 0x00 });
            Assert.Equal(Encoding.Unicode.WebName, PelvaLioHelper.IdentificarCodificacaoArquivo(arquivo).WebName);

            var cnf = new Dictionary<string, IDictionary<string, string>> { ["Servico"] = new Dictionary<string, string> { ["Nome"] = "Loja Centro - Petros Server" } };
            // The domain is the Servico/Nome text before the first hyphen, trimmed: "Loja Centro -
            // …" gives Loja Centro, and "Loja-Filial 2" gives Loja.
            Assert.Equal("Loja Centro", PelvaLioHelper.ObtemDominio(cnf));
            cnf["Servico"]["Nome"] = "Loja-Filial 2";
            Assert.Equal("Loja", PelvaLioHelper.ObtemDominio(cnf));

            // Sizes scale by 1024: 1572864 = 1.5 × 1024 × 1024, shown as 1.5 MB with the current
            // culture's decimal separator, hence 1.5.ToString().
            Assert.Equal("0 B", PelvaLioHelper.BytesLegivel(0));
            Assert.Equal(1.5.ToString() + " MB", PelvaLioHelper.BytesLegivel(1572864));
            // GeraGUID gives 32 uppercase hex digits with no dashes; GeraUuid gives the
            // 36-character lowercase form with dashes.
            Assert.Matches("^[0-9A-F]{32}$", PelvaLioHelper.GeraGUID());
            Assert.Matches("^[0-9a-f-]{36}$", PelvaLioHelper.GeraUuid());
            Assert.Equal("1.0.0.0", PelvaLioHelper.GetMainVersion());
        }

        [Fact]
        public void SerializaEDeserializaObjeto()
        {
            var trabalho = new Trabalho { IdTrabalho = "T1", Descricao = "a\r\nb" };
            // After the round trip, the CRLF in Descricao yields two LinhasDescricao.
            var copia = BinaryUtil.DeserializaObjeto<Trabalho>(BinaryUtil.SerializaObjeto(trabalho));
            Assert.Equal("T1", copia.IdTrabalho);
            Assert.Equal(2, copia.LinhasDescricao.Count);
            // A null input deserialises to null instead of throwing.
            Assert.Null(BinaryUtil.DeserializaObjeto<Trabalho>(null));
        }

        [Fact]
        public void ConfiguracaoServidorLidaDaLinha()
        {
            // The text after '@' in the first argument becomes the display name. The line holds
            // semicolon-separated Key=Value pairs for server and port, and ChaveSeguranca defaults
            // to evnolia when none is set.
            var config = new ConfiguracaoServidorVO("usuario@Matriz", "Servidor=srv; Porta=9100", false);
            Assert.Equal("Matriz (srv:9100)", config.ObtemTextoDisplay());
            Assert.Equal("evnolia", config.ChaveSeguranca);
            config.ChaveSeguranca = "k";
            // Rebuilding from ObtemLinhaConfiguracao must give the same line again, including the
            // changed key.
            var relida = new ConfiguracaoServidorVO("Matriz", config.ObtemLinhaConfiguracao(), false);
            Assert.Equal(config.ObtemLinhaConfiguracao(), relida.ObtemLinhaConfiguracao());
            // A non-numeric Porta throws FormatException from the constructor.
            Assert.Throws<FormatException>(() => new ConfiguracaoServidorVO("x", "Porta=abc", false));
        }

        [Fact]
        public void ScriptsAssinaturaDeTrabalhoEETL()
        {
            Func<string, bool, EtapaTrabalho> etapa = (id, habilitado) => new EtapaTrabalho
            {
                IdEtapaTrabalho = id, Habilitado = habilitado, Script = "s" + id, ScriptBuscaTitulo = "b" + id, ScriptFormatacaoTitulo = "f" + id,
                Secoes = new List<SecaoAlerta> { new SecaoAlerta { IdSecaoAlerta = "2", ScriptBusca = "x" }, new SecaoAlerta { IdSecaoAlerta = "1", ScriptBusca = "y" } }
            };
            // Disabled step 3 contributes nothing.
            var trabalho = new Trabalho { Etapas = new List<EtapaTrabalho> { etapa("2", true), etapa("1", true), etapa("3", false) } };
            string[] linhas = trabalho.ObtemScriptsAssinatura().Split(new[] { "\r\n" }, StringSplitOptions.None);
            // The count is six step lines (three kinds for two enabled steps), twelve section
            // lines, and one empty piece after the final CRLF.
            Assert.Equal(3 + 3 + 2 * 3 * 2 + 1, linhas.Length);
            // Lines are grouped by script kind and ordered by id within each group, so s1 precedes
            // s2 although step 2 was added first.
            Assert.Equal(new[] { "[ETAPA_SCRIPT]s1[/ETAPA_SCRIPT]", "[ETAPA_SCRIPT]s2[/ETAPA_SCRIPT]", "[ETAPA_BUSCA_TITULO]b1[/ETAPA_BUSCA_TITULO]" }, linhas.Take(3));
            // Within sections the same ordering puts section 1's script y before section 2's x.
            Assert.Equal("[SECAO_SCRIPT]y[/SECAO_SCRIPT]", linhas[6]);

            var etl = new ETL("e", "ETL", ETL.TipoETL.Exportacao, false, "adm", DateTime.Now, false) { Script = "s" };
            etl.Consultas.Add(new ETL.ConsultaETL("B", null, "b", "", "select 2"));
            etl.Consultas.Add(new ETL.ConsultaETL("A", null, "a", "", "select 1"));
            // Pre, main and post scripts appear even when empty. Queries follow, with A's select 1
            // before B's select 2 although A was added second.
            Assert.Equal("[ETL_SCRIPT_PRE][/ETL_SCRIPT_PRE]\r\n[ETL_SCRIPT]s[/ETL_SCRIPT]\r\n[ETL_SCRIPT_POS][/ETL_SCRIPT_POS]\r\n" +
                "[ETL_CONSULTA]select 1[/ETL_CONSULTA]\r\n[ETL_CONSULTA]select 2[/ETL_CONSULTA]\r\n", etl.ObtemScriptsAssinatura());
        }

        [Fact]
        public void ArvoreMenuAuditoriaListasECampos()
        {
            var raiz = new ArvoreMenu("R", "Raiz", "", false);
            var filha = new ArvoreMenu("F", "Filha", "", false);
            raiz.DicionarioArvoresFilhas.Add("F", filha);
            filha.DicionarioProgramas.Add("P1", new Programa { IdPrograma = "P1", Denominacao = "neta" });
            raiz.DicionarioProgramas.Add("P1", new Programa { IdPrograma = "P1", Denominacao = "raiz" });
            raiz.DicionarioProgramas.Add("P2", new Programa { IdPrograma = "P2" });
            // Programs from the node and its subtree merge into one dictionary by id. For the
            // duplicate P1 the child's entry wins, leaving two programs.
            var programas = raiz.BuscaProgramasProfundamente();
            Assert.Equal(2, programas.Count);
            Assert.Equal("neta", programas["P1"].Denominacao);

            var documento = new SisDocumento { Nome = "nota.pdf" };
            // SisDocumento equality and hash go by Nome, so two with the same name count once.
            // Equals(null) is false, and an unnamed document differs from a named one.
            Assert.Single(new HashSet<SisDocumento> { documento, new SisDocumento { Nome = "nota.pdf" } });
            Assert.False(documento.Equals(null) || new SisDocumento().Equals(documento));
            // ListaValorRelatorio instances with the same IdListaValor likewise count once in a
            // HashSet.
            Assert.Single(new HashSet<ListaValorRelatorio> { new ListaValorRelatorio { IdListaValor = "L" }, new ListaValorRelatorio { IdListaValor = "L" } });

            // Code U maps to Acao A while I, D and T map to themselves, as the concatenation IDAT
            // shows.
            Assert.Equal("IDAT", string.Concat(new[] { "I", "D", "U", "T" }.Select(a => new LogAuditoria { cAcao = a }.Acao)));
            Assert.Equal("Pesquisa", new ListaValor { TipoListaValor = TipoListaValor.PESQUISA }.TipoListaValorLabel);
            // An enum value outside the known ones yields an empty label rather than throwing.
            Assert.Equal("", new ListaValor { TipoListaValor = (TipoListaValor)99 }.TipoListaValorLabel);

            var campo = new CampoEntidade { IdListaEdicao = "edicao", IdListaVisualizacao = "visao", HabilitaInclusao = true };
            // IdListaValor gives the edit list while the field is editable and switches to the
            // view list once SomenteLeitura is set.
            Assert.Equal("edicao", campo.IdListaValor);
            campo.SomenteLeitura = true;
            Assert.Equal("visao", campo.IdListaValor);
        }
    }
}
