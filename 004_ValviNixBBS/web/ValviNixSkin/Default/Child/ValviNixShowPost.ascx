<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<% int forumID = new ValviNix.BBS.Components.ForumContext().ForumID, topicID = new ValviNix.BBS.Components.TopicContext().TopicID; %>
<div class="box"><b><asp:Literal id="ShowTitle" runat="server" /></b> <asp:Literal id="ReadCount" runat="server" />
<asp:HyperLink id="HyTreeShow" runat="server" ImageUrl="flat.gif|tree.gif" Text="切换树型 / 平板显示" /></div>
<div class="box"><a href="ValviNixReply.aspx?ForumID=<%= forumID %>&amp;TopicID=<%= topicID %>">回复主题</a>
| <a href="ValviNixPost.aspx?ForumID=<%= forumID %>">发表新帖</a> | <a href="ValviNixVote.aspx?ForumID=<%= forumID %>">发起投票</a>
| <a href="ValviNixFavList.aspx?Action=Add&amp;ForumID=<%= forumID %>&amp;TopicID=<%= topicID %>">收藏本帖</a>
| <a href="ValviNixTopicList.aspx?ForumID=<%= forumID %>">返回版面</a></div>
<div class="box">管理：<% foreach (string a in "TopicMode|专题,MoveTopic|移动,Repair|修复,LockTopic|锁定,UnLockTopic|解锁,UpGrade|提升,DelTopic|删除,TopTopic|固顶,AwardTopic|奖励,Punish|惩罚".Split(',')) { %>
[<a href="ValviNixPostings.aspx?Action=<%= a.Split('|')[0] %>&amp;ForumID=<%= forumID %>&amp;TopicID=<%= topicID %>"><%= a.Split('|')[1] %></a>]<% } %></div>
<ValviNix:ValviNixShowVote id="MyValviNixShowVote" runat="server" />
<asp:Literal id="ShowTreeList" runat="server" />
<asp:Repeater id="ValviNixShowPost" runat="server"><ItemTemplate>
<a name="<%# Eval("PostID") %>"></a>
<table class="TableWidth post"><tr class="TableBody1"><td class="author" rowspan="2">
<%# Eval("UserOnlinePic") %> <a href="ValviNixShowUser.aspx?UserID=<%# Eval("UserID") %>"><b><%# Server.HtmlEncode((string)Eval("UserName")) %></b></a><br />
<%# (string)Eval("UserFace") == "" ? "" : "<img src=\"" + HttpUtility.HtmlAttributeEncode((string)Eval("UserFace")) + "\" alt=\"\" /><br />" %>
<%# Server.HtmlEncode((string)Eval("UserGroup")) %> / <%# Server.HtmlEncode((string)Eval("UserGrade")) %><br />
帖子 <%# Eval("UserPostNum") %> 金钱 <%# Eval("UserMoney") %> 经验 <%# Eval("UserExperience") %><br />
<a href="javascript:openScript('ValviNixSms.aspx?Action=New&amp;ToUser=<%# HttpUtility.UrlEncode((string)Eval("UserName")) %>',500,400)">发短消息</a>
<a href="ValviNixFriendList.aspx?Action=Add&amp;FriendName=<%# HttpUtility.UrlEncode((string)Eval("UserName")) %>">加为好友</a></td>
<td><%# Eval("Floor") %> <b class="topic"><%# Server.HtmlEncode((string)Eval("Topic")) %></b> <%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm:ss}") %>
| <a href="ValviNixReply.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("RootID") %>&amp;PostID=<%# Eval("PostID") %>&amp;Action=Quote">引用</a>
| <a href="ValviNixReply.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("RootID") %>&amp;PostID=<%# Eval("PostID") %>">回复</a>
| <%# Eval("Action") %></td></tr>
<tr class="TableBody2"><td class="content"><div><%# Eval("Content") %></div><div class="sign"><%# Eval("UserSign") %></div></td></tr></table>
</ItemTemplate></asp:Repeater>
<div class="box"><ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" /></div>
