// Stand-in for the commercial Devart PostgreSQL provider: the classes the launcher calls, handing the work to Npgsql.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace Devart.Data.PostgreSql
{
    /// <summary>
    /// Unlike Devart's PgSqlConnection, which derives from DbConnection, this class only implements
    /// IDisposable, so it cannot be passed where a DbConnection or IDbConnection is expected.
    /// </summary>
    public class PgSqlConnection : IDisposable
    {
        // nomes do provedor que o Npgsql conhece por outro nome; null = sem sentido no Npgsql (ele já usa UTF8 e execução sem prepare)
        private static readonly Dictionary<string, string> nomesNpgsql = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "User", "Username" },
            { "Schema", "Search Path" },
            { "Max Pool Size", "Maximum Pool Size" },
            { "Connection Timeout", "Timeout" },
            { "Default Command Timeout", "Command Timeout" },
            { "Unicode", null },
            { "UnpreparedExecute", null }
        };

        internal NpgsqlConnection Conexao { get; }

        public PgSqlConnection(string connectionString)
        {
            var origem = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var destino = new NpgsqlConnectionStringBuilder();
            foreach (string chave in origem.Keys)
            {
                if (!nomesNpgsql.TryGetValue(chave, out var nome))
                    nome = chave;
                if (nome != null)
                    destino[nome] = origem[chave];
            }
            Conexao = new NpgsqlConnection(destino.ConnectionString);
        }

        public ConnectionState State => Conexao.State;

        public void Open() => Conexao.Open();

        public PgSqlTransaction BeginTransaction(IsolationLevel il) => new PgSqlTransaction(Conexao.BeginTransaction(il));

        public void Dispose() => Conexao.Dispose();
    }

    public class PgSqlTransaction
    {
        private readonly NpgsqlTransaction transacao;

        internal PgSqlTransaction(NpgsqlTransaction transacao)
        {
            this.transacao = transacao;
        }

        public void Commit() => transacao.Commit();

        public void Rollback() => transacao.Rollback();
    }

    public class PgSqlParameterCollection
    {
        private readonly NpgsqlParameterCollection parametros;

        internal PgSqlParameterCollection(NpgsqlParameterCollection parametros)
        {
            this.parametros = parametros;
        }

        // o nome vem sem prefixo; o Npgsql o liga ao ":nome" do SQL
        public void AddWithValue(string parameterName, object value) => parametros.AddWithValue(parameterName, value);
    }

    public class PgSqlCommand : IDisposable
    {
        private readonly NpgsqlCommand comando = new NpgsqlCommand();
        private PgSqlConnection conexao;

        public PgSqlCommand()
        {
            Parameters = new PgSqlParameterCollection(comando.Parameters);
        }

        public PgSqlCommand(string commandText) : this()
        {
            CommandText = commandText;
        }

        public PgSqlCommand(string commandText, PgSqlConnection connection) : this(commandText)
        {
            Connection = connection;
        }

        public PgSqlConnection Connection
        {
            get => conexao;
            set
            {
                conexao = value;
                comando.Connection = value?.Conexao;
            }
        }

        public string CommandText
        {
            get => comando.CommandText;
            set => comando.CommandText = value;
        }

        public CommandType CommandType
        {
            get => comando.CommandType;
            set => comando.CommandType = value;
        }

        public PgSqlParameterCollection Parameters { get; }

        // traz todas as linhas de uma vez: a conexão fica livre para outros comandos com o leitor ainda aberto
        public IDataReader ExecuteReader()
        {
            // Devart returns a PgSqlDataReader that fetches rows from the server as it reads; here
            // a DataTableReader over an already filled table is returned.
            var tabela = new DataTable();
            new NpgsqlDataAdapter(comando).Fill(tabela);
            return tabela.CreateDataReader();
        }

        public object ExecuteScalar() => comando.ExecuteScalar();

        public int ExecuteNonQuery() => comando.ExecuteNonQuery();

        public void Dispose() => comando.Dispose();
    }

    public class PgSqlDataAdapter
    {
        private readonly NpgsqlDataAdapter adaptador;

        public PgSqlDataAdapter(string selectCommandText, PgSqlConnection selectConnection)
        {
            adaptador = new NpgsqlDataAdapter(selectCommandText, selectConnection.Conexao);
        }

        public int Fill(DataSet dataSet) => adaptador.Fill(dataSet);
    }
}
