// Stand-in for the host's services (InovarServices): classes, class rolls and utilities, read from the school data.
using System;
using System.Collections.Generic;
using System.Linq;
using InovarDal;
using InovarServices.DALDTOs;

namespace InovarServices
{
    public class ValidationResult
    {
        public bool IsValid { get; }
        public string Message { get; }

        public ValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public static ValidationResult NotValidResult(string message)
        {
            return new ValidationResult(false, message);
        }
    }

    public class AlunoService
    {
        /// <summary>
        /// Número de processo para o id do aluno, a partir das inscrições nas turmas.
        /// </summary>
        public Dictionary<int, int> DaIdsAlunoPelosProcessos(List<int> processos, int tipo)
        {
            return Escola.Atual.Inscricoes.Where(x => processos.Contains(x.Processo))
                .GroupBy(x => x.Processo).ToDictionary(x => x.Key, x => x.First().PK_Aluno);
        }
    }
}

namespace InovarServices.GLOBAL_
{
    public class UtilService
    {
        public int CInteger(object value)
        {
            int.TryParse(Convert.ToString(value), out int resultado);
            return resultado;
        }

        public IEnumerable<List<T>> GetSplittedList<T>(List<T> list, int size)
        {
            for (int i = 0; i < list.Count; i += size)
                yield return list.GetRange(i, Math.Min(size, list.Count - i));
        }

        /// <summary>
        /// Ordena pelo nome, senão pelo número de processo, senão pelo número na turma.
        /// </summary>
        public static void SetStudentsSorted<T>(ref List<T> list, Func<T, string> name, Func<T, int> classNumber, Func<T, int> processNumber, bool byName, bool byProcess)
        {
            if (byName) list = list.OrderBy(name).ToList();
            else if (byProcess) list = list.OrderBy(processNumber).ToList();
            else list = list.OrderBy(classNumber).ToList();
        }
    }
}

namespace InovarServices.DALDTOs
{
    public class DTOTurmas
    {
        public int PK_Turma { get; set; }
        public int AnoLetivo { get; set; }
        public string NomeEscola { get; set; }
        public int FK_Ano { get; set; }
        public string NomeAnoEscolarFinal { get; set; }
        public string NomeTurma { get; set; }
        public string NomeTurmaComNomeAnoEscolar => NomeAnoEscolarFinal + " " + NomeTurma;
    }

    public class DTOAlunoDaTurmaEDisciplina
    {
        public int PK_Aluno { get; set; }
        public int IdTurma { get; set; }
        public int Situacao { get; set; }
        public string NomeAluno { get; set; }
        public int Ordem { get; set; }
        public int Processo { get; set; }
    }
}

namespace InovarServices.EnsinoBasico
{
    public class TurmaService
    {
        public List<DTOTurmas> DaListaTurmas(int tipo, int anoLetivo)
        {
            return Escola.Atual.Turmas.FindAll(x => x.AnoLetivo == anoLetivo);
        }

        public string DaNomeTurmaComAno(int idTurma)
        {
            return Escola.Atual.Turmas.Find(x => x.PK_Turma == idTurma)?.NomeTurmaComNomeAnoEscolar ?? "";
        }
    }

    public class TurmaServiceNovoLayout
    {
        public List<DTOAlunoDaTurmaEDisciplina> DaListaAlunosTurma(int idTurma, int[] situacoes)
        {
            return Escola.Atual.Inscricoes.FindAll(x => x.IdTurma == idTurma && situacoes.Contains(x.Situacao));
        }

        public List<int> GetIdsAlunosTurma(int idTurma, int[] situacoes)
        {
            return DaListaAlunosTurma(idTurma, situacoes).Select(x => x.PK_Aluno).ToList();
        }
    }
}
