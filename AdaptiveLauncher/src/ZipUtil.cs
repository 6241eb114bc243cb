/*
 * Extracts zip archives with SharpZipLib, either one file to a given path or the whole archive
 * into a folder.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Linq;

namespace Adaptive.Launcher
{
    public static class ZipUtil
    {
        /// <summary>
        /// Extrai o único arquivo do zip para o caminho de destino.
        /// </summary>
        public static void DescompactarArquivo(string arquivoZip, string arquivoDestino)
        {
            using (var zip = new ZipFile(arquivoZip))
            {
                // Skips directory entries and takes the first file entry; First throws
                // InvalidOperationException if the archive holds no files, and any further files
                // are ignored.
                var entrada = zip.Cast<ZipEntry>().First(e => e.IsFile);
                using (var origem = zip.GetInputStream(entrada))
                using (var destino = File.Create(arquivoDestino))
                {
                    origem.CopyTo(destino);
                }
            }
        }

        public static void DescompactarDiretorio(string arquivoZip, string diretorioDestino)
        {
            new FastZip().ExtractZip(arquivoZip, diretorioDestino, null);
        }
    }
}
