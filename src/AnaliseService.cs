/*
 * Counts students by the outcome of their observation records, per class and per school.
 * GetTotaisAnoLetivoPorEscola takes the year's classes from DataService and groups them by school
 * name. It totals each class through GetTotaisTurma and merges those totals per school.
 * GetTotaisTurma loads the class's student ids and their records, and CalculaTotaisAlunos does the
 * counting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using galnevex.OPSE.Entities;
using InovarServices.DALDTOs;

namespace galnevex.OPSE
{
    public class AnaliseService
    {
        public static OPSE_Totais GetTotaisTurma(int idTurma)
        {
            var idsAlunos = DataService.GetIdsAlunosTurma(idTurma);
            var obs = new DataService().GetObservacoesAlunos(idsAlunos);

            return CalculaTotaisAlunos(idsAlunos, obs);
        }
        public static OPSE_Totais CalculaTotaisAlunos(List<int> idsAlunos, List<OPSE_ObservacoesAluno> obs)
        {
            var totais = new OPSE_Totais();

            if (idsAlunos == null || !idsAlunos.Any() || obs == null || !obs.Any())
                return totais;

            // Only apurável records are kept, and then each student's newest-year record wins.
            // Filtering comes before grouping, so a student whose newest record is not apurável is
            // counted by an older apurável one, and a student with none is left out.
            var obsAgrupados = obs.Where(x => x.Apuravel).GroupBy(x => x.IdAluno).Select(x => x.OrderByDescending(z => z.AnoLetivo).First()).ToList();

            totais.TotalAlunos = idsAlunos.Count;

            totais.TotalSinalizados = obsAgrupados.Count;

            totais.TotalExcelencia = obsAgrupados.Count(x => x.IsExcelencia());

            // Excellence is removed first so the risk counts exclude it. The three risk bands
            // cover every finite percentage: 25 ids, 10 students with records and 2 excellent give
            // risk counts summing to 8.
            var obsSemExcelencia = obsAgrupados.FindAll(x => !x.IsExcelencia());

            totais.TotalRiscoElevado = obsSemExcelencia.Count(x => x.IsRiscoElevado());

            totais.TotalRiscoModerado = obsSemExcelencia.Count(x => x.IsRiscoModerado());

            totais.TotalRiscoBaixo = obsSemExcelencia.Count(x => x.IsRiscoBaixo());

            return totais;
        }

        public static List<OPSE_Totais_Escola> GetTotaisAnoLetivoPorEscola(int anoLetivo)
        {
            var totais = new List<OPSE_Totais_Escola>();

            var turmas = DataService.GetTurmas(anoLetivo);

            foreach (var group in turmas.GroupBy(x => x.NomeEscola))
            {
                var totaisEscola = new OPSE_Totais_Escola(group.Key);

                foreach (var turma in group)
                {
                    var totaisTurma = GetTotaisTurma(turma.PK_Turma);

                    totaisEscola.Totais.Merge(totaisTurma);
                }

                totais.Add(totaisEscola);
            }

            // eliminar se só tiver uma escola - colocar o "agrupamento" na posição 0
            if (totais.Count > 1)
            {
                // With two or more schools, an extra "Agrupamento" entry merging all of them goes
                // first; with one school the list holds only that school.
                var totaisAgrupamento = new OPSE_Totais_Escola("Agrupamento");
                foreach (var totaisEscola in totais)
                    totaisAgrupamento.Totais.Merge(totaisEscola.Totais);

                totais.Insert(0, totaisAgrupamento);
            }

            return totais;
        }
    }
}
