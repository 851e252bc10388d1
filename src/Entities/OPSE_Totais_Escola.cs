/*
 * Pairs a school name with its own totals, which the constructor starts at zero.
 */
namespace galnevex.OPSE.Entities
{
    public class OPSE_Totais_Escola
    {
        public OPSE_Totais Totais { get; set; }
        public string Escola { get; set; }

        public OPSE_Totais_Escola(string escola)
        {
            this.Totais = new OPSE_Totais();
            this.Escola = escola;
        }
    }
}
