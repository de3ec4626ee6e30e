/*
 * Holds the reporter's email address and user id. ToString prints each on its own line without
 * labels, and a null user id gives an empty line.
 */
using System.Text;

namespace DradeRia.Model.BugReports
{
    public class Sender
    {
        public Sender(string email, string? userId)
        {
            EmailAddress = email;
            UserId = userId;
        }

        public string EmailAddress { get; set; }
        public string UserId { get; set; }

        public override string ToString()
        {
            var report = new StringBuilder();
            report.AppendLine(EmailAddress);
            report.AppendLine(UserId);

            return report.ToString();
        }
    }
}
