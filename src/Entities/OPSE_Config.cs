/*
 * Holds one school year's configuration: two lists pairing a TipoDados with a coefficient, one for
 * success and one for failure. DataService stores and loads it by year.
 */
using System.Collections.Generic;

namespace galnevex.OPSE.Entities
{
    public class OPSE_Config
    {
        public int AnoLetivo { get; set; }

        public List<CoeficientesPorTipo> Sucesso { get; set; }
        public List<CoeficientesPorTipo> Insucesso { get; set; }
    }

    public class CoeficientesPorTipo
    {
        public TipoDados Tipo { get; set; }

        public double Coeficiente { get; set; }

        public CoeficientesPorTipo()
        {

        }

        public CoeficientesPorTipo(TipoDados tipo, double coeficiente)
        {
            Tipo = tipo;
            Coeficiente = coeficiente;
        }
    }
}
