using Microsoft.AspNetCore.Mvc;

namespace Galvelin.Server.Controllers
{
    public class BaseController : ControllerBase
    {
        /// <summary>The signed-in entity, from the token's EntityID claim.</summary>
        protected int CurrentEntityID => int.Parse(User.FindFirst("EntityID")?.Value ?? "0");
    }
}
