using Galvelin.CommonModel;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Galvelin.EntityFramework
{
    public interface IDbContext
    {
        Task<List<T>> GetListByQueryAsync<T>(string query, object param = null);
        Task<T> GetByQueryAsync<T>(string query, object param = null);
        Task<T> GetAsync<T>(int id);
        Task<T> GetAsync<T>(string whereCondition, object param = null);
        Task<List<T>> GetListAsync<T>(string whereCondition, object param = null);
        /// <summary>Inserts when the key is 0 (setting the new key on the item), else updates every column; returns the key.</summary>
        Task<int> SaveAsync<T>(T item);
        Task<int> SaveMasterAsync<T>(T item);
        /// <summary>Saves the items under the parent; rows of that parent not in the list are deleted.</summary>
        Task SaveSubItemListAsync<T>(List<T> items, string parentKeyName, int parentKeyValue, bool deleteExisting = false);
        /// <summary>Soft delete: IsDeleted=1.</summary>
        Task DeleteAsync<T>(int id);
        Task UpdateAsync<T>(string setClause, string whereCondition, object param = null);
        Task ExecuteAsync(string query, object param = null, IDbTransaction tran = null);
        Task<List<IdnValuePair>> GetListOfIdValuePairAsync<T>(string valueColumn, string whereCondition = "");
        Task<PagedList<T>> GetPagedList<T>(PagedListQueryModel model, object param = null);
        Task<PagedList<T>> GetPagedList<T>(PagedListSearchPostModel model, object param = null);
    }
}
