// Stand-in for ServiceStack.DataAnnotations and ServiceStack.OrmLite: SQLite through Mono.Data.Sqlite, rows through Dapper.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dapper;
using Mono.Data.Sqlite;

namespace ServiceStack.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SchemaAttribute : Attribute
    {
        public string Name { get; }

        public SchemaAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }
}

namespace ServiceStack.OrmLite
{
    using ServiceStack.DataAnnotations;

    public class OrmLiteConnectionFactory
    {
        private readonly string _connectionString;

        public OrmLiteConnectionFactory(string connectionString)
        {
            _connectionString = connectionString;
        }

        public IDbConnection OpenDbConnection()
        {
            var conn = new SqliteConnection(_connectionString);
            conn.Open();
            return conn;
        }
    }

    public static class OrmLiteExtensions
    {
        // SQLite has no schemas: the table takes the type's name.
        internal static string Tabela<T>() => "\"" + typeof(T).Name + "\"";

        internal static PropertyInfo[] Colunas<T>() =>
            typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && TipoSql(p.PropertyType) != null).ToArray();

        internal static string TipoSql(Type tipo)
        {
            if (tipo == typeof(int) || tipo == typeof(bool)) return "INTEGER";
            // REAL affinity all the same; Mono.Data.Sqlite reads a column declared REAL back as a float.
            if (tipo == typeof(double)) return "DOUBLE";
            return tipo == typeof(string) ? "TEXT" : null;
        }

        private static bool IsAutoIncrement(PropertyInfo p) => p.IsDefined(typeof(AutoIncrementAttribute));

        public static void CreateTableIfNotExists<T>(this IDbConnection conn)
        {
            var colunas = Colunas<T>().Select(p => "\"" + p.Name + "\" " + TipoSql(p.PropertyType) +
                (p.IsDefined(typeof(PrimaryKeyAttribute)) ? " PRIMARY KEY" + (IsAutoIncrement(p) ? " AUTOINCREMENT" : "") : ""));
            conn.Execute("CREATE TABLE IF NOT EXISTS " + Tabela<T>() + " (" + string.Join(", ", colunas) + ")");
        }

        public static List<T> Select<T>(this IDbConnection conn, Expression<Func<T, bool>> predicate)
        {
            return conn.Query<T>("SELECT * FROM " + Tabela<T>()).Where(predicate.Compile()).ToList();
        }

        public static int Delete<T>(this IDbConnection conn, Expression<Func<T, bool>> predicate)
        {
            var chave = Colunas<T>().First(p => p.IsDefined(typeof(PrimaryKeyAttribute)));
            var ids = conn.Select(predicate).Select(x => new { Id = chave.GetValue(x) }).ToList();
            return conn.Execute("DELETE FROM " + Tabela<T>() + " WHERE \"" + chave.Name + "\" = @Id", ids);
        }

        public static void InsertAll<T>(this IDbConnection conn, IEnumerable<T> rows)
        {
            var colunas = Colunas<T>().Where(p => !IsAutoIncrement(p)).Select(p => p.Name).ToList();
            conn.Execute("INSERT INTO " + Tabela<T>() + " (\"" + string.Join("\", \"", colunas) + "\") VALUES (@" + string.Join(", @", colunas) + ")", rows);
        }

        public static IDbTransaction OpenTransaction(this IDbConnection conn)
        {
            return conn.BeginTransaction();
        }
    }
}
