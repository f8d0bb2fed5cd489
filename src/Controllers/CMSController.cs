/*
 * Serves read-only content lists for rooms, services, offers, restaurants, halls, events, the
 * gallery, news, testimonials and facilities, plus one action that stores a contact-us submission.
 * Every read action sends hand-written SQL through the injected IDbContext and returns the mapped
 * result with Ok. Most of the queries keep only rows with IsDeleted=0 and take an image FileName
 * from Media through a left join. Unlike the other controllers here, this one carries no Authorize
 * attribute.
 */
using Microsoft.AspNetCore.Mvc;
using Galvelin.EntityFramework;
using Galvelin.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvelin.Server.Controllers
{
    /// <summary>
    /// The [controller] token becomes "CMS", so the routes read api/CMS/get-rooms, api/CMS/get-news
    /// and so on.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class CMSController : ControllerBase
    {
        /// <summary>
        /// Supplied through the constructor by dependency injection and used by every action.
        /// </summary>
        private readonly IDbContext _dbContext;

        public CMSController(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("get-rooms")]
        public async Task<IActionResult> GetRooms()
        {

            // Price is the lowest RoomPrice per room that is not marked deleted. For example, live
            // prices of 120 and 95 plus a deleted price of 80 give 95. A room with no live price
            // still appears, with a NULL Price, because of the left join. Only Room.IsDeleted is
            // checked here, so a room without a media row is still returned. Rooms are sorted by
            // Availability descending, then by that lowest price.
            List<RoomListModel> res = await _dbContext.GetListByQueryAsync<RoomListModel>($@"Select R.RoomID,RoomName,Description,FileName,Cast(Price as int)as Price
                From Room R
                LEFT JOIN Media M on M.MediaID=R.MediaID
                LEFT JOIN (Select RoomID,Min(Price) as Price from RoomPrice Where IsDeleted=0 Group By RoomID) P on P.RoomID=R.RoomID
                Where R.IsDeleted=0
                Order by R.Availability Desc,Price Asc");
            // Skips the facility lookup when the query returns no list.
            if (res != null)
            {
                // Each room is filled in turn with an awaited query, so one call makes one query
                // plus one more per room.
                foreach (var item in res)
                {
                    // The inner joins drop facilities that have no FacilityMaster or Media row.
                    // Both the room-facility link and the facility itself must be undeleted.
                    List<string> facility = await _dbContext.GetListByQueryAsync<string>($@"Select FileName
                        From RoomFacility R
                        JOIN FacilityMaster F on F.FacilityID=R.FacilityID
                        JOIN Media M on M.MediaID=F.MediaID
                        Where R.RoomID={item.RoomID} and F.IsDeleted=0 and R.IsDeleted=0");
                    item.FacilityImages = facility;
                }
            }

            return Ok(res);
        }

        [HttpGet("get-rooms-by-id")]
        public async Task<IActionResult> GetRoomsByID(int id)
        {

            // Returns only the basic room fields. Unlike GetRooms, it fills in no Price and no
            // FacilityImages. The id comes from the query string.
            RoomListModel res = await _dbContext.GetByQueryAsync<RoomListModel>($@"Select R.RoomID,RoomName,Description,FileName
                From Room R
                LEFT JOIN Media M on M.MediaID=R.MediaID
               Where R.IsDeleted=0 and R.RoomID={id}");

            return Ok(res);
        }

        [HttpGet("get-services")]
        public async Task<IActionResult> GetServices()
        {
            // Services have no image, so there is no Media join.
            List<ServiceModel> res = await _dbContext.GetListByQueryAsync<ServiceModel>($@"select ServiceID,ServiceName,Description
                From Service
                Where IsDeleted=0 ");

            return Ok(res);
        }

        [HttpGet("get-offers")]
        public async Task<IActionResult> GetOffers()
        {

            // M.IsDeleted=0 sits in the WHERE clause, so an offer with no matching media row has
            // NULL there and is dropped. The left join therefore acts like an inner join. The same
            // applies to every query below that filters on M.
            List<OfferModel> res = await _dbContext.GetListByQueryAsync<OfferModel>($@"Select OfferName,OfferDescription as Description,FileName
                From Offer O
                LEFT JOIN Media M on M.MediaID=O.MediaID
                Where O.IsDeleted=0 and M.IsDeleted=0;");

            return Ok(res);
        }

        [HttpGet("get-restaurant")]
        public async Task<IActionResult> GetRestaurants()
        {

            // Adds the working hours, contact number and PDF file name to the usual name,
            // description and image.
            List<RestaurantListModel> res = await _dbContext.GetListByQueryAsync<RestaurantListModel>($@"select R.RestaurantID,RestaurantName,Description,FileName,WorkingHour,ContactNo,PdfFileName
                                                                 From Restaurant R
                                                                 LEFT JOIN Media M on M.MediaID=R.MediaID
                                                                 Where R.IsDeleted=0 and M.IsDeleted=0;");

            return Ok(res);
        }


        [HttpGet("get-hall")]
        public async Task<IActionResult> GetHalls()
        {
            List<HallListModel> res = await _dbContext.GetListByQueryAsync<HallListModel>($@"select H.HallID, HallName, HallDescription, FileName 
                                                                           From Hall H
                                                                           LEFT JOIN Media M on M.MediaID = H.MediaID
                                                                           Where H.IsDeleted = 0 and M.IsDeleted = 0;");

            return Ok(res);
        }

        [HttpGet("get-Event")]
        public async Task<IActionResult> GetEvents()
        {
            List<EventListModel> res = await _dbContext.GetListByQueryAsync<EventListModel>($@"select E.EventID,EventName,Description,FileName 
                                                                              From Event E
                                                                              LEFT JOIN Media M on M.MediaID=E.MediaID
                                                                              Where E.IsDeleted=0 and M.IsDeleted=0;");
            return Ok(res);
        }

        [HttpGet("get-Gallery")]
        public async Task<IActionResult> GetGallery()
        {
            // The category Name comes from GalleryCategory through a left join, so a gallery row
            // with no category keeps a NULL Name. ID is the gallery row's own key.
            List<GalleryListModel> res = await _dbContext.GetListByQueryAsync<GalleryListModel>($@"select G.ID,FileName,Name,Title
                                                                            From gallery G
                                                                            left join GalleryCategory C on C.GalleryCategoryID=G.GalleryCategoryID
                                                                            LEFT JOIN Media M on M.MediaID=G.MediaID
                                                                            Where G.IsDeleted=0 and M.IsDeleted=0;");
            return Ok(res);
        }

        [HttpGet("get-news")]
        public async Task<IActionResult> GetNews()
        {
            // News rows also carry their Date and ReadMore columns, with no ordering applied.
            List<NewsListModel> res = await _dbContext.GetListByQueryAsync<NewsListModel>($@"select N.ID,Title,Description,FileName,Date,ReadMore
                                                                                From News N
                                                                                LEFT JOIN Media M on M.MediaID=N.MediaID
                                                                                Where N.IsDeleted=0 and M.IsDeleted=0;");
            return Ok(res);
        }
        [HttpGet("get-testimonials")]
        public async Task<IActionResult> GetTestimonials()
        {
            List<TestimonialListModel> res = await _dbContext.GetListByQueryAsync<TestimonialListModel>($@"select T.ID, Title, Description, FileName 
                                                                            From Testimonial T
                                                                            LEFT JOIN Media M on M.MediaID = T.MediaID
                                                                            Where T.IsDeleted = 0 and M.IsDeleted = 0;");
            return Ok(res);
        }
        [HttpPost("save-contact-us")]
        public async Task<IActionResult> SaveContactUs(Shared.Tables.ContactUs model)
        {
            // Saves the posted record as it arrives. Unlike the save in ContactUsController, it
            // does not set Status first.
            await _dbContext.SaveAsync(model);
            return Ok(new SuccessResponse(SuccessResponseCodes.Success, ""));
        }

        [HttpGet("get-all-facilities")]
        public async Task<IActionResult> GetAllFacilities()
        {
            // Lists every live facility with its icon, the same images GetRooms attaches per room.
            // Facilities with a deleted or missing media row are left out.
            List<FacilityListModel> res = await _dbContext.GetListByQueryAsync<FacilityListModel>($@"Select FacilityName,FileName
                                                                                    From Facilitymaster F
                                                                                    Left Join Media M on M.MediaID = F.MediaID
                                                                                    where F.IsDeleted = 0 and M.IsDeleted = 0");
            return Ok(res);
        }
    }
}
