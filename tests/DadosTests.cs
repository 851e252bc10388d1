/*
 * Checks the data layer without running a calculation. Rows are stored directly with Guarda, and
 * the tests then check totals by school and class, configuration lookup by year, student queries,
 * the upgrade of an older table and the threshold helpers. The desktop entity is aliased as
 * Indicador because it classifies by a risk letter rather than by percentages.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using galnevex.OPSE.Entities;
using InovarDal;
using Xunit;
using static galnevex.OPSE.Tests.Dados;
using Indicador = galnevex.Desktop.Entities.OPSE_ObservacoesAluno;

namespace galnevex.OPSE.Tests
{
    public class DadosTests
    {
        [Fact]
        public void TotaisPorEscolaComAgrupamentoETotaisDaTurma()
        {
            // No students are given, so the warehouse and class 101 are empty and only the classes
            // below matter.
            Novos();
            Turma(401, 2024, 9, "A", "Vale", 101, 102, 103);
            Turma(402, 2024, 9, "B", "Monte", 104);
            Turma(403, 2024, 10, "A", "Vale", 105);
            // Student 102 has rows for 2020 (failure 70) and 2021 (failure 50). It is counted
            // once, as moderate, so only its latest row counts. Student 101 has success 80 and
            // failure 70 and is counted as excellence, not high risk. Student 103 is enrolled but
            // not calculable, so it is not flagged.
            Guarda(Obs(101, 2020, 80, 70), Obs(102, 2020, 10, 70), Obs(102, 2021, 10, 50), NaoApuravel(103, 2021, "x"),
                Obs(104, 2020, 10, 39), Obs(105, 2020, 10, 61));

            var totais = AnaliseService.GetTotaisAnoLetivoPorEscola(2024);

            // The whole-group total comes first, then each school.
            Assert.Equal(new[] { "Agrupamento", "Vale", "Monte" }, totais.Select(x => x.Escola));
            var t = totais.Select(x => x.Totais).ToList();
            // Worked: 5 students, of whom 4 are flagged (every one except 103). The flagged ones
            // are 101 excellence, 102 moderate, 105 high (61) and 104 low (39). Vale drops Monte's
            // 104, which leaves 4 students, 3 flagged and no low risk.
            Assert.Equal(new double[] { 5, 4, 1, 1, 1, 1 }, new[] { t[0].TotalAlunos, t[0].TotalSinalizados, t[0].TotalExcelencia, t[0].TotalRiscoModerado, t[0].TotalRiscoElevado, t[0].TotalRiscoBaixo });
            Assert.Equal(new double[] { 4, 3, 1, 1, 1, 0 }, new[] { t[1].TotalAlunos, t[1].TotalSinalizados, t[1].TotalExcelencia, t[1].TotalRiscoModerado, t[1].TotalRiscoElevado, t[1].TotalRiscoBaixo });
            // Class 401 has results for 2 of its 3 students, and 2/3 is rounded to 66.7.
            Assert.Equal(66.7, AnaliseService.GetTotaisTurma(401).GetPercent(2));
            // A listed id without any stored row is not counted as a student.
            Assert.Equal(0, AnaliseService.CalculaTotaisAlunos(new List<int> { 101 }, new List<OPSE_ObservacoesAluno>()).TotalAlunos);

            // Once Monte's only class is removed, the school disappears, so the schools are taken
            // from the current classes.
            Escola.Atual.Turmas.RemoveAll(x => x.NomeEscola == "Monte");
            Assert.Equal(new[] { "Vale" }, AnaliseService.GetTotaisAnoLetivoPorEscola(2024).Select(x => x.Escola));
        }

        [Fact]
        public void ConfiguracaoPorAnoProcuraOAnoMaisProximo()
        {
            Novos();
            Assert.False(DataService.TemConfig(2023));
            Configura(2023, new[] { C(TipoDados.Constant, 1.5) });
            // An empty configuration is still stored and found for 2025.
            Configura(2025, new CoeficientesPorTipo[0]);

            var config = DataService.GetConfig(2023);

            Assert.Equal(TipoDados.Constant, config.Sucesso.Single().Tipo);
            Assert.Equal(1.5, config.Sucesso.Single().Coeficiente);
            Assert.True(DataService.UsaOPSE(2023));
            // 2019 gets the nearest year, 2023. 2024 lies equally far from 2023 and 2025 and gets
            // 2025, so ties go to the later year. 2030 gets 2025.
            Assert.Equal(2023, DataService.GetConfig(2019).AnoLetivo);
            Assert.Equal(2025, DataService.GetConfig(2024).AnoLetivo);
            Assert.Equal(2025, DataService.GetConfig(2030).AnoLetivo);
        }

        [Fact]
        public void ResultadosGuardadosEAlunosDasTurmas()
        {
            Novos();
            Turma(401, 2024, 9, "A", "Vale", 101, 102);
            Turma(402, 2024, 9, "B", "Vale", 102, 103);
            // The last enrollment (103 in class 402) gets situation 2, so 103 is left out. Student
            // 102 is in both classes but appears once.
            Escola.Atual.Inscricoes.Last().Situacao = 2;
            Guarda(Obs(101, 2020, 1, 1), Obs(102, 2021, 1, 1), Obs(103, 2022, 1, 1));
            var dados = new DataService();

            Assert.True(dados.ExistemObservacoes(2021));
            Assert.False(dados.ExistemObservacoes(2019));
            // This query returns only rows of exactly 2021. GetObservacoesAlunos(2021) also
            // returns 101's 2020 row but not 103's 2022 row.
            Assert.Equal(new[] { 102 }, dados.GetObservacoesAlunosByAnoLetivo(2021).Select(x => x.IdAluno));
            Assert.Equal(new[] { 101, 102 }, dados.GetObservacoesAlunos(2021).Select(x => x.IdAluno).OrderBy(x => x));
            // Looking up by ids returns rows of any year.
            Assert.Equal(new[] { 101, 103 }, dados.GetObservacoesAlunos(new List<int> { 101, 103 }).Select(x => x.IdAluno).OrderBy(x => x));
            Assert.Equal(new[] { 101, 102 }, DataService.GetIdsAlunosTurmas(new List<int> { 401, 402 }));
        }

        [Fact]
        public void TabelaDeVersaoAnteriorGanhaAsColunasComAntigosApuraveis()
        {
            Novos();
            using (var conn = IdentDataConnection.DBFactory.OpenDbConnection())
            {
                // The table is built without the Apuravel and Info columns, as a database saved
                // before those columns existed would be.
                conn.Execute("CREATE TABLE OPSE_ObservacoesAluno (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdAluno INTEGER, IdTurma INTEGER, AnoLetivo INTEGER, " +
                    "AnoCurricular INTEGER, ValorSucesso DOUBLE, ValorInsucesso DOUBLE, PercentagemSucesso DOUBLE, PercentagemInsucesso DOUBLE)");
                conn.Execute("INSERT INTO OPSE_ObservacoesAluno (IdAluno, AnoLetivo, PercentagemSucesso) VALUES (101, 2020, 60)");
            }

            // Reading adds the missing columns, and the old row comes back as calculable with an
            // empty reason.
            var obs = new DataService().GetObservacoesAlunosByAnoLetivo(2020).Single();

            Assert.True(obs.Apuravel);
            Assert.Equal("", obs.Info);
        }

        [Fact]
        public void LimitesDaExcelenciaEDoRisco()
        {
            // A success of exactly 50 is not excellence, and 50.01 is.
            Assert.False(Obs(1, 2020, 50, 0).IsExcelencia());
            Assert.True(Obs(1, 2020, 50.01, 0).IsExcelencia());
            // For failure, below 40 is low risk, 40 through 60 is moderate and above 60 is high.
            var risco = new[] { 39.99, 40, 60, 60.01 }.Select(x => Obs(1, 2020, 0, x)).ToList();
            Assert.Equal(new[] { true, false, false, false }, risco.Select(x => x.IsRiscoBaixo()));
            Assert.Equal(new[] { false, true, true, false }, risco.Select(x => x.IsRiscoModerado()));
            Assert.Equal(new[] { false, false, false, true }, risco.Select(x => x.IsRiscoElevado()));
        }

        [Fact]
        public void IndicadorPorLetraDaEntidadeDoDesktop()
        {
            // Only the upper-case letters A, B and C map to a category. "a" has results but no
            // category, and an empty string has no results.
            var letras = new[] { "A", "B", "C", "a", "" }.Select(x => new Indicador { IndicadorRisco = x }).ToList();

            Assert.Equal(new[] { true, false, false, false, false }, letras.Select(x => x.IsExcelencia()));
            Assert.Equal(new[] { false, true, false, false, false }, letras.Select(x => x.IsRiscoModerado()));
            Assert.Equal(new[] { false, false, true, false, false }, letras.Select(x => x.IsRiscoElevado()));
            Assert.Equal(new[] { true, true, true, true, false }, letras.Select(x => x.HasResults()));
        }
    }
}
