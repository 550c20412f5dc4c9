<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>合并版面</h3>
<p>把 <ValviNix:DropDownForum id="MyDropDownForum" Name="OldForumID" Text="选择源版面" runat="server" /> 及其全部帖子合并到
<ValviNix:DropDownForum id="MyNewDropDownForum" Name="NewForumID" Text="选择目标版面" runat="server" />，源版面合并后删除。</p>
<asp:Button id="Submit" Text="合 并" runat="server" />
