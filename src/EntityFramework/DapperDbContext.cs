using Dapper;
using Galvelin.CommonModel;
using Npgsql;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Galvelin.EntityFramework
{
    /// <summary>
    /// IDbContext over Dapper. A table class is named after its table (or carries [Table]),
    /// has one [Key] property and a property for each column.
    /// </summary>
    public class DapperDbContext : IDbContext
    {
        private readonly string _connectionString;

        static DapperDbContext()
        {
            SqlMapper.AddTypeHandler(new DateTimeHandler());
        }

        public DapperDbContext(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>Npgsql reads date columns as DateOnly; the classes hold them as DateTime, as SqlClient gives them.</summary>
        private class DateTimeHandler : SqlMapper.TypeHandler<DateTime>
        {
            public override DateTime Parse(object value) => value is DateOnly date ? date.ToDateTime(TimeOnly.MinValue) : (DateTime)value;

            public override void SetValue(IDbDataParameter parameter, DateTime value) => parameter.Value = value;
        }

        private IDbConnection Open() => new NpgsqlConnection(_connectionString);

        private static string TableName<T>() => typeof(T).GetCustomAttribute<TableAttribute>()?.Name ?? typeof(T).Name;

        private static PropertyInfo KeyProperty<T>() => typeof(T).GetProperties().First(p => p.IsDefined(typeof(KeyAttribute)));

        private static List<string> Columns<T>() => typeof(T).GetProperties().Where(p => !p.IsDefined(typeof(KeyAttribute))).Select(p => p.Name).ToList();

        public async Task<List<T>> GetListByQueryAsync<T>(string query, object param = null)
        {
            using var conn = Open();
            return (await conn.QueryAsync<T>(query, param)).ToList();
        }

        public async Task<T> GetByQueryAsync<T>(string query, object param = null)
        {
            using var conn = Open();
            return await conn.QueryFirstOrDefaultAsync<T>(query, param);
        }

        public Task<T> GetAsync<T>(int id) => GetAsync<T>($"{KeyProperty<T>().Name}=@id", new { id });

        public Task<T> GetAsync<T>(string whereCondition, object param = null) =>
            GetByQueryAsync<T>($"Select * From {TableName<T>()} Where {whereCondition}", param);

        public Task<List<T>> GetListAsync<T>(string whereCondition, object param = null) =>
            GetListByQueryAsync<T>($"Select * From {TableName<T>()} Where {whereCondition}", param);

        public async Task<int> SaveAsync<T>(T item)
        {
            var key = KeyProperty<T>();
            var columns = Columns<T>();
            int id = (int)key.GetValue(item);
            using var conn = Open();
            if (id != 0)
            {
                await conn.ExecuteAsync($"Update {TableName<T>()} Set {string.Join(",", columns.Select(c => $"{c}=@{c}"))} Where {key.Name}=@{key.Name}", item);
                return id;
            }
            id = await conn.ExecuteScalarAsync<int>($@"Insert Into {TableName<T>()} ({string.Join(",", columns)}) Values ({string.Join(",", columns.Select(c => "@" + c))});
                SELECT CAST(SCOPE_IDENTITY() AS int)", item);
            key.SetValue(item, id);
            return id;
        }

        public Task<int> SaveMasterAsync<T>(T item) => SaveAsync(item);

        public async Task SaveSubItemListAsync<T>(List<T> items, string parentKeyName, int parentKeyValue, bool deleteExisting = false)
        {
            var parentKey = typeof(T).GetProperty(parentKeyName);
            var key = KeyProperty<T>();
            var kept = new List<int>();
            foreach (var item in items)
            {
                if (deleteExisting)
                    key.SetValue(item, 0);
                parentKey.SetValue(item, parentKeyValue);
                kept.Add(await SaveAsync(item));
            }
            bool softDelete = typeof(T).GetProperty("IsDeleted") != null;
            foreach (var old in await GetListAsync<T>($"{parentKeyName}=@parentKeyValue" + (softDelete ? " and IsDeleted=0" : ""), new { parentKeyValue }))
            {
                int id = (int)key.GetValue(old);
                if (kept.Contains(id))
                    continue;
                if (softDelete)
                    await DeleteAsync<T>(id);
                else
                    await ExecuteAsync($"Delete From {TableName<T>()} Where {key.Name}=@id", new { id });
            }
        }

        public Task DeleteAsync<T>(int id) => UpdateAsync<T>("IsDeleted=1", $"{KeyProperty<T>().Name}=@id", new { id });

        public Task UpdateAsync<T>(string setClause, string whereCondition, object param = null) =>
            ExecuteAsync($"Update {TableName<T>()} Set {setClause} Where {whereCondition}", param);

        public async Task ExecuteAsync(string query, object param = null, IDbTransaction tran = null)
        {
            if (tran != null)
            {
                await tran.Connection.ExecuteAsync(query, param, tran);
                return;
            }
            using var conn = Open();
            await conn.ExecuteAsync(query, param);
        }

        public Task<List<IdnValuePair>> GetListOfIdValuePairAsync<T>(string valueColumn, string whereCondition = "") =>
            GetListByQueryAsync<IdnValuePair>($"Select {KeyProperty<T>().Name} as ID,{valueColumn} as Value From {TableName<T>()}"
                + (string.IsNullOrEmpty(whereCondition) ? "" : $" Where {whereCondition}"));

        public Task<PagedList<T>> GetPagedList<T>(PagedListQueryModel model, object param = null) =>
            GetPagedList<T>(model.Select, model.WhereCondition, model.SearchLikeColumnNames, model.SearchString, model.PageIndex, model.PageSize, param);

        public Task<PagedList<T>> GetPagedList<T>(PagedListSearchPostModel model, object param = null) =>
            GetPagedList<T>(model.Query, model.WhereCondition, null, model.SearchString, model.PageIndex, model.PageSize, param);

        /// <summary>The page of "select Where where", the search string matched with LIKE over the columns, ordered by the first column.</summary>
        private async Task<PagedList<T>> GetPagedList<T>(string select, string where, List<string> searchColumns, string search,
            int pageIndex, int pageSize, object param)
        {
            var parameters = new DynamicParameters(param);
            where = string.IsNullOrEmpty(where) ? "1=1" : where;
            if (!string.IsNullOrEmpty(search) && searchColumns?.Count > 0)
            {
                where = $"({where}) and ({string.Join(" or ", searchColumns.Select(c => c + " like @SearchString"))})";
                parameters.Add("SearchString", "%" + search + "%");
            }
            parameters.Add("Skip", pageIndex * pageSize);
            parameters.Add("Take", pageSize);
            using var conn = Open();
            return new PagedList<T>
            {
                TotalCount = await conn.ExecuteScalarAsync<int>($"Select Count(*) From ({select} Where {where}) as T", parameters),
                Data = (await conn.QueryAsync<T>($"{select} Where {where} Order By 1 OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY", parameters)).ToList()
            };
        }
    }
}
