<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixManager runat="server" />
<% int forumID = new ValviNix.BBS.Components.ForumContext().ForumID; %>
<div class="box"><a href="ValviNixManager.aspx?Action=Edit&amp;ForumID=<%= forumID %>">编辑版面</a> | <a href="ValviNixManager.aspx?Action=Set&amp;ForumID=<%= forumID %>">广告设置</a>
| <a href="ValviNixManager.aspx?Action=Batch&amp;ForumID=<%= forumID %>">批量管理</a> | <a href="ValviNixManager.aspx?Action=FindUser&amp;ForumID=<%= forumID %>">查找用户</a>
| <a href="ValviNixEvent.aspx?ForumID=<%= forumID %>">版面事件</a> | <a href="ValviNixPermission.aspx?ForumID=<%= forumID %>">用户权限</a> | <a href="ValviNixRecycle.aspx">回收站</a></div>
<ValviNix:ValviNixEditForum runat="server" />
<ValviNix:ValviNixAds runat="server" />
<ValviNix:ValviNixBatchTopic runat="server" />
<ValviNix:ValviNixUserListTitle runat="server" />
<ValviNix:ValviNixUserSearch runat="server" />
<ValviNix:ValviNixUserList runat="server" />
<ValviNix:ValviNixFooter runat="server" />
