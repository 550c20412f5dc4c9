<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>添加用户等级</h3>
<table>
<tr><td>所属用户组</td><td><ValviNix:DropDownGroups Name="ParentID" SelectValue="4" runat="server" /></td></tr>
<tr><td>等级名称</td><td><asp:TextBox id="UserGradeName" runat="server" /></td></tr>
<tr><td>最少发帖</td><td><asp:TextBox id="LeastPost" Columns="5" runat="server" /></td></tr>
<tr><td>等级图片</td><td><asp:TextBox id="UserGradePic" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="添 加" runat="server" /></td></tr>
</table>
