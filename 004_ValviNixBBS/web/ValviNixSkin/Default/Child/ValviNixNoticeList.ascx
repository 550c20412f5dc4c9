<%@ Control Language="C#" %>
<% int forumID = new ValviNix.BBS.Components.ForumContext().ForumID; %>
<div class="box"><a href="ValviNixNotice.aspx?Action=Add&amp;ForumID=<%= forumID %>">发布公告</a></div>
<table class="TableWidth">
<tr><th>标题</th><th>发布人</th><th>时间</th><th>操作</th><th>选择</th></tr>
<asp:Repeater id="ValviNixNoticeList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="javascript:openScript('ValviNixReadNotice.aspx?NoticeID=<%# Eval("NoticeID") %>',500,400)"><%# Server.HtmlEncode((string)Eval("NTitle")) %></a></td>
<td><%# Server.HtmlEncode((string)Eval("UserName")) %></td><td><%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm}") %></td>
<td><a href="ValviNixNotice.aspx?Action=Edit&amp;NoticeID=<%# Eval("NoticeID") %>&amp;ForumID=<%# Eval("ForumID") %>">编辑</a></td>
<td><input type="checkbox" name="NoticeID" value="<%# Eval("NoticeID") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<div class="box"><asp:Button id="Submit" runat="server" Text="删除选中的公告" /></div>
