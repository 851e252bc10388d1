// Stand-in for the host's data warehouse (DW): the students of a school year and school, read from the school data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InovarDal;
using DW.Entities;

namespace DW
{
    public class LevelEnum
    {
        public static readonly LevelEnum Y5 = new LevelEnum { ID = 5 };

        public int ID { get; set; }
    }

    public class WareHouse
    {
        public int AnoLetivo { get; set; }
        public string NifEscola { get; set; }
        public List<Student> Students { get; set; } = new List<Student>();
    }

    public class DataWareHouseLoader
    {
        private readonly int _anoLetivo;
        private readonly string _nifEscola;
        private readonly LevelEnum[] _levels;

        public DataWareHouseLoader(int anoLetivo, bool anoAtual, string nifEscola, LevelEnum[] levels)
        {
            _anoLetivo = anoLetivo;
            _nifEscola = nifEscola;
            _levels = levels;
        }

        /// <summary>
        /// O data warehouse do ano e da escola, só com os alunos desses anos de escolaridade; as secções opcionais não existem aqui.
        /// </summary>
        public WareHouse GetWareHouse(bool turmas, bool atividades, bool avaliacoes, bool avaliacoesGerais, bool circulares, bool comportamento, bool disciplinas, bool educandos)
        {
            var origem = Escola.Atual.WareHouses.Find(x => x.AnoLetivo == _anoLetivo && x.NifEscola == _nifEscola) ?? new WareHouse();
            return new WareHouse
            {
                AnoLetivo = _anoLetivo,
                NifEscola = _nifEscola,
                Students = origem.Students.FindAll(s => _levels.Any(l => l.ID == s.Matricula.LevelID))
            };
        }
    }

    public static class StudentExtensions
    {
        /// <summary>
        /// Todos os alunos, cada um só com as suas notas numéricas desse período.
        /// </summary>
        public static IEnumerable<Student> ComNotasNumericas(this IEnumerable<Student> students, PeriodsEnum periodo)
        {
            return students.Select(s => s.ComNotas(s.NotasNumericas(periodo)));
        }
    }
}

namespace DW.Entities
{
    public enum PeriodsEnum { P1, P2, P3 }

    public enum GenderEnum { Masculine, Feminine }

    public enum HabEnum
    {
        NaoPreenchido, Desconhecido, Analfabeto, PrimeirCiclo, Doutorado, MonitoresAtividadesOcupacionais,
        InstrutoresFormacao, OutroEncEd, MestradoI, MestradoII, DoutoramentoI, DoutoramentoII
    }

    public class Familiar
    {
        public HabEnum Habilitacao { get; set; }
    }

    public class Matricula
    {
        public int LevelID { get; set; }
        public LevelEnum Level => new LevelEnum { ID = LevelID };
        public string IDClasse { get; set; }
        public DateTime SituationDate { get; set; }
        public bool? HasComputerNullable { get; set; }
        public string EscalaoAse { get; set; }
        public bool NEE { get; set; }
    }

    public class Nota
    {
        public PeriodsEnum Periodo { get; set; }
        public string Valor { get; set; }

        public double? ValorNumerico => double.TryParse(Valor, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : (double?)null;
    }

    public class Student
    {
        public string Number { get; set; }
        public GenderEnum Sexo { get; set; }
        public string Naturalidade { get; set; }
        public string EncEduParentesco { get; set; }
        public Familiar Mae { get; set; } = new Familiar();
        public Familiar EncEdu { get; set; } = new Familiar();
        public Matricula Matricula { get; set; } = new Matricula();
        public List<Nota> Notas { get; set; } = new List<Nota>();

        internal Student ComNotas(IEnumerable<Nota> notas)
        {
            var copia = (Student)MemberwiseClone();
            copia.Notas = notas.ToList();
            return copia;
        }

        internal IEnumerable<Nota> NotasNumericas(PeriodsEnum p)
        {
            return Notas.Where(n => n.Periodo == p && n.ValorNumerico.HasValue);
        }

        public bool TenhoNotasQuantitativas(PeriodsEnum p)
        {
            return NotasNumericas(p).Any();
        }

        public double MediaAluno(PeriodsEnum p)
        {
            return NotasNumericas(p).Average(n => n.ValorNumerico.Value);
        }
    }
}
