/*
 * Describes a server connection as an alias plus host, port and key, which default to localhost,
 * 9000 and a built-in key. The constructor parses a semicolon-separated "Name=value" string, and
 * ObtemLinhaConfiguracao writes the same three fields back in that form.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    public class ConfiguracaoServidorVO
    {
        private string apelido = String.Empty;
        private string servidor = "localhost";
        private int porta = 9000;
        private string chaveSeguranca = "evnolia";
        private bool permiteMudarApelido = false;

        public string Apelido
        {
            get { return apelido; }
            set { apelido = value; }
        }

        public bool PermiteMudarApelido
        {
            get { return permiteMudarApelido; }
            set { permiteMudarApelido = value; }
        }

        public String Servidor
        {
            get { return servidor; }
            set { servidor = value; }
        }

        public int Porta
        {
            get { return porta; }
            set { porta = value; }
        }

        public string ChaveSeguranca
        {
            get { return chaveSeguranca; }
            set { chaveSeguranca = value; }
        }

        public String ObtemLinhaConfiguracao()
        {
            return String.Format("Servidor={0}; Porta={1}; ChaveSeguranca={2}", servidor, porta, chaveSeguranca);
        }

        public override string ToString()
        {
            return apelido;
        }

        /// <summary>
        /// Example: alias "Matriz", host "srv" and port 9000 give "Matriz (srv:9000)".
        /// </summary>
        public String ObtemTextoDisplay()
        {
            return apelido + " (" + servidor + ":" + porta.ToString() + ")";
        }

        public ConfiguracaoServidorVO(String apelido, String config, bool permiteMudarApelido)
        {
            this.apelido = apelido;
            // Only the text after the first '@' is kept, so "user@Matriz" becomes "Matriz"; a null
            // alias throws here.
            if (this.apelido.IndexOf("@") >= 0)
            {
                this.apelido = this.apelido.Substring(this.apelido.IndexOf("@") + 1);
            }
            this.permiteMudarApelido = permiteMudarApelido;

            // Each value is everything after its item's first '='. Names are matched after
            // trimming but values are not trimmed: " Servidor= srv" keeps the space before srv,
            // while "Porta= 9001" still parses because int.Parse allows surrounding spaces.
            // Unknown names are ignored, and a port that is not a number throws.
            string[] itens = config.Split(new Char[] { ';' });
            foreach (string item in itens)
            {
                string conteudo = item.Substring(item.IndexOf("=") + 1);
                if (item.Trim().StartsWith("Servidor="))
                {
                    servidor = conteudo;
                }
                else if (item.Trim().StartsWith("Porta="))
                {
                    porta = int.Parse(conteudo);
                }
                else if (item.Trim().StartsWith("ChaveSeguranca="))
                {
                    chaveSeguranca = conteudo;
                }
            }
        }
    }
}
