/*
 * Serves bearer-authenticated endpoints for restaurants at the fixed route api/restaurant, open
 * only to the Restaurants role. Each action is one IDbContext call on the Restaurant entity, and
 * writes answer with Success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Server.Controllers.RequestBody;
using System;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/restaurant")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Restaurants")]
    public class RestaurantController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public RestaurantController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _dbContext.GetAsync<Shared.Tables.Restaurant>(id);
            

            return Ok(result);
        }


        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(PagedListSearchPostModel searchData)
        {
            // Query and WhereCondition are always set here, so only restaurants with IsDeleted=0
            // are listed, whatever the client sent in them.
            searchData.Query=@"Select *
                                    From Restaurant";
            searchData.WhereCondition=@"IsDeleted=0";
            // Non-empty search text becomes a LIKE on RestaurantName with single quotes doubled,
            // so Joe's gives RestaurantName like '%Joe''s%'. SearchString is then cleared, so the
            // filter lives only in WhereCondition.
            if(!string.IsNullOrEmpty(searchData.SearchString))
            {
                searchData.WhereCondition+=@" and RestaurantName like '%"+searchData.SearchString.Replace("'","''")+"%'";
                searchData.SearchString="";
            }
            var list =
                await _dbContext.GetPagedList<Shared.Tables.Restaurant>(searchData);
            return Ok(list);
        }

        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.Restaurant restaurant)
        {
            await _dbContext.SaveAsync(restaurant);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        /// <summary>
        /// Reports Success as soon as DeleteAsync returns. The id is read from the query string.
        /// </summary>
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.Restaurant>(id);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }
    }
}
