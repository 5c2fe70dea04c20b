using System.Windows.Forms;
using Xunit;

namespace ImportaNFe.Tests
{
    public class frmNFeTests
    {
        [Fact]
        public void Inicio_LimpaMensagemEMostraDiretorioPadrao()
        {
            using (var form = new frmNFe())
            {
                form.Show();
                Assert.Equal("Importação de NFe", form.Text);
                Assert.Equal("", form.Controls["label1"].Text);
                Assert.Equal(@"C:\temp\NFE_EXPORT\", form.Controls["txtDiretorio"].Text);
            }
        }
    }
}
