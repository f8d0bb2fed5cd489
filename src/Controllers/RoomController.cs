/*
 * Manages rooms under api/Room for bearer-authenticated Bookings or Restaurants users. A room is
 * read and saved together with its price rows and facility links, and lookups supply bed types,
 * meal types, tax categories and the facility checklist. Saving writes the room first and uses the
 * returned id as RoomID for its sub-items. The facility query returns every undeleted facility
 * with an IsAvailable flag, the same flag save reads to choose which facilities to link.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Server.Controllers.RequestBody;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvelin.Shared.Tables;
using Dapper;
using Galvelin.Shared.Models;
using Galvelin.Accounts.Repository;
using Galvelin.Shared.Helpers;
using Galvelin.Shared.Helpers.Implementation;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class RoomController : ControllerBase
    {
        private readonly IDbContext _dbContext;
        private readonly ITaxRepository _tax;

        public RoomController(IDbContext dbContext,ITaxRepository tax)
        {
            _dbContext = dbContext;
            _tax = tax;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            // Combines the room row with all RoomPrice rows whose RoomID matches the id.
            RoomModel model = new RoomModel();
            model.Room = await _dbContext.GetAsync<Room>(id);
            model.Prices = await _dbContext.GetListAsync<RoomPrice>($"RoomID={id}");
            return Ok(model);
        }


        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(PagedListPostModel searchData)
        {
            PagedListQueryModel pagedListQuery = searchData;
            pagedListQuery.Select = @"Select * From Room";
            pagedListQuery.WhereCondition = @"IsDeleted=0";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "RoomName" };
            PagedList<Room> list =
                await _dbContext.GetPagedList<Room>(pagedListQuery);
            return Ok(list);
        }

        [HttpPost("save")]
        public async Task<ActionResult> Post(RoomModel model)
        {
            // SaveMasterAsync returns the room's id, which every facility and price row below
            // needs as its RoomID.
            int roomId = await _dbContext.SaveMasterAsync(model.Room);

            List<RoomFacility> facilities=new List<RoomFacility>();
            // Only entries flagged IsAvailable become RoomFacility rows, each carrying just its
            // FacilityID. With five facilities and two ticked, two rows are passed on.
            foreach (var item in model.Factilities.Where(s=>s.IsAvailable))
            {
                facilities.Add(new RoomFacility(){
                    FacilityID=item.FacilityID
                });
            }
            await _dbContext.SaveSubItemListAsync(facilities,"RoomID",roomId);
            await _dbContext.SaveSubItemListAsync(model.Prices,"RoomID",roomId);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.Room>(id);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        [HttpGet("get-bed-types")]
        public async Task<IActionResult> GetBedTypes()
        {
            // Returns id-value pairs for BedType, with BedTypeName as the value column.
            var data = await _dbContext.GetListOfIdValuePairAsync<BedType>("BedTypeName");

            return Ok(data);
        }

        [HttpGet("get-tax-categories")]
        public async Task<IActionResult> GetTaxCategories()
        {
            // Tax categories come from the tax repository for the group PDV.TaxGroupID.
            var data = await _tax.GetTaxCategoryList(PDV.TaxGroupID);

            return Ok(data);
        }

        [HttpGet("get-meal-types")]
        public async Task<IActionResult> GetMealTypes()
        {
            var data = await _dbContext.GetListOfIdValuePairAsync<MealType>("Description");

            return Ok(data);
        }

        [HttpGet("get-room-facility")]
        public async Task<IActionResult> GetRoomFacility(int roomid)
        {
            // The left join keeps every facility with ISDeleted=0 and sets IsAvailable to 1 only
            // where an undeleted RoomFacility exists for this room. With five facilities and two
            // linked, five rows return, two of them flagged 1. FileName is null when the facility
            // has no matching Media row.
            var result=await _dbContext.GetListByQueryAsync<RoomFacilityModel>($@"Select R.ID,F.FacilityID,FacilityName,M.FileName,case when R.Id is null then 0 else 1 end as IsAvailable
                From FacilityMaster F
                LEFT JOIN RoomFacility R on R.FacilityID=F.FacilityID and R.IsDeleted=0 and R.RoomID={roomid}
                LEFT JOIN Media M on M.MediaID=F.MediaID
                Where F.ISDeleted=0");
            return Ok(result);
        }
    }
}
