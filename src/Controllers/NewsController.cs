/*
 * Serves bearer-authenticated CRUD endpoints for news rows under api/News, open to callers in
 * either the Bookings or the Restaurants role. Each action makes one call on the injected
 * IDbContext and returns its result, or for writes a SuccessResponse with the Success code. The
 * controller keeps no state beyond that context.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Server.Controllers.RequestBody;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class NewsController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public NewsController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _dbContext.GetAsync<Shared.Tables.News>(id);
            

            return Ok(result);
        }


        /// <summary>
        /// Lists only rows with IsDeleted=0, paged, with Title as the column named for the search
        /// text. The select text and the condition are fixed here rather than taken from the
        /// client.
        /// </summary>
        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(PagedListPostModel searchData)
        {
            PagedListQueryModel pagedListQuery = searchData;
            pagedListQuery.Select = @"Select * From News";
            pagedListQuery.WhereCondition = @"IsDeleted=0";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "Title" };
            PagedList<Shared.Tables.News> list =
                await _dbContext.GetPagedList<Shared.Tables.News>(pagedListQuery);
            return Ok(list);
        }

        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.News news)
        {
            await _dbContext.SaveAsync(news);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        /// <summary>
        /// Takes the id from the query string and reports Success once the delete call returns.
        /// </summary>
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.News>(id);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }
    }
}
