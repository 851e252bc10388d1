/*
 * Computes logistic success and failure scores for each 5th-year student of one school year and
 * school, using first-period grades and family and enrolment data, and replaces the year's stored
 * results with them. CalculaAnoLetivo loads the coefficients and the warehouse data, groups the
 * records by student number and passes each group to GetAndCalculaAluno. That method builds one
 * weight per data type; CalculaByCoeficientes takes the weighted sum, and CalculaProbabilidade
 * turns it into a percentage. A static method also supplies the feature's description text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static InovarDal.IdentDataConnection;
using InovarServices;
using InovarServices.EnsinoBasico;
using InovarServices.GLOBAL_;
using ServiceStack.OrmLite;
using DW;
using DW.Entities;
using galnevex.OPSE.Entities;

namespace galnevex.OPSE
{
    public class Calculador
    {
        /// <summary>
        /// Returns a not-valid result when the year has no configuration or the database write
        /// fails. Otherwise it returns a valid result whose message counts every row produced,
        /// including rows marked not computable.
        /// </summary>
        public ValidationResult CalculaAnoLetivo(int anoLetivo, string nifEscola)
        {
            DataService dataService = new DataService();
            OPSE_Config config = DataService.GetConfig(anoLetivo);

            if (config == null)
            {
                return ValidationResult.NotValidResult("Não existe configuração.");
            }

            // When the configuration has several entries of the same type, only the first one's
            // coefficient is kept. Types that are absent here count as a coefficient of 0 later
            // on.
            Dictionary<TipoDados, double> coeficientesSucesso = config.Sucesso.GroupBy(x => x.Tipo).ToDictionary(x => x.Key, z => z.First().Coeficiente);
            Dictionary<TipoDados, double> coeficientesInsucesso = config.Insucesso.GroupBy(x => x.Tipo).ToDictionary(x => x.Key, z => z.First().Coeficiente);

            var levels = new[] { LevelEnum.Y5 };
            // Only 5th-year data is loaded, with every optional warehouse section switched off.
            var wareHouse = new DataWareHouseLoader(anoLetivo, false, nifEscola, levels).GetWareHouse(turmas: false, atividades: false, avaliacoes: false, avaliacoesGerais: false, circulares: false, comportamento: false, disciplinas: false, educandos: false);

            var listCoeficientes = new List<OPSE_ObservacoesAluno>();

            // Scores always use the first assessment period.
            var periodo = PeriodsEnum.P1;

            var alunos = wareHouse.Students.Where(x => x.Matricula.LevelID == LevelEnum.Y5.ID).ComNotasNumericas(periodo).ToList();
            var servUtils = new UtilService();
            // Student numbers are converted to integers and deduplicated before their ids are
            // looked up. A student whose number has no id is skipped in the loop below.
            var idsPorNumero = new AlunoService().DaIdsAlunoPelosProcessos(alunos.Select(x => servUtils.CInteger(x.Number)).Distinct().ToList(), 1);

            // One student can have several enrolment records that share a number. The whole group
            // goes to GetAndCalculaAluno, which picks one record from it.
            foreach (var grouped in alunos.GroupBy(x => x.Number))
            {
                Student aluno = grouped.First();
                var numAluno = servUtils.CInteger(aluno.Number);

                if (!idsPorNumero.ContainsKey(numAluno))
                {
                    continue;
                }
                OPSE_ObservacoesAluno item = this.GetAndCalculaAluno(coeficientesSucesso, coeficientesInsucesso, grouped.ToList(), periodo, idsPorNumero[numAluno], anoLetivo);

                listCoeficientes.Add(item);
            }

            using (var conn = DBFactory.OpenDbConnection())
            using (var trn = conn.OpenTransaction())
            {
                try
                {
                    // Every stored row for the year is deleted inside the same transaction as the
                    // inserts. A rerun therefore replaces earlier results, and a failure leaves
                    // them in place.
                    conn.Delete<OPSE_ObservacoesAluno>(x => x.AnoLetivo == anoLetivo);
                    // Rows are inserted in batches of 200.
                    foreach (var subList in servUtils.GetSplittedList(listCoeficientes, 200))
                    {
                        conn.InsertAll(subList);
                    }
                    
                    trn.Commit();
                }
                catch (Exception ex)
                {
                    trn.Rollback();
                    // The rollback also undoes the delete. The exception text is returned as the
                    // message instead of being rethrown.
                    return ValidationResult.NotValidResult(ex.ToString());
                }
            }

            var mensagem = string.Format("Foram apurados os resultados de {0} alunos.", listCoeficientes.Count);

            return new ValidationResult(true, mensagem);
        }

        /// <summary>
        /// Applies the logistic function, as a percentage rounded to two decimals. A value of 0
        /// gives 1/(1+1), so 50; a value of ln 3 ≈ 1.0986 gives 3/4, so 75. Large negative values
        /// tend to 0 and large positive values tend to 100.
        /// </summary>
        double CalculaProbabilidade(double valor)
        {
            double e = Math.Exp(valor);
            double prob = (e / (e + 1) * 100);

            return Math.Round(prob, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Builds one result row from a student's enrolment records. CalculaAnoLetivo never passes
        /// an empty group, so a record is always chosen.
        /// </summary>
        private OPSE_ObservacoesAluno GetAndCalculaAluno(Dictionary<TipoDados, double> coeficientesSucesso, Dictionary<TipoDados, double> coeficientesInsucesso, List<Student> registosAluno, PeriodsEnum p, int idAluno, int anoLetivo)
        {
            Student registoComNotasP1 = null;

            // Prefers the most recent record, by situation date, that has quantitative grades for
            // the period.
            foreach (var student in registosAluno.OrderByDescending(x => x.Matricula.SituationDate))
            {
                if (student.TenhoNotasQuantitativas(p))
                {
                    registoComNotasP1 = student;
                    break;
                }
            }

            // Falls back to the most recent record, which the grade check below then reports as
            // missing data.
            if (registoComNotasP1 == null)
            {
                registoComNotasP1 = registosAluno.OrderByDescending(x => x.Matricula.SituationDate).FirstOrDefault();
            }

            var item = new OPSE_ObservacoesAluno();
            item.IdAluno = idAluno;
            item.IdTurma = new UtilService().CInteger(registoComNotasP1.Matricula.IDClasse);
            item.AnoCurricular = registoComNotasP1.Matricula.Level.ID;
            item.AnoLetivo = anoLetivo;

            var msg = new List<string>();

            if (!registoComNotasP1.TenhoNotasQuantitativas(p))
            {
                msg.Add("\"avaliações quantitativas\"");
            }

            // A null computer flag counts as missing data, not as false.
            if (!registoComNotasP1.Matricula.HasComputerNullable.HasValue)
            {
                msg.Add("\"tem computador\"");
            }

            var pesoFormacaoMae = GetPesoFormacaoAcademica(registoComNotasP1.Mae.Habilitacao);
            // If the mother's qualification gives no usable weight and the guardian is recorded as
            // the mother (compared case-insensitively), the guardian's qualification is used
            // instead.
            if (pesoFormacaoMae < 0 && !string.IsNullOrWhiteSpace(registoComNotasP1.EncEduParentesco) && registoComNotasP1.EncEduParentesco.ToUpper() == "MÃE")
            {
                pesoFormacaoMae = GetPesoFormacaoAcademica(registoComNotasP1.EncEdu.Habilitacao);
            }

            if (pesoFormacaoMae < 0)
            {
                msg.Add("\"formação académica da mãe\"");
            }

            // Any missing item stops the calculation. The row is stored with Apuravel false and an
            // Info text listing the missing items, and no scores are set.
            if (msg.Any())
            {
                item.Apuravel = false;
                item.Info = "Informação em falta: " + string.Join(", ", msg) + ".";
                return item;
            }

            var media = registoComNotasP1.MediaAluno(p);
            // An empty birthplace counts as Portuguese.
            var naturalidadePT = string.IsNullOrEmpty(registoComNotasP1.Naturalidade) || registoComNotasP1.Naturalidade.Trim().ToUpper() == "PT";
            var aseNormal = string.IsNullOrEmpty(registoComNotasP1.Matricula.EscalaoAse) ? "" : registoComNotasP1.Matricula.EscalaoAse.Trim().ToUpper();
            // After trimming and upper-casing, only ASE levels ending in A or B count as social
            // support.
            var apoioSocial = aseNormal.EndsWith("A") || aseNormal.EndsWith("B");

            var pesos = new Dictionary<TipoDados, double>();
            pesos[TipoDados.Media5Ano1aAvaliacao] = media;
            pesos[TipoDados.SEXO] = (registoComNotasP1.Sexo == GenderEnum.Feminine ? 1 : 0);
            pesos[TipoDados.Naturalidade] = GetPesoBool(naturalidadePT);
            pesos[TipoDados.NecessidadesEspeciais] = GetPesoBool(registoComNotasP1.Matricula.NEE);
            pesos[TipoDados.ApoioSocial] = GetPesoBool(apoioSocial);
            pesos[TipoDados.FormacaoAcademicaMae] = pesoFormacaoMae;
            // HasValue was checked above, so GetValueOrDefault returns the stored flag here.
            pesos[TipoDados.Computador] = GetPesoBool(registoComNotasP1.Matricula.HasComputerNullable.GetValueOrDefault());
            // The constant weight of 1 makes the Constant coefficient act as the intercept of the
            // sum.
            pesos[TipoDados.Constant] = 1;

            item.Apuravel = true;
            // The same weights are scored twice, once against each set of coefficients.
            item.ValorSucesso = CalculaByCoeficientes(pesos, coeficientesSucesso);
            item.PercentagemSucesso = CalculaProbabilidade(item.ValorSucesso);
            item.ValorInsucesso = CalculaByCoeficientes(pesos, coeficientesInsucesso);
            item.PercentagemInsucesso = CalculaProbabilidade(item.ValorInsucesso);

            return item;
        }

        /// <summary>
        /// Uses the same weighting as GetAndCalculaAluno but takes explicit values. It returns the
        /// raw success and failure sums, without percentages or missing-data checks.
        /// </summary>
        private Tuple<double, double> CalculaAluno(Dictionary<TipoDados, double> coeficientesSucesso, Dictionary<TipoDados, double> coeficientesInsucesso, double media, GenderEnum sexo, bool naturalidadePT, bool nee, bool apoioSocial, HabEnum formacaoMae, bool computador)
        {
            var pesos = new Dictionary<TipoDados, double>();
            pesos[TipoDados.Media5Ano1aAvaliacao] = media;
            pesos[TipoDados.SEXO] = (sexo == GenderEnum.Feminine ? 1 : 0);
            pesos[TipoDados.Naturalidade] = GetPesoBool(naturalidadePT);
            pesos[TipoDados.NecessidadesEspeciais] = GetPesoBool(nee);
            pesos[TipoDados.ApoioSocial] = GetPesoBool(apoioSocial);
            pesos[TipoDados.FormacaoAcademicaMae] = GetPesoFormacaoAcademica(formacaoMae);
            pesos[TipoDados.Computador] = GetPesoBool(computador);
            pesos[TipoDados.Constant] = 1;

            double valorSucesso = CalculaByCoeficientes(pesos, coeficientesSucesso);
            double valorInsucesso = CalculaByCoeficientes(pesos, coeficientesInsucesso);

            return Tuple.Create(valorSucesso, valorInsucesso);
        }

        /// <summary>
        /// Sums over the weights, not over the coefficients. Example: media 3 with a coefficient of
        /// 0.5, plus Constant 1 with a coefficient of -2, gives 1.5 - 2 = -0.5. A coefficient with
        /// no matching weight is ignored.
        /// </summary>
        private double CalculaByCoeficientes(Dictionary<TipoDados, double> pesos, Dictionary<TipoDados, double> coeficientes)
        {
            double sum = 0;

            foreach (var peso in pesos)
            {
                sum += TryGetCoeficiente(coeficientes, peso.Key) * peso.Value;
            }

            return sum;
        }

        /// <summary>
        /// A type with no coefficient contributes 0 to the sum.
        /// </summary>
        private double TryGetCoeficiente(Dictionary<TipoDados, double> coeficientes, TipoDados tipo)
        {
            return coeficientes.ContainsKey(tipo) ? coeficientes[tipo] : 0;
        }

        private int GetPesoBool(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// A result of -1 marks the qualification as unusable, which makes the student not
        /// computable. Desconhecido gives 0, which is accepted as a valid weight.
        /// </summary>
        private int GetPesoFormacaoAcademica(HabEnum formacao)
        {
            switch (formacao)
            {
                case HabEnum.DoutoramentoII:
                    return 1;
                case HabEnum.DoutoramentoI:
                    return 2;
                case HabEnum.MestradoII:
                    return 3;
                case HabEnum.MestradoI:
                    return 4;
                case HabEnum.MonitoresAtividadesOcupacionais:
                case HabEnum.InstrutoresFormacao:
                case HabEnum.OutroEncEd:
                    return 5;
                case HabEnum.Analfabeto:
                case HabEnum.PrimeirCiclo:
                case HabEnum.Doutorado:
                    return 6;
                case HabEnum.Desconhecido:
                    return 0;
                case HabEnum.NaoPreenchido:
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the Portuguese description of the feature. When infoTurmas is true, it adds a
        /// sentence about the monitoring window.
        /// </summary>
        public static string GetInfoFuncionalidade(bool infoTurmas)
        {
            var info = @"
Os coeficientes OPSE fornecem uma indicação da probabilidade de cada aluno ter um percurso de insucesso ou de excelência a partir do 5º ano.
A ponderação é calculada sobre:
    - o sexo;
    - a naturalidade;
    - a formação académica da mãe;
    - o escalão ASE;
    - o acesso a computador em casa;
    - ter, ou não, necessidades específicas;
    - as avaliações quantitativas do 1º momento de avaliação. 

Os resultados são apresentados visualmente através de um “semáforo”:
    - vermelho para um risco elevado de insucesso;
    - amarelo para um risco moderado de insucesso;
    - verde para um risco baixo de insucesso;
    - estrela para uma probabilidade alta de excelência.

Sendo o semáforo OPSE calculado a partir de 2020 e só para o 5º ano, vários alunos poderão não ter ainda essa ponderação.";

            if (infoTurmas)
            {
                info += System.Environment.NewLine + "A janela de monitorização omite turmas em que não haja inscritos com pelo menos uma ponderação no seu historial.";
            }
            return info;
        }
    }
}
