/*
 * Serves bearer-authenticated CRUD endpoints for testimonials under api/Testimonial, open to the
 * Bookings or Restaurants role. Reads, saves and deletes are each a single IDbContext call, and
 * writes reply with a SuccessResponse carrying the Success code.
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
    public class TestimonialController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public TestimonialController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _dbContext.GetAsync<Shared.Tables.Testimonial>(id);
            

            return Ok(result);
        }


        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(PagedListPostModel searchData)
        {
            // Only testimonials with IsDeleted=0 are paged, and Title is the column named for the
            // search text. The select and the condition are fixed here.
            PagedListQueryModel pagedListQuery = searchData;
            pagedListQuery.Select = @"Select * From Testimonial";
            pagedListQuery.WhereCondition = @"IsDeleted=0";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "Title" };
            PagedList<Shared.Tables.Testimonial> list =
                await _dbContext.GetPagedList<Shared.Tables.Testimonial>(pagedListQuery);
            return Ok(list);
        }

        /// <summary>
        /// Passes the posted testimonial straight to SaveAsync and returns Success without reading
        /// a result.
        /// </summary>
        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.Testimonial testimonial)
        {
            await _dbContext.SaveAsync(testimonial);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        /// <summary>
        /// The id comes from the query string, and Success follows once DeleteAsync completes.
        /// </summary>
        [HttpGet("delete")]
        public async Task<IActionResult> Delete(int id)
        {
            await _dbContext.DeleteAsync<Shared.Tables.Testimonial>(id);
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }
    }
}
