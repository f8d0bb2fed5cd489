/*
 * Admin CRUD for facility master records, open to the Bookings and Restaurants roles. It can get
 * one by id, list them page by page, save and delete. The list action differs from the event and
 * hall controllers: it writes the text filter into WhereCondition itself instead of naming search
 * columns.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galvelin.EntityFramework;
using Galvelin.Shared.Models;
using System;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class FacilityController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public FacilityController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            Shared.Tables.FacilityMaster res = await _dbContext.GetAsync<Shared.Tables.FacilityMaster>(id);
            return Ok(res);
        }
        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(CommonModel.PagedListSearchPostModel searchData)
        {

            // The query and the condition are set on the posted search model itself before it is
            // handed to GetPagedList.
            searchData.Query = @"Select *
                                    From FacilityMaster";
            // Assigning the condition, not appending to it, replaces any condition the client
            // sent.
            searchData.WhereCondition = $"IsDeleted=0";
            if (!string.IsNullOrEmpty(searchData.SearchString))
            {
                // Single quotes are doubled so the text stays inside the SQL literal. For example,
                // "O'Neil" gives "IsDeleted=0 and FacilityName like '%O''Neil%'".
                searchData.WhereCondition += " and FacilityName like '%" + searchData.SearchString.Replace("'", "''") + "%'";
                // Once folded into WhereCondition, SearchString is emptied, so the model passed on
                // carries the filter only in WhereCondition.
                searchData.SearchString = "";
            }
            var res = await _dbContext.GetPagedList<Shared.Tables.FacilityMaster>(searchData);
            return Ok(res);
        }
        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.FacilityMaster facilityMaster)
        {
            await _dbContext.SaveAsync(facilityMaster);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            // Deletes by id taken from the query string of a GET request.
            await _dbContext.DeleteAsync<Shared.Tables.FacilityMaster>(id);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
    }
}
