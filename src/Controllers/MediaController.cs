/*
 * Looks up a media file name by id and accepts image uploads for any caller with a Bearer token.
 * No role is required. Uploads are handed to IMediaRepository, while lookups query IDbContext
 * directly.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Identity.Repository;
using Galvelin.Shared.Models;
using System;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/media")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class MediaController : ControllerBase
    {
        private readonly IDbContext _dbContext;
        private readonly IMediaRepository _media;

        public MediaController(IDbContext dbContext, IMediaRepository media)
        {
            _dbContext = dbContext;
            _media = media;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            string res = await _dbContext.GetByQueryAsync<string>($@"SELECT  FileName
                FROM  Media
                Where MediaID={id}");
            // The file name is wrapped in StringModel so the client gets an object with a Data
            // field, not a bare string.
            return Ok(new StringModel { Data = res });
        }

        /// <summary>
        /// Lifts ASP.NET Core's request body size limit for this action only, so large uploads are
        /// not rejected. Saving the upload is left to SaveMedia, and its IntModel result is
        /// returned as it is.
        /// </summary>
        [DisableRequestSizeLimit]
        [HttpPost("upload-image")]
        public async Task<IActionResult> UploadImage(FileUploadModel model)
        {
            IntModel res = await _media.SaveMedia(model);
            return Ok(res);
        }
    }
}
