/*
 * Shared fixture helpers, imported by every test class through using static. Each test begins with
 * Novos, which points the data service at a new temporary folder and replaces the in-memory
 * school. The test then adds classes, configurations and stored rows before calling the code under
 * test. Novos changes an environment variable, the current directory, the thread culture and a
 * static field, which is why the assembly attribute below disables parallel test runs. Ecra and
 * Procura let tests drive controls through console input and output and find them by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DW;
using DW.Entities;
using galnevex.OPSE.Entities;
using Gizmox.WebGUI.Forms;
using InovarDal;
using InovarServices.DALDTOs;
using ServiceStack.OrmLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace galnevex.OPSE.Tests
{
    /// <summary>
    /// Os dados de cada teste: uma pasta de dados nova, a escola em código, as configurações e os resultados guardados.
    /// </summary>
    public static class Dados
    {
        /// <summary>
        /// The school's tax number. It is stored on the warehouse and passed to every calculation.
        /// </summary>
        public const string Nif = "500100200";

        /// <summary>
        /// Pasta de dados nova e uma escola com o data warehouse de 2020 com estes alunos, inscritos na turma 101 (5º A de 2020).
        /// Nas inscrições, o aluno de processo N tem o id 100 + N.
        /// </summary>
        public static Escola Novos(params Student[] alunos)
        {
            // A new folder on each call keeps each test's database apart from the others.
            var pasta = Path.Combine(Path.GetTempPath(), "opse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            // The data folder and the current directory both point here. EcraTests opens the
            // exported Excel file by a bare file name, relying on this directory.
            Environment.SetEnvironmentVariable("INOVAR_DADOS", pasta);
            Directory.SetCurrentDirectory(pasta);
            // The pt-PT culture makes displayed percentages use a decimal comma, as in "66,7%".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-PT");
            // This clears the private static flag through reflection, so the next DataService
            // prepares the database in the new folder. If the field name changes, GetField returns
            // null and this line throws.
            typeof(DataService).GetField("_dbInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

            Escola.Atual = new Escola();
            Escola.Atual.WareHouses.Add(new WareHouse { AnoLetivo = 2020, NifEscola = Nif, Students = alunos.ToList() });
            // The enrollment id is 100 plus the student's Number, so "3" becomes 103. A
            // non-numeric Number makes int.Parse throw.
            Turma(101, 2020, 5, "A", "Vale", alunos.Select(x => 100 + int.Parse(x.Number)).ToArray());
            return Escola.Atual;
        }

        public static void Turma(int id, int anoLetivo, int ano, string nome, string escola, params int[] idsAlunos)
        {
            Escola.Atual.Turmas.Add(new DTOTurmas { PK_Turma = id, AnoLetivo = anoLetivo, FK_Ano = ano, NomeAnoEscolarFinal = ano + "º", NomeTurma = nome, NomeEscola = escola });
            // Ordem is 1-based and follows the given order. Processo and the name come from the id
            // minus 100, so id 101 shows as "Aluno 1". DadosTests shows that setting Situacao to 2
            // drops the student from GetIdsAlunosTurmas.
            Escola.Atual.Inscricoes.AddRange(idsAlunos.Select((x, i) => new DTOAlunoDaTurmaEDisciplina
            {
                PK_Aluno = x, IdTurma = id, Situacao = 1, Ordem = i + 1, Processo = x - 100, NomeAluno = "Aluno " + (x - 100)
            }));
        }

        /// <summary>
        /// Um aluno do 5º ano com todos os dados (mãe com mestrado, computador) e estas notas do 1º período.
        /// </summary>
        public static Student Aluno(int processo, params double[] notasP1)
        {
            // Grades are written with the invariant culture, so 2.5 is stored as "2.5" even under
            // pt-PT.
            return new Student
            {
                Number = processo.ToString(),
                Mae = new Familiar { Habilitacao = HabEnum.MestradoI },
                Matricula = new Matricula { LevelID = 5, IDClasse = "101", HasComputerNullable = true },
                Notas = notasP1.Select(x => new Nota { Periodo = PeriodsEnum.P1, Valor = x.ToString(CultureInfo.InvariantCulture) }).ToList()
            };
        }

        public static CoeficientesPorTipo C(TipoDados tipo, double coeficiente) => new CoeficientesPorTipo(tipo, coeficiente);

        public static void Configura(int anoLetivo, CoeficientesPorTipo[] sucesso, params CoeficientesPorTipo[] insucesso)
        {
            // An empty weight array is saved as an empty list, and that still counts as a
            // configuration.
            DataService.SaveConfig(anoLetivo, new OPSE_Config { AnoLetivo = anoLetivo, Sucesso = sucesso.ToList(), Insucesso = insucesso.ToList() });
        }

        /// <summary>
        /// Pesos só da média: 5 dá excelência, 4 risco baixo, 3 risco moderado, 2 risco elevado.
        /// </summary>
        public static void ConfiguraPelaMedia()
        {
            // Worked: an average of 5 gives success 5−4=1 (73.1%, above 50, so excellence). An
            // average of 2 gives failure −2+3=1 (73.1%, above 60, so high risk). An average of 3
            // gives failure 0 (50%, moderate). An average of 4 gives failure −1 (26.9%, below 40,
            // so low risk).
            Configura(2021, new[] { C(TipoDados.Media5Ano1aAvaliacao, 1), C(TipoDados.Constant, -4) },
                C(TipoDados.Media5Ano1aAvaliacao, -1), C(TipoDados.Constant, 3));
        }

        public static List<OPSE_ObservacoesAluno> Apura(int anoLetivo = 2020)
        {
            // Asserting here stops the test as soon as a calculation fails, instead of letting it
            // read whatever rows were already stored.
            Assert.True(new Calculador().CalculaAnoLetivo(anoLetivo, Nif).IsValid);
            return new DataService().GetObservacoesAlunosByAnoLetivo(anoLetivo).OrderBy(x => x.IdAluno).ToList();
        }

        public static OPSE_ObservacoesAluno Obs(int idAluno, int anoLetivo, double sucesso, double insucesso)
        {
            // A calculable row with the given percentages, class 101 and curricular year 5.
            // ValorSucesso and ValorInsucesso keep their defaults.
            return new OPSE_ObservacoesAluno { IdAluno = idAluno, IdTurma = 101, AnoLetivo = anoLetivo, AnoCurricular = 5, PercentagemSucesso = sucesso, PercentagemInsucesso = insucesso, Apuravel = true };
        }

        public static OPSE_ObservacoesAluno NaoApuravel(int idAluno, int anoLetivo, string info)
        {
            // Apuravel is not set and stays false, so the row is not calculable and carries the
            // given reason.
            return new OPSE_ObservacoesAluno { IdAluno = idAluno, IdTurma = 101, AnoLetivo = anoLetivo, AnoCurricular = 5, Info = info };
        }

        public static void Guarda(params OPSE_ObservacoesAluno[] obs)
        {
            // The instance is discarded. Only its construction matters, and it must run before the
            // connection is opened.
            new DataService();
            using (var conn = IdentDataConnection.DBFactory.OpenDbConnection())
                conn.InsertAll(obs);
        }

        /// <summary>
        /// Corre a ação com esta entrada e devolve o que ela escreveu.
        /// </summary>
        public static string Ecra(string entrada, Action acao)
        {
            // The console streams are restored in finally, so later tests see the real console
            // even when the action throws.
            TextReader entradaAnterior = Console.In;
            TextWriter saidaAnterior = Console.Out;
            var saida = new StringWriter();
            Console.SetIn(new StringReader(entrada));
            Console.SetOut(saida);
            try { acao(); }
            finally
            {
                Console.SetIn(entradaAnterior);
                Console.SetOut(saidaAnterior);
            }
            return saida.ToString();
        }

        public static T Procura<T>(Control raiz, string nome) where T : Control
        {
            // Depth-first search in child order: each child is returned if its name and type
            // match, and is otherwise searched recursively. Select is lazy, so the search stops at
            // the first hit and returns null when nothing matches.
            return raiz.Controls.Select(x => x.Name == nome && x is T ? (T)x : Procura<T>(x, nome)).FirstOrDefault(x => x != null);
        }

        public static string[] Celulas(DataGridView dg, int linha)
        {
            // Convert.ToString turns a null cell value into "", which is why empty cells compare
            // as "".
            return dg.Rows[linha].Cells.Select(x => Convert.ToString(x.Value)).ToArray();
        }
    }
}
