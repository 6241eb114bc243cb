/*
 * Holds four settable strings describing a document, with no logic of its own.
 */
namespace EvnoLia.PelvaLio.Util
{
    public class AdaptiveDocument
    {
        public AdaptiveDocument() { }

        public string dominio { get; set; }
        public string nome { get; set; }
        public string token { get; set; }
        public string b64File { get; set; }
    }
}
