/*
 * Tests PelvaLioHelper's symmetric encryption, its hashes and hex conversion, its RSA encrypt,
 * sign and verify helpers, and EmpresaVO's loading of a PKCS#12 certificate. One 1024-bit RSA key
 * pair is built once in a static field and shared by all tests. Pem turns BouncyCastle keys into
 * PEM text, the form the helpers take. The RSA tests decrypt the helpers' output directly with
 * BouncyCastle, which pins the padding each helper uses. The certificate test builds a self-signed
 * certificate and PFX in memory.
 */
using System;
using System.IO;
using System.Text;
using EvnoLia.PelvaLio.Util;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    public class EvnoLiaCriptografiaTests
    {
        /// <summary>
        /// Static, so key generation runs once for the class rather than once per test.
        /// </summary>
        private static readonly AsymmetricCipherKeyPair chaves = GeraChaves();

        private static AsymmetricCipherKeyPair GeraChaves()
        {
            var gerador = new RsaKeyPairGenerator();
            gerador.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return gerador.GenerateKeyPair();
        }

        /// <summary>
        /// Writing the whole pair gives a private-key PEM block, and writing only Public gives a
        /// public-key block. Flush makes sure all PEM text has reached the StringWriter before it
        /// is read.
        /// </summary>
        private static string Pem(object chave)
        {
            var texto = new StringWriter();
            var escritor = new PemWriter(texto);
            escritor.WriteObject(chave);
            escritor.Writer.Flush();
            return texto.ToString();
        }

        /// <summary>
        /// Any exception from decryption becomes null, so callers can assert "not the plaintext"
        /// whether a wrong password throws or yields garbage.
        /// </summary>
        private static string DecifraOuNulo(string cifrado, string senha)
        {
            try { return PelvaLioHelper.DecryptRijndael(cifrado, senha); } catch (Exception) { return null; }
        }

        [Fact]
        public void CriptografiaEHashes()
        {
            string cifrado = PelvaLioHelper.EncryptRijndael("{\"DbName\":\"petros\"}");
            Assert.Equal("{\"DbName\":\"petros\"}", PelvaLioHelper.DecryptRijndael(cifrado));

            // Expected values are the standard MD5 and SHA-1 digests of "abc" in uppercase hex,
            // while ByteArrayToHexString gives lowercase, as the 0A00FF round trip shows.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", PelvaLioHelper.GeraMD5("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", PelvaLioHelper.GerarHashSHA1("abc"));
            Assert.Equal("0a00ff", PelvaLioHelper.ByteArrayToHexString(PelvaLioHelper.HexadecimalStringToArrayBytes("0A00FF")));
            // With false the raw password is hashed; with true an MD5 already computed is taken
            // instead, so both paths must produce the same hash.
            Assert.Equal(PelvaLioHelper.GeraHashSenha("segredo", "Usuario", false),
                PelvaLioHelper.GeraHashSenha(PelvaLioHelper.GeraMD5("segredo"), "Usuario", true));
        }

        [Fact]
        public void Rijndael_ComSenhaSoAbreComAMesmaSenha()
        {
            string cifrado = PelvaLioHelper.EncryptRijndael("texto", "senha1");
            // Supplying a password changes the ciphertext compared with the default key.
            Assert.NotEqual(PelvaLioHelper.EncryptRijndael("texto"), cifrado);
            Assert.Equal("texto", PelvaLioHelper.DecryptRijndael(cifrado, "senha1"));
            // A wrong or empty password must not give back the text, whether decryption throws or
            // returns something else.
            Assert.NotEqual("texto", DecifraOuNulo(cifrado, "senha2"));
            Assert.NotEqual("texto", DecifraOuNulo(cifrado, string.Empty));
        }

        [Fact]
        public void RsaCifraAssinaEVerifica()
        {
            string privada = Pem(chaves), publica = Pem(chaves.Public);

            // Decrypting with the private key under OAEP with SHA-256 shows RsaEncryptWithPublic
            // uses that padding and returns Base64.
            var oaep = new OaepEncoding(new RsaEngine(), new Sha256Digest());
            oaep.Init(false, chaves.Private);
            byte[] cifrado = Convert.FromBase64String(PelvaLioHelper.RsaEncryptWithPublic("dados", publica));
            Assert.Equal("dados", Encoding.UTF8.GetString(oaep.ProcessBlock(cifrado, 0, cifrado.Length)));

            // RsaEncryptWithPrivate returns raw bytes, not Base64, and its PKCS#1 v1.5 output
            // opens with the public key.
            var pkcs1 = new Pkcs1Encoding(new RsaEngine());
            pkcs1.Init(false, chaves.Public);
            cifrado = PelvaLioHelper.RsaEncryptWithPrivate(Encoding.UTF8.GetBytes("dados"), privada);
            Assert.Equal("dados", Encoding.UTF8.GetString(pkcs1.ProcessBlock(cifrado, 0, cifrado.Length)));

            string assinatura = PelvaLioHelper.SignWithPrivateKey("dados", privada);
            Assert.True(PelvaLioHelper.VerificarAssinatura(assinatura, publica, "dados"));
        }

        [Fact]
        public void Rsa_AssinaturaAlteradaOuChaveErradaFalham()
        {
            string privada = Pem(chaves), publica = Pem(chaves.Public);
            string assinatura = PelvaLioHelper.SignWithPrivateKey("dados", privada);

            // Changed data, another key pair, or a signature that is not Base64 all return false
            // rather than throwing.
            Assert.False(PelvaLioHelper.VerificarAssinatura(assinatura, publica, "dadoz"));
            Assert.False(PelvaLioHelper.VerificarAssinatura(assinatura, Pem(GeraChaves().Public), "dados"));
            Assert.False(PelvaLioHelper.VerificarAssinatura("nao base64!", publica, "dados"));
            // A public key where a private one is needed, or text with no PEM key, throws
            // PelvaLioException.
            Assert.Throws<PelvaLioException>(() => PelvaLioHelper.SignWithPrivateKey("dados", publica));
            Assert.Throws<PelvaLioException>(() => PelvaLioHelper.RsaEncryptWithPublic("dados", "sem chave"));
        }

        [Fact]
        public void EmpresaAbreCertificadoComSenhaCifrada()
        {
            var gerador = new X509V3CertificateGenerator();
            var nome = new Org.BouncyCastle.Asn1.X509.X509Name("CN=Loja Teste");
            gerador.SetSerialNumber(BigInteger.One);
            gerador.SetIssuerDN(nome);
            gerador.SetSubjectDN(nome);
            gerador.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gerador.SetNotAfter(DateTime.UtcNow.AddDays(1));
            gerador.SetPublicKey(chaves.Public);
            // The certificate is self-signed: the same name is issuer and subject, the shared
            // private key signs it, and it is valid from a day before now to a day after.
            var certificado = gerador.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WithRSA", chaves.Private));
            var pkcs12 = new Pkcs12StoreBuilder().Build();
            pkcs12.SetKeyEntry("loja", new AsymmetricKeyEntry(chaves.Private), new[] { new X509CertificateEntry(certificado) });
            var pfx = new MemoryStream();
            // The PFX is protected by this password, which EmpresaVO later receives encrypted with
            // EncryptRijndael's default key.
            pkcs12.Save(pfx, "senhapfx".ToCharArray(), new SecureRandom());

            var empresa = new EmpresaVO();
            // With no certificate bytes, the denomination falls back to a fixed message.
            Assert.Equal("Certificado Digital não instalado.", empresa.DenominacaoCertificadoDigital);
            empresa.RawCertificadoDigital = pfx.ToArray();
            empresa.SenhaCertificadoDigital = PelvaLioHelper.EncryptRijndael("senhapfx");
            // Reading Certificado must decrypt the stored password and open the PFX with its
            // private key; the denomination then comes from the CN.
            Assert.True(empresa.Certificado.HasPrivateKey);
            Assert.Equal("Loja Teste", empresa.DenominacaoCertificadoDigital);
        }
    }
}
