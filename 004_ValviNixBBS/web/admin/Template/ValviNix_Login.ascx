<%@ Control Language="C#" %>
<h3>后台管理登陆</h3>
<table>
<tr><td>管理员</td><td><asp:TextBox id="UserName" runat="server" /></td></tr>
<tr><td>密码</td><td><asp:TextBox id="UserPassword" TextMode="Password" runat="server" /></td></tr>
<tr><td>确认码</td><td><asp:TextBox id="VerifyCode" runat="server" /> <asp:Image id="VerifyCodeShow" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit_Login" Text="登 陆" runat="server" /></td></tr>
</table>
<p><asp:Literal id="Copyright" runat="server" /></p>
