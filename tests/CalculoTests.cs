/*
 * Checks the yearly calculation from start to finish. Each test starts with the Dados helpers,
 * which give it a new data folder and school and save the weights. It then runs Calculador for
 * 2020 and reads back the stored rows, ordered by student id. Student N in the warehouse is
 * enrolled as id 100 + N in class 101, so processes 1 to 3 come back as ids 101 to 103. Weights
 * are saved under 2021, but the 2020 calculation still finds them.
 */
using System.Linq;
using DW.Entities;
using galnevex.OPSE.Entities;
using galnevex.OPSE.UI;
using Gizmox.WebGUI.Forms;
using Xunit;
using static galnevex.OPSE.Tests.Dados;

namespace galnevex.OPSE.Tests
{
    public class CalculoTests
    {
        [Fact]
        public void ApurarOAnoPeloBotaoGuardaUmResultadoPorAluno()
        {
            // Student 3 has average 3 but no computer flag. It must still be stored and counted
            // among the 3 results, but as not calculable, with the missing-information message.
            var semComputador = Aluno(3, 3);
            semComputador.Matricula.HasComputerNullable = null;
            // Under ConfiguraPelaMedia, student 1's average of 5 gives excellence and student 2's
            // average of 2 gives high risk.
            Novos(Aluno(1, 5, 5), Aluno(2, 2), semComputador);
            ConfiguraPelaMedia();
            var ctr = new ctrMonitorizacao();
            ctr.Populate(2020, Nif);

            // "s\n" is given to the console as the answer to the button's confirmation prompt. The
            // captured text holds both the prompt and the summary.
            var saida = Ecra("s\n", () => Procura<Button>(ctr, "btnCalcularAno").PerformClick());

            Assert.Contains("serão apurados para os alunos do 5º ano de 2020/21", saida);
            Assert.Contains("Foram apurados os resultados de 3 alunos.", saida);
            var obs = new DataService().GetObservacoesAlunosByAnoLetivo(2020).OrderBy(x => x.IdAluno).ToList();
            Assert.Equal(new[] { 101, 102, 103 }, obs.Select(x => x.IdAluno));
            Assert.True(obs[0].IsExcelencia());
            Assert.True(obs[1].IsRiscoElevado());
            // Class 101, curricular year 5 and school year 2020 are copied into the stored row
            // from the enrollment and the warehouse.
            Assert.Equal(new[] { 101, 5, 2020 }, new[] { obs[0].IdTurma, obs[0].AnoCurricular, obs[0].AnoLetivo });
            Assert.False(obs[2].Apuravel);
            Assert.Equal("Informação em falta: \"tem computador\".", obs[2].Info);
        }

        [Fact]
        public void SemConfiguracaoNadaEApurado()
        {
            // No configuration is saved, so the calculation must fail with this message and store
            // nothing for 2020.
            Novos(Aluno(1, 3));

            var resultado = new Calculador().CalculaAnoLetivo(2020, Nif);

            Assert.False(resultado.IsValid);
            Assert.Equal("Não existe configuração.", resultado.Message);
            Assert.False(new DataService().ExistemObservacoes(2020));
        }

        [Fact]
        public void AProbabilidadeEALogisticaDoValor()
        {
            Novos(Aluno(1, 3));
            // Success gets only a constant of 2 and failure gets no weights. The success value is
            // therefore 2, and the logistic of 2 is about 88.08%. The failure value is 0, and its
            // logistic is 50%.
            Configura(2021, new[] { C(TipoDados.Constant, 2) });

            var obs = Apura().Single();

            Assert.Equal(2, obs.ValorSucesso);
            Assert.Equal(88.08, obs.PercentagemSucesso);
            Assert.Equal(0, obs.ValorInsucesso);
            Assert.Equal(50, obs.PercentagemInsucesso);
        }

