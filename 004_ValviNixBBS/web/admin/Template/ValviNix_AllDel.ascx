<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>批量删除 <a href="ValviNix_Post.aspx?ActionType=Move">批量移动</a></h3>
<table>
<tr><td>删除 <ValviNix:DropDownForum id="MyTimeForumIDDropDownForum" Name="TimeForumID" Text="所有版面" runat="server" /> 中 <asp:TextBox id="TimeLimited" Columns="4" runat="server" /> 天前的帖子</td><td><asp:Button id="Submit_TimeLimited" Text="删 除" runat="server" /></td></tr>
<tr><td>删除 <ValviNix:DropDownForum id="MyNoReplyForumIDDropDownForum" Name="NoReplyForumID" Text="所有版面" runat="server" /> 中 <asp:TextBox id="NoReply" Columns="4" runat="server" /> 天前没有回复的主题</td><td><asp:Button id="Submit_NoReply" Text="删 除" runat="server" /></td></tr>
<tr><td>删除 <ValviNix:DropDownForum id="MyUserNameForumIDDropDwonForum" Name="UserNameForumID" Text="所有版面" runat="server" /> 中用户 <asp:TextBox id="UserName" runat="server" /> 的所有帖子</td><td><asp:Button id="Submit_UserName" Text="删 除" runat="server" /></td></tr>
<tr><td>删除 <asp:DropDownList id="NoLogin" runat="server"><asp:ListItem>30</asp:ListItem><asp:ListItem>90</asp:ListItem><asp:ListItem>180</asp:ListItem><asp:ListItem>365</asp:ListItem></asp:DropDownList> 天内没有登录的用户及其帖子</td><td><asp:Button id="Submit_NoLogin" Text="删 除" runat="server" /></td></tr>
</table>
