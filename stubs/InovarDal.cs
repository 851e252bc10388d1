// Stand-in for the host's data layer (InovarDal): the data folder, its escola.xml, inovar.db and the stored models.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Dapper;
using DW;
using InovarServices.DALDTOs;
using ServiceStack.OrmLite;

namespace InovarDal
{
    /// <summary>
    /// Os dados da escola que a aplicação anfitriã serve: turmas, inscrições nas turmas, o data warehouse e as opções.
    /// </summary>
    public class Escola
    {
        public List<DTOTurmas> Turmas { get; set; } = new List<DTOTurmas>();
        public List<DTOAlunoDaTurmaEDisciplina> Inscricoes { get; set; } = new List<DTOAlunoDaTurmaEDisciplina>();
        public List<WareHouse> WareHouses { get; set; } = new List<WareHouse>();
        public bool OrdenarPautaAlfabeticamente { get; set; }
        public bool NumPautaTurmaProcesso { get; set; }

        /// <summary>
        /// A pasta dos dados: a variável de ambiente INOVAR_DADOS, senão a pasta atual.
        /// </summary>
        public static string Pasta => Environment.GetEnvironmentVariable("INOVAR_DADOS") ?? Directory.GetCurrentDirectory();

        private static Escola _atual;

        /// <summary>
        /// Lida uma vez de escola.xml na pasta dos dados.
        /// </summary>
        public static Escola Atual
        {
            get
            {
                if (_atual == null)
                    using (var stream = File.OpenRead(Path.Combine(Pasta, "escola.xml")))
                        _atual = (Escola)new XmlSerializer(typeof(Escola)).Deserialize(stream);
                return _atual;
            }
            set { _atual = value; }
        }
    }

    public static class IdentDataConnection
    {
        public static OrmLiteConnectionFactory DBFactory =>
            new OrmLiteConnectionFactory("Data Source=" + Path.Combine(Escola.Pasta, "inovar.db"));

        public static List<T> Select<T>(Expression<Func<T, bool>> predicate)
        {
            using (var conn = DBFactory.OpenDbConnection())
                return conn.Select(predicate);
        }

        public static bool Any<T>(Expression<Func<T, bool>> predicate)
        {
            return Select(predicate).Any();
        }
    }

    public static class NewModelPersistence
    {
        private static string Ficheiro(string key) => Path.Combine(Escola.Pasta, key + ".xml");

        public static void SerializeModel<T>(T model, string key)
        {
            using (var stream = File.Create(Ficheiro(key)))
                new XmlSerializer(typeof(T)).Serialize(stream, model);
        }

        public static T DeSerializeModel<T>(string key)
        {
            if (!File.Exists(Ficheiro(key)))
                return default(T);
            using (var stream = File.OpenRead(Ficheiro(key)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}

namespace InovarDal.Utils
{
    public static class DbExtensions
    {
        /// <summary>
        /// Acrescenta a coluna à tabela quando esta ainda não a tem; o tipo, quando nulo, vem da propriedade.
        /// </summary>
        public static void AddColumnIfNotExists<T>(this IDbConnection conn, Expression<Func<T, object>> column, string type, string defaultValue, bool nullable)
        {
            var corpo = column.Body is UnaryExpression conversao ? conversao.Operand : column.Body;
            var propriedade = (System.Reflection.PropertyInfo)((MemberExpression)corpo).Member;
            var tabela = OrmLiteExtensions.Tabela<T>();

            if (conn.Query<string>("SELECT name FROM pragma_table_info(@Tabela)", new { Tabela = typeof(T).Name }).Contains(propriedade.Name))
                return;

            // O valor por omissão entra no DDL como literal: o SQLite não aceita parâmetros em ALTER TABLE.
            conn.Execute("ALTER TABLE " + tabela + " ADD COLUMN \"" + propriedade.Name + "\" " +
                (type ?? OrmLiteExtensions.TipoSql(propriedade.PropertyType)) +
                " DEFAULT '" + defaultValue.Replace("'", "''") + "'" + (nullable ? "" : " NOT NULL"));
        }
    }
}
