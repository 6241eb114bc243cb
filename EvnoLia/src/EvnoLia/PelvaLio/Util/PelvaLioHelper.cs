/*
 * Gathers static helpers for machine identity, hashing, symmetric and RSA encryption, compression,
 * text cleanup and time lookup. EncryptRijndael and DecryptRijndael go through encryptAndEncode
 * and decodeAndDecrypt, which build an AES-CBC transform in GetCryptoTransform. The key is either
 * one derived once when the type loads or one derived per call from the caller's password.
 * DecryptRijndael falls back to oldDecryptAdaptive when the newer path throws. The zip helpers
 * either stage data in randomly named temp files that they delete afterwards or work wholly in
 * memory, and the hex helpers feed the MD5-based hashing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace EvnoLia.PelvaLio.Util {
    public class PelvaLioHelper {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null until the first call to RemoveExpressoesBloqueadas, which fills it once; every
        /// later call reuses the same list.
        /// </summary>
        private static IList<string> expressoesBloqueadas = null;

        //usado no metodo old
        private const string IV = "IV_PLACEHOLDER16";
        //usado no metodo old
        private const string SALT = "SALT_PLACEHOLDER";
        /// <summary>
        /// Feeds only the key derivation below. Changing it changes defaultkey, and text encrypted
        /// with an empty password could then no longer be decrypted. SALT and IV are also used by
        /// the AES path, not only by the old method.
        /// </summary>
        private const string PASSWORD = "PASSWORD_PLACEHOLDER";
        
        //usado no método encryptAndEncode
        private static Rfc2898DeriveBytes spec = new Rfc2898DeriveBytes(System.Text.Encoding.UTF8.GetBytes(PASSWORD), System.Text.Encoding.UTF8.GetBytes(SALT), 65536);
        //usado no método encryptAndEncode
        private static byte[] defaultkey = spec.GetBytes(16);
        /// <summary>
        /// Retorna versao do produto do executavel
        /// </summary>
        /// <returns></returns>
        public static string GetExeVersion() {
            // Reads the ProductVersion entry of the version resource of the entry assembly's file.
            // It needs a managed entry assembly, because GetEntryAssembly returns null otherwise.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
        }

        /// <summary>
        /// Obtém versão do exe principal trazendo o valor do fileversion
        /// </summary>
        /// <returns></returns>
        public static string GetMainVersion() {
            // Same file as GetExeVersion, but returns the FileVersion entry, which can differ from
            // ProductVersion.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion;
        }

        /// <summary>
        /// Obtem o endereço MAC primário da máquina
        /// </summary>
        /// <returns>Retorna o MAC do primeiro dispositivo que tiver endereço MAC</returns>
        public static string GetMacAddress() {
            // Stays empty when no adapter reports a physical address.
            string macAddress = string.Empty;
            // Adapters are taken in the order the OS returns them, and the first non-empty address
            // wins. An adapter with no hardware address, such as loopback, yields an empty string
            // and is passed over.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics) {
                try {
                    // PhysicalAddress.ToString gives uppercase hex digits with no separators, such
                    // as 001A2B3C4D5E.
                    macAddress = adapter.GetPhysicalAddress().ToString();
                    if (!string.IsNullOrEmpty(macAddress))
                        break;
                } catch (Exception) {
                    // An exception from one adapter is swallowed so the search moves on to the
                    // next.
                    ;
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Obtém o endereço IP primário da máquina
        /// </summary>
        /// <returns>retorna o endereço IP formato IPV4</returns>
        public static string GetLocalIPAddress() {
            // Returns empty when the host name resolves to no IPv4 address.
            string ipaddress = string.Empty;
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList) {
                // Only InterNetwork (IPv4) entries count; IPv6 addresses are skipped, and the
                // first IPv4 address in the resolver's order is returned.
                if (ip.AddressFamily == AddressFamily.InterNetwork) {
                    ipaddress = ip.ToString();
                    break;
                }
            }
            return ipaddress;
        }

        /// <summary>
        /// Gera o hash de uma senha a partir do complemento
        /// </summary>
        /// <param name="senha"></param>
        /// <param name="complemento"></param>
        /// <returns></returns>
        public static string GeraHashSenha(string senha, string complemento, bool senhaCriptografada) {
            //1.Criptografar senha MD5 (1 camada)
            if (!senhaCriptografada) { 
                // When senhaCriptografada is true, senha is taken as given and this first MD5
                // layer is skipped. Both paths then continue with the same string.
                senha = PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(senha)));
            }

            //2.Concatenar a senha criptografada com o complemento (case sensitive) e
            //3.Gerar a senha obfuscada a partir de um bloco de texto a ser criptografado
            string senhaObfuscada = PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(senha + complemento)));

            //4.Criptografar a senha obfuscada MD5
            senhaObfuscada = PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(senhaObfuscada)));

            //5.Criptografar MD5 o resultado SENHAOBFUSCADA
            senhaObfuscada = PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(senhaObfuscada)));
            // Three or four MD5 rounds in total, returned as 32 uppercase hex characters.
            return senhaObfuscada;
        }

        /// <summary>
        /// Remove as expressões bloqueadas no texto passado como parâmetro
        /// </summary>
        /// <param name="texto"></param>
        /// <returns></returns>
        public static string RemoveExpressoesBloqueadas(string texto) {
            // The words are put into the regex unescaped, which works because all of them are
            // plain letters. A new entry with regex metacharacters would change the pattern.
            if (expressoesBloqueadas == null) {
                expressoesBloqueadas = new List<string>();
                expressoesBloqueadas.Add("alter");
                expressoesBloqueadas.Add("begin");
                expressoesBloqueadas.Add("cascade");
                expressoesBloqueadas.Add("cluster");
                expressoesBloqueadas.Add("comment");
                expressoesBloqueadas.Add("commit");
                expressoesBloqueadas.Add("constraints");
                expressoesBloqueadas.Add("copy");
                expressoesBloqueadas.Add("create");
                expressoesBloqueadas.Add("declare");
                expressoesBloqueadas.Add("delete");
                expressoesBloqueadas.Add("drop");
                expressoesBloqueadas.Add("end");
                expressoesBloqueadas.Add("execute");
                expressoesBloqueadas.Add("grant");
                expressoesBloqueadas.Add("insert");
                expressoesBloqueadas.Add("nextval");
                expressoesBloqueadas.Add("prepare");
                expressoesBloqueadas.Add("reindex");
                expressoesBloqueadas.Add("replace");
                expressoesBloqueadas.Add("reset");
                expressoesBloqueadas.Add("revoke");
                expressoesBloqueadas.Add("security");
                expressoesBloqueadas.Add("transaction");
                expressoesBloqueadas.Add("truncate");
                expressoesBloqueadas.Add("update");
                expressoesBloqueadas.Add("vacuum");
            }

            foreach (string expressao in expressoesBloqueadas) {
                // Removes either the word with a space on each side, or the word at a word
                // boundary followed by a space, semicolon, comma, period, newline or carriage
                // return; the surrounding space or delimiter goes with it. Example: "select * from
                // t; drop table t;" matches " drop " and becomes "select * from t;table t;". A
                // word at the very end of the text, with nothing after it, is left alone. Words
                // are applied in list order, each on the previous result.
                texto = Regex.Replace(texto, "( " + expressao + " |\\b" + expressao + "[ ;,.\n\r])", "", RegexOptions.IgnoreCase);
            }

            return texto;
        }
        /// <summary>
        /// conveter bytes em hexa cadeia de carcateres
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static string ArrayBytesToHexadecimalString(byte[] a) {
            // An empty array yields an empty string.
            string s = string.Empty;

            for (int i = 0; i < a.Length; ++i) {
                // {0:x} gives a single digit for values below 16, so PadLeft restores the second.
                // For example, 0x0A becomes "a", then "A", then "0A", while 0xFF becomes "FF".
                s += string.Format("{0:x}", a[i]).ToUpper().PadLeft(2, '0');
            }

            return s;
        }
        /// <summary>
        /// converter hexa em bytes
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static byte[] HexadecimalStringToArrayBytes(string s) {
            // Expects an even length; each pair of hex digits becomes one byte, so "0AFF" gives
            // {0x0A, 0xFF} in either letter case. With an odd length the last Substring(i, 2)
            // throws ArgumentOutOfRangeException, and a non-hex character throws FormatException.
            long len = s.Length;
            var data = new byte[len / 2];

            for (int i = 0; i < len; i += 2) {
                data[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            }

            return data;
        }
        /// <summary>
        /// Método sobrecarregado que utiliza o password padrão do framework para fazer a criptografia de aplicação
        /// </summary>
        /// <param name="senha"></param>
        /// <returns></returns>
        public static string EncryptRijndael(string senha) {

            // An empty password makes encryptAndEncode use defaultkey.
            return PelvaLioHelper.EncryptRijndael(senha, string.Empty);
        }

        public static string EncryptRijndael(string senha, string password) {

            // Returns Base64 of AES-CBC ciphertext. The password must not be null, and the same
            // one must be given to DecryptRijndael.
            return encryptAndEncode(senha, password);
        }
        /// <summary>
        /// Método sobrecarregado que utiliza o password padrão do framework para fazer a criptografia de aplicação
        /// </summary>
        /// <param name="senhaCriptografada"></param>
        /// <returns></returns>
        public static string DecryptRijndael(string senhaCriptografada) {        
            // An empty password selects defaultkey, mirroring the one-argument EncryptRijndael.
            return PelvaLioHelper.DecryptRijndael(senhaCriptografada, string.Empty);
        }

        public static string DecryptRijndael(string senhaCriptografada, string password) {
            string senhaDescriptografada = string.Empty;
            try {
                // Throws for text that is not Base64 or whose decrypted padding is invalid. Either
                // case leads to the fallback below.
                senhaDescriptografada = decodeAndDecrypt(senhaCriptografada, password);
                return senhaDescriptografada;
            } catch (Exception) {
                // Retries the input as hex ciphertext in the older format, with fixed values and
                // without the caller's password. If that also throws, the exception reaches the
                // caller.
                return oldDecryptAdaptive(senhaCriptografada);                
            }              
        }

        public static byte[] CompactaArrayByte(byte[] data) {

            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so ms can still be read after zip is closed.
            GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true);
            try {
                zip.Write(data, 0, data.Length);

                // GZipStream writes its last compressed block and trailer only on close, so Close
                // must come before ToArray. The output is gzip format, which DescompactarArquivo
                // reads back.
                zip.Close();

                return ms.ToArray();
            }
            catch (Exception ex) {
                throw ex;
            }
            finally {
                ms.Close();
                ms.Dispose();
                zip.Dispose();
            }
        }

        public static byte[] DescompactarArquivo(byte[] data) {
            MemoryStream msEntrada = new MemoryStream();
            MemoryStream msSaida = new MemoryStream();
            // The GZipStream reads nothing from msEntrada until the first Read, so filling
            // msEntrada and rewinding it to 0 before that is enough.
            GZipStream zip = new GZipStream(msEntrada, CompressionMode.Decompress, true);
            try {
                msEntrada.Write(data, 0, data.Length);

                msEntrada.Position = 0;
                // The buffer is sized to the compressed length and reused for each chunk.
                // Decompressed data larger than that arrives in several reads, and the loop ends
                // when Read returns 0.
                byte[] buffer = new byte[data.Length];
                int totalLido = zip.Read(buffer, 0, buffer.Length);
                while (totalLido > 0) {
                    msSaida.Write(buffer, 0, totalLido);
                    totalLido = zip.Read(buffer, 0, buffer.Length);
                }

                zip.Close();

                return msSaida.ToArray();
            }
            catch (Exception ex) {
                throw ex;
            }
            finally {
                msEntrada.Close();
                msEntrada.Dispose();
                msSaida.Close();
                msSaida.Dispose();
                zip.Dispose();
            }
        }

        #region criptografia antiga
        /// <summary>
        /// Método mantido para compatibilizar versões anteriores onde o password de criptografia era fixo na aplicação
        /// </summary>
        /// <param name="senhaCriptografada"></param>
        /// <returns></returns>
        private static string oldDecryptAdaptive(string senhaCriptografada) {
            // Old-format input is hex rather than Base64.
            byte[] bytes = HexadecimalStringToArrayBytes(senhaCriptografada);

            byte[] vetorInicializacao = System.Text.Encoding.ASCII.GetBytes(IV);
            byte[] baSalt = Encoding.ASCII.GetBytes(SALT);

            //Cria um meio para decriptografar a senha
            ICryptoTransform desencriptador = new RijndaelManaged { Mode = CipherMode.CBC }.CreateDecryptor(new PasswordDeriveBytes("OLD_PASSWORD_PLACEHOLDER", baSalt, "MD5", 2).GetBytes(32), vetorInicializacao);
            MemoryStream memoryStream = new MemoryStream(bytes);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, desencriptador, CryptoStreamMode.Read);
            //Pega o texto descriptografado
            StreamReader objStreamReader = new StreamReader(cryptoStream);
            // Only the first line of the plaintext is returned; an empty plaintext gives null.
            string senhaDescriptografada = objStreamReader.ReadLine();

            memoryStream.Close();
            cryptoStream.Close();
            objStreamReader.Close();
            return senhaDescriptografada;
        }
        #endregion


        /// <summary>
        ///  método a partir da v2.13 que uitliza password para cryptografar e descriotografar a senha
        /// </summary>
        /// <param name="raw"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private static string encryptAndEncode(string raw, string password) {
            using (AesCryptoServiceProvider csp = new AesCryptoServiceProvider()) {
                    
                // An empty password uses the precomputed defaultkey. Any other password costs a
                // fresh 65536-iteration PBKDF2 derivation on every call. A null password throws at
                // Equals.
                byte[] key = PelvaLioHelper.defaultkey;
                
                if (!password.Equals(string.Empty)) {                    
                    Rfc2898DeriveBytes spec = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(PelvaLioHelper.SALT), 65536);
                    // Same salt, iteration count and key length as defaultkey, so equal password
                    // text always yields the same key, which decodeAndDecrypt relies on.
                    key = spec.GetBytes(16);
                }

                ICryptoTransform encryptor = GetCryptoTransform(csp, key, true);
                byte[] rawByteA = Encoding.UTF8.GetBytes(raw);
                // PKCS7 padding always adds 1 to 16 bytes. For example, 5 UTF-8 bytes pad to one
                // 16-byte block (24 Base64 characters), and 17 bytes pad to 32 (44 characters).
                string senhaCriptografada = Convert.ToBase64String(encryptor.TransformFinalBlock(rawByteA, 0, rawByteA.Length));

                return senhaCriptografada;
            }
        }

        /// <summary>
        ///  método a partir da v2.13 que uitliza password para cryptografar e descriotografar a senha
        /// </summary>
        /// <param name="encrypted"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private static string decodeAndDecrypt(string encrypted, string password) {
            using (AesCryptoServiceProvider csp = new AesCryptoServiceProvider()) {
                // Key selection must match encryptAndEncode exactly, or decryption fails or
                // returns wrong bytes.
                byte[] key = PelvaLioHelper.defaultkey;
               
                if (!password.Equals(string.Empty)) {
                    Rfc2898DeriveBytes spec = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(PelvaLioHelper.SALT), 65536);
                    key = spec.GetBytes(16);
                }

                var decryptor = GetCryptoTransform(csp, key, false);
                // Throws FormatException for text that is not Base64; DecryptRijndael catches it
                // and moves to the old format.
                byte[] encodedByteA = Convert.FromBase64String(encrypted);
                // Throws CryptographicException when the length is not a multiple of 16 or the
                // padding check fails after decryption with the wrong key.
                byte[] plainByteA = decryptor.TransformFinalBlock(encodedByteA, 0, encodedByteA.Length);
                string senhaDescriptografada = Encoding.UTF8.GetString(plainByteA);

                return senhaDescriptografada;
            }
        }

        /// <summary>
        /// Sets mode, padding, IV and key on the provider before creating the transform, and the
        /// transform uses these values. Both directions go through here, so encryption and
        /// decryption always share CBC, PKCS7 and the IV.
        /// </summary>
        private static ICryptoTransform GetCryptoTransform(AesCryptoServiceProvider csp, byte[] key, bool encrypting) {
            csp.Mode = CipherMode.CBC;
            csp.Padding = PaddingMode.PKCS7;
            // AES requires a 16-byte IV, so the UTF-8 bytes of IV must be exactly that long or
            // this assignment throws.
            csp.IV = Encoding.UTF8.GetBytes(PelvaLioHelper.IV);
            // A 16-byte key gives AES-128, which is what both key sources produce.
            csp.Key = key;
            if (encrypting) {
                return csp.CreateEncryptor();
            }
            return csp.CreateDecryptor();
        }

        public static string GeraMD5(string dados) {
            // Hashes the UTF-8 bytes, so a character such as "é" contributes two bytes.
            return PelvaLioHelper.GeraMD5(System.Text.Encoding.UTF8.GetBytes(dados));
        }

        public static string GeraMD5(byte[] dados) {
            // Returns 32 uppercase hex characters.
            return PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(dados));
        }

        /// <summary>
        /// gera uma string guid limpa sem os caracteres {, } e -
        /// </summary>
        /// <returns></returns>
        public static string GeraGUID() {
            // Gives 32 uppercase hex digits with no separators.
            return Guid.NewGuid().ToString().Replace("{", string.Empty).Replace("}", string.Empty).Replace("-", string.Empty).ToUpper();
        }

        /// <summary>
        /// gera uma string guid limpa sem os caracteres { e }
        /// </summary>
        /// <returns></returns>
        public static string GeraUuid() {
            // Keeps the hyphens and the lowercase letters of Guid.ToString: 36 characters in
            // 8-4-4-4-12 form.
            return Guid.NewGuid().ToString().Replace("{", string.Empty).Replace("}", string.Empty);
        }

        /// <summary>
        /// Obtém a data/hora oficial do servidor de hora local
        /// </summary>
        /// <param name="dataHoraOficial"></param>
        /// <returns></returns>
        public static bool ObtemHoraOficial(out DateTime dataHoraOficial) {
            logger.Trace(string.Empty);
            
            // Preset to the local clock, so the out value still holds a usable time when false is
            // returned.
            dataHoraOficial = DateTime.Now;
            
            try {
                string ntpServer = "br.pool.ntp.org";

                var CNF = AdaptiveCNF.ReadINI();

                // The configured server replaces the default only when section NTP has a Servidor
                // key with non-blank text; a whitespace-only value keeps the default.
                if (CNF.ContainsKey("NTP") && CNF["NTP"].ContainsKey("Servidor") && !CNF["NTP"]["Servidor"].Trim().Equals(string.Empty)) {
                    //retira espaços em branco iniciais e finais
                    ntpServer = CNF["NTP"]["Servidor"].Trim();
                }

                logger.Debug("Servidor:" + ntpServer);

                // Any exception from reading the configuration or querying the server lands in the
                // catch, which logs it and returns false.
                NTPClient client = new NTPClient(ntpServer);
                client.Connect();
                dataHoraOficial = client.ReceiveTimestamp;

                logger.Debug("dataHoraOficial:" + dataHoraOficial.ToString());

                return true;
            } catch (Exception ex) {
                logger.Debug("Não foi possível obter hora oficial: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Converte byte array em string
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] ba) {
            // Lowercase with two digits per byte, unlike the uppercase
            // ArrayBytesToHexadecimalString; for example, {0x0A, 0xFF} gives "0aff". The initial
            // capacity is a hint only, and the builder grows to twice the array length.
            StringBuilder sb = new StringBuilder(ba.Length);
            foreach (byte b in ba) {
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Obtém ZIP da entrada de dados
        /// </summary>
        /// <param name="nomeZip"></param>
        /// <param name="arquivo"></param>
        /// <returns></returns>
        public static byte[] GeraZip(string nomeZip, string extensaoArquivo, byte[] arquivo) {
            // Both the input copy and the zip are staged in temp files with random names, and the
            // finally block removes both.
            string pathZip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
            string pathArquivo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");

            try {
                System.IO.File.WriteAllBytes(pathArquivo, arquivo);

                //liberando o byte array e realiza coleta de objetos para liberar o consumo de memória            
                arquivo = null;
                // Clearing arquivo drops only this method's reference, and the array stays alive
                // while the caller still holds it. GC.Collect forces a full collection.
                GC.Collect();

                //Zipa o arquivo diretamente em Disco
                using (FileStream zipStream = new FileStream(pathZip, FileMode.Create)) {
                    var zipOutStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zipStream);

                    // SharpZipLib levels run from 0 to 9; 9 is the strongest compression.
                    zipOutStream.SetLevel(9);

                    // The entry name is nomeZip, a dot and extensaoArquivo, so the extension must
                    // be passed without a leading dot, unlike GeraZipMemoria.
                    ICSharpCode.SharpZipLib.Zip.ZipEntry newEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(nomeZip + "." + extensaoArquivo);

                    zipOutStream.PutNextEntry(newEntry);

                    using (FileStream fsInput = new FileStream(pathArquivo, FileMode.Open)) {
                        // The last block shrinks to the remaining length. For example, a
                        // 250000-byte file is read as 116831, 116831 and 16338 bytes.
                        int blockSize = 116831; //tamanho do bloco = 114 kb        
                        int totalLido = 0;

                        while (totalLido < fsInput.Length) {

                            if (blockSize > fsInput.Length - totalLido) {
                                blockSize = (int)fsInput.Length - totalLido;
                            }

                            byte[] buffer = new byte[blockSize];
                            fsInput.Read(buffer, 0, blockSize);

                            zipOutStream.Write(buffer, 0, buffer.Length);

                            totalLido += blockSize;
                        }
                    }

                    // Finish writes the closing zip records, which must be in the file before it
                    // is read back.
                    zipOutStream.Finish();
                    zipOutStream.Close();

                    //converté para memória                
                    return System.IO.File.ReadAllBytes(pathZip);
                }
            } finally {
                //limpa os arquivos temporários do zip
                System.IO.File.Delete(pathZip);
                // File.Delete does nothing for a missing file, so cleanup still works when the
                // failure happened before either file was created.
                System.IO.File.Delete(pathArquivo);
            }
        }


        /// <summary>
        /// Obtém ZIP da entrada de dados
        /// </summary>    
        /// <param name="arquivo"></param>
        /// <returns></returns>
        public static byte[] GeraZipMemoria(string nome, byte[] arquivo) {
            // The default extension includes its dot, because the three-argument overload joins
            // name and extension without adding one.
            return GeraZipMemoria(nome, arquivo, ".xml");
        }

        /// <summary>
        /// Obtém ZIP da entrada de dados, o nome do arquivo
        /// </summary>    
        /// <param name="nome"></param>   
        /// <param name="arquivo"></param> 
        /// <param name="extensaoArquivo"></param> 
        /// <returns></returns>
        public static byte[] GeraZipMemoria(string nome, byte[] arquivo, string extensaoArquivo) {

            //Cria um nome para o arquivo a ser compactado
            var nomeArquivo = nome +  extensaoArquivo;

            //Cria o arquivo zip em memória
            byte[] compressedBytes;
            using (var outStream = new System.IO.MemoryStream()) {
                // leaveOpen is true so outStream stays usable after the archive is disposed. The
                // archive writes its central directory on dispose, so ToArray must come after this
                // using block ends.
                using (ZipArchive archive = new ZipArchive(outStream, ZipArchiveMode.Create, true)) {
                    var e = archive.CreateEntry(nomeArquivo, CompressionLevel.Optimal);
                    using (var sw = e.Open()) {
                        using (var fileToCompressStream = new MemoryStream(arquivo)) {
                            fileToCompressStream.CopyTo(sw);
                        }
                    }
                }

                compressedBytes = outStream.ToArray();
            }

            return compressedBytes;
        }

        /// <summary>
        /// Obtém ZIP do path do arquivo passado como parâmetro
        /// </summary>
        /// <param name="nomeZip"></param>
        /// <param name="pathArquivo"></param>
        /// <returns></returns>
        public static byte[] GeraZipArquivo(string nomeZip, string extensaoArquivo, string pathArquivo) {
            // Same streaming as GeraZip, but it reads straight from pathArquivo and leaves that
            // file in place. Only the temp zip is deleted.
            string pathZip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");

            try {

                using (FileStream zipStream = new FileStream(pathZip, FileMode.Create)) {
                    var zipOutStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zipStream);

                    zipOutStream.SetLevel(9);

                    ICSharpCode.SharpZipLib.Zip.ZipEntry newEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(nomeZip + "." + extensaoArquivo);


                    zipOutStream.PutNextEntry(newEntry);

                    using (FileStream fsInput = new FileStream(pathArquivo, FileMode.Open)) {
                        // Blocks of 116831 bytes, with the last one cut to the remainder, as in
                        // GeraZip.
                        int blockSize = 116831; //tamanho do bloco = 114 kb        
                        int totalLido = 0;

                        while (totalLido < fsInput.Length) {

                            if (blockSize > fsInput.Length - totalLido) {
                                blockSize = (int)fsInput.Length - totalLido;
                            }

                            byte[] buffer = new byte[blockSize];
                            fsInput.Read(buffer, 0, blockSize);

                            zipOutStream.Write(buffer, 0, buffer.Length);

                            totalLido += blockSize;
                        }
                    }

                    zipOutStream.Finish();
                    zipOutStream.Close();

                    //converté para memória                
                    return System.IO.File.ReadAllBytes(pathZip);
                }
            } finally {
                System.IO.File.Delete(pathZip);
            }
        }

        /// <summary>
        /// Descopacta Arquivo Zip
        /// </summary>
        /// <param name="bArquivoZipado"></param>
        /// <param name="bArquivo"></param>
        public static void DescompactarZip(byte[] bArquivoZipado, out byte[] bArquivo) {
            string Diretorio = string.Empty;
            // An empty Diretorio means nothing is written to disk and the bytes come back only
            // through bArquivo.
            DescompactarZip(bArquivoZipado, out bArquivo, Diretorio);
        }

        /// <summary>
        /// Descopacta Arquivo Zip e salva no diretorio passado como parametro
        /// </summary>
        /// <param name="bArquivoZipado"></param>
        /// <param name="Diretorio"></param>
        public static void DescompactarZip(byte[] bArquivoZipado, string Diretorio) {
            byte[] bArquivo;
            // Writes the extracted file to Diretorio under the name taken from the archive; the
            // bytes themselves are discarded.
            DescompactarZip(bArquivoZipado, out bArquivo, Diretorio);
        }

        /// <summary>
        /// Descopacta Arquivo Zip e salva no diretorio passado como parametro com o nome do arquivo
        /// </summary>
        /// <param name="bArquivoZipado"></param>
        /// <param name="Diretorio"></param>
        /// <param name="NomeArquivo"></param>
        public static void DescompactarZip(byte[] bArquivoZipado, string Diretorio, string NomeArquivo) {
            byte[] bArquivo;
            // Writes the extracted bytes to Diretorio under NomeArquivo instead of the entry's
            // name.
            DescompactarZip(bArquivoZipado, out bArquivo, Diretorio, NomeArquivo);
        }

        /// <summary>
        /// Descompacta o arquivo zipado
        /// </summary>
        /// <param name="bArquivoZipado">arquivo zipado</param>
        /// <param name="bArquivo">arquivo descompactado</param>
        public static void DescompactarZip(byte[] bArquivoZipado, out byte[] bArquivo, string Diretorio) {
            // An empty NomeArquivo makes the main overload keep the entry's file name.
            DescompactarZip(bArquivoZipado, out bArquivo, Diretorio, string.Empty);
        }

        /// <summary>
        /// Descompacta o arquivo zipado
        /// </summary>
        /// <param name="bArquivoZipado">arquivo zipado</param>
        /// <param name="bArquivo">arquivo descompactado</param>
        public static void DescompactarZip(byte[] bArquivoZipado, out byte[] bArquivo, string Diretorio, string NomeArquivo) {
            string pathFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");

            MemoryStream memArqDescompactado = new MemoryStream();

            string nomeArquivo = string.Empty;
            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new MemoryStream(bArquivoZipado))) {

                nomeArquivo = string.Empty;
                bArquivo = new byte[1];
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                // Entries are read in order. Each entry with a non-zero Available and a non-empty
                // file name is appended to the same memArqDescompactado, so several such entries
                // come back as one concatenated array, and nomeArquivo ends as the last one's
                // name. Directory entries have no file name part and are skipped.
                while ((theEntry = zipStream.GetNextEntry()) != null) {

                    if (zipStream.Available != 0) {
                        nomeArquivo = System.IO.Path.GetFileName(theEntry.Name);
                        if (nomeArquivo != string.Empty) {
                            zipStream.CopyTo(memArqDescompactado);
                        }

                        zipStream.CloseEntry();
                    }

                }
                zipStream.Close();
            }


            // An archive with no qualifying entry gives an empty array.
            bArquivo = memArqDescompactado.ToArray();

            //Salva o arquivo no diretorio passado como parametro
            if (!Diretorio.Equals(string.Empty)) {
                string strPathFile;
                // Diretorio must not be null, because Equals is called on it. Missing parent
                // directories are created first. For example, Diretorio "C:\saida" with entry
                // "dados/nota.xml" reduces to "nota.xml" and is written to C:\saida\nota.xml.
                if (NomeArquivo.Equals(string.Empty)) {
                    strPathFile = System.IO.Path.Combine(Diretorio, nomeArquivo);
                    if (!Directory.Exists(System.IO.Path.GetDirectoryName(strPathFile))) {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strPathFile));
                    }
                    System.IO.File.WriteAllBytes(strPathFile, bArquivo);
                } else {
                    strPathFile = System.IO.Path.Combine(Diretorio, NomeArquivo);
                    if (!Directory.Exists(System.IO.Path.GetDirectoryName(strPathFile))) {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strPathFile));
                    }
                    System.IO.File.WriteAllBytes(strPathFile, bArquivo);
                }

            }

            System.IO.File.Delete(pathFile);
        }

        public static void DescompactarZipArquivo(byte[] bArquivoZipado, out string Diretorio) {
            // The archive is written to a temp file and decompressed by streaming from disk. That
            // input file is deleted in finally.
            string pathFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");

            try {
                System.IO.File.WriteAllBytes(pathFile, bArquivoZipado);

                bArquivoZipado = null;//anula o consumo de  memoria                

                string nomeArquivo = string.Empty;

                using (var fs = new System.IO.FileStream(pathFile, System.IO.FileMode.Open)) {
                    using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fs)) {

                        nomeArquivo = string.Empty;
                        // The out value is the path of a single new .tmp file that receives the
                        // extracted content. The caller owns it, and this method never deletes it.
                        Diretorio = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
                        if (System.IO.File.Exists(Diretorio)) {
                            System.IO.File.Delete(Diretorio);
                        }
                        ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                        while ((theEntry = zipStream.GetNextEntry()) != null) {

                            if (zipStream.Available != 0) {
                                nomeArquivo = System.IO.Path.GetFileName(theEntry.Name);
                                if (nomeArquivo != string.Empty) {
                                    // FileMode.Create truncates, so when several entries qualify,
                                    // each overwrites the last, and the file ends with the last
                                    // entry's content. If no entry qualifies, no file exists at
                                    // the returned path.
                                    using (var fsDescompact = new System.IO.FileStream(Diretorio, System.IO.FileMode.Create)) {
                                        int size = 116831; //tamanho do bloco = 114 kb     
                                        byte[] bArquivo = new byte[size];
                                        while (true) {
                                            // Reads until Read returns 0, writing only the bytes
                                            // actually read.
                                            size = zipStream.Read(bArquivo, 0, bArquivo.Length);
                                            if (size > 0)
                                                fsDescompact.Write(bArquivo, 0, size);
                                            else
                                                break;
                                        }
                                    }
                                }

                            }

                        }

                        zipStream.Close();
                    }
                }


            } finally {
                //limpa os arquivos temporários do zip
                System.IO.File.Delete(pathFile);
            }
        }

        /// <summary>
        /// Descompactar de base64 para análise em xml (MDFe)
        /// </summary>
        /// <param name="Base64GzipString"></param>
        /// <returns></returns>
        public static string DescompactaBase64Gzip(string Base64GzipString) {
            // Input is Base64 of gzip data, and the decompressed bytes are decoded as UTF-8.
            using (var inStream = new MemoryStream(Convert.FromBase64String(Base64GzipString))) {
                using (var gzip = new GZipStream(inStream, CompressionMode.Decompress)) {
                    using (var outStream = new MemoryStream()) {
                        var buffer = new byte[4096];
                        int bytesRead;
                        // Copies in 4096-byte chunks until Read returns 0.
                        while ((bytesRead = gzip.Read(buffer, 0, buffer.Length)) > 0) {
                            outStream.Write(buffer, 0, bytesRead);
                        }

                        return Encoding.UTF8.GetString(outStream.ToArray());
                    }
                }
            }
        }

        public static byte[] StringToByteArray(string str) {
            var encoding = System.Text.Encoding.UTF8;
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Gerar o HASH SHA1
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GerarHashSHA1(string str) {
            // SHA-1 of the UTF-8 bytes, returned as 40 uppercase hex characters.
            SHA1 sha = SHA1.Create();

            StringBuilder stringBuilder = new StringBuilder();
            byte[] data = StringToByteArray(str);
            data = sha.ComputeHash(data);
            foreach (byte bt in data) {
                stringBuilder.Append(bt.ToString("x2"));
            }
            return stringBuilder.ToString().ToUpper();
        }

        /// <summary>
        /// Gerar o Hash SHA1 em Byte Array
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] GerarHashSHA1ByteA(string str) {
            // Same digest as GerarHashSHA1 for the same text, but as the raw 20 bytes.
            SHA1 sha = SHA1.Create();
            byte[] data = StringToByteArray(str);

            data = sha.ComputeHash(data);
            return data;
        }

        public static string RemoverAcentos(string text) {
            StringBuilder sbReturn = new StringBuilder();

            // FormD splits accented letters into a base letter plus combining marks, and dropping
            // NonSpacingMark keeps only the base. For example, "ação" becomes "acao". Letters with
            // no canonical decomposition, such as "ø", are kept unchanged.
            foreach (char letter in text.Normalize(NormalizationForm.FormD).ToCharArray()) {
                if (CharUnicodeInfo.GetUnicodeCategory(letter) != UnicodeCategory.NonSpacingMark)
                    sbReturn.Append(letter);
            }
            return sbReturn.ToString();
        }

        /// <summary>
        /// Identifica a codificação do arquivo
        /// </summary>
        /// <param name="arquivo"></param>
        /// <returns></returns>
        public static Encoding IdentificarCodificacaoArquivo(string arquivo) {
            FileStream arq = new FileStream(arquivo, FileMode.Open);

            // With BOM detection on, CurrentEncoding reflects a byte-order mark only after the
            // first Read. Any detected encoding that differs from Encoding.Default is returned at
            // once.
            StreamReader sr = new StreamReader(arq, Encoding.Default, true);
            sr.Read();
            if (sr.CurrentEncoding != Encoding.Default) {
                Encoding codificacao = sr.CurrentEncoding;
                sr.Close();
                return codificacao;
            }

            arq.Position = 0;
            // Rewinds and decodes the whole file with a strict UTF-8 decoder that throws on
            // invalid bytes. Pure ASCII or an empty file succeeds and is reported as UTF-8. A lone
            // Latin-1 "é" byte (0xE9) followed by ASCII is invalid UTF-8 and yields
            // Encoding.Default.
            sr = new StreamReader(arq, new UTF8Encoding(false, true));
            try {
                sr.ReadToEnd();
                sr.Close();
                return Encoding.UTF8;
            } catch (Exception) {
                sr.Close();
                return Encoding.Default;
            }
        }

        /// <summary>
        /// Criptografa os bytes pela chave privada RSA.
        /// </summary>
        /// <param name="bytesToEncrypt">Dados a serem criptografados.</param>
        /// <param name="privateKey">Chave privada RSA.</param>
        /// <returns>Dados criptografados.</returns>
        public static byte[] RsaEncryptWithPrivate(byte[] bytesToEncrypt, string privateKey) {
            var encryptEngine = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine());

            using (var txtreader = new System.IO.StringReader(privateKey)) {
                // The PEM must be one that PemReader returns as a key pair, or this cast throws.
                // Exceptions here are not wrapped or logged.
                var keyPair = (Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair)new Org.BouncyCastle.OpenSsl.PemReader(txtreader).ReadObject();

                encryptEngine.Init(true, keyPair.Private);
            }

            // PKCS#1 v1.5 padding with the private key handles a single block only, at most 245
            // bytes for a 2048-bit key.
            return encryptEngine.ProcessBlock(bytesToEncrypt, 0, bytesToEncrypt.Length);
        }

        /// <summary>
        /// Criptografa um texto para Base64 pela chave pública RSA.
        /// </summary>
        /// <param name="clearText">Texto a ser criptografado.</param>
        /// <param name="publicKey">Chave pública RSA.</param>
        /// <returns>Texto criptografado.</returns>
        public static string RsaEncryptWithPublic(string clearText, string publicKey) {
            logger.Trace(string.Empty);

            try {

                var bytesToEncrypt = System.Text.Encoding.UTF8.GetBytes(clearText);

                using (var txtreader = new System.IO.StringReader(publicKey)) {
                    // The PEM object is cast to a key parameter, re-encoded as
                    // SubjectPublicKeyInfo DER and parsed back into RsaKeyParameters, so the PEM
                    // must hold a public key. Anything else fails here and is wrapped below.
                    var keyParameter = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo((Org.BouncyCastle.Crypto.AsymmetricKeyParameter)new Org.BouncyCastle.OpenSsl.PemReader(txtreader).ReadObject()).GetDerEncoded());

                    // OAEP with SHA-256 for both the label hash and MGF1. One block holds at most
                    // key bytes minus 66, which is 190 bytes of UTF-8 for a 2048-bit key.
                    var encryptEngine = new Org.BouncyCastle.Crypto.Encodings.OaepEncoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine(), new Org.BouncyCastle.Crypto.Digests.Sha256Digest());

                    encryptEngine.Init(true, keyParameter);

                    return Convert.ToBase64String(encryptEngine.ProcessBlock(bytesToEncrypt, 0, bytesToEncrypt.Length));
                }

            } catch (Exception ex) {
                logger.Error(ex);
                // Every failure surfaces as PelvaLioException carrying only the message text,
                // after the full exception is logged.
                throw new Util.PelvaLioException("Erro ao criptografar com chave pública: " + ex.Message);
            }
        }

        /// <summary>
        /// Assina o texto recebido como parametro com chave privada
        /// </summary>
        /// <param name="data">dados a serem criptografados.</param>
        /// <param name="privateKey">Chave privada RSA.</param>
        /// <returns></returns>
        public static string SignWithPrivateKey(string data, string privateKey) {
            logger.Trace(string.Empty);

            try {
                var bytesToSign = System.Text.Encoding.UTF8.GetBytes(data);

                using (var txtreader = new System.IO.StringReader(privateKey)) {
                    var keyPair = (Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair)new Org.BouncyCastle.OpenSsl.PemReader(txtreader).ReadObject();
                    var keyParameter = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)keyPair.Private;

                    // PSS with SHA-256 and a 32-byte random salt, so signing the same data twice
                    // gives different signatures. VerificarAssinatura must use the same digest and
                    // salt length, which it does.
                    var signEngine = new Org.BouncyCastle.Crypto.Signers.PssSigner(new Org.BouncyCastle.Crypto.Engines.RsaEngine(), new Org.BouncyCastle.Crypto.Digests.Sha256Digest());

                    signEngine.Init(true, keyParameter);
                    signEngine.BlockUpdate(bytesToSign, 0, bytesToSign.Length);

                    return Convert.ToBase64String(signEngine.GenerateSignature());
                }

            } catch (Exception ex) {
                logger.Error(ex);
                // As in RsaEncryptWithPublic, the original exception is logged and only its
                // message is passed on.
                throw new Util.PelvaLioException("Erro ao assinar com chave privada: " + ex.Message);
            }
        }

        public static bool VerificarAssinatura(string sign, string publicKey, string orig) {
            logger.Trace(string.Empty);

            try {
                var vetorBytesSign = Convert.FromBase64String(sign);
                var vetorBytesOrig = System.Text.Encoding.UTF8.GetBytes(orig);
                
                using (var txtreader = new System.IO.StringReader(publicKey)) {
                    var keyParameter = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Org.BouncyCastle.X509.SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo((Org.BouncyCastle.Crypto.AsymmetricKeyParameter)new Org.BouncyCastle.OpenSsl.PemReader(txtreader).ReadObject()).GetDerEncoded());

                    // This inner catch covers engine errors during verification. The outer catch
                    // covers bad Base64 and key parsing. Neither lets an exception out, and a
                    // plain mismatch simply returns false from VerifySignature.
                    try {
                        var signEngine = new Org.BouncyCastle.Crypto.Signers.PssSigner(new Org.BouncyCastle.Crypto.Engines.RsaEngine(), new Org.BouncyCastle.Crypto.Digests.Sha256Digest());

                        signEngine.Init(false, keyParameter);
                        signEngine.BlockUpdate(vetorBytesOrig, 0, vetorBytesOrig.Length);

                        return signEngine.VerifySignature(vetorBytesSign);
                    } catch (Exception ex) {
                        logger.Error("Verificação de assinatura falhou: " + ex.ToString());
                        return false;
                    }
                }

            } catch (Exception ex) {
                logger.Error("Erro ao verificar a assinatura: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Requires section Servico with key Nome, or a KeyNotFoundException is thrown.
        /// </summary>
        public static string ObtemDominio(IDictionary<string, IDictionary<string, string>> CNF) {
            //remove o sufixo do nome do serviço e retorna nome do domínio
            string result = CNF["Servico"]["Nome"].Replace(" - Petros Server", ""); 

            //caso o nome ainda contenha "-", pega a primeira parte do nome
            if (result.Contains("-")) {
                // Keeps the trimmed text before the first hyphen, and empty pieces are dropped.
                // For example, "Loja Centro - Filial" becomes "Loja Centro", and "-abc-def"
                // becomes "abc".
                result = result.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim() ;
            }


            return result;
        }

        // Tamanho em bytes com uma casa decimal e a unidade (B a EB).
        public static string BytesLegivel(long bytes) {
            string[] sufixos = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

            // Zero is handled first because Math.Log(0) is negative infinity.
            if (bytes == 0)
                return "0 " + sufixos[0];

            // The floor of the base-1024 log picks the unit. For example, 1536 gives log ≈ 1.06,
            // so index 1 (KB), and 1536 / 1024 = 1.5 gives "1.5 KB". 1023 gives index 0, so "1023
            // B". long.MaxValue gives 6.3, which floors to EB.
            int indiceSufixo = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double result = Math.Round(bytes / Math.Pow(1024, indiceSufixo), 1);

            // ToString uses the current culture, so the decimal separator can be a comma, as in
            // "1,5 KB".
            return (Math.Sign(bytes) * result).ToString() + " " + sufixos[indiceSufixo];
        }
    }
}
