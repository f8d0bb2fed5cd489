/*
 * Gives Bookings-role staff a bearer-authenticated API under api/Receptionist for viewing,
 * listing, cancelling and checking in bookings. Details come from IBookingRepository, while lists
 * and status changes run SQL through IDbContext. The active and cancelled lists share one joined
 * query and differ only in their where clause. Cancelling writes IsCancelled and CancelledOn on
 * BookingRoom rows, which decides whether a booking still shows in the active list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galvelin.CommonModel;
using Galvelin.EntityFramework;
using Galvelin.Server.Repository;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer", Roles = "Bookings")]
    public class ReceptionistController : ControllerBase
    {
        private readonly IDbContext _dbContext;
        private readonly IBookingRepository _booking;

        public ReceptionistController(IDbContext dbContext,IBookingRepository booking)
        {
            _dbContext = dbContext;
            _booking = booking;
        }

        /// <summary>
        /// Fills the view model from three sequential repository calls for the same booking id:
        /// details, summary and stay dates.
        /// </summary>
        [HttpGet("get")]
        public async Task<IActionResult> Get(int id)
        {
            BookingDetailViewModel result = new BookingDetailViewModel();
            result.Details= await _booking.GetBookingDetails(id);
            result.Summary = await _booking.GetBookingSummary(id);
            result.BookingDates = await _booking.GetStayDates(id);
            
            return Ok(result);
        }


        [HttpPost("get-booking-list")]
        public async Task<IActionResult> GetAll(BookingListPostModel searchData)
        {
            PagedListQueryModel pagedListQuery = searchData;
            // Joining BookingRoom gives one row per room, so Distinct collapses a multi-room
            // booking back to one list entry.
            pagedListQuery.Select = @"Select Distinct B.BookingID,BookingNo,Date,CheckIn,Checkout,E.EmailAddress,E.Phone 
                From Booking B
                JOIN viEntity E on E.EntityID=B.EntityID 
                JOIN BookingRoom R on R.BookingID=B.BookingID";
            // A booking stays listed while any of its rooms has IsCancelled=0. With two rooms and
            // one cancelled by cancel-single, it still shows once; it drops out when both are
            // cancelled.
            pagedListQuery.WhereCondition = @"B.IsDeleted=0 and R.IsCancelled=0";
            if(searchData.Date.HasValue)
                pagedListQuery.WhereCondition+=@" and R.BookingDate=@Date";
            if(searchData.BookingDate.HasValue)
                pagedListQuery.WhereCondition+=@" and B.Date=@BookingDate";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "BookingNo", "E.EmailAddress",
            "E.Phone" };
            // searchData is passed as param, so @Date and @BookingDate bind to its Date and
            // BookingDate values. Each of those filters is added only when its value is set.
            PagedList<BookingListViewModel> list =
                await _dbContext.GetPagedList<BookingListViewModel>(pagedListQuery,param:searchData);
            return Ok(list);
        }

        [HttpPost("get-cancelled-booking-list")]
        public async Task<IActionResult> GetCancelledBookings(BookingListPostModel searchData)
        {
            PagedListQueryModel pagedListQuery = searchData;
            pagedListQuery.Select = @"Select Distinct B.BookingID,BookingNo,Date,CheckIn,Checkout,E.EmailAddress,E.Phone 
                From Booking B
                JOIN viEntity E on E.EntityID=B.EntityID 
                JOIN BookingRoom R on R.BookingID=B.BookingID";
            // Cancelled bookings are picked by B.IsDeleted=1 alone, with no room filter, so their
            // rooms are joined whether cancelled or not.
            pagedListQuery.WhereCondition = @"B.IsDeleted=1";
            if(searchData.Date.HasValue)
                pagedListQuery.WhereCondition+=" and R.BookingDate=@Date";
            if(searchData.BookingDate.HasValue)
                pagedListQuery.WhereCondition+=" and B.Date=@BookingDate";
            pagedListQuery.SearchLikeColumnNames = new List<string> { "BookingNo", "E.EmailAddress",
            "E.Phone" };
            PagedList<BookingListViewModel> list =
                await _dbContext.GetPagedList<BookingListViewModel>(pagedListQuery,param:searchData);
            return Ok(list);
        }

         [HttpGet("cancel-booking")]
        public async Task<IActionResult> CancelBooking(int id)
        {
            // The booking is deleted first. Then every BookingRoom row of that booking is marked
            // cancelled, all with the same UTC time.
            await _dbContext.DeleteAsync<Shared.Tables.Booking>(id);
            await _dbContext.ExecuteAsync($@"Update BookingRoom Set IsCancelled=1,CancelledOn=@Date Where BookingID={id}",param:new{Date=DateTime.UtcNow});
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        [HttpGet("cancel-single")]
        public async Task<IActionResult> CancelSingle(int id)
        {
            // Marks only the BookingRoom row with this ID, leaving the booking and its other rooms
            // untouched.
            await _dbContext.UpdateAsync<BookingRoom>($@"IsCancelled=1,CancelledOn=@Date",$"ID={id}",param:new{Date=DateTime.UtcNow});
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }

        [HttpPost("checked-in")]
        public async Task<IActionResult> CheckedIn(BookingListViewModel data)
        {
            // When IsCOD is set, PaidAmount is also written, bound together with BookingID from
            // the posted data. Otherwise only the check-in flag is set.
            if (data.IsCOD)
            {
                await _dbContext.UpdateAsync<Booking>($"IsCheckedIn=1, PaidAmount=@PaidAmount", "BookingID=@BookingID", data);
            }
            else
            {
                await _dbContext.UpdateAsync<Booking>($"IsCheckedIn=1", $"BookingID={data.BookingID}");
            }
            return Ok(new Shared.Models.SuccessResponse(Shared.Models.SuccessResponseCodes.Success));
        }
    }
}
