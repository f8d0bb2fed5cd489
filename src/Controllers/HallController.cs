/*
 * Admin CRUD for halls, open to the Bookings and Restaurants roles. It can get one hall by id,
 * list undeleted halls page by page with a search on HallName, save and delete. Each action makes
 * one IDbContext call and wraps the result, or a Success response, in Ok.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galvelin.EntityFramework;
using Galvelin.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class HallController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public HallController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            Shared.Tables.Hall res = await _dbContext.GetAsync<Shared.Tables.Hall>(id);
            return Ok(res);
        }
        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(CommonModel.PagedListPostModel searchData)
        {

            // The posted paging model becomes the query model. The select, filter and search
            // column are fixed here, so only paging and search text come from the client.
            CommonModel.PagedListQueryModel srch = searchData;
            srch.Select = "Select * From Hall";
            // Restricts the page to halls with IsDeleted=0.
            srch.WhereCondition = "IsDeleted=0";
            srch.SearchLikeColumnNames = new List<string>
            {
               "HallName"
            };

            var res = await _dbContext.GetPagedList<Shared.Tables.Hall>(srch);
            return Ok(res);
        }
        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.Hall hall)
        {
            // Passes the posted hall straight to SaveAsync, which decides between insert and
            // update.
            await _dbContext.SaveAsync(hall);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            // Delete is reached by an HTTP GET, with the id taken from the query string.
            await _dbContext.DeleteAsync<Shared.Tables.Hall>(id);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
    }
}
