<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<% ValviNix.BBS.Components.ValviNixBBSInfo info = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo; %>
<table>
<tr><th colspan="2">论坛信息</th></tr>
<tr><td>论坛名称</td><td><%= info[0,0] %></td></tr>
<tr><td>主题 / 帖子 / 今日</td><td><%= info.TopicCount %> / <%= info.PostCount %> / <%= info.TodayCount %></td></tr>
<tr><td>注册用户 / 最新用户</td><td><%= info.UserCount %> / <%= info.LastUser %></td></tr>
<tr><th colspan="2">服务器信息</th></tr>
<tr><td>操作系统</td><td><asp:Literal id="LitOS" runat="server" /></td></tr>
<tr><td>.NET 版本</td><td><asp:Literal id="LitNetVer" runat="server" /></td></tr>
<tr><td>物理路径</td><td><asp:Literal id="LitPhysicalPath" runat="server" /></td></tr>
<tr><td>服务器软件</td><td><asp:Literal id="LitSoft" runat="server" /></td></tr>
<tr><th colspan="2">软件许可</th></tr>
<tr><td colspan="2"><Admin:ValviNix_Licence runat="server" /></td></tr>
<Admin:ValviNix_Copyright runat="server" />
</table>
<Admin:ValviNix_Footer runat="server" />
