<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table class="TableWidth">
<tr><th>收藏的主题</th><th>操作</th></tr>
<asp:Repeater id="ValviNixFavList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="<%# Server.HtmlEncode((string)Eval("PostUrl")) %>"><%# Server.HtmlEncode((string)Eval("Topic")) %></a></td>
<td><a href="ValviNixFavList.aspx?Action=Del&amp;FavID=<%# Eval("FavID") %>">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
