/*
 * Test helpers that host the real server in memory for the API tests and seed the rows they need.
 * Every test class in the "api" collection receives one shared ApiFixture, so they all hit the
 * same server and database. Client builds an HttpClient that is either anonymous or carries a
 * signed bearer token. Json, Post and Get fail the test on any non-success status and return the
 * parsed JSON body. NewRoom writes a priced room straight into the database, and Book then books
 * it through the two booking endpoints, in the same order a site visitor would call them.
 */
using Galvelin.EntityFramework;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Galvelin.Server.Tests
{
    /// <summary>The program as Program joins it, over the database and SMTP sink that stubs/start.sh starts.</summary>
    public class ApiFixture : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Resolved from the root service provider on each access, so tests read and write the same
        /// database the hosted server uses.
        /// </summary>
        public IDbContext Db => Services.GetRequiredService<IDbContext>();

        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so this yields "t" plus 10 of them
        /// (11 characters). That keeps names and e-mail addresses unique across tests that share
        /// one database.
        /// </summary>
        public static string NewName() => "t" + Guid.NewGuid().ToString("N")[..10];

        /// <summary>A client signed in as the entity with the role, like the sign-in service's tokens; none for a null role.</summary>
        public HttpClient Client(string role = null, int entityId = 1)
        {
            var client = CreateClient();
            if (role == null)
                return client;
            // The token is signed with the same Jwt:Key the server reads from its configuration,
            // so the server's bearer validation accepts it without any sign-in call.
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Services.GetRequiredService<IConfiguration>()["Jwt:Key"]));
            // The EntityID claim is sent as a string, and role is the claim the role checks in
            // these tests depend on. The one-hour expiry covers a full test run.
            var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Claims = new Dictionary<string, object> { ["EntityID"] = entityId.ToString(), ["role"] = role },
                Expires = DateTime.UtcNow.AddHours(1),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
            });
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        public static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            // The failure message carries the numeric status and the raw body, so a failing
            // endpoint shows the server's error text instead of only a false assertion.
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        public static async Task<JsonElement> Post(HttpClient client, string url, object body) => await Json(await client.PostAsJsonAsync(url, body));

        public static async Task<JsonElement> Get(HttpClient client, string url) => await Json(await client.GetAsync(url));

        /// <summary>A room of 3 with a 100 + 25% PDV room-only price and one facility.</summary>
        public async Task<(int RoomID, int RoomPriceID)> NewRoom()
        {
            int mediaId = await Db.SaveAsync(new Media { FileName = "room.png" });
            int roomId = await Db.SaveAsync(new Room { RoomName = NewName(), MediaID = mediaId, Availability = 3, Adults = 2, Children = 1 });
            // The 25% category is looked up by percentage, not by a fixed id, so the seeded id can
            // be anything. With Price 100, one room-night comes to 125 with tax.
            int taxId = await Db.GetByQueryAsync<int>("Select TaxCategoryID From TaxCategory Where TaxPercentage=25");
            int priceId = await Db.SaveAsync(new RoomPrice { RoomID = roomId, MealTypeID = 1, Price = 100, TaxCategoryID = taxId });
            int facilityId = await Db.SaveAsync(new FacilityMaster { FacilityName = NewName(), MediaID = mediaId });
            await Db.SaveAsync(new RoomFacility { RoomID = roomId, FacilityID = facilityId });
            return (roomId, priceId);
        }

        /// <summary>Books the room price for the nights from check-in as the signed-in customer; returns the booking id.</summary>
        public async Task<int> Book(HttpClient customer, int roomPriceId, string checkIn, string checkOut, int rooms = 1, int? promocodeId = null)
        {
            // The cart line the server returns is sent back unchanged as BookedRoom. Save-booking
            // therefore books exactly the price line and room count that the cart endpoint priced.
            var cart = await Post(customer, "api/Booking/get-cart-item-details", new { RoomPriceID = roomPriceId, Carted = rooms });
            var booking = await Post(customer, "api/Booking/save-booking", new
            {
                Booking = new { CheckIn = checkIn, CheckOut = checkOut, PromocodeID = promocodeId },
                BookedRoom = cart,
                Guests = new[] { new { Name = "Ann" } }
            });
            return booking.GetInt32();
        }
    }

    /// <summary>
    /// The collection binds every [Collection("api")] class to a single ApiFixture instance. xUnit
    /// runs the tests of one collection one after another, so they never race on the shared server.
    /// </summary>
    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
