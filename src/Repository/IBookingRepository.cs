/*
 * Declares the booking data contract: three asynchronous reads that return views of one booking,
 * looked up by its id, and one mail operation for an entity.
 */
using Galvelin.Shared.Models;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Galvelin.Server.Repository
{
    public interface IBookingRepository
    {
        public Task<BookingListViewModel> GetBookingDetails(int bookingId);
        public Task<List<BookingSummaryDetails>> GetBookingSummary(int bookingId);
        public Task<List<BookingDateViewModel>> GetStayDates(int bookingId);
        /// <summary>
        /// The transaction parameter is optional and defaults to null.
        /// </summary>
        public Task SentEntityOTPMail(int entityID, IDbTransaction tran = null);
    }
}
