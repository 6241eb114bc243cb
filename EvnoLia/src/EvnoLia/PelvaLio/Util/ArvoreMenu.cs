/*
 * Models a menu tree node. An id, name, description and Personalizado flag are fixed at
 * construction, and child nodes and programs are kept in dictionaries keyed by string. The list
 * properties return fresh copies of the dictionary values, while the dictionary properties expose
 * the live collections for filling. BuscaProgramasProfundamente walks the whole subtree and
 * collects each program once, keyed by IdPrograma. Equality and hashing go by id alone.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ArvoreMenu
    {
        protected String idArvoreMenu;
        public String IdArvoreMenu
        {
            get{
                return idArvoreMenu;
            }
        }

        protected String denominacao;
        public String Denominacao
        {
            get
            {
                return denominacao;
            }
        }

        protected String descricao;
        public String Descricao
        {
            get{
                return descricao;
            }
        }

        protected bool personalizado;
        public bool Personalizado
        {
            get { return personalizado; }
        }

        private IDictionary<String, ArvoreMenu> dicionarioArvoresFilhas = new Dictionary<string, ArvoreMenu>();
        /// <summary>
        /// Each read builds a new list, so adding to it does not change the tree; changes go
        /// through DicionarioArvoresFilhas. Items come in the dictionary's enumeration order.
        /// </summary>
        public IList<ArvoreMenu> ArvoresFilhas
        {
            get
            {
                IList<ArvoreMenu> arvoresFilhas = new List<ArvoreMenu>();
                foreach (ArvoreMenu arvoreFilha in dicionarioArvoresFilhas.Values)
                {
                    arvoresFilhas.Add(arvoreFilha);
                }
                return arvoresFilhas;
            }
        }

        public IDictionary<String, ArvoreMenu> DicionarioArvoresFilhas
        {
            get { return dicionarioArvoresFilhas; }
            set { dicionarioArvoresFilhas = value; }
        }

        private IDictionary<String, Programa> dicionarioProgramas = new Dictionary<string, Programa>();
        /// <summary>
        /// As with ArvoresFilhas, each read copies the program values into a new list.
        /// </summary>
        public IList<Programa> Programas
        {
            get
            {
                IList<Programa> programas = new List<Programa>();
                foreach (Programa programa in dicionarioProgramas.Values)
                {
                    programas.Add(programa);
                }
                return programas;
            }
        }

        public IDictionary<string, Programa> DicionarioProgramas
        {
            get { return dicionarioProgramas; }
            set { dicionarioProgramas = value; }
        }

        /// <summary>
        /// Children are visited before a node's own programs, and the first program stored under an
        /// IdPrograma is kept. Example: if a child holds P1 and its parent holds another object
        /// with id P1, the child's object is returned.
        /// </summary>
        public IDictionary<string, Programa> BuscaProgramasProfundamente()
        {
            IDictionary<string, Programa> programas = new Dictionary<string, Programa>();
            this.obtemProgramasArvoresFilhas(this, ref programas);
            return programas;
        }

        private void obtemProgramasArvoresFilhas(ArvoreMenu arvore, ref IDictionary<string, Programa> programas)
        {
            foreach (ArvoreMenu arvoreFilha in arvore.DicionarioArvoresFilhas.Values)
            {
                this.obtemProgramasArvoresFilhas(arvoreFilha, ref programas);
            }
            foreach (Programa programa in arvore.DicionarioProgramas.Values)
            {
                if (!programas.ContainsKey(programa.IdPrograma))
                {
                    programas.Add(programa.IdPrograma, programa);
                }
            }
        }

        public ArvoreMenu(String idArvoreMenu, String denominacao, String descricao, bool personalizado)
        {
            this.idArvoreMenu = idArvoreMenu;
            this.denominacao = denominacao;
            this.descricao = descricao;
            this.personalizado = personalizado;
        }


        /// <summary>
        /// Text fields start empty, not null, so ToString returns an empty string and two default
        /// nodes compare equal.
        /// </summary>
        public ArvoreMenu()
        {
            this.idArvoreMenu = String.Empty;
            this.denominacao = String.Empty;
            this.descricao = String.Empty;
            this.personalizado = false;
        }

        #region override

        /// <summary>
        /// Compares by id; null or an object of another type is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ArvoreMenu && String.Equals(((ArvoreMenu)obj).IdArvoreMenu, this.IdArvoreMenu);
        }

        /// <summary>
        /// The hash follows Equals: it is the hash of the id.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.IdArvoreMenu ?? String.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return this.denominacao;
        }

        #endregion
    }
}
