/*
 * Reads and writes the data behind the analysis: class and student lists from the school services,
 * students' observation records in an OrmLite table, and per-year configuration stored as a keyed
 * model. Constructing an instance makes sure the table and its Apuravel and Info columns exist,
 * once per process. The instance methods query that table, while the static methods cover classes,
 * students, configuration and export. ExportToDataTable joins each class's sorted students to
 * their records, one row per student, and ExportToExcel turns that table into a spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using galnevex.OPSE.Entities;
using InovarServices.DALDTOs;
using InovarServices.EnsinoBasico;
using InovarServices.GLOBAL_;
using InovarDal;
using System.Data;
using System.Data.OleDb;
using InovarDal.Utils;
using ServiceStack.OrmLite;

namespace galnevex.OPSE
{
    public partial class DataService
    {
        /// <summary>
        /// Formatted with a school year to give the storage key of that year's configuration.
        /// </summary>
        private const string CONFIG_KEY = "OPSE_OBSERVACOES_CONFIG_{0}";

        /// <summary>
        /// Static, so the schema check runs once per process across all instances. It is set only
        /// after every schema step succeeds, so a failure makes the next constructor try again.
        /// </summary>
        private static bool _dbInitialized = false;

        public DataService()
        {
            CheckDB();
        }

        private void CheckDB()
        {
            if (_dbInitialized)
                return;

            try
            {
                using (var conn = IdentDataConnection.DBFactory.OpenDbConnection())
                {
                    conn.CreateTableIfNotExists<OPSE_ObservacoesAluno>();
                    // CreateTableIfNotExists leaves an existing table as it is, so these calls add
                    // Apuravel and Info to a table that lacks them.
                    conn.AddColumnIfNotExists<OPSE_ObservacoesAluno>(x => x.Apuravel, null, "1", false);
                    conn.AddColumnIfNotExists<OPSE_ObservacoesAluno>(x => x.Info, null, "", true);
                }

                _dbInitialized = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static List<int> GetIdsAlunosTurmas(List<int> idsTurmas)
        {
            var idsAlunos = new List<int>();
            foreach (var idTurma in idsTurmas)
            {
                var idsAlunosTurma = GetIdsAlunosTurma(idTurma);

                idsAlunos.AddRange(idsAlunosTurma);
            }

            // Distinct drops students listed in more than one of the given classes; an empty id
            // list gives an empty result.
            return idsAlunos.Distinct().ToList();
        }

        public static List<DTOTurmas> GetTurmas(int anoLetivo)
        {
            var turmas = new TurmaService().DaListaTurmas(1, anoLetivo);

            // apenas os 9ºs. a 12ºs.
            return turmas.FindAll(x => x.FK_Ano >= 9);
        }


        public static List<int> GetIdsAlunosTurma(int idTurma)
        {
            // Uses the same filter values as GetAlunosTurma. The totals go through this method and
            // the export through the other, so changing only one makes them cover different
            // students.
            return new TurmaServiceNovoLayout().GetIdsAlunosTurma(idTurma, new[] {1, 8});
        }
        public static List<DTOAlunoDaTurmaEDisciplina> GetAlunosTurma(int idTurma)
        {
            return new TurmaServiceNovoLayout().DaListaAlunosTurma(idTurma, new[] { 1, 8 });
        }


        public bool ExistemObservacoes(int anoLetivo)
        {
            return IdentDataConnection.Any<OPSE_ObservacoesAluno>(x => x.AnoLetivo == anoLetivo);
        }
        public List<OPSE_ObservacoesAluno> GetObservacoesAlunosByAnoLetivo(int anoLetivo)
        {
            return IdentDataConnection.Select<OPSE_ObservacoesAluno>(x => x.AnoLetivo == anoLetivo);
        }
        public List<OPSE_ObservacoesAluno> GetObservacoesAlunos(int maxAnoLetivo)
        {
            return IdentDataConnection.Select<OPSE_ObservacoesAluno>(x => x.AnoLetivo <= maxAnoLetivo);
        }
        /// <summary>
        /// Returns records of every year for these students; callers pick the newest per student
        /// themselves.
        /// </summary>
        public List<OPSE_ObservacoesAluno> GetObservacoesAlunos(List<int> idsAlunos)
        {
            return IdentDataConnection.Select<OPSE_ObservacoesAluno>(x => idsAlunos.Contains(x.IdAluno));
        }

        /// <summary>
        /// GetConfig falls back to other years, so this is true whenever any year in its search
        /// range has a configuration, not only the exact year; UsaOPSE gives the same answer.
        /// </summary>
        public static bool TemConfig(int anoLetivo)
        {
            return GetConfig(anoLetivo) != null;
        }

        /// <summary>
        /// The exact year is tried first. The year is then raised to the 2021 floor if lower, and
        /// the search runs forward to the year after the current calendar year, then backward to
        /// the floor; the first hit is returned. A year past the upper bound skips the forward
        /// search, and null means no year in range has a configuration.
        /// </summary>
        public static OPSE_Config GetConfig(int anoLetivo)
        {
            var config = NewModelPersistence.DeSerializeModel<OPSE_Config>(String.Format(CONFIG_KEY, anoLetivo));

            if (config != null)
                return config;

            if (anoLetivo < 2021) anoLetivo = 2021; // é o primeiro que a gente faz

            // procurar a partir do atual (ou dele próprio) para o futuro
            for (int i = anoLetivo; i <= DateTime.Now.Year + 1; i++)
            {
                config = NewModelPersistence.DeSerializeModel<OPSE_Config>(String.Format(CONFIG_KEY, i));

                if (config != null)
                    return config;
            }

            // procurar a partir do atual(ou dele próprio) para o passado
            for (int i = anoLetivo; i >= 2021; i--)
            {
                config = NewModelPersistence.DeSerializeModel<OPSE_Config>(String.Format(CONFIG_KEY, i));

                if (config != null)
                    return config;
            }

            return null;
        }

        public static void SaveConfig(int anoLetivo, OPSE_Config config)
        {
            NewModelPersistence.SerializeModel(config, String.Format(CONFIG_KEY, anoLetivo));
        }
        public static bool UsaOPSE(int anoLetivo)
        {
            return TemConfig(anoLetivo);
        }

        #region Export
        public static byte[] ExportToExcel(int anoLetivo, bool ordemAlfabetica, bool ordemProcesso, bool omitirDadosPessoais)
        {
            var dt = ExportToDataTable(anoLetivo, ordemAlfabetica, ordemProcesso, omitirDadosPessoais);

            return EnsinoBasico.UiExtensions.ExportToNewXLSXByteArrayExcel(dt, false);
        }

        /// <summary>
        /// Joins the year with the last two digits of the next one, e.g. 2030 gives "2030/31".
        /// </summary>
        public static string BuildNomeAnoLetivo(int anoLetivo)
        {
            return string.Format("{0}/{1}", anoLetivo.ToString(), (anoLetivo + 1).ToString().Substring(2));
        }

        public static DataTable ExportToDataTable(int anoLetivo, bool ordemAlfabetica, bool ordemProcesso, bool omitirDadosPessoais)
        {
            var dt = new DataTable();

            dt.Columns.Add("Ano");
            dt.Columns.Add("Turma");
            dt.Columns.Add("Processo");
            dt.Columns.Add("Nome");
            dt.Columns.Add("Resultado");
            dt.Columns.Add("[Resultado apurado em]");
            dt.Columns.Add("[Razões para resultado não apurável]");

            var dataService = new DataService();

            // Same ninth-year-and-up filter as GetTurmas; keep the two in step.
            var turmas = new TurmaService().DaListaTurmas(1, anoLetivo);

            // apenas os 9ºs. a 12ºs.
            turmas = turmas.FindAll(x => x.FK_Ano >= 9);

            foreach (var turma in turmas)
            {
                var idTurma = turma.PK_Turma;

                var alunos = GetAlunosTurma(idTurma);
                if (alunos == null || !alunos.Any())
                    continue;


                // A class with no students, or with no records for any of them, adds no rows.
                // Inside a class that has records, a student without one still gets an "N/A" row.
                var obsAlunos = dataService.GetObservacoesAlunos(alunos.Select(x => x.PK_Aluno).Distinct().ToList());
                if (obsAlunos == null || !obsAlunos.Any())
                    continue;
               
                UtilService.SetStudentsSorted(ref alunos, x => x.NomeAluno, x => x.Ordem, x => x.Processo, ordemAlfabetica, ordemProcesso);

                // The lookup yields an empty sequence for a student with no records, so the
                // indexing below needs no check.
                var agrupador = obsAlunos.ToLookup(x => x.IdAluno);

                foreach (var dtoAlunoTurma in alunos)
                {
                    var obsAluno = agrupador[dtoAlunoTurma.PK_Aluno].OrderByDescending(x => x.AnoLetivo).ToList();
                    // Number of the student's records. Above one, the apurável label gets "(+)",
                    // so three records show "2030/31 (+)" for a newest record of 2030.
                    int plus = obsAluno.Count;

                    var resultado = "N/A";
                    var resultadoLiteral = "Não apurável";
                    var info = "";

                    // Only the newest record decides the row. A non-apurável one shows its Info
                    // with "N/A". An apurável one shows its year and a result, with excellence
                    // tested before the risk bands and anything neither elevated nor moderate
                    // counted as low.
                    var ultimoAno = obsAluno.FirstOrDefault();
                    if (ultimoAno != null)
                    {
                        if (!ultimoAno.Apuravel)
                        {
                            info = ultimoAno.Info;
                        }
                        else
                        {
                            resultadoLiteral = BuildNomeAnoLetivo(ultimoAno.AnoLetivo);

                            if (plus > 1)
                                resultadoLiteral += " (+)";

                            if (ultimoAno.IsExcelencia()) resultado = "Excelência";
                            else
                            {
                                if (ultimoAno.IsRiscoElevado()) resultado = "Risco elevado";
                                else if (ultimoAno.IsRiscoModerado()) resultado = "Risco moderado";
                                else resultado = "Risco baixo";
                            }
                        }
                    }

                    var processo = dtoAlunoTurma.Processo.ToString();
                    var nome = dtoAlunoTurma.NomeAluno;

                    // Masks only the process number and name; class, result and year stay.
                    if (omitirDadosPessoais)
                    {
                        processo = "-----";
                        nome = "(omitido)";
                    }

                    dt.Rows.Add(new object[]
                    {
                        turma.NomeAnoEscolarFinal,
                        turma.NomeTurma,
                        processo,
                        nome,
                        resultado,
                        resultadoLiteral,
                        info
                    });
                }
            }

            return dt;
        }

        #endregion Export
    }
}
