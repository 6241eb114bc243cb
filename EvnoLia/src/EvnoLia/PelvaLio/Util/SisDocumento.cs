/*
 * Represents a stored document record. Newtonsoft maps it from JSON names such as id_documento,
 * and it carries audit fields for inclusion, change and exclusion. Situacao and TamanhoLegivel are
 * derived on every read. Equality and hashing go by Nome, so two records with the same name count
 * as the same in sets and dictionaries.
 */
using System;
using Newtonsoft.Json;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class SisDocumento
    {
        public SisDocumento()
        {
            Marcado = false;
        }

        public bool Marcado { get; set; }

        /// <summary>
        /// Gives 1 when an exclusion date is set and 0 otherwise, recomputed from SisDataExclusao
        /// on every read.
        /// </summary>
        public Int32 Situacao
        {
            get
            {
                return (this.SisDataExclusao != null) ? 1 : 0;
            }
        }

        [JsonProperty("id_documento")]
        public String IdDocumento { get; set; }

        [JsonProperty("nome")]
        public String Nome { get; set; }

        [JsonProperty("tamanho")]
        public long Tamanho { get; set; }

        /// <summary>
        /// Formatted from Tamanho by PelvaLioHelper.BytesLegivel each time it is read.
        /// </summary>
        public string TamanhoLegivel
        {
            get
            {
                return PelvaLioHelper.BytesLegivel(Tamanho);
            }
        }

        [JsonProperty("sis_usuario_inclusao")]
        public String SisUsuarioInclusao { get; set; }

        [JsonProperty("sis_data_inclusao")]
        public DateTime SisDataInclusao { get; set; }

        [JsonProperty("sis_usuario_alteracao")]
        public String SisUsuarioAlteracao { get; set; }
        [JsonProperty("sis_data_alteracao")]
        public DateTime? SisDataAlteracao { get; set; }

        [JsonProperty("sis_usuario_exclusao")]
        public String SisUsuarioExclusao { get; set; }
        [JsonProperty("sis_data_exclusao")]
        public DateTime? SisDataExclusao { get; set; }
        
        public Byte[] ArquivoZipado { get; set; }

        /// <summary>
        /// Compares by name; null or an object of another type is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SisDocumento && String.Equals(this.Nome, (obj as SisDocumento).Nome);
        }

        /// <summary>
        /// The hash follows Equals: it is the hash of the name.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Nome ?? String.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.Nome;
        }

        /// <summary>
        /// Binary sizes: 1,073,741,824 bytes here and 1,048,576 below; the L suffix keeps the
        /// products in long arithmetic.
        /// </summary>
        public const long GIGABYTE = 1024L * 1024L * 1024L;

        public const long MEGABYTE = 1024L * 1024L;
    }
}
