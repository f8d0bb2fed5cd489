using System;
using System.Collections.Generic;

namespace Galvelin.Shared.Models
{
    public class RoomListModel
    {
        public int RoomID { get; set; }
        public string RoomName { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public int Price { get; set; }
        public List<string> FacilityImages { get; set; }
    }

    public class RoomFacilityModel
    {
        public int ID { get; set; }
        public int FacilityID { get; set; }
        public string FacilityName { get; set; }
        public string FileName { get; set; }
        public bool IsAvailable { get; set; }
    }

    public class ServiceModel
    {
        public int ServiceID { get; set; }
        public string ServiceName { get; set; }
        public string Description { get; set; }
    }

    public class OfferModel
    {
        public string OfferName { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
    }

    public class RestaurantListModel
    {
        public int RestaurantID { get; set; }
        public string RestaurantName { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public string WorkingHour { get; set; }
        public string ContactNo { get; set; }
        public string PdfFileName { get; set; }
    }

    public class HallListModel
    {
        public int HallID { get; set; }
        public string HallName { get; set; }
        public string HallDescription { get; set; }
        public string FileName { get; set; }
    }

    public class EventListModel
    {
        public int EventID { get; set; }
        public string EventName { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
    }

    public class GalleryListModel
    {
        public int ID { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class NewsListModel
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public DateTime? Date { get; set; }
        public string ReadMore { get; set; }
    }

    public class TestimonialListModel
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
    }

    public class FacilityListModel
    {
        public string FacilityName { get; set; }
        public string FileName { get; set; }
    }
}
