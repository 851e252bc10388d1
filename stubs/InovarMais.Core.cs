// Stand-in for the host's UI helpers (InovarMais.Core.Web, InovarMais.Core.Shared): messages, tasks and downloads on the text screen.
using System;
using System.IO;
using System.Linq;
using Gizmox.WebGUI.Forms;
using InovarDal;

namespace InovarMais.Core.Web
{
    public enum DownloadContentType { Excel }

    public class FormBase : Form { }

    public class UserControlBase : UserControl
    {
        /// <summary>
        /// A transferência: escreve o ficheiro na pasta atual e mostra o seu caminho.
        /// </summary>
        public void SendFile(byte[] bytes, string fileName, DownloadContentType contentType)
        {
            var nome = new string(fileName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            var caminho = Path.Combine(Directory.GetCurrentDirectory(), nome);
            File.WriteAllBytes(caminho, bytes);
            Console.WriteLine("Ficheiro transferido: " + caminho);
        }
    }

    public static class MyMsg
    {
        public static void W(string text)
        {
            W(text, "Aviso", null, 0, 0);
        }

        public static void W(string text, string title, Action onClose, int width, int height)
        {
            Console.WriteLine("---- " + title + " ----");
            Console.WriteLine(text);
            onClose?.Invoke();
        }

        /// <summary>
        /// Mostra a pergunta e lê a resposta; "s" corre onYes.
        /// </summary>
        public static void YN(string text, Action onYes)
        {
            Console.WriteLine(text + " (s/n)");
            if ((Console.ReadLine() ?? "").Trim().ToLower() == "s")
                onYes();
        }
    }

    public class ASyncTask
    {
        public ASyncTask(int timeout, string text, object owner) { }

        public void Run(Action work, Action done)
        {
            work();
            done();
        }
    }
}

namespace InovarMais.Core.Shared
{
    public class ApplicationHelper
    {
        /// <summary>
        /// As opções da escola (ordenação das pautas).
        /// </summary>
        public Escola Config => Escola.Atual;

        public static ApplicationHelper GetFromApplication()
        {
            return new ApplicationHelper();
        }
    }
}
