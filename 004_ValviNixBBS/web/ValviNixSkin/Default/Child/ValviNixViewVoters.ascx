<%@ Control Language="C#" %>
<div class="box"><b><asp:Literal id="ShowVoters" runat="server" /></b>
<table class="TableWidth"><tr><th>用户</th><th>投票时间</th><th>选项</th></tr>
<asp:Repeater id="ValviNixViewVoters" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="ValviNixShowUser.aspx?UserID=<%# Eval("UserID") %>" target="_blank"><%# Server.HtmlEncode((string)Eval("UserName")) %></a></td>
<td><%# Eval("VoteDate", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("VoteOption") %></td></tr>
</ItemTemplate></asp:Repeater>
</table><a href="javascript:window.close()">关闭窗口</a></div>
