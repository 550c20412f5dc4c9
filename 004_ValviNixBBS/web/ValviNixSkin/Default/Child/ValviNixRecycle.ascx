<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box"><a href="ValviNixRecycle.aspx">主题</a><asp:Literal id="ShowValviNix" runat="server" /></div>
<table class="TableWidth"><tr><th>选择</th><th>标题</th><th>作者</th><th>时间</th></tr>
<asp:Repeater id="ValviNixRecycle" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><input type="checkbox" name="TopicID" value="<%# Eval("TopicID") %>" /></td><td><%# Server.HtmlEncode((string)Eval("Title")) %></td>
<td><%# Server.HtmlEncode((string)Eval("UserName")) %></td><td><%# Eval("LastPostTime", "{0:yyyy-MM-dd HH:mm}") %></td></tr>
</ItemTemplate></asp:Repeater></table>
<div class="box"><asp:Button id="Submit" runat="server" Text="还原选中的帖子" /> <ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" /></div>
