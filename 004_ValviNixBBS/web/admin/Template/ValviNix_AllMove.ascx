<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>批量移动 <a href="ValviNix_Post.aspx?ActionType=Delete">批量删除</a></h3>
<table>
<tr><td>把 <ValviNix:DropDownForum Name="Date_OldForumID" Text="" runat="server" /> 中 <asp:TextBox id="TimeLimited" Columns="4" runat="server" /> 天前的帖子移到 <ValviNix:DropDownForum Name="Date_NewForumID" Text="" runat="server" /></td><td><asp:Button id="Submit_TimeLimited" Text="移 动" runat="server" /></td></tr>
<tr><td>把 <ValviNix:DropDownForum Name="User_OldForumID" Text="" runat="server" /> 中用户 <asp:TextBox id="UserName" runat="server" /> 的帖子移到 <ValviNix:DropDownForum Name="User_NewForumID" Text="" runat="server" /></td><td><asp:Button id="Submit_UserName" Text="移 动" runat="server" /></td></tr>
</table>
