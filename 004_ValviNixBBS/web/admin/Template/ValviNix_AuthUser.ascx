<%@ Control Language="C#" %>
<h3>认证用户：<asp:Literal id="ForumName" runat="server" /></h3>
<p>每行一个用户名：</p>
<asp:TextBox id="AuthUsers" TextMode="MultiLine" Rows="8" Columns="30" runat="server" /><br />
<asp:Button id="Submit" Text="保 存" runat="server" />
