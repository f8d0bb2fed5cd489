using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System.Collections.Generic;

namespace Galvelin.Server.Controllers.RequestBody
{
    public class RoomModel
    {
        public Room Room { get; set; }
        public List<RoomPrice> Prices { get; set; }
        public List<RoomFacilityModel> Factilities { get; set; }
    }
}
