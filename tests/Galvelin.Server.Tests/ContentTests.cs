/*
 * Tests of the content administration endpoints, contact messages, media upload and serving, role
 * checks, and default data seeding. One theory runs the same save, find, update, list and delete
 * round trip against each admin controller, passing in the JSON field names that controller uses.
 * Where a public CMS list exists, it also confirms that the item shows up there after saving and
 * disappears after deletion. The other tests check which role, or none, each endpoint accepts, and
 * that re-running the database initializer adds no duplicate rows.
 */
using Galvelin.Server.Repository;
using Galvelin.Shared.Tables;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static Galvelin.Server.Tests.ApiFixture;

namespace Galvelin.Server.Tests
{
    [Collection("api")]
    public class ContentTests
    {
        private readonly ApiFixture _api;

        public ContentTests(ApiFixture api)
        {
            _api = api;
        }

        [Theory]
        [InlineData("Hall", "hallName", "hallID", "get-hall")]
        [InlineData("Event", "eventName", "eventID", "get-Event")]
        [InlineData("Facility", "facilityName", "facilityID", "get-all-facilities")]
        [InlineData("Gallery", "galleryName", "id", "get-Gallery")]
        [InlineData("News", "title", "id", "get-news")]
        [InlineData("Offer", "offerName", "offerID", "get-offers")]
        [InlineData("Promocode", "promocode", "promocodeID", null)]
        [InlineData("Service", "serviceName", "serviceID", "get-services")]
        [InlineData("Testimonial", "title", "id", "get-testimonials")]
        [InlineData("restaurant", "restaurantName", "restaurantID", "get-restaurant")]
        public async Task AdminSaveUpdateListDelete(string controller, string nameField, string keyField, string publicList)
        {
            // All content controllers in the theory accept the Restaurants role here.
            var client = _api.Client("Restaurants");
            var url = $"api/{controller}/";
            // Checked first with an anonymous client: the endpoint must answer 401 before any item
            // is looked up, so id 0 is enough.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Client().GetAsync(url + "delete?id=0")).StatusCode);
            int mediaId = (await Post(client, "api/media/upload-image", new { FileName = "a.png", File = "aGk=" })).GetProperty("data").GetInt32();
            string name = NewName();
            // Both the controller's own name field and "title" are set so that either naming
            // works. For News and Testimonial the two keys are the same, and the indexer simply
            // overwrites the value instead of throwing on a duplicate key.
            var item = new Dictionary<string, object> { [nameField] = name, ["title"] = name, ["mediaID"] = mediaId };
            await Post(client, url + "save", item);

            var found = await Post(client, url + "get-all", new { SearchString = name });
            Assert.Equal(1, found.GetProperty("totalCount").GetInt32());
            // The key read back from the search result is set on the item, so the second save
            // updates that row rather than inserting a new one.
            item[keyField] = found.GetProperty("data")[0].GetProperty(keyField).GetInt32();
            item[nameField] = item["title"] = name += "x";
            await Post(client, url + "save", item);
            Assert.Equal(name, (await Get(client, $"{url}get?id={item[keyField]}")).GetProperty(nameField).GetString());
            // Still exactly one match after renaming, which shows the save updated the row in
            // place.
            Assert.Equal(1, (await Post(client, url + "get-all", new { SearchString = name })).GetProperty("totalCount").GetInt32());
            // Promocode has no public CMS list, so its row passes null and the public checks are
            // skipped.
            if (publicList != null)
                Assert.Contains(name, (await Get(client, "api/CMS/" + publicList)).ToString());

            await Get(client, $"{url}delete?id={item[keyField]}");
            Assert.Equal(0, (await Post(client, url + "get-all", new { SearchString = name })).GetProperty("totalCount").GetInt32());
            if (publicList != null)
                Assert.DoesNotContain(name, (await Get(client, "api/CMS/" + publicList)).ToString());
        }

        [Fact]
        public async Task ContactMessagesAreStoredAndListed()
        {
            var client = _api.Client("Bookings");
            string name = NewName();
            await Post(_api.Client(), "api/CMS/save-contact-us", new { FirstName = name, Message = "from the site" });
            // Anonymous visitors can post through the public CMS endpoint but cannot list
            // messages; listing needs a signed-in role.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Client().PostAsJsonAsync("api/contact-us/get-all", new { })).StatusCode);
            await Post(client, "api/contact-us/save", new { FirstName = name, Message = "from the desk" });

            var found = await Post(client, "api/contact-us/get-all", new { SearchString = name });
            // Both the site message and the desk message carry the same unique name, so the search
            // finds exactly 2.
            Assert.Equal(2, found.GetProperty("totalCount").GetInt32());
            // The test expects the desk-saved message to come second in the list order, and
            // expects its status to be 1.
            var saved = await Get(client, "api/contact-us/get?id=" + found.GetProperty("data")[1].GetProperty("id").GetInt32());
            Assert.Equal("from the desk", saved.GetProperty("message").GetString());
            Assert.Equal(1, saved.GetProperty("status").GetInt32());
        }

        [Fact]
        public async Task MediaIsStoredAndServed()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Client().PostAsJsonAsync("api/media/upload-image", new { })).StatusCode);
            var client = _api.Client("Customer");
            int id = (await Post(client, "api/media/upload-image", new { FileName = "photo.jpg", File = Convert.ToBase64String(new byte[] { 1, 2, 3 }) }))
                .GetProperty("data").GetInt32();
            string fileName = (await Get(client, "api/media/get?id=" + id)).GetProperty("data").GetString();
            Assert.EndsWith(".jpg", fileName);
            // The stored file name doubles as a site-relative path, and the bytes served there
            // match the uploaded ones exactly.
            Assert.Equal(new byte[] { 1, 2, 3 }, await client.GetByteArrayAsync("/" + fileName));
        }

        [Fact]
        public async Task RestaurantsNeedTheirRole()
        {
            var response = await _api.Client("Customer").PostAsJsonAsync("api/restaurant/get-all", new { });
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }

        [Fact]
        public async Task DefaultEntriesAreInsertedOnce()
        {
            var before = await _api.Db.GetListAsync<GalleryCategory>("1=1");
            using (var scope = _api.Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<IDatabaseInitializer>().InsertDefaultEntries();
            Assert.NotEmpty(before);
            Assert.Equal(before.Count, (await _api.Db.GetListAsync<GalleryCategory>("1=1")).Count);
            Assert.Equal(before.Count, (await Get(_api.Client("Restaurants"), "api/Gallery/get-gallery-categories")).GetArrayLength());
        }
    }
}
