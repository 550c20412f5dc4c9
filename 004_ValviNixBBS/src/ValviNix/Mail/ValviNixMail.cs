/*
 * Collects message settings in properties and recipients in one MailMessage, then Send fills in
 * sender, subject, body and UTF-8 encodings, splits host and port from MailDomain and sends
 * through SmtpClient, turning any exception into false.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace ValviNix.Mail
{
	/// <summary>
	/// 通过 SMTP 发送邮件
	/// </summary>
	public class ValviNixMail
	{
		private MailMessage message = new MailMessage();

		/// <summary>
		/// SMTP 服务器，"主机" 或 "主机:端口"（默认端口 25）
		/// </summary>
		public string MailDomain { get; set; }
		public string MailServerUserName { get; set; }
		public string MailServerPassWord { get; set; }
		public string From { get; set; }
		public string FromName { get; set; }
		/// <summary>
		/// 收件人的显示名称（对之后 AddRecipient 的地址有效）
		/// </summary>
		public string RecipientName { get; set; }
		public bool Html { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }

		public void AddRecipient(string email)
		{
			// RecipientName is read when the address is added, so set it before each AddRecipient
			// whose display name should differ.
			message.To.Add(new MailAddress(email, RecipientName ?? "", Encoding.UTF8));
		}

		/// <summary>
		/// 发送，失败时返回 false
		/// </summary>
		public bool Send()
		{
			try
			{
				string host = (MailDomain ?? "").Trim();
				int port = 25;
				// The last colon splits off the port: "mail.local:587" gives host mail.local and
				// port 587; a colon at index 0 is not split, and a non-numeric port throws, so
				// Send returns false.
				int i = host.LastIndexOf(':');
				if (i > 0)
				{
					port = int.Parse(host.Substring(i + 1));
					host = host.Substring(0, i);
				}
				message.From = new MailAddress(From, FromName ?? "", Encoding.UTF8);
				message.Subject = Subject ?? "";
				message.SubjectEncoding = Encoding.UTF8;
				message.Body = Body ?? "";
				message.BodyEncoding = Encoding.UTF8;
				message.IsBodyHtml = Html;
				using (SmtpClient client = new SmtpClient(host, port))
				{
					if (MailServerUserName != null && MailServerUserName != "")
						client.Credentials = new NetworkCredential(MailServerUserName, MailServerPassWord);
					client.Send(message);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
