using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;

namespace Galvelin.Shared.Models
{
    public class SearchRoomPostModel
    {
        public DateTime? CheckinDate { get; set; }
        public DateTime? CheckoutDate { get; set; }
        public int RoomID { get; set; }
        public int Rooms { get; set; }
        public int Adults { get; set; }
        public int Childs { get; set; }
        public string Promocode { get; set; }
    }

    public class ReservationModel
    {
        public List<RoomHeaderModel> Rooms { get; set; }
    }

    public class RoomHeaderModel
    {
        public int RoomID { get; set; }
        public string RoomName { get; set; }
        public string FileName { get; set; }
        public string BedTypeName { get; set; }
        /// <summary>Rooms of this kind still free for the dates.</summary>
        public int Availability { get; set; }
        public int Adults { get; set; }
        public int Children { get; set; }
        public string Description { get; set; }
        public List<RoomDetailsModel> RoomDetails { get; set; }
        public List<RoomFacilityModel> Factilities { get; set; }
    }

    /// <summary>One price line of a room for the searched stay.</summary>
    public class RoomDetailsModel
    {
        public int RoomID { get; set; }
        public int RoomPriceID { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal Price { get; set; }
        public decimal OfferPrice { get; set; }
        public string MealType { get; set; }
        public int MealID { get; set; }
        public int TaxCategoryID { get; set; }
        public decimal TaxPercentage { get; set; }
        public bool IncTax { get; set; }
        public int Days { get; set; }
        public int Rooms { get; set; }
        public int Adults { get; set; }
        public int Children { get; set; }
    }

    public class CartModel
    {
        public int RoomPriceID { get; set; }
        public int Carted { get; set; }
    }

    public class CartedItemViewModel
    {
        public int RoomPriceID { get; set; }
        public string RoomName { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
        public decimal NetPrice { get; set; }
        public int TaxCategoryID { get; set; }
        public decimal TaxPercentage { get; set; }
        public int Adults { get; set; }
        public int Childs { get; set; }
    }

    public class BookingPaymentScreenModel
    {
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string OTP { get; set; }
        public Booking Booking { get; set; }
        public CartedItemViewModel BookedRoom { get; set; }
        public List<BookingGuest> Guests { get; set; }
    }

    public class ResentOTPPostModel
    {
        public string EmailAddress { get; set; }
    }

    public class PromocodeDiscountModel
    {
        public int PromocodeID { get; set; }
        public decimal PromocodeDiscountPercentage { get; set; }
    }

    public class BookingSummaryModel
    {
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public int BookingNo { get; set; }
        public List<BookingSummaryDetails> Details { get; set; }
    }

    /// <summary>One booked room kind of a booking.</summary>
    public class BookingSummaryDetails
    {
        public string RoomName { get; set; }
        public int Rooms { get; set; }
        public int Nights { get; set; }
        public decimal Amount { get; set; }
        public decimal Tax { get; set; }
    }

    public class BookingDateViewModel
    {
        public int ID { get; set; }
        public DateTime BookingDate { get; set; }
        public string RoomName { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class BookingListViewModel
    {
        public int BookingID { get; set; }
        public int BookingNo { get; set; }
        public DateTime Date { get; set; }
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public int EntityID { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public bool IsCOD { get; set; }
        public bool IsCheckedIn { get; set; }
        public decimal PaidAmount { get; set; }
    }

    public class BookingDetailViewModel
    {
        public BookingListViewModel Details { get; set; }
        public List<BookingSummaryDetails> Summary { get; set; }
        public List<BookingDateViewModel> BookingDates { get; set; }
    }

    public class MyBooking
    {
        public int BookingID { get; set; }
        public int BookingNo { get; set; }
        public DateTime Date { get; set; }
    }
}
