<%@ Control Language="C#" %>
<h3>版面排序：<asp:Literal id="ForumName" runat="server" /></h3>
<table>
<tr><th>版面</th><th>序号</th></tr>
<asp:Repeater id="ValviNix_ForumOrders" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "ForumIndent") %><img src="<%# DataBinder.Eval(Container.DataItem, "ForumPic") %>" alt="" /> <%# DataBinder.Eval(Container.DataItem, "ForumName") %><%# DataBinder.Eval(Container.DataItem, "ForumChild") %></td>
<td><input type="text" name="ForumOrders" size="4" value="<%# DataBinder.Eval(Container.DataItem, "ForumOrders") %>" /><input type="hidden" name="ForumID" value="<%# DataBinder.Eval(Container.DataItem, "ForumID") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Button id="Submit" Text="保存排序" runat="server" />
