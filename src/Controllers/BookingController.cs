/*
 * Handles the booking API: room search with availability, guest allocation and pricing, cart line
 * lookup, saving a booking, resending an OTP, promocode checks and booking summaries. SearchRooms
 * and CheckPromocode both use GetPromocodeID, which gives a zero discount when the code does not
 * qualify. For callers who are not signed in, SaveBooking works in two calls. The first call with
 * an unknown email registers the customer, mails an OTP and returns -1, and a later call with the
 * OTP saves the booking. Data goes through _dbContext queries, while OTP mail and summary details
 * come from the booking repository.
 */
using AutoMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Galvelin.EntityFramework;
using Galvelin.Server.Repository;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "Booking", so every action here sits under api/Booking.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class BookingController : BaseController
    {
        private readonly IDbContext _dbContext;
        private readonly IMapper _mapper;
        private readonly IBookingRepository _booking;

        public BookingController(IDbContext dbContext, IMapper mapper, IBookingRepository booking)
        {
            _dbContext = dbContext;
            _mapper = mapper;
            _booking = booking;
        }

        [HttpPost("search-rooms")]
        public async Task<IActionResult> SearchRooms(SearchRoomPostModel model)
        {
            // Stays 0 when no promocode is sent; an invalid code also gives 0 through
            // GetPromocodeID instead of an error.
            decimal discountPercentage=0;
            // Whole days between the dates; for example, check-in on the 1st and checkout on the
            // 4th gives 3. Both dates must have values or Value throws.
            int days = model.CheckoutDate.Value.Subtract(model.CheckinDate.Value).Days;
            if (!string.IsNullOrEmpty(model.Promocode))
            {
                //Check Promocode
                var promocodeModel = await GetPromocodeID(model.Promocode);
                discountPercentage = promocodeModel.PromocodeDiscountPercentage;
            }
            // Free units are Availability minus the highest booked count on any day in the range,
            // and BETWEEN includes the checkout day; Availability 5 with a peak of 3 booked gives
            // 2. A RoomID of 0 returns every non-deleted room.
            var res = new ReservationModel()
            {
                Rooms = await _dbContext.GetListByQueryAsync<RoomHeaderModel>($@"Select R.RoomID,RoomName,FileName,BedTypeName,Availability-ISNULL(BKD.Booked,0) as Availability,
                    Adults,Children,R.Description
                    From Room R
                    LEFT JOIN BedType BT ON BT.BedTypeID=R.BedTypeID
                    LEFT JOIN Media M ON M.MediaID=R.MediaID
					LEFT JOIN (
						Select RoomID,Max(Booked) Booked
						From viRoomBookCount
						Where BookingDate between @CheckinDate and @CheckoutDate
						Group By RoomID) as BKD on BKD.RoomID=R.RoomID
                    Where R.IsDeleted=0 and (@RoomID=0 or @RoomID=R.RoomID)", model)
            };
            #region Get Pax Allocation
            // Allocation and pricing only run if some room type has enough free units for the
            // requested room count; otherwise no room gets RoomDetails.
            if (res.Rooms.Where(s => s.Availability >= model.Rooms).Any())
            {
                int carted;
                int child;
                foreach (var room in res.Rooms)
                {
                    // Only room types whose free units can hold all requested adults get an
                    // allocation.
                    if (room.Availability * room.Adults >= model.Adults)//Extra Bed Process
                    {
                        // Finds the fewest units whose adult capacity covers the request, ending
                        // at Availability if none does earlier; with 2 adults per unit and 5
                        // adults requested, carted becomes 3.
                        for (carted = 1; carted < room.Availability; carted++)
                        {
                            if (carted * room.Adults >= model.Adults)
                                break;
                        }
                        // When children do not fit, extra units are added, and each extra unit
                        // counts its adult and child places for children. With 3 units of 1 child
                        // each and 5 children, extraChild is 2 and one more unit (3 places) is
                        // enough, so carted becomes 4.
                        if (carted * room.Children < model.Childs)
                        {
                            child = carted;
                            int extraChild = model.Childs - (carted * room.Children);
                            for (; carted < room.Availability; carted++)
                            {
                                if ((room.Adults + room.Children) * (carted - child) >= extraChild)
                                    break;
                            }
                        }
                        // Never offers fewer units than the caller asked for.
                        if (carted < model.Rooms)
                            carted = model.Rooms;
                        // OfferPrice is the net price less the discount percentage, rounded to 2
                        // places; a net price of 100 with 10 percent gives 90.00.
                        room.RoomDetails = await _dbContext.GetListByQueryAsync<RoomDetailsModel>($@"Select RoomID,RoomPriceID,{discountPercentage} as DiscountPercentage,NetPrice as Price,Round(Cast(NetPrice-(NetPrice*{discountPercentage}/100)as decimal(18,2)),2) as OfferPrice,
                            MealType,MealTypeID as MealID,TaxCategoryID,TaxPercentage,IncTax
                            from viRoomPrice
                            Where RoomID={room.RoomID}");
                        // Turns per-unit nightly figures into totals for the stay; a price of 100
                        // for 2 units over 3 nights becomes 600.
                        foreach (var rd in room.RoomDetails)
                        {
                            rd.Days = days;
                            rd.Rooms = carted;
                            rd.Adults = room.Adults * carted;
                            rd.Children = room.Children * carted;
                            rd.Price = rd.Price * carted * rd.Days;
                            rd.OfferPrice = rd.OfferPrice * carted * rd.Days;
                        }
                    }
                }
            }
            #endregion
            // Runs for every returned room, allocated or not. It lists every facility and marks
            // IsAvailable 1 only where this room has a non-deleted link to it.
            foreach (var room in res.Rooms)
            {
                room.Factilities = await _dbContext.GetListByQueryAsync<RoomFacilityModel>($@"Select R.ID,F.FacilityID,FacilityName,M.FileName,case when R.Id is null then 0 else 1 end as IsAvailable
                                                                                            From FacilityMaster F
                                                                                            LEFT JOIN RoomFacility R on R.FacilityID=F.FacilityID and R.IsDeleted=0 and R.RoomID={room.RoomID}
                                                                                            LEFT JOIN Media M on M.MediaID=F.MediaID");
            }
            return Ok(res);
        }
        [HttpPost("get-cart-item-details")]
        public async Task<IActionResult> GetCartItemDetails(CartModel cartItem)
        {
            // Returns one price row, with quantity, net price and guest counts multiplied by the
            // carted count.
            var res = await _dbContext.GetByQueryAsync<CartedItemViewModel>($@"Select RoomPriceID,RoomName+ ' with ' + MealType as RoomName,NetPrice as Price,{cartItem.Carted} as Quantity,NetPrice*{cartItem.Carted} as NetPrice,
                                                                                    TaxCategoryID,TaxPercentage, Adults*{cartItem.Carted} as Adults,Children*{cartItem.Carted} as Childs
                                                                                    From viRoomPrice P
                                                                                    LEFT JOIN Room R ON R.RoomID=P.RoomID
                                                                                    Where R.IsDeleted=0 and RoomPriceID ={cartItem.RoomPriceID}");
            return Ok(res);
        }
        [HttpPost("save-booking")]
        public async Task<IActionResult> SaveBooking(BookingPaymentScreenModel model)
        {

            if (!User.Identity.IsAuthenticated)
            {
                //Check if its already register or not
                var entity = await _dbContext.GetAsync<EntityCustom>("EmailAddress=@Email", model);
                // Unknown email: the customer entity is created and mailed an OTP, and -1 tells
                // the client to send the request again with the OTP. No booking is saved on this
                // call.
                if (entity == null)//not registered, require to register/send OTP
                {
                    entity = new EntityCustom()
                    {
                        EntityTypeID = (int)EntityTypes.Customer,
                        EmailAddress = model.Email,
                        Phone = model.Mobile
                    };
                    model.Booking.EntityID = await _dbContext.SaveMasterAsync(entity);
                    await _booking.SentEntityOTPMail(model.Booking.EntityID);
                    return Ok(-1);
                }
                else
                {
                    // A known email without a signed-in user must send the matching OTP before
                    // booking.
                    if (string.IsNullOrEmpty(model.OTP))
                        return BadRequest(new ErrorResponse(ErrorResponseCodes.OTPRequired));
                    if (model.OTP != entity.EntityOTP)
                        return BadRequest(new ErrorResponse(ErrorResponseCodes.InvalidOTP));
                    // The first successful OTP match also marks the email as verified.
                    if (!entity.IsEmailVerified)
                    {
                        entity.IsEmailVerified = true;
                        await _dbContext.SaveAsync(entity);
                    }
                    model.Booking.EntityID = entity.EntityID;
                }
            }
            else
                model.Booking.EntityID = CurrentEntityID;

            model.Booking.Date = DateTime.UtcNow.Date;
            //Generate Booking No
            model.Booking.BookingNo = await _dbContext.GetByQueryAsync<int>("Select ISNULL(Max(BookingNo),10000)+1 From Booking");
            // The header is saved first because its new ID keys the room and guest rows below.
            model.Booking.BookingID = await _dbContext.SaveMasterAsync(model.Booking);
            var bookedItems = new List<BookingRoom>();
            // One room row per night, check-in inclusive and checkout exclusive; the 1st to the
            // 4th gives 3 rows.
            for (DateTime day = model.Booking.CheckIn.Value; day < model.Booking.CheckOut.Value; day = day.AddDays(1))
            {                
                var room = _mapper.Map<BookingRoom>(model.BookedRoom);
                room.BookingDate = day;
                bookedItems.Add(room);
            }

            // deleteExisting replaces any child rows already stored under this booking ID with the
            // new set.
            await _dbContext.SaveSubItemListAsync(bookedItems,"BookingID", model.Booking.BookingID, deleteExisting:true);
            await _dbContext.SaveSubItemListAsync(model.Guests, "BookingID", model.Booking.BookingID, deleteExisting: true);

            return Ok(model.Booking.BookingID);
        }
        [HttpPost("resent-otp")]
        public async Task<IActionResult> ResentOTP(ResentOTPPostModel model)
        {
            // Looks the customer up by email; an unknown email returns the CreateAccount error
            // instead of sending mail.
            var res = await _dbContext.GetAsync<EntityCustom>("EmailAddress=@EmailAddress", model);
            if (res != null)
            {
                await _booking.SentEntityOTPMail(res.EntityID);
                return Ok(new SuccessResponse(SuccessResponseCodes.OTPSentSuccess));
            }
            return BadRequest(new ErrorResponse(ErrorResponseCodes.CreateAccount));
        }
        [HttpGet("get-promocode-id")]
        public async Task<IActionResult> CheckPromocode(string promocode)
        {
            var res = await GetPromocodeID(promocode);
            return Ok(res);
        }
        private async Task<PromocodeDiscountModel> GetPromocodeID(string promocode)
        {
            // The code qualifies only if it is active, not deleted, inside its start and end
            // dates, and used by fewer bookings than MaximumAllowed, counted through the join on
            // Booking.
            var res = await _dbContext.GetByQueryAsync<PromocodeDiscountModel>($@"Select P.PromocodeID,P.DiscountPercentage as  PromocodeDiscountPercentage
                                                                             from Promocode P
                                                                             LEFT JOIN Booking B ON B.PromocodeID=P.PromocodeID
                                                                             Where Promocode=@Promocode AND P.IsActive=1 AND P.IsDeleted=0 AND P.StartDate<=GETDATE() AND P.EndDate>=GETDATE() 
                                                                             GROUP BY P.PromocodeID,MaximumAllowed,P.DiscountPercentage
                                                                             Having Count(B.PromocodeID)<P.MaximumAllowed", new { Promocode = promocode });
            // A code that fails any check gives a model with 0 percent and a default PromocodeID
            // instead of null.
            if (res == null)
                res = new PromocodeDiscountModel() {  PromocodeDiscountPercentage = 0 };
            return res;
        }
        [HttpGet("get-booking-summary")]
        public async Task<IActionResult> GetBookingSummary(int Id)
        {
            var res = await _dbContext.GetByQueryAsync<BookingSummaryModel>($@"Select Checkin,Checkout,BookingNo
                From Booking 
                Where BookingID={Id}");
            // An ID with no booking row returns BadData.
            if (res == null)
                return BadRequest(new ErrorResponse(ErrorResponseCodes.BadData));
            // The per-item details come from the booking repository and are added to the header
            // fields read above.
            res.Details = await _booking.GetBookingSummary(Id);
            return Ok(res);
        }
    }
}
