<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<% int forumID = new ValviNix.BBS.Components.ForumContext().ForumID; %>
<div class="box"><asp:Literal id="ShowForumPic" runat="server" /> <b><asp:Literal id="ShowForumName" runat="server" /></b> <asp:Literal id="ShowForumReadme" runat="server" />
版主：<asp:Literal id="ShowForumMaster" runat="server" /></div>
<div class="box"><a href="ValviNixPost.aspx?ForumID=<%= forumID %>">发表新帖</a> | <a href="ValviNixVote.aspx?ForumID=<%= forumID %>">发起投票</a>
| <a href="ValviNixEvent.aspx?ForumID=<%= forumID %>">版面事件</a> | <a href="ValviNixRecycle.aspx">回收站</a></div>
<table class="TableWidth">
<tr><th colspan="2">状态</th><th>主题</th><th>作者</th><th>回复 / 人气</th><th>最后更新</th></tr>
<asp:Repeater id="ValviNixTopicList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td id="followImg<%# Eval("TopicID") %>"><%# Eval("TreeNode") %></td><td><%# Eval("StatePic") %></td>
<td><a href="ValviNixShowPost.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("TopicID") %>"><%# Eval("Title") %></a> <%# Eval("TopicNewIco") %> <%# Eval("PageList") %></td>
<td><a href="ValviNixShowUser.aspx?UserID=<%# Eval("UserID") %>"><%# Server.HtmlEncode((string)Eval("UserName")) %></a><br /><%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm}") %></td>
<td><%# Eval("ReplyCount") %> / <%# Eval("ReadCount") %></td>
<td><%# Eval("LastPostTime", "{0:yyyy-MM-dd HH:mm}") %><br /><%# Server.HtmlEncode(((string[])Eval("LastPostInfo"))[0]) %>
<a href="ValviNixShowPost.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("TopicID") %>&amp;Page=<%# Eval("LastUpdateUrl") %>" title="最后一页">»</a></td></tr>
<tr id="follow<%# Eval("TopicID") %>" style="display:none"><td colspan="6" id="followTd<%# Eval("TopicID") %>"></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
