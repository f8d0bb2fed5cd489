using Galvelin.EntityFramework;
using Galvelin.Shared.Helpers;
using Galvelin.Shared.Tables;
using System.Threading.Tasks;

namespace Galvelin.Server.Repository
{
    /// <summary>Fills the look-up tables that are still empty: bed types, meal types, PDV tax categories, gallery categories.</summary>
    public class DatabaseInitializer : IDatabaseInitializer
    {
        private readonly IDbContext _dbContext;

        public DatabaseInitializer(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task InsertDefaultEntries()
        {
            await InsertWhenEmpty(new BedType { BedTypeName = "Single" }, new BedType { BedTypeName = "Double" },
                new BedType { BedTypeName = "Twin" }, new BedType { BedTypeName = "King" });
            await InsertWhenEmpty(new MealType { Description = "Room only" }, new MealType { Description = "Bed and breakfast" },
                new MealType { Description = "Half board" }, new MealType { Description = "Full board" });
            await InsertWhenEmpty(new TaxCategory { TaxGroupID = PDV.TaxGroupID, TaxCategoryName = "PDV 25%", TaxPercentage = 25 },
                new TaxCategory { TaxGroupID = PDV.TaxGroupID, TaxCategoryName = "PDV 13%", TaxPercentage = 13 },
                new TaxCategory { TaxGroupID = PDV.TaxGroupID, TaxCategoryName = "PDV 5%", TaxPercentage = 5 });
            await InsertWhenEmpty(new GalleryCategory { Name = "Rooms" }, new GalleryCategory { Name = "Restaurant" },
                new GalleryCategory { Name = "Wellness" }, new GalleryCategory { Name = "Events" });
        }

        private async Task InsertWhenEmpty<T>(params T[] defaults)
        {
            if ((await _dbContext.GetListAsync<T>("1=1")).Count > 0)
                return;
            foreach (var item in defaults)
                await _dbContext.SaveAsync(item);
        }
    }
}
