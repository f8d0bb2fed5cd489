/*
 * Tests of the public booking flow: room search, cart pricing, promo codes, guest booking with an
 * e-mailed OTP, and OTP resending. Each test builds fresh rooms, codes and customers with unique
 * names, so it does not depend on rows left behind by other tests. Searches go out anonymously.
 * Customer bookings use a client signed in with the Customer role, and guest bookings identify the
 * visitor by e-mail plus OTP. Results are checked both through the API responses and by reading
 * rows back through the fixture's Db.
 */
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;
using static Galvelin.Server.Tests.ApiFixture;

namespace Galvelin.Server.Tests
{
    [Collection("api")]
    public class BookingTests
    {
        private readonly ApiFixture _api;

        public BookingTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// All searches use the fixed two-night stay 2031-03-01 to 2031-03-03 and return only the
        /// first room in the result. The tests filter by RoomID, so that first room is the one just
        /// created.
        /// </summary>
        private async Task<JsonElement> Search(int roomId, int adults, int childs, string promocode = null, int rooms = 1) =>
            (await Post(_api.Client(), "api/Booking/search-rooms", new
            {
                RoomID = roomId, CheckinDate = "2031-03-01", CheckoutDate = "2031-03-03", Rooms = rooms, Adults = adults, Childs = childs, Promocode = promocode
            })).GetProperty("rooms")[0];

        /// <summary>
        /// MaximumAllowed 1 lets the code be redeemed by a single booking. The start date is
        /// yesterday, so the code is active today, and the end date passed in decides whether it
        /// has expired.
        /// </summary>
        private async Task<string> NewPromocode(DateTime endDate)
        {
            string code = NewName();
            await _api.Db.SaveAsync(new Promocodes
            {
                Promocode = code, DiscountPercentage = 10, MaximumAllowed = 1, StartDate = DateTime.Today.AddDays(-1), EndDate = endDate, IsActive = true
            });
            return code;
        }

        [Fact]
        public async Task SearchPricesTheStayAndAllocatesRooms()
        {
            var (roomId, _) = await _api.NewRoom();
            // For 2 adults and 1 child, one room of capacity 2+1 is enough, so the line shows
            // rooms = 1. The promo code is passed so that offerPrice can be checked.
            var room = await Search(roomId, 2, 1, await NewPromocode(DateTime.Today.AddDays(30)));
            Assert.Equal(3, room.GetProperty("availability").GetInt32());
            Assert.Equal(1, room.GetProperty("factilities").EnumerateArray().Count(f => f.GetProperty("isAvailable").GetBoolean()));
            var line = room.GetProperty("roomDetails")[0];
            Assert.Equal(1, line.GetProperty("rooms").GetInt32());
            // Price is 125 (100 plus 25% tax) per night times 2 nights = 250. OfferPrice takes the
            // 10% promo off that: 250 − 25 = 225.
            Assert.Equal(250m, line.GetProperty("price").GetDecimal());
            Assert.Equal(225m, line.GetProperty("offerPrice").GetDecimal());

            // 3 adults and 2 children exceed one room's 2+1 capacity, so two rooms are allocated:
            // 2 rooms × 2 nights × 125 = 500.
            line = (await Search(roomId, 3, 2)).GetProperty("roomDetails")[0];
            Assert.Equal(2, line.GetProperty("rooms").GetInt32());
            Assert.Equal(500m, line.GetProperty("price").GetDecimal());

            // Every room of the kind, filled to the last bed.
            line = (await Search(roomId, 6, 0, rooms: 3)).GetProperty("roomDetails")[0];
            Assert.Equal(3, line.GetProperty("rooms").GetInt32());
        }

        [Fact]
        public async Task CartItemIsThePriceLineTimesTheRooms()
        {
            var (_, priceId) = await _api.NewRoom();
            var cart = await Post(_api.Client(), "api/Booking/get-cart-item-details", new { RoomPriceID = priceId, Carted = 2 });
            // The cart line keeps the single room-night price with tax (125) and multiplies only
            // netPrice and adults by Carted: 125 × 2 = 250, 2 adults × 2 = 4.
            Assert.Equal(125m, cart.GetProperty("price").GetDecimal());
            Assert.Equal(250m, cart.GetProperty("netPrice").GetDecimal());
            Assert.Equal(4, cart.GetProperty("adults").GetInt32());
            Assert.EndsWith("with Room only", cart.GetProperty("roomName").GetString());
        }

        [Fact]
        public async Task PromocodeHoldsWithinItsDatesAndUseLimit()
        {
            var client = _api.Client();
            string code = await NewPromocode(DateTime.Today.AddDays(30));
            var promo = await Get(client, "api/Booking/get-promocode-id?promocode=" + code);
            Assert.Equal(10m, promo.GetProperty("promocodeDiscountPercentage").GetDecimal());

            var (_, priceId) = await _api.NewRoom();
            int entityId = await _api.Db.SaveAsync(new EntityCustom { EntityTypeID = (int)EntityTypes.Customer, EmailAddress = NewName() + "@example.com" });
            await _api.Book(_api.Client("Customer", entityId), priceId, "2031-04-01", "2031-04-02", promocodeId: promo.GetProperty("promocodeID").GetInt32());
            // Once the single allowed use is taken by the booking above, the same code still
            // resolves but its discount drops to 0.
            Assert.Equal(0m, (await Get(client, "api/Booking/get-promocode-id?promocode=" + code)).GetProperty("promocodeDiscountPercentage").GetDecimal());

            string expired = await NewPromocode(DateTime.Today.AddDays(-1));
            // An expired code and a code that was never saved both answer with promocodeID 0, not
            // with an error status.
            Assert.Equal(0, (await Get(client, "api/Booking/get-promocode-id?promocode=" + expired)).GetProperty("promocodeID").GetInt32());
            Assert.Equal(0, (await Get(client, "api/Booking/get-promocode-id?promocode=" + NewName())).GetProperty("promocodeID").GetInt32());
        }

