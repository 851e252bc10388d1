/*
 * Names eight data categories; values run from zero in declared order.
 */
namespace galnevex.OPSE.Entities
{
    public enum TipoDados
    {
        Media5Ano1aAvaliacao, SEXO, Naturalidade, NecessidadesEspeciais, ApoioSocial, FormacaoAcademicaMae, Computador, Constant
    }
}
