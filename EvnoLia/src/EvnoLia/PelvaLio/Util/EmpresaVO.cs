/*
 * Serializable company record with identity fields, a parent-company id, logo bytes, a digital
 * certificate kept as raw bytes with a stored password and an expiry date, audit stamps, and the
 * company's parameter classes. The Certificado getter rebuilds an X509Certificate2 from the raw
 * bytes and the password after passing it through PelvaLioHelper.DecryptRijndael.
 * DenominacaoCertificadoDigital calls that getter to show the certificate's name.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class EmpresaVO
    {
        private long idEmpresa;
        private string guidEmpresa;
        private string codigo;
        private string nome;
        private long idEmpresaMatriz;
		private byte[] logotipo;
		private byte[] rawCertificadoDigital;
		/// <summary>
		/// Starts as an empty string rather than null, so the certificate getter hands the decrypt
		/// call a string even when no password was set.
		/// </summary>
		private string senhaCertificadoDigital = string.Empty;
		private DateTime? validadeCertificadoDigital;
		private string registroAtivo;
        private string usuarioInclusao;
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        private DateTime? dataAlteracao;
        private IList<ClasseParametroVO> classeParametro;
		
		public long IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }

        public string GUIDEmpresa
        {
            get { return guidEmpresa; }
            set { guidEmpresa = value; }
        }

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        public string CNPJEmpresa { get; set; }

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }
        
        /// <summary>
        /// Joins code and name with a spaced dash: Codigo "01" and Nome "Matriz" give "01 -
        /// Matriz". ToString joins the same values without spaces.
        /// </summary>
        public string DenominacaoEmpresa
        {
            get { return Codigo + " - " + Nome; }
        }

        public long IdEmpresaMatriz
        {
            get { return idEmpresaMatriz; }
            set { idEmpresaMatriz = value; }
        }
		
		public byte[] Logotipo
		{
			get { return logotipo; }
			set { logotipo = value; }
		}
		
		public byte[] RawCertificadoDigital
		{
			get { return rawCertificadoDigital; }
			set { rawCertificadoDigital = value; }
		}

        /// <summary>
        /// Builds a new X509Certificate2 on every read, so each caller owns the instance it gets
        /// and must dispose it; returns null when no raw certificate bytes are set.
        /// </summary>
        public X509Certificate2 Certificado
		{
			get
			{
                if(RawCertificadoDigital != null)
                {
                    return new X509Certificate2(RawCertificadoDigital, PelvaLioHelper.DecryptRijndael(senhaCertificadoDigital));
                }

                return null;
			}
		}
		
		public string DenominacaoCertificadoDigital
		{
			get
			{
				string retorno = "Certificado Digital não instalado.";
				
				// The using disposes the temporary certificate right after its name is read; using
				// accepts a null result from Certificado, which then falls through to the default
				// message.
				using (X509Certificate2 certificado = Certificado)
				{
					if(certificado != null)
					{
						// Takes the subject's simple name, not the issuer's, because forIssuer is
						// false.
						retorno = certificado.GetNameInfo(X509NameType.SimpleName, false);
					}
				}
				
				return retorno;
			}
		}
		
		public DateTime? ValidadeCertificadoDigital
		{
			get { return validadeCertificadoDigital; }
			set { validadeCertificadoDigital = value; }
		}

        public string SenhaCertificadoDigital
        {
            get { return senhaCertificadoDigital; }
            set { senhaCertificadoDigital = value; }
        }
		
		public string RegistroAtivo
		{
			get { return registroAtivo; }
			set { registroAtivo = value; }
		}
		
		public string UsuarioInclusao
        {
            get { return usuarioInclusao; }
            set { usuarioInclusao = value; }
        }

        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }

        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }

        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }
		
		public IList<ClasseParametroVO> ClasseParametro
        {
            get { return classeParametro; }
            set { classeParametro = value; }
        }

        public override string ToString()
        {
            return this.Codigo + "-" + this.Nome;
        }
    }
}
