/*
 * Serves bearer-authenticated CRUD endpoints under api/Promocode for promo codes, open to the
 * Bookings or Restaurants role. Reads, saves and deletes are each one IDbContext call on the
 * Promocodes entity, and writes answer with a Success SuccessResponse.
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
    public class PromocodeController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public PromocodeController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _dbContext.GetAsync<Shared.Tables.Promocodes>(id);
            

            return Ok(result);
        }


        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(PagedListPostModel searchData)
        {
            // Select reads the Promocode table while the rows map to the Promocodes type. Only
            // rows with IsDeleted=0 are listed, and the Promocode column is the one named for
            // search text.
            PagedListQueryModel pagedListQuery = searchData;
            pagedListQuery.Select = @"Select * From Promocode";
            pagedListQuery.WhereCondition = @"IsDeleted=0";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "Promocode" };
            PagedList<Shared.Tables.Promocodes> list =
                await _dbContext.GetPagedList<Shared.Tables.Promocodes>(pagedListQuery);
            return Ok(list);
        }

        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.Promocodes promocodes)
        {
            await _dbContext.SaveAsync(promocodes);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        /// <summary>
        /// The id arrives in the query string. Success is returned once DeleteAsync completes,
        /// without checking what it affected.
        /// </summary>
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.Promocodes>(id);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }
    }
}
