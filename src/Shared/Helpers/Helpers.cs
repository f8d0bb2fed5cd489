using System.Threading.Tasks;

namespace Galvelin.Shared.Helpers
{
    /// <summary>The tax whose categories the room prices use.</summary>
    public static class PDV
    {
        public const int TaxGroupID = 1;
    }

    public interface IMailSender
    {
        Task SendMailAsync(string to, string subject, string body);
    }
}
