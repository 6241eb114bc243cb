/*
 * Talks to the AdaptiveGO HTTP service. ObtemURLBase picks the base URL from the ini file, falling
 * back to a built-in default. The login method posts the credentials as JSON and returns the token
 * from the reply; AdaptiveGoGet sends a GET that carries a token as a Bearer header. Both methods
 * read the body before checking the status, so a failed call can throw an Exception whose text
 * mensagemErro draws from that body.
 */
using EvnoLia.PelvaLio.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Adaptive.Launcher
{
    /// <summary>
    /// Acesso ao AdaptiveGO: login com token e consultas autenticadas.
    /// </summary>
    public static class AdaptiveGOUtil
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private const string URL_BASE_PADRAO = "https://go.vendor.example";

        /// <summary>
        /// [AdaptiveLauncher] UrlAdaptiveGO do Adaptive.ini da pasta do executável, ou a URL padrão.
        /// </summary>
        public static string ObtemURLBase()
        {
            var CNF = AdaptiveCNF.ReadINI();
            // The section is checked before the key, so a missing section never reaches the inner
            // lookup.
            if (CNF.ContainsKey("AdaptiveLauncher") && CNF["AdaptiveLauncher"].ContainsKey("UrlAdaptiveGO"))
                return CNF["AdaptiveLauncher"]["UrlAdaptiveGO"];
            return URL_BASE_PADRAO;
        }

        /// <summary>
        /// The anonymous object puts each parameter under its own name (usuario, senha, tfa,
        /// dominio, automatico) and posts it to /ago/auth/login. The method blocks on .Result
        /// instead of awaiting.
        /// </summary>
        public static string ObtemTokenAdaptiveGO(bool automatico, string dominio, string usuario, string senha, string tfa)
        {
            logger.Trace(string.Empty);
            var login = JsonConvert.SerializeObject(new { usuario, senha, tfa, dominio, automatico });
            using (var client = new HttpClient())
            {
                var resposta = client.PostAsync(ObtemURLBase() + "/ago/auth/login", new StringContent(login, Encoding.UTF8, "application/json")).Result;
                var texto = resposta.Content.ReadAsStringAsync().Result;
                if (!resposta.IsSuccessStatusCode)
                    throw new Exception(mensagemErro(texto));
                // If the reply has no "token" property, the cast yields null. A success body that
                // is not a JSON object throws from JObject.Parse.
                return (string)JObject.Parse(texto)["token"];
            }
        }

        /// <summary>
        /// urlBase becomes the client's BaseAddress, so url may be relative to it. On failure the
        /// message starts with the numeric status, as in "(401) Senha inválida".
        /// </summary>
        public static async Task<string> AdaptiveGoGet(string urlBase, string url, string token)
        {
            logger.Debug("url=" + url);
            using (var client = new HttpClient { BaseAddress = new Uri(urlBase) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var resposta = await client.GetAsync(url);
                var texto = await resposta.Content.ReadAsStringAsync();
                if (!resposta.IsSuccessStatusCode)
                    throw new Exception("(" + (int)resposta.StatusCode + ") " + mensagemErro(texto));
                return texto;
            }
        }

        /// <summary>
        /// A JSON body returns its "mensagem" value. If that value is missing or null, the raw text
        /// comes back, and so does any body whose parse throws a JsonException. For example, plain
        /// "Bad Gateway" is returned as it is.
        /// </summary>
        private static string mensagemErro(string resposta)
        {
            try
            {
                return (string)JObject.Parse(resposta)["mensagem"] ?? resposta;
            }
            catch (JsonException)
            {
                return resposta;
            }
        }
    }
}
