<%@ Control Language="C#" %>
<h3><asp:Literal id="ActionName" runat="server" /></h3>
<table>
<tr><td>链接名称</td><td><asp:TextBox id="LinkName" runat="server" /></td></tr>
<tr><td>链接介绍</td><td><asp:TextBox id="LinkReadMe" runat="server" /></td></tr>
<tr><td>链接地址</td><td><asp:TextBox id="LinkUrl" runat="server" /></td></tr>
<tr><td>Logo地址</td><td><asp:TextBox id="LogoUrl" runat="server" /></td></tr>
<tr><td>显示Logo</td><td><asp:RadioButtonList id="IsLogo" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="提 交" runat="server" /></td></tr>
</table>
