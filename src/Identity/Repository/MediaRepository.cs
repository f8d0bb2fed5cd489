using Galvelin.EntityFramework;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Hosting;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Galvelin.Identity.Repository
{
    public interface IMediaRepository
    {
        Task<IntModel> SaveMedia(FileUploadModel model);
    }

    /// <summary>Stores uploaded files under the web root, each with a Media row holding its stored name.</summary>
    public class MediaRepository : IMediaRepository
    {
        private readonly IDbContext _dbContext;
        private readonly IWebHostEnvironment _environment;

        public MediaRepository(IDbContext dbContext, IWebHostEnvironment environment)
        {
            _dbContext = dbContext;
            _environment = environment;
        }

        public async Task<IntModel> SaveMedia(FileUploadModel model)
        {
            var media = new Media { FileName = Guid.NewGuid().ToString("N") + Path.GetExtension(model.FileName) };
            await File.WriteAllBytesAsync(Path.Combine(_environment.WebRootPath, media.FileName), Convert.FromBase64String(model.File));
            return new IntModel { Data = await _dbContext.SaveAsync(media) };
        }
    }
}
