// Stands in for the vendor's AdaptiveGO cloud service: sign-in, installation data, file distribution.
// Serves a data folder (layout: stubs/AdaptiveGO/exemplo/) on http://127.0.0.1:<port>.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace AdaptiveGO
{
    public class Credencial
    {
        public string usuario { get; set; }
        public string senha { get; set; }
    }

    public static class Programa
    {
        private const string JSON = "application/json; charset=utf-8";
        private static string pastaDados;
        private static string urlBase;
        private static readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
        private static readonly object travaTarefa = new object();

        public static int Main(string[] args)
        {
            if (args.Length != 2 || !Directory.Exists(args[0]) || !int.TryParse(args[1], out var porta))
            {
                Console.Error.WriteLine("Uso: mono AdaptiveGO.exe <pasta de dados> <porta>");
                return 1;
            }
            pastaDados = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            urlBase = "http://127.0.0.1:" + porta;
            var listener = new HttpListener();
            listener.Prefixes.Add(urlBase + "/");
            listener.Start();
            Console.WriteLine("AdaptiveGO ouvindo em " + urlBase + " (dados: " + pastaDados + ")");
            while (true)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Atende(ctx));
            }
        }

        private static void Atende(HttpListenerContext ctx)
        {
            var metodo = ctx.Request.HttpMethod;
            var caminho = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            var status = 500;
            try
            {
                if (metodo == "POST" && caminho == "/ago/auth/login")
                    status = Login(ctx);
                else if (caminho.StartsWith("/ago/"))
                    status = AtendeAgo(ctx, caminho);
                else
                    status = AtendeArquivo(ctx, caminho);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro: " + ex.Message);
                try { Responde(ctx, 500, Mensagem(ex.Message)); } catch (Exception) { }
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + metodo + " " + caminho + " -> " + status);
        }

        private static int Login(HttpListenerContext ctx)
        {
            Credencial pedido;
            using (var leitor = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                pedido = JsonConvert.DeserializeObject<Credencial>(leitor.ReadToEnd());
            var cadastro = JsonConvert.DeserializeObject<List<Credencial>>(File.ReadAllText(Path.Combine(pastaDados, "usuarios.json")))
                .FirstOrDefault(u => string.Equals(u.usuario, pedido.usuario, StringComparison.OrdinalIgnoreCase) && u.senha == pedido.senha);
            if (cadastro == null)
                return Responde(ctx, 401, Mensagem("Usuário ou senha inválidos."));
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = cadastro.usuario;
            return Responde(ctx, 200, JsonConvert.SerializeObject(new { token }));
        }

        private static int AtendeAgo(HttpListenerContext ctx, string caminho)
        {
            var auth = ctx.Request.Headers["Authorization"] ?? string.Empty;
            if (!auth.StartsWith("Bearer ") || !tokens.TryGetValue(auth.Substring(7).Trim(), out var usuario))
                return Responde(ctx, 401, Mensagem("Token inválido ou ausente."));
            var partes = caminho.Substring(5).Split('/');
            string arquivo = null;
            switch (string.Join("/", partes.Take(3)) + "/" + partes.Length)
            {
                case "users/v2/dadosInstalacao/3": arquivo = Path.Combine("usuarios", usuario, "dadosInstalacao.json"); break;
                case "genusers/v1/dadosretaguardas/3": arquivo = Path.Combine("usuarios", usuario, "dadosretaguardas.json"); break;
                case "api/v2/urlfc/5": arquivo = Path.Combine("dominios", partes[3], "urlfc.json"); break;
                case "api/v2/urlretaguarda/4": arquivo = Path.Combine("dominios", partes[3], "urlretaguarda.json"); break;
                case "api/v1/urlretaguarda/4": arquivo = Path.Combine("dominios", partes[3], "urlretaguarda.txt"); break;
                case "api/v1/rzdados/4": arquivo = Path.Combine("dominios", partes[3], "rzdados.json"); break;
                case "api/v1/rzcerts/4": arquivo = Path.Combine("rzcerts", partes[3]); break;
                case "api/v1/atualizatarefa/5" when partes[4] == "C" || partes[4] == "E":
                    lock (travaTarefa)
                        File.AppendAllText(Path.Combine(pastaDados, "atualizatarefa.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ";" + partes[3] + ";" + partes[4] + Environment.NewLine);
                    return Responde(ctx, 200, "OK", Tipo(".txt"));
            }
            var completo = arquivo == null ? null : Path.Combine(pastaDados, arquivo);
            if (completo == null || !File.Exists(completo))
                return Responde(ctx, 404, Mensagem("Não encontrado: " + caminho));
            return Responde(ctx, 200, File.ReadAllText(completo).Replace("{{url_base}}", urlBase), Tipo(completo));
        }

        private static int AtendeArquivo(HttpListenerContext ctx, string caminho)
        {
            var completo = Path.Combine(pastaDados, caminho.TrimStart('/'));
            if (!File.Exists(completo))
                return Responde(ctx, 404, "Arquivo não encontrado: " + caminho, Tipo(".txt"));
            return Responde(ctx, 200, File.ReadAllBytes(completo), Tipo(completo));
        }

        private static string Tipo(string arquivo)
        {
            switch (Path.GetExtension(arquivo).ToLowerInvariant())
            {
                case ".json": return JSON;
                case ".txt": case ".md5": case ".crt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        private static string Mensagem(string texto)
        {
            return JsonConvert.SerializeObject(new { mensagem = texto });
        }

        private static int Responde(HttpListenerContext ctx, int status, string texto, string tipo = JSON)
        {
            return Responde(ctx, status, Encoding.UTF8.GetBytes(texto), tipo);
        }

        private static int Responde(HttpListenerContext ctx, int status, byte[] corpo, string tipo)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = tipo;
            ctx.Response.ContentLength64 = corpo.Length;
            ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
            ctx.Response.OutputStream.Close();
            return status;
        }
    }
}
