// Stand-in for Dapper.Contrib.Extensions (package not served): the table comes from [Table], the
// key is the Id property, the columns are the other public properties, and values go to the
// served Dapper as parameters. Insert reads the new id with SQLite's last_insert_rowid(), in the
// same command, so on the same connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName)
        {
            Name = tableName;
        }

        public string Name { get; set; }
    }

    public static class SqlMapperExtensions
    {
        /// <summary>
        /// Only a property named exactly Id is the key here; Dapper.Contrib also takes a [Key]
        /// attribute or an id property in any letter case.
        /// </summary>
        private const string kKey = "Id";

        public static long Insert<T>(this IDbConnection connection, T entityToInsert) where T : class
        {
            string[] columns = _Columns(typeof(T));
            string sql = string.Format("insert into {0} ({1}) values ({2}); select last_insert_rowid();",
                _Table(typeof(T)), string.Join(", ", columns), string.Join(", ", columns.Select(c => "@" + c)));
            return connection.ExecuteScalar<long>(sql, entityToInsert);
        }

        public static bool Update<T>(this IDbConnection connection, T entityToUpdate) where T : class
        {
            string sql = string.Format("update {0} set {1} where {2} = @{2}", _Table(typeof(T)),
                string.Join(", ", _Columns(typeof(T)).Select(c => c + " = @" + c)), kKey);
            return connection.Execute(sql, entityToUpdate) > 0;
        }

        public static bool Delete<T>(this IDbConnection connection, T entityToDelete) where T : class
        {
            string sql = string.Format("delete from {0} where {1} = @{1}", _Table(typeof(T)), kKey);
            return connection.Execute(sql, entityToDelete) > 0;
        }

        public static T Get<T>(this IDbConnection connection, object id) where T : class
        {
            string sql = string.Format("select * from {0} where {1} = @id", _Table(typeof(T)), kKey);
            return connection.QueryFirstOrDefault<T>(sql, new { id });
        }

        public static IEnumerable<T> GetAll<T>(this IDbConnection connection) where T : class
        {
            return connection.Query<T>("select * from " + _Table(typeof(T)));
        }

        private static string _Table(Type type)
        {
            return type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name + "s";
        }

        private static string[] _Columns(Type type)
        {
            // Every public read-write property except Id becomes a column, whereas Dapper.Contrib
            // also leaves out [Computed] and [Write(false)] properties.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.Name != kKey)
                .Select(p => p.Name).ToArray();
        }
    }
}
