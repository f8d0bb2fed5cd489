/*
 * Gives users in the Bookings or Restaurants roles access to stored contact-us messages: one by
 * id, a paged search, and a save that stamps the record with Status 1. Request models go straight
 * to IDbContext with no other processing.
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
    [Route("api/contact-us")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings,Restaurants")]
    public class ContactUsController : ControllerBase
    {
        private readonly IDbContext _dbContext;

        public ContactUsController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }
        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            Shared.Tables.ContactUs res = await _dbContext.GetAsync<Shared.Tables.ContactUs>(id);
            return Ok(res);
        }
        [HttpPost("get-all")]
        public async Task<IActionResult> GetAll(CommonModel.PagedListPostModel searchData)
        {

            // The posted paging model is used as the query model. Only the select text and the
            // search columns are set here.
            CommonModel.PagedListQueryModel srch = searchData;
            srch.Select = "Select * From ContactUs";
            // The search text is matched against FirstName only.
            srch.SearchLikeColumnNames = new List<string>
            {
               "FirstName"
            };

            var res = await _dbContext.GetPagedList<Shared.Tables.ContactUs>(srch);
            return Ok(res);
        }
        [HttpPost("save")]
        public async Task<ActionResult> Post(Shared.Tables.ContactUs contact)
        {
            // Status is forced to 1 before saving, whatever value the client sent.
            contact.Status = 1;
            await _dbContext.SaveAsync(contact);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }
    }
}
