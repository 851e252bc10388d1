/*
 * Holds per-category student counts for a group and reports each count as a share of the total.
 * Merge adds another set of counts field by field, so several groups can be combined.
 */
using System;

namespace galnevex.OPSE.Entities
{
    public class OPSE_Totais
    {
        public double TotalAlunos { get; set; }
        public double TotalSinalizados { get; set; }
        public double TotalExcelencia { get; set; }
        public double TotalRiscoElevado { get; set; }
        public double TotalRiscoModerado { get; set; }
        public double TotalRiscoBaixo { get; set; }

        /// <summary>
        /// Rounds to one decimal: 3 out of 8 students gives 37.5. When TotalAlunos is 0, the double
        /// division yields NaN or infinity instead of throwing.
        /// </summary>
        public double GetPercent(double campo)
        {
            return Math.Round(campo / this.TotalAlunos * 100, 1, MidpointRounding.AwayFromZero);
        }

        public string GetPercentAsString(double campo)
        {
            return this.GetPercent(campo).ToString() + "%";
        }

        public void Merge(OPSE_Totais totais)
        {
            TotalAlunos += totais.TotalAlunos;
            TotalSinalizados += totais.TotalSinalizados;
            TotalExcelencia += totais.TotalExcelencia;
            TotalRiscoElevado += totais.TotalRiscoElevado;
            TotalRiscoModerado += totais.TotalRiscoModerado;
            TotalRiscoBaixo += totais.TotalRiscoBaixo;
        }
    }
}
