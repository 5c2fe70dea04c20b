/*
 * Tests for frmNFe, written with xUnit. Each test gets its own temporary directory, created in the
 * constructor and deleted with its contents in Dispose. Gravar writes the input files, with the
 * option of making them five minutes old. Executar shows a form, points it at that directory and
 * clicks btnExecutar. Servidor stands in for the integration endpoint: it records the path and
 * body of each request and answers with one fixed status. After each run, AssertRepeteEm60s checks
 * that the form has scheduled itself to run again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;

namespace ImportaNFe.Tests
{
    public class frmNFeTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. xUnit builds a new instance for each
        /// test, so each test gets a fresh directory.
        /// </summary>
        private readonly string sDiretorio = Path.Combine(Path.GetTempPath(), "ImportaNFe." + Guid.NewGuid().ToString("N"));

        public frmNFeTests()
        {
            Directory.CreateDirectory(sDiretorio);
        }

        public void Dispose()
        {
            Directory.Delete(sDiretorio, true);
        }

        [Fact]
        public void Inicio_LimpaMensagemEMostraDiretorioPadrao()
        {
            using (var form = new frmNFe())
            {
                form.Show();
                Assert.Equal("Importação de NFe", form.Text);
                Assert.Equal("", form.Controls["label1"].Text);
                // This is the default folder that the form shows before the user changes it.
                Assert.Equal(@"C:\temp\NFE_EXPORT\", form.Controls["txtDiretorio"].Text);
            }
        }

        [Fact]
        public void Executar_EnviaOsTxtAntigosEMoveParaProcessados()
        {
            Encoding w1252 = Encoding.GetEncoding("Windows-1252");
            // The text mixes double and single quotes, a backslash, an accented character, CR, LF
            // and a tab. Together these exercise how the form reads Windows-1252 text and escapes
            // it as JSON.
            string sTexto = "insert into nfe values (\"ação\", 'C:\\temp\\x')\r\n\tselect 1";
            Gravar("a.txt", sTexto, w1252, true);
            Gravar("b.txt", "select 2", w1252, true);
            Gravar("c.xml", "<nfe/>", w1252, true);
            Gravar("novo.txt", "select 3", w1252, false);
            using (var servidor = new Servidor(200))
            using (var form = Executar())
            {
                Assert.Equal("Processados 2", form.Controls["label1"].Text);
                Assert.Equal(new[] { "a.txt", "b.txt" }, Directory.GetFiles(Path.Combine(sDiretorio, "Processados")).Select(Path.GetFileName).OrderBy(s => s));
                Assert.Equal(new[] { "c.xml", "novo.txt" }, Directory.GetFiles(sDiretorio).Select(Path.GetFileName).OrderBy(s => s));
                // Every request must go to this one path, under the /service/ prefix of the
                // configured address.
                Assert.Equal(new[] { "/service/api/Integracao/Recuperar" }, servidor.Caminhos.Distinct());
                var json = new JavaScriptSerializer();
                // Each body must be a JSON object whose SQL field holds the file text exactly,
                // accented character included. The results are sorted because the order of the
                // requests is not fixed.
                Assert.Equal(new[] { sTexto, "select 2" }, servidor.Corpos.Select(c => json.Deserialize<Dictionary<string, string>>(c)["SQL"]).OrderBy(s => s));
                // The raw bodies must contain no control characters. So CR, LF and the tab must
                // reach the server only in escaped form.
                Assert.All(servidor.Corpos, c => Assert.DoesNotContain(c, char.IsControl));
                AssertRepeteEm60s(form);
            }
        }

        [Fact]
        public void Executar_ErrosMantemOArquivoERepetemAExecucao()
        {
            Gravar("a.txt", "select 1", Encoding.ASCII, true);
            // sem servidor: erro de rede
            using (var form = Executar())
            {
                // With no listener the request fails. The label must then show the exception text
                // and not a count.
                Assert.Contains("Exception", form.Controls["label1"].Text);
                AssertRepeteEm60s(form);
            }
            using (var servidor = new Servidor(500))
            using (var form = Executar())
            {
                Assert.Equal("Processados 1", form.Controls["label1"].Text);
                Assert.Single(servidor.Corpos);
                AssertRepeteEm60s(form);
            }
            Assert.True(File.Exists(Path.Combine(sDiretorio, "a.txt")));
        }

        [Fact]
        public void Regras_DiretorioArquivosEMovimentacao()
        {
            using (var form = new frmNFe())
            {
                string sBarra = Path.DirectorySeparatorChar.ToString();
                Assert.Equal("/tmp/x" + sBarra, form.IncludeTrailingPathDelimiter("  /tmp/x  "));
                Assert.Equal("/tmp/x" + sBarra, form.IncludeTrailingPathDelimiter("/tmp/x" + sBarra));
                Assert.Equal("", form.IncludeTrailingPathDelimiter(null));

                Assert.Empty(form.Relacao_Arquivos_Classificada(Path.Combine(sDiretorio, "nao_existe"), "*.txt"));
                Gravar("a.txt", "", Encoding.ASCII, false);
                Gravar("b.xml", "", Encoding.ASCII, false);
                Gravar("c.txtx", "", Encoding.ASCII, false);
                // Excluding c.txtx checks that the extension must match exactly, and that a file
                // merely starting with .txt does not count.
                Assert.Equal(new[] { "a.txt" }, form.Relacao_Arquivos_Classificada(sDiretorio, "*.txt"));

                string sErro = "";
                // A missing source does not throw. The failure is reported through sErro.
                form.RenameFile(Path.Combine(sDiretorio, "nao_existe.txt"), Path.Combine(sDiretorio, "Processados", "nao_existe.txt"), ref sErro);
                Assert.NotEqual("", sErro);

                Assert.Equal("", form.Arquivo_Texto_String(Path.Combine(sDiretorio, "nao_existe.txt")));
            }
        }

        private void Gravar(string sNome, string sTexto, Encoding encoding, bool bAntigo)
        {
            string sArquivo = Path.Combine(sDiretorio, sNome);
            File.WriteAllText(sArquivo, sTexto, encoding);
            // Five minutes back makes the file count as old, like a.txt and b.txt in the test
            // above.
            if (bAntigo) File.SetLastWriteTime(sArquivo, DateTime.Now.AddMinutes(-5));
        }

        private static void AssertRepeteEm60s(frmNFe form)
        {
            // This reads the private field named timer by reflection, so renaming that field
            // breaks every test that calls this method.
            var timer = (Timer)typeof(frmNFe).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.True(timer.Enabled);
            // 60000 ms is 60 seconds.
            Assert.Equal(60000, timer.Interval);
        }

        private frmNFe Executar()
        {
            var form = new frmNFe();
            form.Show();
            form.Controls["txtDiretorio"].Text = sDiretorio;
            ((Button)form.Controls["btnExecutar"]).PerformClick();
            return form;
        }

        // servidor de integração dos testes, no endereço do App.config: guarda o que recebe e responde iStatus
        private class Servidor : IDisposable
        {
            public readonly List<string> Caminhos = new List<string>();
            public readonly List<string> Corpos = new List<string>();
            private readonly HttpListener listener = new HttpListener();

            public Servidor(int iStatus)
            {
                // The prefix comes from the EnderecoIntegracao key in the test App.config, which
                // is the same address the form posts to.
                listener.Prefixes.Add(ConfigurationManager.AppSettings["EnderecoIntegracao"]);
                listener.Start();
                // The accept loop runs on a pool thread, leaving the test thread free to perform
                // the click that sends the requests.
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext contexto;
                        // Dispose closes the listener, which makes GetContext throw. The catch
                        // then ends the loop.
                        try { contexto = listener.GetContext(); } catch { return; }
                        Caminhos.Add(contexto.Request.Url.AbsolutePath);
                        Corpos.Add(new StreamReader(contexto.Request.InputStream, Encoding.UTF8).ReadToEnd());
                        // The status must be set before Close, because Close sends the response.
                        contexto.Response.StatusCode = iStatus;
                        contexto.Response.Close();
                    }
                });
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
