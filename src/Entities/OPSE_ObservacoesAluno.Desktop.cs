/*
 * Reads a one-letter code in IndicadorRisco: "A" means excellence, "C" elevated risk, "B" moderate
 * risk. HasResults is true for any non-null, non-empty code, including codes outside these three.
 */
using System;
using System.Xml.Serialization;

namespace galnevex.Desktop.Entities
{
    public partial class OPSE_ObservacoesAluno
    {
        public string IndicadorRisco { get; set; }

        public bool IsRiscoElevado()
        {
            return (IndicadorRisco == "C"); 
        }
        public bool IsRiscoModerado()
        {
            return (IndicadorRisco == "B"); 
        }
        public bool IsExcelencia()
        {
            return (IndicadorRisco == "A");
        }
        public bool HasResults()
        {
            return !String.IsNullOrEmpty(IndicadorRisco);
        }
    }
}
