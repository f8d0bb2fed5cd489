/*
 * Lets a signed-in Customer see their own bookings: a paged list, and the full details of one
 * booking. Ownership rests on CurrentEntityID from BaseController. The list filter and the detail
 * check both compare against it. The booking repository supplies the details, summary and stay
 * dates, and the list comes from IDbContext.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Server.Repository;
using Galvelin.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/customer")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Customer")]
    public class CustomerController : BaseController
    {
        private readonly IDbContext _dbContext;
        private readonly IBookingRepository _booking;

        public CustomerController(IDbContext dbContext,IBookingRepository booking)
        {
            _dbContext = dbContext;
            _booking = booking;            
        }


        [HttpGet("get-booking-details")]
        public async Task<IActionResult> GetBookingDetails(int id)
        {
            BookingDetailViewModel res = new BookingDetailViewModel
            {
                Details = await _booking.GetBookingDetails(id)
            };
            // The ownership check runs before the summary and stay dates are loaded, so nothing
            // more is fetched for another entity's booking. A missing booking and a foreign one
            // get the same BadData response, so the two cases cannot be told apart.
            if (res.Details == null || res.Details.EntityID != CurrentEntityID)
            {
                return BadRequest(new ErrorResponse(ErrorResponseCodes.BadData, ""));
            }

            // Summary and stay dates are loaded one after the other, each keyed by the same
            // booking id.
            res.Summary = await _booking.GetBookingSummary(id);
            res.BookingDates = await _booking.GetStayDates(id);
            return Ok(res);
        }


        [HttpPost("get-all-bookings")]
        public async Task<IActionResult> GetAllBookings(PagedListPostModel searchData)
        {

            CommonModel.PagedListQueryModel srch = searchData;
            srch.Select = "Select BookingNo,BookingID,Date From Booking";
            // The filter is assigned here, not taken from the request. It limits the page to this
            // customer's undeleted bookings, e.g. "EntityID=42 and IsDeleted=0".
            srch.WhereCondition = $"EntityID={CurrentEntityID} and IsDeleted=0";
            srch.SearchLikeColumnNames = new List<string>
            {
               "BookingNo"
            };

            // Rows map onto MyBooking and carry only BookingNo, BookingID and Date.
            var res = await _dbContext.GetPagedList<MyBooking>(srch);
            return Ok(res);
        }

    }
}