        [Fact]
        public async Task GuestBookingNeedsTheMailedOTP()
        {
            var client = _api.Client();
            var (roomId, priceId) = await _api.NewRoom();
            string email = NewName() + "@example.com";
            var cart = await Post(client, "api/Booking/get-cart-item-details", new { RoomPriceID = priceId, Carted = 2 });
            var booking = new { CheckIn = "2031-03-01", CheckOut = "2031-03-03" };
            // The first anonymous save with an unknown e-mail succeeds and returns -1 instead of a
            // booking id. After that, the same request without an OTP is refused with OTPRequired.
            Assert.Equal(-1, (await Post(client, "api/Booking/save-booking", new { Email = email, Booking = booking, BookedRoom = cart })).GetInt32());

            var noOtp = await client.PostAsJsonAsync("api/Booking/save-booking", new { Email = email, Booking = booking, BookedRoom = cart });
            Assert.Equal(HttpStatusCode.BadRequest, noOtp.StatusCode);
            Assert.Equal((int)ErrorResponseCodes.OTPRequired, (await noOtp.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
            var wrongOtp = await client.PostAsJsonAsync("api/Booking/save-booking", new { Email = email, OTP = "x", Booking = booking, BookedRoom = cart });
            Assert.Equal((int)ErrorResponseCodes.InvalidOTP, (await wrongOtp.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());

            // The test reads the OTP straight from the customer row stored under that e-mail
            // address, because it cannot read the mail the server sent.
            var entity = await _api.Db.GetAsync<EntityCustom>("EmailAddress=@email", new { email });
            int bookingId = (await Post(client, "api/Booking/save-booking", new
            {
                Email = email, OTP = entity.EntityOTP, Booking = booking, BookedRoom = cart, Guests = new[] { new { Name = "Ann" }, new { Name = "Bob" } }
            })).GetInt32();
            var saved = await _api.Db.GetAsync<Booking>(bookingId);
            Assert.Equal(entity.EntityID, saved.EntityID);
            // Booking numbers handed out by the server are expected to be above 10000.
            Assert.True(saved.BookingNo > 10000);
            // Two rows are expected here, which matches one BookingRoom row per night. DeskTests
            // likewise sees two bookingDates for a two-night stay.
            Assert.Equal(2, (await _api.Db.GetListAsync<BookingRoom>("BookingID=@bookingId", new { bookingId })).Count);
            Assert.Equal(2, (await _api.Db.GetListAsync<BookingGuest>("BookingID=@bookingId", new { bookingId })).Count);
            // The room has an availability of 3 and this booking takes 2 rooms on the same search
            // dates, so 1 room remains.
            Assert.Equal(1, (await Search(roomId, 1, 0)).GetProperty("availability").GetInt32());
            var again = await client.PostAsJsonAsync("api/Booking/save-booking", new { Email = email, Booking = booking, BookedRoom = cart });
            // After a successful booking, the used OTP no longer authorises a new request from
            // that e-mail address.
            Assert.Equal((int)ErrorResponseCodes.OTPRequired, (await again.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());

            var summary = await Get(client, "api/Booking/get-booking-summary?Id=" + bookingId);
            Assert.Equal(saved.BookingNo, summary.GetProperty("bookingNo").GetInt32());
            var line = summary.GetProperty("details").EnumerateArray().Single();
            Assert.Equal(2, line.GetProperty("nights").GetInt32());
            Assert.Equal(2, line.GetProperty("rooms").GetInt32());
            // Amount includes the tax: pre-tax 100 × 2 rooms × 2 nights = 400, plus 25% tax of
            // 100, gives 500.
            Assert.Equal(500m, line.GetProperty("amount").GetDecimal());
            Assert.Equal(100m, line.GetProperty("tax").GetDecimal());
        }

        [Fact]
        public async Task OTPIsResentToKnownAddressesOnly()
        {
            var client = _api.Client();
            string email = NewName() + "@example.com";
            int entityId = await _api.Db.SaveAsync(new EntityCustom { EntityTypeID = (int)EntityTypes.Customer, EmailAddress = email });
            Assert.Equal((int)SuccessResponseCodes.OTPSentSuccess, (await Post(client, "api/Booking/resent-otp", new { EmailAddress = email })).GetProperty("code").GetInt32());
            // A resend stores a fresh six-digit numeric OTP on the existing customer row.
            Assert.Matches("^[0-9]{6}$", (await _api.Db.GetAsync<EntityCustom>(entityId)).EntityOTP);

            var unknown = await client.PostAsJsonAsync("api/Booking/resent-otp", new { EmailAddress = NewName() + "@example.com" });
            Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
            // An address with no customer row gets a 400 response with CreateAccount, and no OTP
            // is sent.
            Assert.Equal((int)ErrorResponseCodes.CreateAccount, (await unknown.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
        }
    }
}
