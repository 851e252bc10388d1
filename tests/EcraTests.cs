/*
 * Drives the Gizmox WebGUI controls in memory. Each test stores results through Dados and
 * populates ctrMonitorizacao, ctrAlunos or JDetalhesObservacoes. It then checks grid cells, labels
 * and the console text that messages and dialogs write, feeding console input where a prompt waits
 * for it. Cell text is formatted under the pt-PT culture set by Novos, so percentages use a
 * decimal comma.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using galnevex.OPSE.Entities;
using galnevex.OPSE.UI;
using Gizmox.WebGUI.Forms;
using MiniExcelLibs;
using Xunit;
using static galnevex.OPSE.Tests.Dados;

namespace galnevex.OPSE.Tests
{
    public class EcraTests
    {
        /// <summary>
        /// 9º A (Vale): excelência, moderado, não apurável; 10º B (Monte): elevado e sem resultado;
        /// 9º D sem resultados e 5º C (não é do 9º ao 12º).
        /// </summary>
        private static void TurmasDe2024()
        {
            Novos();
            Turma(401, 2024, 9, "A", "Vale", 101, 102, 103);
            Turma(402, 2024, 10, "B", "Monte", 104, 105);
            // Class 403 is 5th grade and class 404 has no stored rows, so monitoring lists only
            // 401 and 402. Student 106's row is left out with its class.
            Turma(403, 2024, 5, "C", "Vale", 106);
            Turma(404, 2024, 9, "D", "Vale", 107);
            Guarda(Obs(101, 2020, 80, 70), Obs(102, 2020, 10, 50), NaoApuravel(103, 2020, "Informação em falta: \"tem computador\"."),
                Obs(104, 2020, 5, 70), Obs(106, 2020, 80, 10));
        }

        [Fact]
        public void MonitorizacaoListaAsTurmasComResultadosEAbreAPrimeira()
        {
            TurmasDe2024();
            var ctr = new ctrMonitorizacao();

            ctr.Populate(2024, Nif);

            var turmas = Procura<DataGridView>(Procura<Panel>(ctr, "pnlTurmas"), "dg");
            Assert.Equal(2, turmas.Rows.Count);
            // In 9º A, 2 of 3 students have results (66,7%): one excellence (33,3%) and one
            // moderate (33,3%). In 10º B, only 104 of 2 students has a result (50%), and that
            // result is high risk (50%).
            Assert.Equal(new[] { "9º", "A", "66,7%", "33,3%", "33,3%", "0%", "" }, Celulas(turmas, 0));
            Assert.Equal(new[] { "10º", "B", "50%", "0%", "0%", "50%", "" }, Celulas(turmas, 1));
            // The first class is opened on its own, and its detail grid has one row per enrolled
            // student.
            Assert.Equal("Turma: 9º A", Procura<Label>(ctr, "lblContentTitle").Text);
            Assert.Equal(3, Procura<DataGridView>(Procura<Panel>(ctr, "pnlContentDetails"), "dg").Rows.Count);

            // 2023 has no stored rows, so populating it writes the feature's info text and empties
            // the class grid.
            Assert.Contains(Calculador.GetInfoFuncionalidade(true), Ecra("", () => ctr.Populate(2023, Nif)));
            Assert.Equal(0, turmas.Rows.Count);
        }

        private static ctrAlunos AlunosDe9A(out DataGridView dg)
        {
            Novos();
            Turma(401, 2024, 9, "A", "Vale", 101, 102, 103, 104);
            // Student 102 has rows for two years and student 104 has none.
            Guarda(Obs(101, 2020, 80, 70), Obs(102, 2020, 10, 70), Obs(102, 2021, 10, 50), NaoApuravel(103, 2020, "Informação em falta: x."));
            var ctr = new ctrAlunos();
            ctr.Populate(401, true);
            dg = Procura<DataGridView>(ctr, "dg");
            return ctr;
        }

        [Fact]
        public void ListaDosAlunosDaTurmaComSemaforoETotais()
        {
            var ctr = AlunosDe9A(out var dg);

            // The star marks excellence, and no history icon is shown because there is only one
            // row.
            Assert.Equal(new[] { "star", "1", "Aluno 1", "2020/21", "" }, Celulas(dg, 0));
            // The yellow icon comes from 102's latest year, 2021. "(+)" and the search icon show
            // that there are older rows to open.
            Assert.Equal(new[] { "analiseAmarelo16", "2", "Aluno 2", "2021/22 (+)", "searchEmpty" }, Celulas(dg, 1));
            Assert.Equal(new[] { "", "3", "Aluno 3", "Não apurável", "searchEmpty" }, Celulas(dg, 2));
            // Student 104 has no row at all. It still shows as not calculable, but with no icon to
            // click.
            Assert.Equal(new[] { "", "4", "Aluno 4", "Não apurável", "" }, Celulas(dg, 3));
            Assert.Equal(new double[] { 4, 2, 1, 1, 0 }, new[] { ctr.Totais.TotalAlunos, ctr.Totais.TotalSinalizados, ctr.Totais.TotalExcelencia, ctr.Totais.TotalRiscoModerado, ctr.Totais.TotalRiscoElevado });
            Assert.Equal(new[] { "star", "Excelência", "analiseVermelho16", "Risco elevado", "analiseAmarelo16", "Risco moderado", "analiseVerde16", "Risco baixo" },
                Procura<FlowLayoutPanel>(ctr, "pnlLegenda").Controls.Select(x => x is Panel p ? p.BackgroundImage.Name : x.Text));

            // With these arguments, the given list replaces the stored rows. Student 104's 10%
            // failure gives green, its number and name are hidden, and the totals become 0.
            ctr.Populate(401, new List<OPSE_ObservacoesAluno> { Obs(104, 2020, 10, 10) }, false, true);
            Assert.Equal(new[] { "analiseVerde16", "-----", "(omitido)", "2020/21", "" }, Celulas(dg, 3));
            Assert.Equal(0, ctr.Totais.TotalAlunos);

            // An empty list leaves the control without data and shows the "Sem dados" label.
            ctr.Populate(401, new List<OPSE_ObservacoesAluno>(), false);
            Assert.False(ctr.TemDados);
            Assert.Equal("Sem dados", Procura<Label>(ctr, "lblNoData").Text);
        }

        [Fact]
        public void DetalhesDoAlunoAbremOHistoricoOuAsRazoes()
        {
            AlunosDe9A(out var dg);

            // Column 4 is the icon column. Row 1 opens the history, which waits for the "fechar"
            // input, and row 2 writes the reasons.
            var historico = Ecra("fechar\n", () => dg.OnCellClick(new DataGridViewCellEventArgs(4, 1)));
            var razoes = Ecra("", () => dg.OnCellClick(new DataGridViewCellEventArgs(4, 2)));

            Assert.Contains("==== Resultados apurados ====", historico);
            // The history lists the newest year first, and each row's icon name and category
            // follow its failure percentage.
            Assert.Contains("0 | 2021/22 | 5º A | OPSE__circ_valor_med | Risco moderado | ", historico);
            Assert.Contains("1 | 2020/21 | 5º A | OPSE__circ_valor_min | Risco elevado | ", historico);
            Assert.Contains("Informação em falta: x.", razoes);
            // Clicking a row with no icon writes nothing.
            Assert.Equal("", Ecra("", () => dg.OnCellClick(new DataGridViewCellEventArgs(4, 0))));
        }

        [Fact]
        public void JanelaDoHistoricoMostraCadaResultadoEAsRazoesDoNaoApuravel()
        {
            Novos();
            var janela = new JDetalhesObservacoes();
            janela.Populate(new List<OPSE_ObservacoesAluno> { Obs(101, 2022, 50.01, 70), Obs(101, 2021, 50, 39.99), NaoApuravel(101, 2020, "Informação em falta: y.") });
            var dg = Procura<DataGridView>(janela, "dg");

            Assert.Equal(new[] { "2022/23", "5º A", "circ_valor_maximo", "Excelência", "" }, Celulas(dg, 0));
            Assert.Equal(new[] { "2021/22", "5º A", "OPSE__circ_valor_max", "Risco baixo", "" }, Celulas(dg, 1));
            // A non-calculable row has no icon and a "Dados" link whose click writes its reason.
            // Clicking a calculable row writes nothing.
            Assert.Equal(new[] { "2020/21", "5º A", "", "Não apurável", "Dados" }, Celulas(dg, 2));
            Assert.Contains("Informação em falta: y.", Ecra("", () => dg.OnCellClick(new DataGridViewCellEventArgs(4, 2))));
            Assert.Equal("", Ecra("", () => dg.OnCellClick(new DataGridViewCellEventArgs(4, 1))));
        }

        [Fact]
        public void ExportacaoParaExcelDoAno()
        {
            TurmasDe2024();
            var ctr = new ctrMonitorizacao();
            ctr.Populate(2024, Nif);

            // The file name is built from the school year, so 2024 becomes "OPSE_2024_25". The
            // file is written to the current directory, which is the test's folder.
            var saida = Ecra("", () => Procura<Button>(ctr, "btnExcel").PerformClick());

            Assert.Contains("OPSE_2024_25.xlsx", saida);
            var linhas = MiniExcel.Query("OPSE_2024_25.xlsx", useHeaderRow: true).Cast<IDictionary<string, object>>()
                .Select(x => string.Join(";", x.Values)).ToList();
            // The export has one row per student of the listed classes. Student 105, with no row,
            // appears as "N/A" and not calculable with an empty reason. Class 403 (5th grade) and
            // class 404 (no rows) are left out.
            Assert.Equal(new[]
            {
                "9º;A;1;Aluno 1;Excelência;2020/21;",
                "9º;A;2;Aluno 2;Risco moderado;2020/21;",
                "9º;A;3;Aluno 3;N/A;Não apurável;Informação em falta: \"tem computador\".",
                "10º;B;4;Aluno 4;Risco elevado;2020/21;",
                "10º;B;5;Aluno 5;N/A;Não apurável;"
            }, linhas);
            // With these flags, the number and name are replaced by "-----" and "(omitido)", while
            // the category and year stay.
            var omitidos = DataService.ExportToDataTable(2024, false, false, true);
            Assert.Equal(new object[] { "9º", "A", "-----", "(omitido)", "Excelência", "2020/21", "" }, omitidos.Rows[0].ItemArray);
        }

        [Fact]
        public void TextoDeAjuda()
        {
            Novos();
            var ctr = new ctrMonitorizacao();
            // Ecra here only captures the info text written for a year with no results, so it does
            // not reach the real console.
            Ecra("", () => ctr.Populate(2024, Nif));

            var saida = Ecra("", () => Procura<Panel>(ctr, "pnlInfo").PerformClick());

            Assert.Contains("A janela de monitorização omite turmas", saida);
            Assert.Contains("as avaliações quantitativas do 1º momento de avaliação", saida);
            // Passing false leaves out the paragraph about the monitoring window.
            Assert.DoesNotContain("A janela de monitorização", Calculador.GetInfoFuncionalidade(false));
        }
    }
}
