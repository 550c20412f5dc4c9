<%@ Control Language="C#" %>
<asp:Repeater id="ValviNixForumClass" runat="server"><ItemTemplate>
<table class="TableWidth"><tr><th colspan="4"><a href="ValviNixTopicList.aspx?ForumID=<%# Eval("ForumID") %>"><%# Eval("ForumName") %></a></th></tr>
<asp:Repeater id="ValviNixForumChild" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><%# Eval("ForumShowPic") %></td>
<td><a href="ValviNixTopicList.aspx?ForumID=<%# Eval("ForumID") %>"><%# Eval("ForumName") %></a><br /><%# Eval("ForumReadme") %><br />版主：<%# Eval("ShowForumMaster") %></td>
<td>今日 <%# Eval("TodayPost") %> / 主题 <%# Eval("TotalTopic") %> / 帖子 <%# Eval("TotalPost") %></td><td><%# Eval("LastDate") %></td></tr>
</ItemTemplate></asp:Repeater>
<asp:Literal id="HeaderScript" runat="server" />
<asp:Repeater id="ValviNixSimpleForumChild" runat="server"><ItemTemplate>
<tr class="TableBody1"><td colspan="4"><a href="ValviNixTopicList.aspx?ForumID=<%# Eval("ForumID") %>"><%# Eval("ForumName") %></a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
</ItemTemplate></asp:Repeater>
