/*
 * Stores one student's computed result for one school year and classifies it: excellence from the
 * success percentage, and three risk bands from the failure percentage.
 */
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;

namespace galnevex.OPSE.Entities
{
    [Schema("dbo")]
    public class OPSE_ObservacoesAluno
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public int IdAluno { get; set; }
        public int IdTurma { get; set; }

        public int AnoLetivo { get; set; }
        public int AnoCurricular { get; set; }

        public double ValorSucesso { get; set; }
        public double ValorInsucesso { get; set; }

        public double PercentagemSucesso { get; set; }
        public double PercentagemInsucesso { get; set; }

        public bool Apuravel { get; set; }

        // razoes qd nao eh apuravel
        public string Info { get; set; }


        public bool IsExcelencia()
        {
            return this.PercentagemSucesso > 50;
        }
        public bool IsRiscoElevado()
        {
            return this.PercentagemInsucesso > 60;
        }
        /// <summary>
        /// The bands meet with no gap or overlap, so 40 and 60 are moderate, 39.9 is low and 60.1
        /// is elevated. Excellence needs strictly more than 50 success, so 50 is not excellent.
        /// </summary>
        public bool IsRiscoModerado()
        {
            return this.PercentagemInsucesso >= 40 && this.PercentagemInsucesso <= 60;
        }
        public bool IsRiscoBaixo()
        {
            return this.PercentagemInsucesso < 40;
        }
    }
}
