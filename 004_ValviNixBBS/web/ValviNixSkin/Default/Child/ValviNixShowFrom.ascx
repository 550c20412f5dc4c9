<%@ Control Language="C#" %>
<div class="box">IP <b><%= Server.HtmlEncode(Request.QueryString["IP"]) %></b> 来自：<asp:Literal id="UserFrom" runat="server" /><br />
<asp:Button id="LockIP" runat="server" Text="锁定此IP" /> <asp:Button id="UnLockIP" runat="server" Text="解除锁定" /></div>
