/*
 * Runs SQL typed by the user against a PostgreSQL database and shows either an affected-row count
 * or the returned rows in the grid. Each statement that completes without error is then appended
 * to the comando_sql table over a second connection, with a per-row MD5 hash, and a hash chained
 * over all rows is kept in sis_parametro. FormSQL_Load must run first, because it builds the
 * connection string that the query, audit and logging code all use. Ctrl+Shift+F5 recomputes both
 * kinds of hash and writes a report of mismatches, and F3 or the restore button runs
 * pg_restore.exe on a chosen backup file.
 */
using Adaptive.Launcher.Util;
using EvnoLia.PelvaLio.Util;
using Devart.Data.PostgreSql;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    public partial class FormSQL : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private ConfigAdaptiveLauncher config;
        private string usuario;
        /// <summary>
        /// When false, any query whose text mentions comando_sql or the configured database name is
        /// refused before a connection is opened.
        /// </summary>
        private bool permiteConsultarTabela;
        /// <summary>
        /// Stays null until FormSQL_Load builds it; a query or audit started before that throws
        /// inside its try block and only shows the error.
        /// </summary>
        private StringBuilder connStr;
        /// <summary>
        /// Passed to PelvaLioHelper.DecryptRijndael wherever a hash is built; logComando and
        /// doAuditoria must mix in the same decrypted value, or every stored hash would fail the
        /// audit.
        /// </summary>
        private const String ch_int = "CHECKSUM_SALT_ENCRYPTED_PLACEHOLDER";

        public FormSQL(string usuario, ConfigAdaptiveLauncher config, bool permiteConsultarTabela)
        {
            // The font is set before InitializeComponent, so the designer's controls that set no
            // font of their own inherit it when they are added.
            this.Font = DesignUtil.ObtemFonte();

            InitializeComponent();
            // Appends the version and the mode text to the title that InitializeComponent set.
            this.Text += " 2.0.4 - " + DesignUtil.ModoS(ModoConfiguracao.FrenteDeCaixa);
            this.config = config;
            this.usuario = usuario;
            this.permiteConsultarTabela = permiteConsultarTabela;
        }

        private void btnExecutar_Click(object sender, EventArgs e)
        {
            doExecutarConsulta();
        }

        /// <summary>
        /// Deletes COMMIT and BEGIN by plain case-insensitive substring match until none remain,
        /// then drops END, ROLLBACK or ABORT where one starts a statement. Trace: "begin; update t
        /// set a=1; commit; rollback" loses COMMIT, giving "begin; update t set a=1; ; rollback",
        /// then BEGIN, giving "; update t set a=1; ; rollback". The regex then turns "; rollback"
        /// into ";".
        /// </summary>
        private string removePalavrasChave(string query)
        {
            bool restamPalavrasChave = true;
            while (restamPalavrasChave)
            {
                if (query.ToUpper().Contains("COMMIT") || query.ToUpper().Contains("BEGIN"))
                {
                    if(query.ToUpper().Contains("COMMIT"))
                    {
                        query = query.Substring(0, query.ToUpper().IndexOf("COMMIT")) + query.Substring(query.ToUpper().IndexOf("COMMIT") + 6);
                    }
                    else if (query.ToUpper().Contains("BEGIN"))
                    {
                        query = query.Substring(0, query.ToUpper().IndexOf("BEGIN")) + query.Substring(query.ToUpper().IndexOf("BEGIN") + 5);
                    }
                }
                else
                {
                    restamPalavrasChave = false; 
                }

            }
            // END, ROLLBACK e ABORT também encerram a transação protetora quando iniciam um comando.
            return Regex.Replace(query, @"(^|;)\s*(END|ROLLBACK|ABORT)\b", "$1", RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// Runs the selected text if there is a selection, otherwise the whole box, then logs it.
        /// Every failure, including one raised while logging, ends in the catch and is shown in
        /// lblResult.
        /// </summary>
        private void doExecutarConsulta()
        {
            try
            {
                lblResult.Text = " ";
                var query = String.Empty;

                if (!txtQuery.SelectedText.Equals(String.Empty))
                {
                    query = txtQuery.SelectedText;
                }
                else
                {
                    query = txtQuery.Text;
                }



                // Whitespace-only input returns here, leaving the previous result in the grid.
                if (String.IsNullOrWhiteSpace(query))
                    return;

                // Matching is a plain substring test on the lowercased text, so a mention inside a
                // comment or a string literal also counts.
                var isQueryTabelaComandoSQL = query.ToLower().Contains("comando_sql") || query.ToLower().Contains(config.DbName.ToLower());
                if (!permiteConsultarTabela && isQueryTabelaComandoSQL)
                {
                    lblResult.Text = "Expressão não permitida para este usuário.";
                    return;
                }
                // Removes the columns generated for the previous result before the next one is
                // bound.
                gridResult.Columns.Clear();

                // A second connection is used for the log, so the comando_sql insert is not part
                // of the transaction that is rolled back on conn and persists even when the
                // query's own changes are undone.
                using (var conn = new PgSqlConnection(connStr.ToString()))
                using (var connLog = new PgSqlConnection(connStr.ToString()))
                {
                    conn.Open();
                    connLog.Open();

                    PgSqlTransaction transacao = null;
                    string queryFinal = query;
                    // Queries that touch the protected table run inside a transaction that is
                    // rolled back below, and their transaction keywords are stripped so the user
                    // text cannot end that transaction first.
                    if(isQueryTabelaComandoSQL)
                    {
                        transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                        queryFinal = removePalavrasChave(query);
                    }
                        

                    // The choice is made on the original text: only text containing "insert" or
                    // "update" goes through ExecuteNonQuery. Everything else, DELETE and DDL
                    // included, is executed by the data adapter and reports a row count from the
                    // result table.
                    if (query.ToLower().Contains("insert") || query.ToLower().Contains("update"))
                    {
                        var cmd = new PgSqlCommand(queryFinal, conn);
                        cmd.CommandType = CommandType.Text;
                        var result = cmd.ExecuteNonQuery();
                        lblResult.Text = result.ToString() + " linhas afetadas";
                    }
                    else
                    {
                        var dataAdapter = new PgSqlDataAdapter(queryFinal, conn);
                        var ds = new DataSet();
                        dataAdapter.Fill(ds);
                        // A statement that returns no result set leaves the DataSet without
                        // tables; an empty table is added so Tables[0] below exists and the grid
                        // shows nothing.
                        if (ds.Tables.Count == 0)
                            ds.Tables.Add();

                        // The columns are gathered first and removed in a second loop, because
                        // removing from Columns while enumerating it throws
                        // InvalidOperationException.
                        IList<DataColumn> colunasRemover = new List<DataColumn>();
                        foreach (DataColumn column in ds.Tables[0].Columns)
                        {
                            // Binary columns, and any column whose name contains "checksum" in any
                            // letter case, are kept out of the grid.
                            if (column.DataType == typeof(Byte[]) || column.ColumnName.ToLower().Contains("checksum"))
                            {
                                colunasRemover.Add(column);
                            }
                        }
                        foreach (DataColumn item in colunasRemover)
                        {
                            ds.Tables[0].Columns.Remove(item);
                        }


                        bindingSource1.DataSource = ds.Tables[0].DefaultView;
                        // Sob o Mono o grid só gera as colunas novas quando é religado.
                        gridResult.DataSource = null;
                        gridResult.DataSource = bindingSource1;
                        // The binding source count is the number of rows in the table's default
                        // view.
                        lblResult.Text = bindingSource1.Count + " registros retornados.";
                    }

                    // The untouched user text is logged, not queryFinal. Logging happens before
                    // the rollback below, on the other connection.
                    logComando(connLog, usuario, query);

                    // transacao is non-null exactly when this flag is set, because both come from
                    // the same test above.
                    if (isQueryTabelaComandoSQL)
                    {
                        transacao.Rollback();
                    }
                }
                gridResult.Refresh();
            }
            catch (Exception ex)
            {
                lblResult.Text = ex.Message;
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Order matters: it first computes the chain hash over the existing rows, then reads the
        /// stored one, inserts the new row, and only then updates the stored hash. The update runs
        /// only when the two matched before the insert, so a chain already out of step stays out of
        /// step and the audit still reports it.
        /// </summary>
        private void logComando(PgSqlConnection conn, string usuario, string comando)
        {
            logger.Info(usuario + " Executou: " + comando);

            string checksum_calculado = string.Empty;
            // string_agg joins the row hashes in id order; over zero rows it returns NULL, which
            // COALESCE turns into an empty string.
            var query = "SELECT COALESCE(upper(md5(md5(string_agg(checksum, '') || '" + PelvaLioHelper.DecryptRijndael(ch_int) + "'))), '') AS checksum_calculado\n" +
                        "FROM(SELECT checksum\n" +
                        "FROM comando_sql\n" +
                        "ORDER BY id_comando_sql) AS r";
            using (var cmd = new PgSqlCommand(query, conn))
            {
                cmd.CommandType = CommandType.Text;
                using (IDataReader reader = cmd.ExecuteReader())
                if (reader.Read())
                {
                    checksum_calculado = (string)reader["checksum_calculado"];
                }
            }

            string checksum_atual = string.Empty;
            // If the parameter row is missing, checksum_atual stays empty.
            var queryChecksum = "SELECT valor_alfanumerico AS checksum_atual FROM sis_parametro WHERE id_parametro = 'md5_petros_update'";
            using (var cmdChecksum = new PgSqlCommand(queryChecksum, conn))
            {
                cmdChecksum.CommandType = CommandType.Text;
                using (IDataReader reader = cmdChecksum.ExecuteReader())
                if (reader.Read())
                {
                    checksum_atual = (string)reader["checksum_atual"];
                }
            }

            using (var cmd = new PgSqlCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                var data = DateTime.Now;
                // Single quotes are doubled so the value can sit inside a SQL string literal; a
                // null user becomes an empty string.
                var usuarioSql = (usuario ?? string.Empty).Replace("'", "''");
                // The row hash is upper(md5(md5(date || command || user || decrypted value))). The
                // date text uses the same seconds-precision format that doAuditoria rebuilds with
                // TO_CHAR, so the two formats must change together.
                cmd.CommandText = "INSERT INTO comando_sql (id_comando_sql, data_comando_sql, usuario_comando_sql, comando, checksum ) \n" +
                                            "                                            VALUES (NEXTVAL('seq_chave_primaria'), '" + data.ToString("yyyy-MM-dd HH:mm:ss") + "', '" + usuarioSql + "', '" + comando.Replace("'", "''") + "', upper(md5(md5('" + data.ToString("yyyy-MM-dd HH:mm:ss") + "' || '" + comando.Replace("'", "''") + "' || '" + usuarioSql + "' || '" + PelvaLioHelper.DecryptRijndael(ch_int) + "'))));";
                cmd.ExecuteNonQuery();

                if (checksum_atual.Equals(checksum_calculado))
                {
                    // The stored chain hash is recomputed inside the database, so it now includes
                    // the row just inserted.
                    var updateChecksum = "UPDATE sis_parametro SET valor_alfanumerico = \n" +
                                      "(SELECT  upper(md5(md5(string_agg(checksum, '') || '" + PelvaLioHelper.DecryptRijndael(ch_int) + "')))\n" +
                                      "FROM (SELECT checksum\n" +
                                      "FROM comando_sql\n" +
                                      "ORDER BY id_comando_sql) AS r)\n" +
                                      "WHERE id_parametro = 'md5_petros_update';";
                    using (var cmdUpdate = new PgSqlCommand(updateChecksum, conn))
                    {
                        cmdUpdate.CommandType = CommandType.Text;
                        cmdUpdate.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// The connection string is built from the configuration with pooling turned off, so each
        /// Open makes a new server connection; both timeouts are set to 0.
        /// </summary>
        private void FormSQL_Load(object sender, EventArgs e)
        {
            try
            {
                connStr = new StringBuilder();
                connStr.Append("Host=" + config.DbHost);
                connStr.Append(";Port=" + config.DbPort);
                connStr.Append(";Database=" + config.DbName);
                connStr.Append(";User=" + config.DbUser);
                connStr.Append(";Password=" + config.DbPassword);
                connStr.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");

                // The designer leaves AutoGenerateColumns false; turning it on here lets the grid
                // build its columns from each result's schema.
                gridResult.AutoGenerateColumns = true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                MessageBox.Show(this, "Erro ao iniciar Tela de Consulta: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }

        private void FormSQL_FormClosing(object sender, FormClosingEventArgs e)
        { }

        /// <summary>
        /// The designer sets KeyPreview, so these keys reach the form even while the query box has
        /// focus. Ctrl+F5 has modifiers Control only, which is not Control|Shift, so it runs the
        /// query; Control|Shift with F5 runs the audit instead.
        /// </summary>
        private void FormSQL_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
                RestauraBaseDados();
            if (e.KeyCode == Keys.F5 && e.Modifiers != (Keys.Control | Keys.Shift))
                doExecutarConsulta();
            if (e.Modifiers == (Keys.Control | Keys.Shift) && e.KeyCode == Keys.F5)
                doAuditoria();
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Reports two kinds of mismatch: a chain hash over all rows that differs from the stored
        /// one, and rows whose own hash differs from one recomputed from their columns. Results go
        /// to a text file next to the entry assembly, or to a message when nothing is found.
        /// </summary>
        private void doAuditoria()
        {
            try
            {
                IList<string> inconsistencias = new List<string>();
                lblResult.Text = "Auditando comandos sql...";

                using (var conn = new PgSqlConnection(connStr.ToString()))
                {
                    conn.Open();

                    string checksum_calculado = string.Empty;
                    var query = "SELECT COALESCE(upper(md5(md5(string_agg(checksum, '') || '" + PelvaLioHelper.DecryptRijndael(ch_int) + "'))), '') AS checksum_calculado\n" +
                                "FROM(SELECT checksum\n" +
                                "FROM comando_sql\n" +
                                "ORDER BY id_comando_sql) AS r";
                    using (var cmd = new PgSqlCommand(query, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        using (IDataReader reader = cmd.ExecuteReader())
                        if (reader.Read())
                        {
                            checksum_calculado = (string)reader["checksum_calculado"];
                        }
                    }

                    string checksum_atual = string.Empty;
                    var queryChecksum = "SELECT valor_alfanumerico AS checksum_atual FROM sis_parametro WHERE id_parametro = 'md5_petros_update'";
                    using (var cmdChecksum = new PgSqlCommand(queryChecksum, conn))
                    {
                        cmdChecksum.CommandType = CommandType.Text;
                        using (IDataReader reader = cmdChecksum.ExecuteReader())
                        if (reader.Read())
                        {
                            checksum_atual = (string)reader["checksum_atual"];
                        }
                    }

                    // An empty computed value means the table has no rows, because of the
                    // COALESCE.
                    if (checksum_calculado == string.Empty)
                        inconsistencias.Add("Tabela comandos sql não contém registros.");

                    if (checksum_atual == string.Empty)
                        inconsistencias.Add("MD5 foi apagado");

                    // This also holds when just one of the two values is empty, so one condition
                    // can add two messages.
                    if (checksum_atual != checksum_calculado)
                        inconsistencias.Add("Tabela comandos_sql foi adulterda.");

                    // If comando or usuario_comando_sql is NULL, the concatenation is NULL and the
                    // comparison is not true, so such a row is not listed.
                    string queryComandos = "SELECT *\n" +
                            "FROM comando_sql\n" +
                            "WHERE checksum <> upper(md5(md5(TO_CHAR(data_comando_sql, 'yyyy-MM-dd HH24:MI:ss') || comando || usuario_comando_sql || '" + PelvaLioHelper.DecryptRijndael(ch_int) + "')))\n" +
                            "ORDER BY id_comando_sql";
                    using (var cmd = new PgSqlCommand(queryComandos, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        using (IDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                        {
                            // Each line holds id, timestamp, user and command inside brackets,
                            // separated by "; ".
                            inconsistencias.Add("O comando ["+ ((int)reader["id_comando_sql"]).ToString() + "; "+ ((DateTime)reader["data_comando_sql"]).ToString("yyyy-MM-dd HH:mm:ss") + "; "+ (string)reader["usuario_comando_sql"] + "; "+ (string)reader["comando"] + "] foi adulterado.");
                        }
                    }

                    if (inconsistencias.Count > 0)
                    {
                        var dir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                        // The name carries the time to the minute, and FileMode.Create overwrites
                        // a report written earlier in the same minute.
                        var filePath = Path.Combine(dir, "AuditoriaSolralorUpdate_" + DateTime.Now.ToString("yyMMdd_HHmm") + ".txt");
                        using (var fs = new FileStream(filePath, FileMode.Create))
                        using (var w = new StreamWriter(fs))
                        {
                            foreach (var t in inconsistencias)
                            {
                                logger.Debug(t);
                                w.WriteLine(t);
                            }
                        }
                        MessageBox.Show(this, "Relatório de inconsistências gerado no arquivo + " + filePath, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        MessageBox.Show(this, "Nenhuma inconsistência encontrada. ", "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                MessageBox.Show(this, "Erro ao Realizar Auditoria: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on error, clearing the progress text set at the start.
                lblResult.Text = "";
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            RestauraBaseDados();
        }

        /// <summary>
        /// Wraps a value in double quotes and backslash-escapes the quotes inside it; null becomes
        /// "". Example: my"db becomes "my\"db".
        /// </summary>
        private static string argumentoQuotado(string valor)
        {
            return "\"" + (valor ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Restores a chosen .backup file into the configured database with pg_restore, run hidden
        /// with its output captured and logged. Any failure, including a nonzero exit code, ends in
        /// the message shown by the catch.
        /// </summary>
        private void RestauraBaseDados()
        {
            logger.Trace(string.Empty);
            try
            {
                string pgRestorePath = string.Empty;
                PUUtil.BuscarArquivoPostgresql("pg_restore.exe", ref pgRestorePath, string.Empty);

                // When the lookup leaves the path empty, the user picks the executable; cancelling
                // aborts the restore.
                if (pgRestorePath.Equals(string.Empty))
                {
                    openFileDialogExe.FileName = "pg_restore.exe";
                    openFileDialogExe.Title = "Caminho para o pg_restore.exe";
                    if (openFileDialogExe.ShowDialog() != DialogResult.OK)
                        return;
                    pgRestorePath = openFileDialogExe.FileName;
                }

                if (!File.Exists(pgRestorePath))
                {
                    MessageBox.Show(this, "pg_restore.exe não encontrado..", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (openFileDialogBkp.ShowDialog() != DialogResult.OK)
                    return;

                string backupPath = openFileDialogBkp.FileName;

                // The password reaches pg_restore through the PGPASSWORD variable, which the child
                // process inherits from this process.
                Environment.SetEnvironmentVariable("PGPASSWORD", config.DbPassword);

                // Ownership, privileges and tablespaces from the backup are skipped, and --verbose
                // output ends up in the captured log.
                string arguments = "--host " + argumentoQuotado(config.DbHost) + " --port " + config.DbPort + " --username " + argumentoQuotado(config.DbUser) + " --dbname " + argumentoQuotado(config.DbName) + " --no-owner --no-privileges --no-tablespaces --verbose  \"" + backupPath + "\"";

                var output = new StringBuilder();

                var process = new Process { StartInfo = { FileName = pgRestorePath, Arguments = arguments, RedirectStandardOutput = true, RedirectStandardError = true } };

                process.OutputDataReceived += (sender, args) => output.AppendLine(args.Data);
                process.ErrorDataReceived += (sender, args) => output.AppendLine(args.Data);

                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();

                // Both streams are read asynchronously after Start, so neither pipe can fill and
                // stall the child while WaitForExit blocks.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // No timeout: the UI thread waits until pg_restore exits.
                process.WaitForExit();

                logger.Debug("LOG DO RESTORE: " + output.ToString());

                Environment.SetEnvironmentVariable("PGPASSWORD", "");

                // A nonzero exit becomes an exception carrying the captured output, which the
                // catch below shows to the user.
                if (process.ExitCode != 0)
                    throw new Exception("pg_restore terminou com o código " + process.ExitCode + ". " + output.ToString().Trim());

                MessageBox.Show(this, "Restore realizado com sucesso!", "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
                MessageBox.Show(this, "Erro ao tentar realizar backup. " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
    }
}
