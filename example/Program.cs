using System;
using System.Text;
using Gizmox.WebGUI.Forms;
using galnevex.OPSE.UI;

namespace galnevex.OPSE.Exemplo
{
    /// <summary>
    /// O papel da aplicação anfitriã: cria a monitorização do ano letivo, mostra-a no ecrã de texto e deixa o utilizador clicar.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int anoLetivo))
            {
                Console.WriteLine("Uso: example.exe <ano letivo> <nif> [--omitir]");
                return 1;
            }
            Console.OutputEncoding = new UTF8Encoding(false);

            var monitorizacao = new ctrMonitorizacao { Dock = DockStyle.Fill };
            monitorizacao.Populate(anoLetivo, args[1], args.Length > 2 && args[2] == "--omitir");

            var form = new Form { Text = "Monitorização OPSE " + DataService.BuildNomeAnoLetivo(anoLetivo) };
            form.Controls.Add(monitorizacao);
            form.ShowDialog();
            return 0;
        }
    }
}
