using Galvelin.EntityFramework;
using Galvelin.Shared.Helpers;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Galvelin.Server.Repository
{
    public class BookingRepository : IBookingRepository
    {
        private readonly IDbContext _dbContext;
        private readonly IMailSender _mail;

        public BookingRepository(IDbContext dbContext, IMailSender mail)
        {
            _dbContext = dbContext;
            _mail = mail;
        }

        public Task<BookingListViewModel> GetBookingDetails(int bookingId) =>
            _dbContext.GetByQueryAsync<BookingListViewModel>(@"Select B.BookingID,BookingNo,Date,CheckIn,CheckOut,B.EntityID,E.EmailAddress,E.Phone,IsCOD,IsCheckedIn,PaidAmount
                From Booking B
                JOIN viEntity E on E.EntityID=B.EntityID
                Where B.BookingID=@bookingId", new { bookingId });

        /// <summary>One line per booked room kind; cancelled nights left out; NetPrice holds the tax.</summary>
        public Task<List<BookingSummaryDetails>> GetBookingSummary(int bookingId) =>
            _dbContext.GetListByQueryAsync<BookingSummaryDetails>(@"Select R.RoomName + ' with ' + M.Description as RoomName,Max(BR.Quantity) as Rooms,Count(*) as Nights,
                Sum(BR.NetPrice) as Amount,Round(Sum(BR.NetPrice*BR.TaxPercentage/(100+BR.TaxPercentage)),2) as Tax
                From BookingRoom BR
                JOIN RoomPrice P on P.RoomPriceID=BR.RoomPriceID
                JOIN Room R on R.RoomID=P.RoomID
                LEFT JOIN MealType M on M.MealTypeID=P.MealTypeID
                Where BR.BookingID=@bookingId and BR.IsCancelled=0
                Group By R.RoomName,M.Description", new { bookingId });

        public Task<List<BookingDateViewModel>> GetStayDates(int bookingId) =>
            _dbContext.GetListByQueryAsync<BookingDateViewModel>(@"Select BR.ID,BR.BookingDate,R.RoomName,BR.IsCancelled
                From BookingRoom BR
                JOIN RoomPrice P on P.RoomPriceID=BR.RoomPriceID
                JOIN Room R on R.RoomID=P.RoomID
                Where BR.BookingID=@bookingId
                Order By BR.BookingDate", new { bookingId });

        public async Task SentEntityOTPMail(int entityID, IDbTransaction tran = null)
        {
            string otp = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            await _dbContext.ExecuteAsync("Update Entity Set EntityOTP=@otp Where EntityID=@entityID", new { otp, entityID }, tran);
            var entity = await _dbContext.GetAsync<EntityCustom>(entityID);
            await _mail.SendMailAsync(entity.EmailAddress, "Your booking OTP", $"Your OTP is {otp}");
        }
    }
}
