<%@ Control Language="C#" %>
<h3>注册与邮件信息</h3>
<p>注册协议：<br /><asp:TextBox id="AgreeMent" TextMode="MultiLine" Rows="6" Columns="70" runat="server" /></p>
<p>注册邮件：<br /><asp:TextBox id="MailBody" TextMode="MultiLine" Rows="6" Columns="70" runat="server" /></p>
<p>欢迎短信：<br /><asp:TextBox id="SmsBody" TextMode="MultiLine" Rows="3" Columns="70" runat="server" /></p>
<p>找回密码邮件：<br /><asp:TextBox id="LostPass" TextMode="MultiLine" Rows="6" Columns="70" runat="server" /></p>
