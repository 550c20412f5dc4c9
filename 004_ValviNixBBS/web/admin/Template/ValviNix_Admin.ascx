<%@ Control Language="C#" %>
<h3><asp:Literal id="ActionName" runat="server" /></h3>
<table>
<tr><td>管理员名称</td><td><asp:TextBox id="AdminName" runat="server" /></td></tr>
<tr><td>密码</td><td><asp:TextBox id="AdminPassword" TextMode="Password" runat="server" /></td></tr>
<tr><td>前台用户</td><td><asp:TextBox id="FrontUser" runat="server" /></td></tr>
<tr><td>多人同时使用</td><td><asp:RadioButtonList id="EnableMulti" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0" Selected="True">不允许</asp:ListItem><asp:ListItem Value="1">允许</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" runat="server" /></td></tr>
</table>
