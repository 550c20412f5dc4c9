<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>版面权限</h3>
<p>编辑 <ValviNix:DropDownForum Text="" runat="server" /> 中 <ValviNix:DropDownGroups runat="server" /> 的权限 <asp:Button id="Submit" Text="下一步" runat="server" /></p>
