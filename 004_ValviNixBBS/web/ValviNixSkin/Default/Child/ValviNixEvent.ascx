<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table class="TableWidth"><tr><th>对象</th><th>事件</th><th>操作人</th><th>时间</th></tr>
<asp:Repeater id="ValviNixEvent" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><%# Server.HtmlEncode((string)Eval("Oobject")) %></td><td><%# Eval("Content") %></td>
<td><%# Server.HtmlEncode((string)Eval("Author")) %></td><td><%# Eval("PublicTime", "{0:yyyy-MM-dd HH:mm}") %></td></tr>
</ItemTemplate></asp:Repeater></table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
