using Microsoft.Extensions.Configuration;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Galvelin.Shared.Helpers.Implementation
{
    /// <summary>Sends mail by SMTP to the host and port of the "Smtp" settings.</summary>
    public class SmtpMailSender : IMailSender
    {
        private readonly IConfiguration _configuration;

        public SmtpMailSender(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task SendMailAsync(string to, string subject, string body)
        {
            using var client = new SmtpClient(_configuration["Smtp:Host"], _configuration.GetValue<int>("Smtp:Port"));
            await client.SendMailAsync(new MailMessage(_configuration["Smtp:From"], to, subject, body));
        }
    }
}
