/*
 * Scans the folder typed in the text box for .txt files, reads each one as Windows-1252 text,
 * wraps it in a JSON body {"SQL": ...} and posts it to api/Integracao/Recuperar at the address in
 * the EnderecoIntegracao app setting. A file is moved into the Processados subfolder only after a
 * successful HTTP status, so any other file stays in place for a later pass. Each pass ends by
 * re-arming the timer for 60 seconds, and its tick reruns the button handler. The pass, the label
 * updates and the pauses all run on the form's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
namespace ImportaNFe
{
    public partial class frmNFe : Form
    {
        public frmNFe()
        {
            InitializeComponent();
        }

        private void frmNFe_Load(object sender, EventArgs e)
        {
            label1.Text = "";
        }

        private void btnExecutar_Click(object sender, EventArgs e)
        {
            // The button and the timer are both turned off here, so a timer tick cannot start a
            // second pass while this one runs. The timer is switched back on at the end of the
            // pass or in the catch block.
            btnExecutar.Enabled = false;
            timer.Enabled = false;
            // Paths below are built by plain concatenation, so the folder must end with a
            // separator. For example, "C:\temp\NFE_EXPORT" becomes "C:\temp\NFE_EXPORT\", and then
            // + "Processados" gives a sibling folder path inside it.
            txtDiretorio.Text = IncludeTrailingPathDelimiter(txtDiretorio.Text);
            if (!Directory.Exists(txtDiretorio.Text + "Processados")) Directory.CreateDirectory(txtDiretorio.Text + "Processados");
            List<string> lstArquivos = Relacao_Arquivos_Classificada(txtDiretorio.Text, "*.txt");
            int iProcessados = 0;
            DateTime minLido = DateTime.Now.AddMinutes(-1);
            foreach (string sArquivo in lstArquivos)
            {
                // Files written in the last minute are skipped and left for a later pass. For
                // example, a pass at 10:05:30 skips a file modified at 10:05:00.
                if (File.GetLastWriteTime(txtDiretorio.Text + sArquivo) >= minLido) continue;
                label1.Text = "Processando " + sArquivo;
                iProcessados++;
                // Refresh repaints the label now, because the handler holds the form's thread
                // through the sleep and the HTTP call that follow.
                this.Refresh();
                System.Threading.Thread.Sleep(1000);
                string sConteudo = Arquivo_Texto_String(txtDiretorio.Text + sArquivo);
                try
                {
                    // Quotes, backslashes and line breaks in the file are escaped so the whole
                    // text fits inside one JSON string value.
                    String sJson = System.Web.HttpUtility.JavaScriptStringEncode(sConteudo);
                    sJson = "{\"SQL\":\"" + sJson + "\"}";
                    using (var httpClient = new HttpClient())
                    {
                        var httpContent = new StringContent(sJson, Encoding.UTF8, "application/json");
                        httpClient.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["EnderecoIntegracao"]);
                        var url = "api/Integracao/Recuperar";
                        var response = httpClient.PostAsync(url, httpContent).Result;
                        string sResposta = "";
                        if (response.IsSuccessStatusCode)
                        {
                            // If the move fails, the message is shown for 10 seconds and the file
                            // stays where it is.
                            RenameFile(txtDiretorio.Text + sArquivo, IncludeTrailingPathDelimiter(txtDiretorio.Text + "Processados") + sArquivo, ref sResposta);
                            if (sResposta != "")
                            {
                                label1.Text = sResposta;
                                System.Threading.Thread.Sleep(10000);
                            }
                        }
                        else
                        {
                            // When the status is not a success, the response description is shown
                            // and the file is not moved, so the next pass sends it again.
                            sResposta = response.ToString();
                            label1.Text = sResposta;
                            System.Threading.Thread.Sleep(10000);
                        }
                    }
                }
                catch (Exception erro)
                {
                    // Any exception ends the pass, and the remaining files wait for the next timer
                    // tick 60 seconds later.
                    label1.Text = erro.ToString();
                    timer.Interval = 60000;
                    timer.Enabled = true;
                    return;
                }
            }

            label1.Text = "Processados " + iProcessados.ToString();

            timer.Interval = 60000;
            timer.Enabled = true;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The handler never reads its sender or args, so passing null here is enough to rerun
            // a full pass.
            btnExecutar_Click(null, null);
        }

        public string IncludeTrailingPathDelimiter(string sPath)
        {
            // valida se foi informado algo para o diretorio
            if (string.Equals(sPath, null)) return string.Empty;
            // elimina espaços em branco a esquerda e a direita
            sPath = sPath.Trim();
            // se o diretorio nao for vazio, e nao possuir o '\'
            if (sPath != string.Empty && !sPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                // adiciona o caracter"\"
                return sPath + System.IO.Path.DirectorySeparatorChar.ToString();
            }
            else
            {
                // devolve o diretorio
                return sPath;
            }
        }

        public void RenameFile(string sOldName, string sNewName, ref string sMensagem_Erro)
        {
            // zera o erro
            sMensagem_Erro = string.Empty;

            try
            {
                // valida se existe o diretorio destino
                string directoryName = Path.GetDirectoryName(sNewName);
                if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);

                // faz a chamada do metodo para a transferencia de arquivo
                System.IO.FileInfo fI = new System.IO.FileInfo(sOldName);
                // MoveTo throws if the target name already exists. The error text goes back
                // through the ref argument, not as an exception.
                fI.MoveTo(sNewName);
            }
            catch (Exception exception)
            {
                // quando ocorrer erro retorna o mesmo na variavel
                sMensagem_Erro = exception.Message;
            }
        }

        public List<string> Relacao_Arquivos_Classificada(string sDiretorio, string aMask)
        {
            List<string> lstArquivos = new List<string>();
            // A missing folder gives an empty list rather than an exception.
            if(!Directory.Exists(sDiretorio)) return lstArquivos;
            DirectoryInfo dInfo = new DirectoryInfo(sDiretorio);
            FileInfo[] lstFileInfo = dInfo.GetFiles(aMask);
            // For "*.txt" this gives ".TXT". The exact compare below then drops longer extensions
            // such as ".txt1", which a three-letter GetFiles mask can also match on Windows. A
            // mask extension with "*" in it, such as "*.*", turns this filter off.
            int iPosPonto = aMask.LastIndexOf(".");
            string sExtensao = string.Empty;
            if (iPosPonto != -1)
            {
                sExtensao = aMask.Substring(iPosPonto).ToUpper();
                if (sExtensao.Contains("*")) sExtensao = string.Empty;
            }
            for (int i = 0; i < lstFileInfo.Length; i++)
            {
                // se foi passada extensao verifica a colocacao do arquivo na lista
                if (sExtensao != string.Empty)
                {
                    if (lstFileInfo[i].Extension.ToUpper() != sExtensao) continue;
                }
                // adiciona o arquivo na lista
                lstArquivos.Add(lstFileInfo[i].Name);
            }

            // devolve a lista
            return lstArquivos;
        }

        public string Arquivo_Texto_String(string strNomeArquivo)
        {
            // se arquivo nao existe devolve a string vazia
            if (!File.Exists(strNomeArquivo)) return string.Empty;

            string sConteudo = string.Empty;
            // A read error returns an empty string, and the caller then posts that empty content
            // as the SQL value.
            try
            {
                StreamReader objStreamReader = new StreamReader(strNomeArquivo, System.Text.Encoding.GetEncoding("Windows-1252"));
                sConteudo = objStreamReader.ReadToEnd();
                objStreamReader.Close();
                objStreamReader.Dispose();
            }
            catch
            {
                // devolve vazio em caso de erro
            }
            // devolve o conteudo do arquivo
            return sConteudo;
        }
    }
}
