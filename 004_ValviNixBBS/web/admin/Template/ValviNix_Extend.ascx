<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<h3><asp:Literal id="ShowAction" runat="server" /></h3>
<table>
<tr><td>上级菜单</td><td><Admin:DropDownExtend id="ParentID" Text="一级菜单" runat="server" /></td></tr>
<tr><td>菜单名称</td><td><asp:TextBox id="ExtendName" runat="server" /></td></tr>
<tr><td>菜单地址</td><td><asp:TextBox id="ExtendUrl" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="提 交" runat="server" /></td></tr>
</table>
