<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table class="TableWidth">
<tr><th>组别</th><th>用户</th><th>IP</th><th>位置</th><th>来访时间</th><th>活动时间</th><th>浏览器</th></tr>
<asp:Repeater id="ValviNixOnlineList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><%# Eval("UserGroupPic") %></td><td><%# Eval("UserName") %></td><td><%# Eval("UserIP") %></td><td><%# Eval("UserStats") %></td>
<td><%# (DateTime)Eval("ComeTime") == DateTime.MinValue ? "设置为保密" : Eval("ComeTime", "{0:yyyy-MM-dd HH:mm}") %></td>
<td><%# (DateTime)Eval("LastTime") == DateTime.MinValue ? "设置为保密" : Eval("LastTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Browser") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