        [Fact]
        public void PesosDaFormacaoDaMaeEOEncarregadoDeEducacaoMae()
        {
            // The expected weight for each mother's qualification in this order is 1, 2, 3, 4, 5,
            // 5, 5, 6, 6, 6, 0. Desconhecido gives 0 but stays calculable.
            var tabela = new[]
            {
                HabEnum.DoutoramentoII, HabEnum.DoutoramentoI, HabEnum.MestradoII, HabEnum.MestradoI, HabEnum.MonitoresAtividadesOcupacionais,
                HabEnum.InstrutoresFormacao, HabEnum.OutroEncEd, HabEnum.Analfabeto, HabEnum.PrimeirCiclo, HabEnum.Doutorado, HabEnum.Desconhecido
            };
            var alunos = tabela.Select((x, i) => Aluno(i + 1, 3)).ToList();
            for (int i = 0; i < tabela.Length; i++) alunos[i].Mae.Habilitacao = tabela[i];
            // Students 20 and 21 have no mother's qualification, but their guardian has
            // MestradoII. With "mãe" in lower case, the guardian's qualification is used, giving 3
            // as MestradoII does. With "Pai", the value stays missing.
            var encEduMae = Aluno(20, 3);
            var encEduPai = Aluno(21, 3);
            foreach (var aluno in new[] { encEduMae, encEduPai })
            {
                aluno.Mae.Habilitacao = HabEnum.NaoPreenchido;
                aluno.EncEdu.Habilitacao = HabEnum.MestradoII;
            }
            encEduMae.EncEduParentesco = "mãe";
            encEduPai.EncEduParentesco = "Pai";
            Novos(alunos.Concat(new[] { encEduMae, encEduPai }).ToArray());
            Configura(2021, new[] { C(TipoDados.FormacaoAcademicaMae, 1) });

            var obs = Apura();

            // Rows are ordered by id, so index 11 is student 120 (guardian "mãe") and index 12 is
            // student 121 (guardian "Pai").
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 5, 5, 6, 6, 6, 0, 3 }, obs.Take(12).Select(x => x.ValorSucesso));
            Assert.True(obs.Take(12).All(x => x.Apuravel));
            Assert.False(obs[12].Apuravel);
            Assert.Equal("Informação em falta: \"formação académica da mãe\".", obs[12].Info);
        }

        [Fact]
        public void ApoioSocialSoComEscalaoAouBENaturalidadeVaziaEPortuguesa()
        {
            var alunos = Enumerable.Range(1, 4).Select(x => Aluno(x, 3)).ToArray();
            // Expected results: escalão "1a" and " B " count as social support, while "C" and null
            // do not. Naturalidade "", " pt" and "PT" count, while "BR" does not.
            var naturalidades = new[] { "", " pt", "BR", "PT" };
            var escaloes = new[] { "1a", " B ", "C", null };
            for (int i = 0; i < alunos.Length; i++)
            {
                alunos[i].Matricula.EscalaoAse = escaloes[i];
                alunos[i].Naturalidade = naturalidades[i];
            }
            Novos(alunos);
            // Each weight is 1 and each side has a single indicator. Success therefore equals the
            // social-support indicator and failure equals the naturalidade indicator.
            Configura(2021, new[] { C(TipoDados.ApoioSocial, 1) }, C(TipoDados.Naturalidade, 1));

            var obs = Apura();

            Assert.Equal(new double[] { 1, 1, 0, 0 }, obs.Select(x => x.ValorSucesso));
            Assert.Equal(new double[] { 1, 1, 0, 1 }, obs.Select(x => x.ValorInsucesso));
        }

        [Fact]
        public void SoContamAsNotasNumericasDoPrimeiroPeriodoEFaltasTornamNaoApuravel()
        {
            // The first-period grades are 3 and "Satisfaz", plus "5" in the second period. Only
            // numeric first-period grades count, so the average is 3.
            var comOutrasNotas = Aluno(1, 3);
            comOutrasNotas.Notas.Add(new Nota { Periodo = PeriodsEnum.P1, Valor = "Satisfaz" });
            comOutrasNotas.Notas.Add(new Nota { Periodo = PeriodsEnum.P2, Valor = "5" });
            // Student 2 has no first-period grade, no computer flag and no mother's qualification.
            // The message lists all three, in this order.
            var semNada = Aluno(2);
            semNada.Notas.Add(new Nota { Periodo = PeriodsEnum.P2, Valor = "4" });
            semNada.Matricula.HasComputerNullable = null;
            semNada.Mae.Habilitacao = HabEnum.NaoPreenchido;
            Novos(comOutrasNotas, semNada);
            Configura(2021, new[] { C(TipoDados.Media5Ano1aAvaliacao, 1) });

            var obs = Apura();

            Assert.Equal(3, obs[0].ValorSucesso);
            Assert.False(obs[1].Apuravel);
            Assert.Equal("Informação em falta: \"avaliações quantitativas\", \"tem computador\", \"formação académica da mãe\".", obs[1].Info);
        }

        [Fact]
        public void UmNovoApuramentoSubstituiOsResultadosDoAno()
        {
            // The school is kept so that a student can be removed from its warehouse before the
            // second calculation.
            var escola = Novos(Aluno(1, 3), Aluno(2, 3));
            ConfiguraPelaMedia();
            // This row belongs to 2021, not to the calculated year 2020, so it must survive both
            // recalculations.
            Guarda(Obs(101, 2021, 10, 10));
            Apura();
            // The second calculation must drop student 102's earlier 2020 row rather than keep it
            // next to the new ones.
            escola.WareHouses[0].Students.RemoveAt(1);

            var obs = Apura();

            Assert.Equal(101, obs.Single().IdAluno);
            Assert.True(new DataService().ExistemObservacoes(2021));
        }
    }
}
