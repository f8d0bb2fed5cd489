/*
 * Admin CRUD for gallery entries, open to the Bookings and Restaurants roles. It can get one entry
 * by id, list entries page by page, save and delete. It also returns gallery categories as
 * id/value pairs, for choosing a category. As in FacilityController, the list action builds its
 * text filter into WhereCondition itself and then clears SearchString.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galvelin.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvelin.EntityFramework;
using Galvelin.CommonModel;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class GalleryController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public GalleryController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            Shared.Tables.Gallery res = await _dbContext.GetAsync<Shared.Tables.Gallery>(id);
            return Ok(res);
        }
        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(CommonModel.PagedListSearchPostModel searchData)
        {

            searchData.Query = @"Select *
                                    From Gallery";
            // The condition is assigned rather than appended, so any condition the client sent is
            // replaced.
            searchData.WhereCondition = $"IsDeleted=0";
            if (!string.IsNullOrEmpty(searchData.SearchString))
            {
                // The search text goes into a LIKE on GalleryName with single quotes doubled. For
                // example, "Pool" gives "IsDeleted=0 and GalleryName like '%Pool%'".
                searchData.WhereCondition += " and GalleryName like '%" + searchData.SearchString.Replace("'", "''") + "%'";
                // The search string is emptied so that the model passed on holds the filter only
                // in WhereCondition.
                searchData.SearchString = "";
            }
            var res = await _dbContext.GetPagedList<Shared.Tables.Gallery>(searchData);
            return Ok(res);
        }
        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.Gallery gallery)
        {
            // The posted entry is saved unchanged; SaveAsync decides between insert and update.
            await _dbContext.SaveAsync(gallery);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.Gallery>(id);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
        [HttpGet("get-gallery-categories")]
        public async Task<IActionResult> GetGalleryCategories()
        {
            // Builds the category options from GalleryCategory, with Name as the shown value and
            // no extra condition text.
            List<IdnValuePair> items = await _dbContext.GetListOfIdValuePairAsync<Shared.Tables.GalleryCategory>("Name", "");
            return Ok(items);
        }
    }
}
