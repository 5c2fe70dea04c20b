// Stand-in do servidor de integração, que não se tem aqui: recebe o POST api/Integracao/Recuperar
// que o ImportaNFe envia, mostra o SQL recebido e responde 200.
// Uso: dotnet run --project stubs/IntegracaoStub -- [prefixo] (padrão http://localhost:2801/service/)
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IntegracaoStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            string sPrefixo = args.Length > 0 ? args[0] : "http://localhost:2801/service/";
            string sCaminho = new Uri(sPrefixo).AbsolutePath + "api/Integracao/Recuperar";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(sPrefixo);
            listener.Start();
            Console.WriteLine("Servidor de integração (stand-in) em " + sPrefixo);
            while (true)
            {
                HttpListenerContext contexto = listener.GetContext();
                int iStatus = 200;
                string sResposta = "OK";
                if (contexto.Request.HttpMethod != "POST" || !string.Equals(contexto.Request.Url.AbsolutePath, sCaminho, StringComparison.OrdinalIgnoreCase))
                {
                    iStatus = 404;
                    sResposta = "Caminho não encontrado: " + contexto.Request.HttpMethod + " " + contexto.Request.Url.AbsolutePath;
                }
                else
                {
                    string sCorpo = new StreamReader(contexto.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    try
                    {
                        string sSQL = (string)JObject.Parse(sCorpo)["SQL"];
                        if (sSQL == null)
                        {
                            iStatus = 400;
                            sResposta = "JSON sem SQL";
                        }
                        else
                        {
                            Console.WriteLine("SQL recebido:");
                            Console.WriteLine(sSQL);
                        }
                    }
                    catch (JsonException erro)
                    {
                        iStatus = 400;
                        sResposta = "JSON inválido: " + erro.Message;
                    }
                }
                byte[] bResposta = Encoding.UTF8.GetBytes(sResposta);
                contexto.Response.StatusCode = iStatus;
                contexto.Response.OutputStream.Write(bResposta, 0, bResposta.Length);
                contexto.Response.Close();
                if (iStatus != 200) Console.WriteLine(iStatus + " " + sResposta);
            }
        }
    }
}
