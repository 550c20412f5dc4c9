<%@ Control Language="C#" %>
<div class="box vote"><b>投票：<asp:Literal id="ShowTitle" runat="server" /></b>
<table class="TableWidth">
<asp:Repeater id="ValviNixShowVote" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><label><input type="<%# Eval("VoteType") %>" name="VoteItem" value="<%# Eval("ItemIndex") %>" /> <%# Eval("ItemIndex") %>. <%# Server.HtmlEncode((string)Eval("VoteItem")) %></label></td>
<td><span class="bar" style="width:<%# Eval("Width") %>px"></span> <%# Eval("VoteCount") %> 票</td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Label id="ActionControl" runat="server" /></div>
