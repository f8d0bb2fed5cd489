using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Accounts.Repository
{
    public interface ITaxRepository
    {
        Task<List<IdnValuePair>> GetTaxCategoryList(int taxGroupId);
    }

    public class TaxRepository : ITaxRepository
    {
        private readonly IDbContext _dbContext;

        public TaxRepository(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<List<IdnValuePair>> GetTaxCategoryList(int taxGroupId) =>
            _dbContext.GetListByQueryAsync<IdnValuePair>(@"Select TaxCategoryID as ID,TaxCategoryName as Value
                From TaxCategory
                Where TaxGroupID=@taxGroupId", new { taxGroupId });
    }
}
