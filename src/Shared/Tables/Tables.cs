using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Galvelin.Shared.Tables
{
    public class Media
    {
        [Key] public int MediaID { get; set; }
        public string FileName { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class BedType
    {
        [Key] public int BedTypeID { get; set; }
        public string BedTypeName { get; set; }
    }

    public class MealType
    {
        [Key] public int MealTypeID { get; set; }
        public string Description { get; set; }
    }

    public class TaxCategory
    {
        [Key] public int TaxCategoryID { get; set; }
        public int TaxGroupID { get; set; }
        public string TaxCategoryName { get; set; }
        public decimal TaxPercentage { get; set; }
    }

    public class Room
    {
        [Key] public int RoomID { get; set; }
        public string RoomName { get; set; }
        public string Description { get; set; }
        public int BedTypeID { get; set; }
        public int MediaID { get; set; }
        /// <summary>Rooms of this kind.</summary>
        public int Availability { get; set; }
        /// <summary>Per room.</summary>
        public int Adults { get; set; }
        public int Children { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class RoomPrice
    {
        [Key] public int RoomPriceID { get; set; }
        public int RoomID { get; set; }
        public int MealTypeID { get; set; }
        public decimal Price { get; set; }
        public int TaxCategoryID { get; set; }
        public bool IncTax { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class FacilityMaster
    {
        [Key] public int FacilityID { get; set; }
        public string FacilityName { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class RoomFacility
    {
        [Key] public int ID { get; set; }
        public int RoomID { get; set; }
        public int FacilityID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Service
    {
        [Key] public int ServiceID { get; set; }
        public string ServiceName { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Offer
    {
        [Key] public int OfferID { get; set; }
        public string OfferName { get; set; }
        public string OfferDescription { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Restaurant
    {
        [Key] public int RestaurantID { get; set; }
        public string RestaurantName { get; set; }
        public string Description { get; set; }
        public int MediaID { get; set; }
        public string WorkingHour { get; set; }
        public string ContactNo { get; set; }
        public string PdfFileName { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Hall
    {
        [Key] public int HallID { get; set; }
        public string HallName { get; set; }
        public string HallDescription { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Event
    {
        [Key] public int EventID { get; set; }
        public string EventName { get; set; }
        public string Description { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class GalleryCategory
    {
        [Key] public int GalleryCategoryID { get; set; }
        public string Name { get; set; }
    }

    public class Gallery
    {
        [Key] public int ID { get; set; }
        public string GalleryName { get; set; }
        public string Title { get; set; }
        public int GalleryCategoryID { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class News
    {
        [Key] public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int MediaID { get; set; }
        public DateTime? Date { get; set; }
        public string ReadMore { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Testimonial
    {
        [Key] public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int MediaID { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class ContactUs
    {
        [Key] public int ID { get; set; }
        public string FirstName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public string Message { get; set; }
        public int Status { get; set; }
    }

    [Table("Promocode")]
    public class Promocodes
    {
        [Key] public int PromocodeID { get; set; }
        public string Promocode { get; set; }
        public decimal DiscountPercentage { get; set; }
        public int MaximumAllowed { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
    }

    [Table("Entity")]
    public class EntityCustom
    {
        [Key] public int EntityID { get; set; }
        public int EntityTypeID { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public bool IsEmailVerified { get; set; }
        public string EntityOTP { get; set; }
    }

    public class Booking
    {
        [Key] public int BookingID { get; set; }
        public int BookingNo { get; set; }
        public DateTime Date { get; set; }
        public int EntityID { get; set; }
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public int? PromocodeID { get; set; }
        /// <summary>Cash on arrival.</summary>
        public bool IsCOD { get; set; }
        public bool IsCheckedIn { get; set; }
        public decimal PaidAmount { get; set; }
        public bool IsDeleted { get; set; }
    }

    /// <summary>One row per booked night.</summary>
    public class BookingRoom
    {
        [Key] public int ID { get; set; }
        public int BookingID { get; set; }
        public DateTime BookingDate { get; set; }
        public int RoomPriceID { get; set; }
        public int Quantity { get; set; }
        public int Adults { get; set; }
        public int Childs { get; set; }
        public decimal Price { get; set; }
        public decimal NetPrice { get; set; }
        public int TaxCategoryID { get; set; }
        public decimal TaxPercentage { get; set; }
        public bool IsCancelled { get; set; }
        public DateTime? CancelledOn { get; set; }
    }

    public class BookingGuest
    {
        [Key] public int ID { get; set; }
        public int BookingID { get; set; }
        public string Name { get; set; }
    }
}
