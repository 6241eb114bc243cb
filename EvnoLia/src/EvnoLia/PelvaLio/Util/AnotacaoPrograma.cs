/*
 * Serializable holder for one note on a program, with the note text, an optional user id, a user
 * name and a customization flag, and no logic beyond get and set.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class AnotacaoPrograma
    {
        private string idAnotacaoPrograma;
        /// <summary>
        /// Nullable, so a note can carry no user id; Usuario is a separate field and is not derived
        /// from this one.
        /// </summary>
        private long? idUsuario;
        private string usuario;
        private string anotacao;
        private bool customizado;

        public string IdAnotacaoPrograma
        {
            get { return idAnotacaoPrograma; }
            set { idAnotacaoPrograma = value; }
        }

        public long? IdUsuario
        {
            get { return idUsuario; }
            set { idUsuario = value; }
        }
        
        public string Usuario
        {
            get { return usuario; }
            set { usuario = value; }
        }

        public string Anotacao
        {
            get { return anotacao; }
            set { anotacao = value; }
        }

        public bool Customizado
        {
            get { return customizado; }
            set { customizado = value; }
        }
    }
}
