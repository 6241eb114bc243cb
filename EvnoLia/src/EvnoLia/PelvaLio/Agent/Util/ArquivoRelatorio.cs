/*
 * Holds a report's file name, export type and parameter dictionary, and offers a static helper
 * that pulls one entry's contents out of a zip archive held in memory. The constructor seeds the
 * parameters, so callers build on those defaults. The zip helper uses only its byte-array argument
 * and touches no instance state.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace EvnoLia.PelvaLio.Agent.Util
{
    public class ArquivoRelatorio
    {
        public ArquivoRelatorio(String nomeArquivo, TipoExportacaoRelatorio tipoExportacao)
        {
            this.nomeArquivo = nomeArquivo;
            this.tipoExportacao = tipoExportacao;

            // Dictionary.Add throws on a duplicate key, so a caller who wants other values for
            // these four names must assign them through the indexer rather than call Add again.
            parametros.Add("__ID_EMPRESA", 0);
            parametros.Add("__NOME_EMPRESA", "");
            parametros.Add("__ID_USUARIO", 0);
            parametros.Add("__NOME_USUARIO", "Adaptive - Agent");
        }

        private IDictionary<String, Object> parametros = new Dictionary<String, Object>();

        public IDictionary<String, Object> Parametros
        {
            get { return parametros; }
            // Assigning a new dictionary drops the four seeded entries unless the new one carries
            // them too.
            set { parametros = value; }
        }

        private String nomeArquivo;

        public String NomeArquivo
        {
            get { return nomeArquivo; }
        }

        private TipoExportacaoRelatorio tipoExportacao;

        public TipoExportacaoRelatorio TipoExportacao
        {
            get { return tipoExportacao; }
        }

        /// <summary>
        /// Returns the bytes of the first entry that has data available and a file-name part. A
        /// directory entry, whose name ends in a separator, gives an empty file name and is
        /// skipped. Only that one entry is read, and the result is null when no entry qualifies.
        /// </summary>
        public static Byte[] DescompactarZip(Byte[] bArquivoZipado)
        {
            ZipInputStream zipStream = new ZipInputStream(new MemoryStream(bArquivoZipado));
            try
            {
                ZipEntry theEntry;
                while ((theEntry = zipStream.GetNextEntry()) != null)
                {
                    if (zipStream.Available != 0)
                    {
                        if (Path.GetFileName(theEntry.Name) != String.Empty)
                        {
                            MemoryStream memArquivo = new MemoryStream();
                            // The buffer is sized once, while the entry is current, from its length
                            // and capped at Int32.MaxValue so the conversion to int cannot overflow.
                            int numBytes = Int32.MaxValue;
                            if (zipStream.Length < Int32.MaxValue)
                            {
                                numBytes = Convert.ToInt32(zipStream.Length);
                            }
                            Byte[] buffer = new Byte[numBytes];
                            // Read may return fewer bytes than asked for, so the loop keeps
                            // copying chunks until Read returns zero.
                            while (true)
                            {
                                numBytes = zipStream.Read(buffer, 0, buffer.Length);
                                if (numBytes <= 0) break;
                                memArquivo.Write(buffer, 0, numBytes);
                            }
                            return memArquivo.ToArray();
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This also runs after the return inside the loop, so the archive stream is closed
                // on every path.
                zipStream.Close();
            }
        }

    }
}
