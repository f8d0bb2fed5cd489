/*
 * Tests of the signed-in areas: customers viewing their own bookings, and the reception desk
 * listing, cancelling and checking in bookings. NewBooking creates a fresh room and customer and
 * books 2032-06-10 to 2032-06-12 through the fixture. Each test therefore works on its own
 * booking, found by that customer's unique e-mail address. The desk client uses the Bookings role.
 * Role checks confirm that customer and desk endpoints refuse each other's role and refuse
 * anonymous callers.
 */
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static Galvelin.Server.Tests.ApiFixture;

namespace Galvelin.Server.Tests
{
    [Collection("api")]
    public class DeskTests
    {
        private readonly ApiFixture _api;
        private readonly HttpClient _desk;

        public DeskTests(ApiFixture api)
        {
            _api = api;
            // xUnit creates a new instance of the class for every test, so each test gets its own
            // desk client over the shared server.
            _desk = api.Client("Bookings");
        }

        /// <summary>A two-night booking by a new customer; returns the customer's client, their e-mail and the booking id.</summary>
        private async Task<(HttpClient Customer, string Email, int BookingID, int RoomID)> NewBooking()
        {
            var (roomId, priceId) = await _api.NewRoom();
            string email = NewName() + "@example.com";
            int entityId = await _api.Db.SaveAsync(new EntityCustom { EntityTypeID = (int)EntityTypes.Customer, EmailAddress = email, Phone = "555" });
            var customer = _api.Client("Customer", entityId);
            return (customer, email, await _api.Book(customer, priceId, "2032-06-10", "2032-06-12"), roomId);
        }

        [Fact]
        public async Task CustomerSeesOwnBookingsOnly()
        {
            var (customer, _, bookingId, _) = await NewBooking();
            var details = await Get(customer, "api/customer/get-booking-details?id=" + bookingId);
            Assert.Equal(bookingId, details.GetProperty("details").GetProperty("bookingID").GetInt32());
            Assert.Equal(1, details.GetProperty("summary").GetArrayLength());
            // One summary line for the single room price, and two bookingDates entries, one per
            // night of the stay.
            Assert.Equal(2, details.GetProperty("bookingDates").GetArrayLength());

            var (other, _, _, _) = await NewBooking();
            var refused = await other.GetAsync("api/customer/get-booking-details?id=" + bookingId);
            // Another customer asking for this booking id gets 400, not the booking.
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

            var mine = await Post(customer, "api/customer/get-all-bookings", new { });
            Assert.Equal(bookingId, mine.GetProperty("data").EnumerateArray().Single().GetProperty("bookingID").GetInt32());
            int bookingNo = mine.GetProperty("data")[0].GetProperty("bookingNo").GetInt32();
            // Searching by the booking number finds the booking, while a text that matches nothing
            // gives a count of 0.
            Assert.Equal(1, (await Post(customer, "api/customer/get-all-bookings", new { SearchString = bookingNo.ToString() })).GetProperty("totalCount").GetInt32());
            Assert.Equal(0, (await Post(customer, "api/customer/get-all-bookings", new { SearchString = "x" })).GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task DeskListsFindsAndCancelsBookings()
        {
            var (_, email, bookingId, roomId) = await NewBooking();
            // 2032-06-11 is a night inside the stay, so the booking is listed. The next query uses
            // the check-out date 2032-06-12, which counts as no night and lists nothing.
            var list = await Post(_desk, "api/Receptionist/get-booking-list",
                new { SearchString = email, Date = "2032-06-11", BookingDate = DateTime.UtcNow.Date });
            Assert.Equal(bookingId, list.GetProperty("data").EnumerateArray().Single().GetProperty("bookingID").GetInt32());
            Assert.Equal(0, (await Post(_desk, "api/Receptionist/get-booking-list", new { SearchString = email, Date = "2032-06-12" }))
                .GetProperty("totalCount").GetInt32());

            var booking = await Get(_desk, "api/Receptionist/get?id=" + bookingId);
            Assert.Equal(email, booking.GetProperty("details").GetProperty("emailAddress").GetString());
            // The id of the second night's entry is a BookingRoom id, so cancel-single cancels
            // just that night.
            int night = booking.GetProperty("bookingDates")[1].GetProperty("id").GetInt32();
            await Get(_desk, "api/Receptionist/cancel-single?id=" + night);
            var cancelled = (await _api.Db.GetAsync<BookingRoom>(night));
            Assert.True(cancelled.IsCancelled);
            Assert.Equal(DateTime.UtcNow.Date, cancelled.CancelledOn);
            // With one of the two nights cancelled, the summary counts 1 night.
            Assert.Equal(1, (await Get(_desk, "api/Receptionist/get?id=" + bookingId)).GetProperty("summary")[0].GetProperty("nights").GetInt32());

            await Get(_desk, "api/Receptionist/cancel-booking?id=" + bookingId);
            Assert.Equal(0, (await Post(_desk, "api/Receptionist/get-booking-list", new { SearchString = email })).GetProperty("totalCount").GetInt32());
            // Cancelling the whole booking moves it from the active list to the cancelled list.
            Assert.Equal(1, (await Post(_desk, "api/Receptionist/get-cancelled-booking-list", new { SearchString = email })).GetProperty("totalCount").GetInt32());
            var search = await Post(_api.Client(), "api/Booking/search-rooms", new { RoomID = roomId, CheckinDate = "2032-06-10", CheckoutDate = "2032-06-12", Rooms = 1, Adults = 1 });
            // The cancelled booking no longer holds the room, so the full availability of 3 is
            // free again for those dates.
            Assert.Equal(3, search.GetProperty("rooms")[0].GetProperty("availability").GetInt32());
        }

        [Fact]
        public async Task CheckInStoresThePaymentOfCashOnArrival()
        {
            var (_, _, paidLater, _) = await NewBooking();
            var (_, _, prepaid, _) = await NewBooking();
            await Post(_desk, "api/Receptionist/checked-in", new { BookingID = paidLater, IsCOD = true, PaidAmount = 250m });
            await Post(_desk, "api/Receptionist/checked-in", new { BookingID = prepaid, IsCOD = false, PaidAmount = 250m });
            var cod = await _api.Db.GetAsync<Booking>(paidLater);
            var card = await _api.Db.GetAsync<Booking>(prepaid);
            Assert.True(cod.IsCheckedIn && card.IsCheckedIn);
            Assert.Equal(250m, cod.PaidAmount);
            // PaidAmount is stored only for cash on arrival. With IsCOD false the posted 250 is
            // ignored and 0 is kept, while both bookings are marked checked in.
            Assert.Equal(0m, card.PaidAmount);
        }

        [Fact]
        public async Task SignedInAreasNeedTheirRoles()
        {
            // No token gives 401, and a token with the wrong role gives 403, in both directions.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Client().GetAsync("api/Receptionist/get?id=1")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await _api.Client("Customer").GetAsync("api/Receptionist/get?id=1")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await _desk.PostAsJsonAsync("api/customer/get-all-bookings", new { })).StatusCode);
        }
    }
}
