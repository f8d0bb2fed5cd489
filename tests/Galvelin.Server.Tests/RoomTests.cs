/*
 * Tests of room administration and the lookup lists behind the room form. The main test saves a
 * room with two prices and two facilities in one request, reads it back through the admin and
 * public CMS endpoints, and then edits it. After the edit, price lines and facilities left out or
 * unticked must be soft-deleted. Finally it deletes the room and checks that it is gone from the
 * admin list, the CMS list and room search. Id 0 on the room or a price line tells the save
 * endpoint to insert.
 */
using Galvelin.Shared.Helpers;
using Galvelin.Shared.Tables;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using static Galvelin.Server.Tests.ApiFixture;

namespace Galvelin.Server.Tests
{
    [Collection("api")]
    public class RoomTests
    {
        private readonly ApiFixture _api;

        public RoomTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task RoomIsSavedEditedListedAndDeleted()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Client().GetAsync("api/Room/delete?id=0")).StatusCode);
            var client = _api.Client("Bookings");
            int mediaId = await _api.Db.SaveAsync(new Media { FileName = NewName() + ".png" });
            int wifi = await _api.Db.SaveAsync(new FacilityMaster { FacilityName = NewName(), MediaID = mediaId });
            int spa = await _api.Db.SaveAsync(new FacilityMaster { FacilityName = NewName(), MediaID = mediaId });
            string name = NewName();
            var room = new { RoomName = name, MediaID = mediaId, Availability = 4, Adults = 2, Children = 1, RoomID = 0 };
            // The room, its price lines and its facility ticks go in one request, and the
            // "Factilities" spelling matches the field the endpoint binds.
            await Post(client, "api/Room/save", new
            {
                Room = room,
                Prices = new[] { new { RoomPriceID = 0, MealTypeID = 1, Price = 90m }, new { RoomPriceID = 0, MealTypeID = 2, Price = 120m } },
                Factilities = new[] { new { FacilityID = wifi, IsAvailable = true }, new { FacilityID = spa, IsAvailable = true } }
            });

            var found = await Post(client, "api/Room/get-all", new { SearchString = name });
            Assert.Equal(1, found.GetProperty("totalCount").GetInt32());
            int roomId = found.GetProperty("data")[0].GetProperty("roomID").GetInt32();
            var saved = await Get(client, "api/Room/get?id=" + roomId);
            Assert.Equal(name, saved.GetProperty("room").GetProperty("roomName").GetString());
            // Sorting by price puts the 90 line first, so prices[0] is the line the edit keeps.
            var prices = saved.GetProperty("prices").EnumerateArray().OrderBy(p => p.GetProperty("price").GetDecimal()).ToList();
            Assert.Equal(2, prices.Count);
            var listed = (await Get(client, "api/CMS/get-rooms")).EnumerateArray().Single(r => r.GetProperty("roomID").GetInt32() == roomId);
            // The public room list shows this room at the 90 price, and it shows one image per
            // ticked facility.
            Assert.Equal(90, listed.GetProperty("price").GetInt32());
            Assert.Equal(2, listed.GetProperty("facilityImages").GetArrayLength());
            Assert.Equal(name, (await Get(client, "api/CMS/get-rooms-by-id?id=" + roomId)).GetProperty("roomName").GetString());

            // Edit: change the cheap price, drop the other, untick the spa.
            await Post(client, "api/Room/save", new
            {
                Room = room with { RoomID = roomId },
                Prices = new[] { new { RoomPriceID = prices[0].GetProperty("roomPriceID").GetInt32(), MealTypeID = 1, Price = 95m } },
                Factilities = new[] { new { FacilityID = wifi, IsAvailable = true }, new { FacilityID = spa, IsAvailable = false } }
            });
            // Only the kept line survives with IsDeleted = 0, now at 95. The 120 line that the
            // edit left out is marked deleted.
            Assert.Equal(95, (await _api.Db.GetListAsync<RoomPrice>($"RoomID={roomId} and IsDeleted=0")).Single().Price);
            Assert.Equal(wifi, (await _api.Db.GetListAsync<RoomFacility>($"RoomID={roomId} and IsDeleted=0")).Single().FacilityID);
            var facilities = await Get(client, "api/Room/get-room-facility?roomid=" + roomId);
            // The facility list still includes the unticked spa, but only wifi has isAvailable set
            // to true.
            var ticked = facilities.EnumerateArray().Where(f => f.GetProperty("isAvailable").GetBoolean()).Select(f => f.GetProperty("facilityID").GetInt32());
            Assert.Contains(wifi, ticked);
            Assert.DoesNotContain(spa, ticked);

            await Get(client, "api/Room/delete?id=" + roomId);
            Assert.Equal(0, (await Post(client, "api/Room/get-all", new { SearchString = name })).GetProperty("totalCount").GetInt32());
            Assert.DoesNotContain(name, (await Get(client, "api/CMS/get-rooms")).ToString());
            var search = await Post(client, "api/Booking/search-rooms", new { RoomID = roomId, CheckinDate = "2030-01-01", CheckoutDate = "2030-01-02", Rooms = 1, Adults = 1 });
            // A deleted room no longer appears in search, even when it is asked for by its id.
            Assert.Equal(0, search.GetProperty("rooms").GetArrayLength());
        }

        [Fact]
        public async Task RoomFormLookUps()
        {
            var client = _api.Client("Bookings");
            Assert.NotEqual(0, (await Get(client, "api/Room/get-bed-types")).GetArrayLength());
            Assert.NotEqual(0, (await Get(client, "api/Room/get-meal-types")).GetArrayLength());
            var pdv = await _api.Db.GetListAsync<TaxCategory>("TaxGroupID=@id", new { id = PDV.TaxGroupID });
            var taxes = (await Get(client, "api/Room/get-tax-categories")).EnumerateArray().Select(t => t.GetProperty("value").GetString());
            Assert.NotEmpty(pdv);
            // The form's tax options are the PDV group's category names, returned as "value"
            // strings in the same order as the database rows.
            Assert.Equal(pdv.Select(t => t.TaxCategoryName), taxes);
        }
    }
}
